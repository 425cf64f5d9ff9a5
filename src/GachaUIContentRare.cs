/*
 * Crystal-paid gacha panel whose cap comes from successive_gacha_max. Gachas with a limited number
 * of draws show one centred button and a remaining-count badge. The panel also shows rarity
 * guarantee icons and adds a note when the gacha gives no magical points.
 */
using System;
using UnityEngine;

public class GachaUIContentRare : GachaUIContent
{
	public UILabel adverLabel;

	public UILabel periodLabel;

	public GameObject SSRKakuteiIcon;

	public GameObject gachaCountRest;

	public GameObject SRKakuteiIcon;

	public override void SetGachaInfo(GachaInfo gachaInfo)
	{
		ShowCommonGachaInfo(gachaInfo);
		gachaCountMax = m_gachaInfo.successive_gacha_max;
		UpdateGachaButton();
		adverLabel.text = m_gachaInfo.adver_text;
		long end_time = m_gachaInfo.end_time;
		string text = string.Empty;
		if (end_time > 0)
		{
			DateTime dateFromUnixtime = TimeUtil.GetDateFromUnixtime(end_time);
			text = dateFromUnixtime.ToString("M/d HH:mm") + "まで";
		}
		periodLabel.text = text;
		// When remain_gacha_num is 0 or more, only one button is kept and moved to x = 0: the
		// single button if the cap is 1, the multi button if it is above 1. A cap of 0 or less
		// leaves both buttons in place.
		if (gachaInfo.remain_gacha_num >= 0)
		{
			if (gachaInfo.successive_gacha_max == 1)
			{
				gachaButtonMulti.SetActive(false);
				Vector3 localPosition = gachaButtonSingle.transform.localPosition;
				gachaButtonSingle.transform.localPosition = new Vector3(0f, localPosition.y, localPosition.z);
			}
			else if (gachaInfo.successive_gacha_max > 1)
			{
				gachaButtonSingle.SetActive(false);
				Vector3 localPosition2 = gachaButtonMulti.transform.localPosition;
				gachaButtonMulti.transform.localPosition = new Vector3(0f, localPosition2.y, localPosition2.z);
			}
		}
		gachaCountRest.SetActive(false);
		if (gachaInfo.remain_gacha_num >= 0)
		{
			gachaCountRest.SetActive(true);
			UILabel component = gachaCountRest.transform.Find("Label").GetComponent<UILabel>();
			component.text = "あと" + gachaInfo.remain_gacha_num + "回";
		}
		// The SR icon follows IsRareSupport. The SSR icon appears only when the user's
		// magical_defined_flag is set and this gacha gives magical points.
		bool value = m_gachaInfo.IsRareSupport();
		SRKakuteiIcon.SetActive(value);
		SSRKakuteiIcon.SetActive(false);
		if (DataManager.user.gacha_info.magical_defined_flag && gachaInfo.magical_point > 0)
		{
			SSRKakuteiIcon.SetActive(true);
		}
		StartLoadAssetBundle();
	}

	public override void UpdateGachaButton()
	{
		// Unlike the other panels, the batch never shrinks to what is affordable; the multi button
		// always offers the full cap and is greyed when crystals fall short.
		gachaEnableCountMax = gachaCountMax;
		ShowGachaButton();
	}

	public override int GetGachaEnableCount()
	{
		ItemInfo purchase_item = m_gachaInfo.purchase_item;
		int val = DataManager.user.crystal / Mathf.Max(purchase_item.num, 1);
		return Math.Min(val, gachaCountMax);
	}

	public override eMessageCode GetConfirmMessage()
	{
		return eMessageCode.GachaExecConfirm_1;
	}

	public override MessageExDesc GetConfirmItemText(int gachaCount)
	{
		MessageExDesc messageExDesc = new MessageExDesc();
		messageExDesc.param_1 = DataManager.user.crystal;
		messageExDesc.param_3 = m_gachaInfo.purchase_item.num * gachaCount;
		messageExDesc.param_2 = messageExDesc.param_1 - messageExDesc.param_3;
		messageExDesc.param_4 = gachaCount;
		if (m_gachaInfo.magical_point > 0)
		{
			messageExDesc.param_7 = string.Empty;
		}
		else
		{
			messageExDesc.param_7 = "※このガチャはマジカルゲージ対象ではありません";
		}
		return messageExDesc;
	}
}
