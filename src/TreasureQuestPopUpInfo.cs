/*
 * Create looks up the ex-area info for DataManager.areaMstId once and keeps it. When there is no
 * match, the label keeps its prefab text and Enter does nothing. Entering stores the campaign id
 * in DataManager, then switches to the FieldStage scene.
 */
using UnityEngine;

/// <summary>
/// 宝クエストのポップアップ: 選んだエリア (DataManager.areaMstId) の宝クエスト名を出し,
/// 入るとそのキャンペーンでステージ画面へ, 閉じると消える.
/// </summary>
public class TreasureQuestPopUpInfo : MonoBehaviour
{
	public UILabel m_labelName;

	private QuestExCampaignInfo m_ex_info;

	public static TreasureQuestPopUpInfo Create( GameObject parent )
	{
		GameObject prefab = Resources.Load( "2D/Prefab/FieldSpArea/TreasureQuestPopUp" ) as GameObject;
		GameObject obj = NGUITools.AddChild( parent, prefab );
		TreasureQuestPopUpInfo info = obj.GetComponent<TreasureQuestPopUpInfo>();
		info.m_ex_info = DataManager.field.GetExArea( DataManager.areaMstId );
		if( info.m_ex_info != null ) {
			info.m_labelName.text = info.m_ex_info.ex_campaign_name;
		}
		return info;
	}

	void OnClickEnter()
	{
		if( m_ex_info == null ) {
			return;
		}
		Singleton<SoundManager>.GetInstance().PlaySE( eSound.BUTTON_2 );
		// The id is stored before the scene change, so it is already set when FieldStage starts.
		DataManager.questExCampaignMstId = m_ex_info.quest_ex_campaign_mst_id;
		Singleton<SceneManager>.GetInstance().ChangeScene( "FieldStage", null );
	}

	void OnClickClose()
	{
		Singleton<SoundManager>.GetInstance().PlaySE( eSound.WINDOW_CLOSE );
		Destroy( gameObject );
	}
}
