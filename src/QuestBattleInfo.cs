/*
 * Shows one quest row. Create instantiates the prefab under the parent, matches its layer and
 * calls Setting. Setting fills the labels, shows the new icon for quests not yet cleared, hides
 * the completion animation and starts the reward coroutine. The coroutine waits for
 * QuestRewardController.ClearReward and then plays the completion animation if the controller
 * reports complete rewards and skipping is off. Callers can poll IsCompAnimPlaying and
 * IsDropRewardAnimPlaying to wait for the effects; a click hands the row to the callback.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// クエスト一覧の1行(クエスト名・難易度・報酬箱)。タップでコールバックを呼ぶ。
/// 今回のクリアで報酬を全部そろえたクエストはコンプ演出を再生する。
/// </summary>
public class QuestBattleInfo : MonoBehaviour
{
	public UILabel m_quest_name;
	public UILabel m_difficulty;
	public GameObject m_new_icon;
	public GameObject m_dummy_object;
	public Animation m_comp_anim;
	[SerializeField] private QuestRewardController m_reward_controller;

	private QuestInfo m_quest_info;
	private QuestClearInfo m_clear_info;
	private System.Action<QuestBattleInfo> m_callback;
	private GameObject m_popup_parent;
	private bool m_anim_skip;
	private bool m_is_comp_anim_start = false;

	/// <summary>
	/// This only works after Setting has stored the quest info.
	/// </summary>
	public int quest_mst_id { get { return m_quest_info.quest_mst_id; } }

	public static QuestBattleInfo Create(BattleAreaInfo area_info, QuestInfo quest_info, QuestClearInfo clear_info, int index, System.Action<QuestBattleInfo> callback, GameObject parent, bool anim_skip)
	{
		GameObject prefab = Resources.Load(FieldConst.StageQuestInfoPrefabPath) as GameObject;
		GameObject obj = NGUITools.AddChild(parent, prefab);
		WidgetUtil.Set.Layer(obj.transform, parent.layer);

		QuestBattleInfo script = obj.GetComponent<QuestBattleInfo>();
		script.Setting(quest_info, clear_info, index, callback, anim_skip);
		return script;
	}

	private void Setting(QuestInfo quest_info, QuestClearInfo clear_info, int index, System.Action<QuestBattleInfo> callback, bool anim_skip)
	{
		m_quest_info = quest_info;
		m_clear_info = clear_info;
		m_callback = callback;
		m_anim_skip = anim_skip;

		m_quest_name.text = quest_info.detail.quest_name;
		m_difficulty.text = quest_info.difficulty.ToString();
		FieldComm.ChangeDiffColor(this, quest_info);

		// A null clear info counts as not cleared, so the new icon is shown.
		bool is_clear = (clear_info != null && clear_info.IsClear());
		m_new_icon.SetActive(!is_clear);
		m_dummy_object.SetActive(false);
		m_comp_anim.gameObject.SetActive(false);

		StartCoroutine(SettingReward(index));
	}

	private IEnumerator SettingReward(int index)
	{
		// The completion check runs only after the ClearReward step that this yield waits on.
		yield return m_reward_controller.ClearReward(m_quest_info, m_clear_info, transform.parent.gameObject, this, index);

		// 今回のクリアで報酬がそろった時だけコンプ演出
		if (m_reward_controller.IsRewardComp() && !m_anim_skip)
		{
			// The flag records that the animation started, even after it has finished.
			m_is_comp_anim_start = true;
			m_comp_anim.gameObject.SetActive(true);
			m_comp_anim.Play();
		}
	}

	public QuestInfo GetQuestInfo()
	{
		return m_quest_info;
	}

	/// <summary>
	/// ポップアップを出す親
	/// </summary>
	public void SetParent(GameObject popup_parent)
	{
		m_popup_parent = popup_parent;
	}

	public bool IsCompAnimStart()
	{
		return m_is_comp_anim_start;
	}

	public bool IsCompAnimPlaying()
	{
		// This needs the start flag, so it stays false while the animation is skipped or not yet
		// begun.
		return m_is_comp_anim_start && m_comp_anim.isPlaying;
	}

	public bool IsDropRewardAnimPlaying()
	{
		foreach (StageRewardItemInfo item in m_reward_controller.GetRewardList())
		{
			// Returns true as soon as any reward item is still playing.
			if (item.IsPlaying()) return true;
		}
		return false;
	}

	void OnClick()
	{
		if (m_callback != null)
		{
			m_callback(this);
		}
	}
}
