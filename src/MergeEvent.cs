using UnityEngine;

/// <summary>
/// MergeEvent シーンのルート. UnitMergeSceneController が合成結果を DataManager に入れてから
/// Application.LoadLevelAdditive("MergeEvent") で重ねる: 合成前 (DataManager.beforeMergeBaseUnitInfo) と
/// 合成後のヒーロー, 合成結果 (s_MergeResultInfo) で演出 (UnitMergeEventController, ExpAnime) を流す.
/// 演出中のタップはスキップ, 終わってからのタップで閉じる. 閉じると UnitMergeSceneController が合成画面に戻る
/// (EvolEvent と UnitEvoSceneController.s_bOnEndEvent と同じ形).
/// </summary>
public class MergeEvent : MonoBehaviour
{
	private UnitMergeEventController m_EventCtr;

	void Start()
	{
		MergeResultInfo result = UnitMergeSceneController.s_MergeResultInfo;
		UnitDataInfo after = DataManager.user.GetUnitDataByDataId( result.unit_player_data_id );

		ExpAnime.InitDesc expDesc = new ExpAnime.InitDesc();
		expDesc._beforeGameHero = DataManager.beforeMergeBaseUnitInfo;
		expDesc._afterGameHero = after;
		expDesc._mergeResultInfo = result;
		GetComponent<ExpAnime>().Init( expDesc );

		UnitMergeEventController.InitDesc desc = new UnitMergeEventController.InitDesc();
		desc._beforeGameHero = DataManager.beforeMergeBaseUnitInfo;
		desc._afterGameHero = after;
		m_EventCtr = GetComponent<UnitMergeEventController>();
		m_EventCtr.Init( desc );
		m_EventCtr.Play();
	}

	void OnDestroy()
	{
		UnitMergeSceneController.m_bOnEndEvent = true;
	}

	private void OnClickSkip()
	{
		if( !m_EventCtr.IsEnd() )
		{
			m_EventCtr.Skip();
		}
		else
		{
			Destroy( gameObject );
		}
	}
}
