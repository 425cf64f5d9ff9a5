/*
 * Builds the normal-area screen. Start loads the display prefab under AreaRoot. Outside the
 * tutorial it picks the current world, shows the special-area button when any world has its
 * limited field open, and places one button for each open area. Each button's UIButtonMessage
 * calls OnClickArea with the button itself, and m_area_btn_list maps that button back to its area;
 * OnClickArea stores the area id in DataManager and switches to FieldStage. After the fade ends,
 * either a tutorial player takes over the panel or an interstitial appeal dialog may open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 通常エリア画面: ワールドの通常エリアを並べ、選ばれたエリアのステージ一覧 (FieldStage) へ進む.
/// </summary>
public class FieldArea : MonoBehaviour
{
	#region UI
	public GameObject AreaRoot;
	#endregion

	private FieldAreaDispInfo m_field_area_info;
	private BattleWorldInfo m_world_info;
	// エリアボタン → そのエリア
	private Dictionary<GameObject, BattleAreaInfo> m_area_btn_list = new Dictionary<GameObject, BattleAreaInfo>();

	private void Awake()
	{
		// The device back button takes the same path as the on-screen return button.
		ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickReturn);
		// Fade-in is held back until Start has built the screen and turns it back on.
		Singleton<SceneManager>.GetInstance().EnableFadeIn(false);
	}

	private IEnumerator Start()
	{
		// INIT
		GameObject prefab = Resources.Load(FieldConst.AreaDispPrefabPath) as GameObject;
		m_field_area_info = NGUITools.AddChild(AreaRoot, prefab).GetComponent<FieldAreaDispInfo>();

		var tutorial_mgr = Singleton<TutorialManager>.GetInstance();
		// During the tutorial no world is read and no area buttons are made, so m_world_info stays
		// null.
		if (!tutorial_mgr.IsTutorial())
		{
			// ワールド情報獲得 (最後に選んだワールド、チュートリアルのワールドからは最初のワールド)
			if (DataManager.worldId == FieldDefine.TutorialWorldID)
			{
				// The tutorial world is not reused here; it is replaced by the first world.
				DataManager.worldId = FieldDefine.FirstWorldId;
			}
			Dictionary<int, BattleWorldInfo> world_list = DataManager.field.GetBattleWorldInfoList();
			// If the id is not in the list, m_world_info becomes null and SettingArea places
			// nothing.
			world_list.TryGetValue(DataManager.worldId, out m_world_info);

			// 期間限定エリアが開いていればスペシャルエリアボタンを出す
			m_field_area_info.BtnSpecialArea.SetActive(false);
			// Checks every world, not just the current one, and stops at the first one with its
			// field open.
			foreach (BattleWorldInfo each_info in world_list.Values)
			{
				if (each_info.IsOpenSPField())
				{
					m_field_area_info.BtnSpecialArea.SetActive(true);
					break;
				}
			}

			SettingArea();
		}

		// フェードイン開始
		Singleton<SceneManager>.GetInstance().EnableFadeIn(true);
		// フェード中は後続処理をしない
		while (Singleton<SceneManager>.GetInstance().isChangeScene)
		{
			// Yields one frame at a time until the scene change finishes.
			yield return 0;
		}

		// If PlayTutorial returns a player of another type, the as-cast gives null and control
		// takes the appeal-dialog branch.
		TutorialFieldAreaPlayer tutorial_player = tutorial_mgr.PlayTutorial() as TutorialFieldAreaPlayer;
		if (tutorial_player != null)
		{
			tutorial_player.Set(m_field_area_info, m_field_area_info.PanelTutorial);
		}
		else
		{
			// アピールダイアログ表示タイミング "フィールド画面"
			var adData = DataManager.interstitial_ad.GetDispInterstitialAd("FieldArea");
			if (adData != null)
			{
				FooterController.GetInstance().OpenAppealDialog(adData, null);
			}
		}
	}

	/// <summary>
	/// 開いている通常エリアのボタンを、エリアパーツのボタン位置に置く
	/// </summary>
	private void SettingArea()
	{
		if (m_world_info == null)
		{
			return;
		}

		GameObject prefab = Resources.Load(FieldConst.AreaBtnPrefabPath) as GameObject;
		foreach (BattleAreaInfo area_info in m_world_info.GetAreaList(false))
		{
			if (!FieldComm.IsOpenArea(area_info))
			{
				continue;
			}

			GameObject btn = NGUITools.AddChild(m_field_area_info.gameObject, prefab);
			// If no area parts are found for this world and position, the button stays at the
			// prefab's default position.
			AreaParts parts = FieldConst.GetAreaParts(m_world_info.world_id, area_info.area_pos_id);
			if (parts != null)
			{
				btn.transform.localPosition = parts.m_button_pos;
			}
			btn.GetComponent<UILabel>().text = area_info.area_name;

			UIButtonMessage message = btn.GetComponent<UIButtonMessage>();
			message.target = this.gameObject;
			message.functionName = "OnClickArea";
			// The button object is the key, so OnClickArea can find which area was pressed.
			m_area_btn_list[btn] = area_info;
		}
	}

	/// <summary>
	/// エリアボタン: そのエリアのステージ一覧へ
	/// </summary>
	public void OnClickArea(GameObject btn)
	{
		BattleAreaInfo area_info;
		// Calls from objects that were never registered as area buttons are ignored.
		if (!m_area_btn_list.TryGetValue(btn, out area_info))
		{
			return;
		}
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		DataManager.areaMstId = area_info.area_mst_id;
		// Setting -1 clears any campaign id set earlier before the stage list opens.
		DataManager.questExCampaignMstId = -1;
		Singleton<SceneManager>.GetInstance().ChangeScene("FieldStage", null);
	}

	/// <summary>
	/// スペシャルエリアへの切り替えを行う
	/// </summary>
	public void OnClickSpecialArea()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		Singleton<SceneManager>.GetInstance().ChangeScene("FieldSpArea", null);
	}

	/// <summary>
	/// 戻る処理
	/// </summary>
	public void OnClickReturn()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_6);
		Singleton<SceneManager>.GetInstance().ChangeScene("FieldTop", null);
	}
}
