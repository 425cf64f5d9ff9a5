/*
 * Gacha panel paid with a held item, identified by purchase_item.value, and capped at 10 draws per
 * request. The multi button offers as many draws as are currently affordable.
 */
using System;
using UnityEngine;

public class GachaUIContentOrb : GachaUIContent
{
	public UILabel adverLabel;

	public UILabel periodLabel;

	public override void SetGachaInfo(GachaInfo gachaInfo)
	{
		ShowCommonGachaInfo(gachaInfo);
		gachaCountMax = 10;
		UpdateGachaButton();
		adverLabel.text = m_gachaInfo.adver_text;
		long end_time = m_gachaInfo.end_time;
		string text = string.Empty;
		if (end_time > 0)
		{
			text = TimeUtil.GetDateFromUnixtime(end_time).ToString("M/d HH:mm") + "まで";
		}
		periodLabel.text = text;
		StartLoadAssetBundle();
	}

	public override void UpdateGachaButton()
	{
		gachaEnableCountMax = GetGachaEnableCount();
		if (gachaEnableCountMax == 0)
		{
			gachaEnableCountMax = gachaCountMax;
		}
		ShowGachaButton();
	}

	public override int GetGachaEnableCount()
	{
		ItemInfo purchase_item = m_gachaInfo.purchase_item;
		// Item count divided by the per-draw cost; for example, 7 items at cost 3 gives 2 draws.
		int val = DataManager.user.GetItemNum(purchase_item.value) / purchase_item.num;
		return Math.Min(val, gachaCountMax);
	}

	public override eMessageCode GetConfirmMessage()
	{
		return eMessageCode.GachaExecConfirm_3;
	}

	public override MessageExDesc GetConfirmItemText(int gachaCount)
	{
		// Same layout as the other panels: param_3 is the cost, param_2 = param_1 - param_3 and
		// param_4 is the draw count.
		MessageExDesc messageExDesc = new MessageExDesc();
		messageExDesc.param_1 = DataManager.user.GetItemNum(4);
		messageExDesc.param_3 = m_gachaInfo.purchase_item.num * gachaCount;
		messageExDesc.param_2 = messageExDesc.param_1 - messageExDesc.param_3;
		messageExDesc.param_4 = gachaCount;
		return messageExDesc;
	}
}
