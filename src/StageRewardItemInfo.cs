//
// 報酬アイテム
//
using System.Collections;
using UnityEngine;

public class StageRewardItemInfo : MonoBehaviour
{
	//object
	public GameObject m_rwd_eff;
	public UISprite m_box_sp;
	public GameObject m_item_shadow;
	public GameObject m_box_eff;

	[SerializeField] private ItemIconController m_item_info;

	//info
	private AsyncCreater m_creater;
	private QuestRewardInfo m_reward_info;
	private QuestBattleInfo m_q_battle_info;
	//演出中かどうか
	private bool m_is_playing;

	public void SetCreater(AsyncCreater arg)
	{
		m_creater = arg;
	}

	/// <summary>
	/// アイテムを初期生成
	/// </summary>
	/// <returns>作成クラス</returns>
	/// <param name="no">取得番号</param>
	/// <param name="grid">GRID</param>
	public static AsyncCreater Create(int no ,UIGrid grid)
	{
		// Makes an empty holder under the grid with an AsyncCreater that creates the item
		// asynchronously; SetCreater links that holder, and SetData destroys it.
		var parent = new GameObject();
		var asyncCreate = parent.AddComponent<AsyncCreater>();
		parent.transform.parent = grid.gameObject.transform;
		asyncCreate.StartCoroutine(asyncCreate.CreateAsync(no, grid));
		return asyncCreate;
	}
	
	/// <summary>
	/// 情報設定
	/// </summary>
	/// <returns>アイテムを獲得済みかどうか</returns>
	/// <param name="quest_mst_id">クエストINFO</param>
	/// <param name="setInfo">受け取り状況</param>
	/// <param name="scrollPanel">スクロールパネル</param>
	/// <param name="questInfo">INFO</param>
	public bool SetData(
		int quest_mst_id,
		RewardSetInfo setInfo,
		GameObject scrollPanel,
		GameObject questInfo,
		int orderNum,
		int questListNo,
		QuestBattleInfo q_battle_info
	)
	{
		if (m_creater != null)
		{
			// The temporary holder from Create is destroyed once real data arrives.
			Destroy(m_creater.gameObject);
		}
		m_reward_info = setInfo.reward_info;
		m_q_battle_info = q_battle_info;																		//情報をこのクラスが参照する用

		bool result = false;																					//リザルト（）獲得済みです？
		m_box_sp.gameObject.SetActive(false);																	//箱

		//影の初期化
		m_item_shadow.SetActive(false);																			//影初期状態

		//エフェクト
		m_box_eff.SetActive(false);

		//すでに受け取っているならば
		if (setInfo.is_get)
		{
			result = true;																						//獲得した状態にしておく

			m_item_info.UpdateIconQuestReward(setInfo.reward_info.item);											//獲得アイテムアイコン更新

			//今回クリアしたクエストのアイテムを取得したものならば
			//※そもそもクリアしていない場合はnullになってます
			//もし演出中の場合だったら、bool値のis_pre_getがtrueの状態になってるので、下の処理が通らない→見た目的に、演出中はから箱って事
			if (DataManager.preQuestClearInfo != null && DataManager.preQuestClearInfo.quest_mst_id == quest_mst_id && !setInfo.is_pre_get)
			{
				// The box is shown only for a reward from the quest just cleared, and only when it
				// was not obtained before that clear.
				m_box_sp.gameObject.SetActive(true);															//箱描画
				m_item_shadow.SetActive(true);																	//影描画です
																												//報酬箱の種類によって、表示を決める
				ChangeBoxColor(m_box_sp, (eTreasureBoxType)m_reward_info.box_type);
				// Scrolls the list so the entry is visible: questListNo 5 gives y = 560 + 1.5 *
				// 210 = 875.
				if (questListNo >= 4)
				{
					var y = 560 + ((questListNo - 3.5f) * 210f);
					scrollPanel.transform.localPosition = new Vector3(scrollPanel.transform.localPosition.x, y,scrollPanel.transform.localPosition.z);
				}

				// IsPlaying reports true until OpenEffectWait finishes.
				m_is_playing = true;																			//再生中にしまーす
				StartCoroutine(OpenEffectWait());
			}

		}
		//アイテムを獲得してないならば

		if (result == false)
		{
			// A reward not yet obtained always shows a closed box colored by its type.
			m_box_sp.gameObject.SetActive(true);				//箱描画
			m_item_shadow.SetActive(true);						//影描画です。
																//報酬箱の色設定
			ChangeBoxColor(m_box_sp, (eTreasureBoxType)m_reward_info.box_type);

		}

		return result;
	}

	//
	//箱の色変更
	//
	private void ChangeBoxColor(UISprite sp, eTreasureBoxType type)
	{
		switch (type)
		{

			// None and Bronze share the same sprite, and only Gold turns on the glow effect; other
			// values leave the sprite unchanged.
			case eTreasureBoxType.None:
				m_box_eff.SetActive(false);
				sp.spriteName = "comp_icon1";
				break;

			case eTreasureBoxType.Bronze:
				m_box_eff.SetActive(false);
				sp.spriteName = "comp_icon1";
				break;

			case eTreasureBoxType.Silver:
				m_box_eff.SetActive(false);
				sp.spriteName = "comp_icon2";
				break;

			case eTreasureBoxType.Gold:
				m_box_eff.SetActive(true);
				sp.spriteName = "comp_icon3";
				break;
		}
	}



	//待機
	private IEnumerator OpenEffectWait()
	{
		m_is_playing = true;															//再生中にしまーす
		Animation anim = GetComponent<Animation>();
		anim.Play();
		while (anim.isPlaying)
		{
			yield return 0;
		}

		// After the animation ends, the box is hidden unless the battle info reports that the
		// completion animation has started.
		if (!m_q_battle_info.IsCompAnimStart())
		{
			m_box_sp.gameObject.SetActive(false);																//箱消しとく
		}
		m_rwd_eff.gameObject.SetActive(false);
		m_is_playing = false;																					//再生終了
	}

	public bool IsPlaying()
	{
		return m_is_playing;
	}

}
