/*
 * Drives the field top screen. Awake hooks the device back button and builds a FieldTopBanner
 * under the banner panel. The Start coroutine waits for the sky background and then for the
 * FieldTopDispInfo textures before fading in. After any scene change finishes, it either hands
 * control to a field-top tutorial or sets up the banners, and it reopens the stage detail when the
 * player returns from BattleLobby with a joined lobby. Update passes frame time and the
 * detail-open flag to the banner every frame. Button handlers play sounds and then open popups,
 * change scenes or load the summoners ranking from the web API, after which the result, summary or
 * list view is shown.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using RENLELIA.Sequence.SummonersRanking;
using RENLELIA.WebAPI.API.SummonersRanking;


public class FieldTop : MonoBehaviour
{
	//--- Inspector ---
	public GameObject AreaTopRoot;
	public GameObject m_webview_root; // ウ゛ェブビューのルート
	public GameObject PanelStageDetail;
	public GameObject PanelMain;
	public GameObject PanelPopup;
	public GameObject PanelBanner;
	public GameObject PanelRanking;
	public UIGrid m_banner_grid;

	private FieldTopBanner fieldTopBanner;

	/// <summary>
	/// Index passed to SceneDefine.GetSceneDesc for FieldTop when the ranking button sets the
	/// footer marquee text.
	/// </summary>
	private const int SummonersRankingMarqueeId = 1;

	//---------------------
	void Awake()
	{
		// Fade-in stays off here and at the top of Start until the display textures are ready, so
		// the screen does not fade in on a half-built layout.
		Singleton<SceneManager>.GetInstance().EnableFadeIn(false);

		// The device back button routes to OnClickReturn, which goes to the Home scene.
		ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickReturn);

		// The banner component is created at runtime, so Setup has to run here, before Update
		// starts calling BannerUpdate on it.
		var banner = new GameObject("FieldTopBanner");
		banner.AddComponent<FieldTopBanner>();
		banner.transform.parent = PanelBanner.transform;
		fieldTopBanner = banner.GetComponent<FieldTopBanner>();
		fieldTopBanner.Setup(m_webview_root, m_banner_grid);
	}
	
	// Use this for initialization
	IEnumerator Start ()
	{
		Singleton<SceneManager>.GetInstance().EnableFadeIn(false);

		// Yields one frame at a time until the serialized sky background reports it is set, so
		// m_bg must be assigned in the Inspector.
		while (m_bg.IsSetBg() != true)
		{
			yield return 0;
		}

		// 素材が出来るまで待つ //
		m_field_top_info = FieldTopDispInfo.Create (PanelMain, this);
		// FieldTopDispInfo loads its three area icons in its own Start coroutine, and this loop
		// waits for that load to finish.
		while (m_field_top_info.IsSetTexture () != true)
		{
			yield return 0;
		}

		Singleton<SceneManager>.GetInstance().EnableFadeIn(true);

		//シーン変更中は待つ
		while (Singleton<SceneManager>.GetInstance().isChangeScene)
		{
			yield return 0;
		}

		// チュートリアル
		var tutorial_player = Singleton<TutorialManager>.GetInstance().PlayTutorial() as TutorialFieldTopPlayer;
		// A non-null player means a field-top tutorial is running; it gets the display info and
		// the area root, and the banner setup and lobby return below are skipped.
		if (tutorial_player != null)
		{
			tutorial_player.Set(m_field_top_info, this.AreaTopRoot.gameObject);
		}
		else
		{
			this.fieldTopBanner.SettingTop();
			// Reopens the stage detail only when coming back from BattleLobby with a positive
			// lobby id and a non-negative pass, using the area id stored in DataManager.
			if (Singleton<SceneManager>.GetInstance().getPrevScene() == "BattleLobby" && DataManager.joinLobbyId > 0 && DataManager.joinLobbyPass >= 0)
			{
				m_world_info = DataManager.field.GetWorldByAreaMstId(DataManager.areaMstId);
				if (m_world_id < 0) m_world_id = FieldDefine.FirstWorldId;

				if (m_world_info != null)
				{
					// 半透明ウィンドウ
					this.b_open_detail = true;
					// b_open_detail stays true until the detail's close delegate clears it, and
					// BannerUpdate ignores flicks while it is true.
					var detail = StageDetailInfo.Create(true, m_world_info, DataManager.questMstId, null, PanelStageDetail, delegate { this.b_open_detail = false; });
					detail.m_field_top = this;
				}
			}
		}

		Singleton<SceneManager>.GetInstance().EnableFadeIn(true);

		// The lead dialog and the auto transition run only when no tutorial is playing.
		if (tutorial_player == null)
		{
			if (FieldComm.IsLeadShamBattle() && !DataManager.isCloseLeadShamBattleDialog)
			{
				LeadMultiDialog.Create(m_webview_root, LeadMultiDialog.eDialogType.LeadShamBattle,
					state =>
					{
						// Only a close by the close button sets the flag, so any other close state
						// leaves it false and the dialog appears again on the next visit.
						DataManager.isCloseLeadShamBattleDialog = (LeadMultiDialog.eCloseState.ClickCloseBtn == state);
					});
			}
			else
			{
				string param = Singleton<SceneManager>.GetInstance().getSceneParam();
				// An "AutoTransition" scene parameter is cleared before the join-ID lobby opens,
				// so the transition fires once.
				if( param == "AutoTransition" )
				{
					if( DLEF.UrlScheme ){ LogManager.debugServerLogLine("sceneParam:"+param); }
					Singleton<SceneManager>.GetInstance().clearSceneParam();
					OnClickJoinIdLobby();
				}
			}
		}
	}
	
	/// <summary>
	/// Starts at int.MinValue; Start replaces any negative value with FieldDefine.FirstWorldId.
	/// </summary>
	private int m_world_id = int.MinValue;
	[SerializeField]
	private BgSkyTexture m_bg;

	/// <summary>
	/// World found for DataManager.areaMstId, set both on the BattleLobby return and after a lobby
	/// search.
	/// </summary>
	private BattleWorldInfo m_world_info;		// ワールド情報

	/// <summary>
	/// True while a stage detail window is open; it is passed to BannerUpdate each frame.
	/// </summary>
	private bool b_open_detail = false;

	// Update is called once per frame
	void Update ()
	{
		// シーン中時間加算
		if (!Singleton<TutorialManager>.GetInstance().IsTutorial()) this.fieldTopBanner.AdvanceSceneTime(Time.deltaTime);

		// Runs every frame, tutorials included; BannerUpdate does nothing while m_field_top_info
		// is still null.
		this.fieldTopBanner.BannerUpdate(this.m_field_top_info, b_open_detail);
	}
	
	//--- 演出関係 -----
	private FieldTopDispInfo m_field_top_info;		// 表示情報

	//--- スペシャルAREAボタンを押した時 ---
	public void OnClickSpecialArea()
	{
		var sound_mng = Singleton<SoundManager>.GetInstance();
		sound_mng.PlaySE(eSound.BUTTON_2);
		BattleModePopUpInfo.Create (PanelPopup);
	}

	//--- 通常AREAボタンを押した時 ---
	public void OnClickNormalArea()
	{
		var sound_mng = Singleton<SoundManager>.GetInstance();
		sound_mng.PlaySE(eSound.BUTTON_2);

		Singleton<SceneManager>.GetInstance().ChangeScene("FieldArea", null);
	}
	
	//--- 参加IDロビィボタンを押した時 ---
	public void OnClickJoinIdLobby()
	{
		// Blocks banner flicks while the lobby popup is open, and the popup's close callback lifts
		// the mask.
		fieldTopBanner.IsFlickMask = true;

		var sound_mng = Singleton<SoundManager>.GetInstance();
		sound_mng.PlaySE(eSound.WINDOW_OPEN01);

		SettingJoinIdLobby();
	}

	//--- [ヘルプボタンを押した時] ---
	public void OnClickHelp()
	{
		// The mask is lifted only when the webview reports "close".
		fieldTopBanner.IsFlickMask = true;
		string path = "help/about_multi";
		WebviewDialog.CreateWebviewWindow(path, delegate (string cb)
		{
			if(cb == "close") {
				fieldTopBanner.IsFlickMask = false;
			}
		}, m_webview_root); // リソースパスを渡す
	}
	
	//--- [公式ロビィボタンを押した時] ---
	public void OnClickLobi()
	{
		CommunityBridge.officialCommunityHandler();
	}

	//--- 征服者ランキング ---
	public void OnClickSummonersRanking()
	{
		SoundManager sound_mng = Singleton<SoundManager>.GetInstance();
		sound_mng.PlaySE(eSound.BUTTON_2);

		// The request runs in a coroutine, so the marquee text is set straight away without
		// waiting for the response.
		StartCoroutine(loadSummonersRanking());

		FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("FieldTop", SummonersRankingMarqueeId));
	}

	/// <summary>
	/// Registered as the OK callback of the ranking result list; it picks the summary or the list
	/// from the model's flag.
	/// </summary>
	private void showSummonersRankingSummaryOrList()
	{
		if(SingletonClass<RankingListModel>.Instance.IsShowSummary())
		{
			ShowSummonersRankingSummary();
		}
		else
		{
			ShowSummonersRankingList();
		}
	}

	private IEnumerator loadSummonersRanking()
	{
		var isLoaded = false;

		var request = new RankingInfoRequest();
		RankingInfoResponse rankingResponse = null;

		// The callback stores the response and fills RankingListModel before the polling loop
		// below sees a non-null response.
		WebAPIRequest.Request<RankingInfoResponse>("summoners_ranking/ranking_info", request , (response) =>
		{
			rankingResponse = response as RankingInfoResponse;
			SingletonClass<RankingListModel>.Instance.Setup(rankingResponse.ranking_list, rankingResponse.show_ranking_summary);
			isLoaded = true;
		});

		// Polls every frame until the callback has stored the response.
		while(rankingResponse == null)
		{
			yield return 0;
		}

		var isExistUserRank = rankingResponse.ranking_list.Any(ranking => ranking.IsUserRanked());

		// Pending results take precedence, then the summary, and otherwise the list opens on its
		// initial tab.
		if(SingletonClass<RankingListModel>.Instance.IsShowResult())
		{
			var rankingResultListView = RankingResultListView.Create(PanelPopup);

			var controller = rankingResultListView.GetComponent<RankingResultListController>();
			controller.OnClickOkCallback += showSummonersRankingSummaryOrList;
			controller.Setup();
		}
		else if(SingletonClass<RankingListModel>.Instance.IsShowSummary())
		{
			var view = RankingSummaryController.Create(PanelPopup);
		}
		else
		{
			ShowSummonersRankingList(true);
		}
	}

	public void ShowSummonersRankingSummary()
	{
		var view = RankingSummaryController.Create(PanelPopup);
	}

	/// <summary>
	/// isInitTab is true only when the list is opened from loadSummonersRanking.
	/// </summary>
	public void ShowSummonersRankingList(bool isInitTab = false)
	{
		var view = RankingListController.Create(PanelPopup, isInitTab);
	}

	//--- 戻るボタンを押した時 ---
	public void OnClickReturn()
	{
		SoundManager sound_mng = Singleton<SoundManager>.GetInstance();
		sound_mng.PlaySE( eSound.BUTTON_6 );
		Singleton<SceneManager>.GetInstance().ChangeScene("Home", null);
	}
	
	/// <summary>
	/// The arrow buttons forward to the banner carousel.
	/// </summary>
	public void OnClickRight()
	{
		fieldTopBanner.OnClickRight();
	}
	public void OnClickLeft()
	{
		fieldTopBanner.OnClickLeft();
	}

	//--- 便利メソッド --- 

	//--- スペシャルエリア用参加IDロビィの設定 ---
	private void SettingJoinIdLobby()
	{
		// 連打防止
		m_field_top_info.SetEnableJoinIdLobbyBtn(false);

		// ロビィ情報の登録
		var info = LobbyPopUpInfo.Create(PanelPopup, () => fieldTopBanner.IsFlickMask = false);

		// The search callback re-enables the join button, then opens the stage detail only when a
		// quest id is set and the popup was not closed.
		info.SetRoomSearch(new SearchIdLobbyCallback(() => {
			// 連打防止解除
			m_field_top_info.SetEnableJoinIdLobbyBtn(true);

			// スペシャルエリアのステージを開く
			if (DataManager.questMstId > 0 && !info.m_is_close)
			{
				// The world and quest lookups both fall back to the BattleNoneOfEventStage message
				// and return without opening the detail.
				m_world_info = DataManager.field.GetWorldByAreaMstId(DataManager.areaMstId);
				if (m_world_info == null)
				{
					// ロビィ入室の場合、クエストに関する情報がない場合は
					Debug.Log("m_world_info is NULL");
					MessageHandle.Handle(eMessageCode.BattleNoneOfEventStage, delegate(bool result)
					{
						;
					});

					return;
				}

				// The quest must belong to the world found for the current area.
				var quest_info = m_world_info.GetQuestInfo(DataManager.questMstId);
				if (quest_info == null)
				{
					// ロビィ入室の場合、クエストに関する情報がない場合は
					Debug.Log("quest_info is NULL");
					MessageHandle.Handle(eMessageCode.BattleNoneOfEventStage, delegate(bool result)
					{
						;
					});

					return;
				}

				// 半透明ウィンドウ
				this.b_open_detail = true;
				// As in Start, b_open_detail stays true until the detail's close delegate runs.
				var detail = StageDetailInfo.Create(true, m_world_info, DataManager.questMstId, null, PanelStageDetail
					, delegate { this.b_open_detail = false; }
				);
				detail.m_field_top = this;
			}
		}));
	}
}
