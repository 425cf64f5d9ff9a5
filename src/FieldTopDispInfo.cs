/*
 * Holds the field top's main panel. Create instantiates its prefab under a parent, links it back
 * to FieldTop, and sets up the summoners ranking block and the matching-stop notice. Its Start
 * coroutine loads the three area icon textures and then sets the flag that FieldTop polls through
 * IsSetTexture. Private click handlers forward each button to FieldTop, and public methods let
 * FieldTop and FieldTopBanner toggle the join-lobby button, the carousel arrows and the ranking
 * reward display.
 */
using UnityEngine;
using System.Collections;

//フィールドトップの表示情報
public class FieldTopDispInfo : MonoBehaviour
{
	//-------
	[SerializeField]
	private GameObject m_objNormalArea;
	[SerializeField]
	private UITexture m_SoloIcon;
	[SerializeField]
	private GameObject m_objSpecialArea;
	[SerializeField]
	private UITexture m_MultiIcon;
	[SerializeField]
	private GameObject m_objJoinIdLobby;
	[SerializeField]
	private UITexture m_LobbyIcon;

	public GameObject Banner;		        // バナー用表示

	public GameObject m_right_arrow;				// 右矢印
	public GameObject m_left_arrow;				// 左矢印

	public GameObject Description;        // ステージ説明

	[SerializeField]
	private UILabel m_SummonersRankingNextRewardLabel;

	[SerializeField]
	private UISprite m_SummonersRankingRewardMark;

	[SerializeField]
	private GameObject m_SummonersRankingGO;

	[SerializeField]
	private GameObject m_SummonersRankingRewardPointGO;

	private FieldTop m_field_top;

	/// <summary>
	/// Stays false until all three icons are assigned, and FieldTop waits on it before fading in.
	/// </summary>
	private bool m_bSetTexture = false;

	//--- 便利メソッド ---
	//テクスチャが出来たかどうか
	public bool IsSetTexture()
	{
		return m_bSetTexture;
	}

	//マスク用にノーマルエリアのテクスチャポジション
	public Vector3 m_v3PosSolo
	{
		get
		{
			return m_objNormalArea.transform.position;
		}
	}

	//マスク用にスペシャルエリアのテクスチャポジション
	public Vector3 m_v3PosMulti
	{
		get
		{
			return m_objSpecialArea.transform.position;
		}
	}


	//--- 生成メソッド ---
	public static FieldTopDispInfo Create(GameObject parent, FieldTop field_top)
	{
		var prefab = Resources.Load("2D/Prefab/FieldTop/FieldTopDispInfo") as GameObject;
		var go = NGUITools.AddChild(parent, prefab);
		var result = go.GetComponent<FieldTopDispInfo>();
		// Has to be set before any button handler runs, because each handler forwards to it.
		result.m_field_top = field_top;

		//-- 征服者ランキング --
		result.setupSummonersRanking();
		//------

		//-- マッチング中止にするかどうか --
		result.SettingMatchingStop();
		//------


		return result;
	}

	void Awake()
	{
		if(DataManager.isReview())
		{
			base.gameObject.transform.FindChild("Lobi").gameObject.SetActive(false);
		}
	}

	IEnumerator Start()
	{
		if(!m_bSetTexture)
		{
			ResourceManager res_mgr = Singleton<ResourceManager>.GetInstance();
			ResourceData res_solo  = res_mgr.LoadAssetbundle("Image/area_top_normal3");
			ResourceData res_multi = res_mgr.LoadAssetbundle("Image/area_top_special3");
			ResourceData res_lobby = res_mgr.LoadAssetbundle("Image/area_top_lobby");
			
			// Waits until all three asset bundles are ready before assigning any texture.
			while (!res_solo.m_is_ready || !res_multi.m_is_ready || !res_lobby.m_is_ready)
			{
				yield return null;
			}
			
			m_SoloIcon.mainTexture  = res_solo.m_data  as Texture;
			m_MultiIcon.mainTexture = res_multi.m_data as Texture;
			m_LobbyIcon.mainTexture = res_lobby.m_data as Texture;

			m_bSetTexture = true;
		}
	}

	//--- マッチング中止にするかどうか ---
	private void SettingMatchingStop()
	{
		MatchingStop stop = DataManager.field.GetMathingStop();

		// Only an Open state hides the stage description and places a matching-stop notice inside
		// the special area.
		if(stop.state == MatchingStopState.Open)
		{
			// ステージ説明 
			Description.SetActive(false);

			// マッチング中止
			var stop_info = MatchingStopDescriptionInfo.Create(this.m_objSpecialArea);
			stop_info.transform.localPosition = new Vector3(15, -180, -1);
			stop_info.TopSetting(stop);
		}
	}

	//--- スペシャルエリアのボタンを押した時 ---
	private void OnClickSpecialArea()
	{
		m_field_top.OnClickSpecialArea();

	}
	
	//--- ノーマルエリアのボタンを押した時 ---
	private void OnClickNormalArea()
	{
		m_field_top.OnClickNormalArea();
	}
	
	//--- 参加IDロビィのボタンを押した時 ---
	private void OnClickJoinIdLobby()
	{
		m_field_top.OnClickJoinIdLobby();
	}

	//--- 右矢印ボタンを押した時 ---
	private void OnClickRight()
	{
		m_field_top.OnClickRight();
	}
	//--- 左矢印ボタンを押した時 ---
	private void OnClickLeft()
	{
		m_field_top.OnClickLeft();
	}

	// バナースクロールボタン
	public void SetArrowEnable( string arrow, bool enable )
	{
		// An unknown name logs an error and falls back to the right arrow.
		GameObject arrow_obj = m_right_arrow;
		switch( arrow )
		{
		case "right":
			arrow_obj = m_right_arrow;
			break;
		case "left":
			arrow_obj = m_left_arrow;
			break;
		default:
			Debug.LogError( "arrow is invalid... " + arrow );
			break;
		}

		// A disabled arrow is made invisible and its collider is turned off, so it cannot be
		// clicked.
		float alpha = ( enable ) ? 1f : 0f;
		arrow_obj.GetComponent<UISprite>().alpha = alpha;
		arrow_obj.GetComponent<BoxCollider>().enabled = enable;
	}
	
	//--- ヘルプボタンを押した時 ---
	private void OnClickHelp()
	{
		m_field_top.OnClickHelp();
	}
	
	//--- 公式ロビィを押した時 ---
	private void OnClickLobi()
	{
		m_field_top.OnClickLobi();
	}
	//-- 参加IDロビィの設定 ---
	public void SetEnableJoinIdLobbyBtn(bool bEnable)
	{
		// Turning the collider off blocks repeated clicks while the lobby popup is open.
		BoxCollider col = m_objJoinIdLobby.GetComponent<BoxCollider>();
		col.enabled = bEnable;
	}

	// 征服者ランキング //
	private void OnClickSummonersRankingList(GameObject sender)
	{
		m_field_top.OnClickSummonersRanking();
	}

	private void setupSummonersRanking()
	{	
		// Shown only when a ranking is open and no tutorial is running; when it is hidden, the
		// reward fields are left as they are.
		bool isVisible  =    DataManager.summonersRanking.IsExistOpenRanking()
						  && !Singleton<TutorialManager>.GetInstance().IsTutorial();

		m_SummonersRankingGO.SetActive(isVisible);

		if(!isVisible)
		{
			return;
		}

// 現在、報酬リストの更新はランキングリストが表示されたタイミングで行っているので、
// 領域TOPのタイミングではあたらしさがうしなわれている。
// しかし、領域TOPのたびに更新するのもおかしいので、
// Updateでは更新しないようにしておく
		UpdateNextRewardPoint();

		UpdateReceivableRewardMark();
	}

	public void UpdateReceivableRewardMark()
	{
		// The mark appears whenever the reward count is above zero.
		bool isVisible = DataManager.user.summoners_ranking_reward_count > 0;
		m_SummonersRankingRewardMark.gameObject.SetActive(isVisible);
	}

	public void UpdateNextRewardPoint()
	{
		bool isVisible = DataManager.user.summoners_ranking_next_reward_point > 0;
		m_SummonersRankingRewardPointGO.SetActive(isVisible);

		if(!isVisible)
		{
			return;
		}

		int nextRequireRewardPoint = DataManager.user.summoners_ranking_next_reward_point;

		string nextPoint = string.Empty;
		// Formats with thousands separators and an NGUI color tag, so 12345 shows as "12,345pt" in
		// yellow.
		nextPoint = string.Format("次の報酬まであと[ffff00]{0:#,0}pt[-]",nextRequireRewardPoint);

		m_SummonersRankingNextRewardLabel.text = nextPoint;
	}
}
