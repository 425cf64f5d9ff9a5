/*
 * Gacha panel paid with the user's gacha_point and capped at 10 draws per request. The multi
 * button offers as many draws as are currently affordable.
 */
using System;
using UnityEngine;

public class GachaUIContentKizuna : GachaUIContent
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
		// With zero draws affordable, the multi button still shows the full 10-draw cost, greyed
		// out.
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
		// Mathf.Max guards against a per-draw cost of 0. For example, 25 points at cost 2 gives 12
		// draws, which is capped to 10.
		int val = DataManager.user.gacha_point / Mathf.Max(purchase_item.num, 1);
		return Math.Min(val, gachaCountMax);
	}

	public override eMessageCode GetConfirmMessage()
	{
		return eMessageCode.GachaExecConfirm_4;
	}

	public override MessageExDesc GetConfirmItemText(int gachaCount)
	{
		// param_1 is the points held, param_3 the cost, param_2 the points left afterwards and
		// param_4 the draw count.
		MessageExDesc messageExDesc = new MessageExDesc();
		messageExDesc.param_1 = DataManager.user.gacha_point;
		messageExDesc.param_3 = m_gachaInfo.purchase_item.num * gachaCount;
		messageExDesc.param_2 = messageExDesc.param_1 - messageExDesc.param_3;
		messageExDesc.param_4 = gachaCount;
		return messageExDesc;
	}
}
