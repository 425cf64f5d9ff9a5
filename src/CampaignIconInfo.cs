/*
 * Instantiates the campaign icon prefab under a parent, on the parent's layer, at a world
 * position. CampaignSetType supplies parallel type and rate lists, SetData shows one pair, and
 * with two or more entries Update moves to the next every two seconds.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エリアのキャンペーンアイコン。キャンペーンが複数あれば一定時間ごとに切り替えて表示する。
/// </summary>
public class CampaignIconInfo : MonoBehaviour
{
	// 切り替え間隔(秒)
	private const float CHANGE_INTERVAL = 2.0f;

	public UISprite m_icon;
	public UISprite m_rate;

	private List<eCampaignType> m_type_list = new List<eCampaignType>();
	private List<eCampaignRateType> m_rate_list = new List<eCampaignRateType>();
	private int m_index = 0;
	private float m_timer = 0.0f;

	public static CampaignIconInfo Create(Vector3 pos, GameObject parent)
	{
		GameObject prefab = Resources.Load(FieldConst.AreaCampaignPrefabPath) as GameObject;
		prefab = NGUITools.AddChild(parent, prefab);
		WidgetUtil.Set.Layer(prefab.transform, parent.layer);
		prefab.transform.position = pos;
		return prefab.GetComponent<CampaignIconInfo>();
	}

	/// <summary>
	/// 親からの位置
	/// </summary>
	public void CampaignSetPos(float x, float y, float z)
	{
		transform.localPosition = new Vector3(x, y, z);
	}

	public void CampaignSetType(List<eCampaignType> type_list, List<eCampaignRateType> rate_list)
	{
		// Both lists are stored by reference and indexed together, so they need equal length.
		m_type_list = type_list;
		m_rate_list = rate_list;
	}

	/// <summary>
	/// index 番目のキャンペーンを表示
	/// </summary>
	public void SetData(int index)
	{
		m_index = index;
		m_timer = 0.0f;
		m_icon.spriteName = "campaign_icon_" + (int)m_type_list[index];
		m_rate.spriteName = "campaign_rate_" + (int)m_rate_list[index];
	}

	void Update()
	{
		if (m_type_list.Count <= 1) return;

		m_timer += Time.deltaTime;
		if (m_timer >= CHANGE_INTERVAL)
		{
			// Wraps around: with three entries index 2 goes to 0. SetData zeroes the timer,
			// dropping any time past the interval.
			SetData((m_index + 1) % m_type_list.Count);
		}
	}
}
