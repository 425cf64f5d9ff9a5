/*
 * Builds and runs the special-area screen. It lays out the scrolling list of event area banners
 * for multi or solo mode, and routes banner taps to stage entry, to item-based unlocking or to the
 * treasure popup. Awake picks the tutorial flags. Start creates the display object and starts
 * SettingAreaBattle, which rebuilds banners from GetSortAreaList filtered by IsShowAreaBtn. The
 * tutorial flags change both the sorting and the display, so that only the sham-battle or
 * challenge banner is placed on the tutorial panel. Update refills the ex ticket once the daily
 * reset passes and steps the mini tutorial, which ExAreaBtnCallback advances past its wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class FieldSpArea : MonoBehaviour {
	#region UI
	public GameObject AreaRoot;
	#endregion

	#region 
	/// <summary>
	/// Set by SettingAreaBattle when the special world is not open. That happens in the coroutine's
	/// synchronous first run, before Start waits on the background, so Start sees it and sends the
	/// player back to FieldTop.
	/// </summary>
	private bool m_is_no_area = false;
	private int m_world_id;
	/// <summary>
	/// Banners currently built. The list is cleared and refilled on every SettingAreaBattle run.
	/// </summary>
	private List<AreaBannerInfo> m_area_btn_list = new List<AreaBannerInfo>();
	private List<GameObject> TreasureQuestList = new List<GameObject>();
	private FieldSpAreaDispInfo m_field_sp_info;
	/// <summary>
	/// Starts as an empty object, so StageDetailInfo in Start still receives one when the world
	/// lookup has not run. Otherwise it is replaced by the lookup of FieldDefine.SPWorldId.
	/// </summary>
	private BattleWorldInfo m_world_info = new BattleWorldInfo();

	private enum eTabType
	{
		Min = 0,
		Multi = 0,
		Solo,
		Max,
	}

	/// <summary>
	/// Current Unix time, refreshed every frame and compared against m_reset_time.
	/// </summary>
	private long m_ts_now = long.MinValue;
	/// <summary>
	/// Unix time of the next ticket refill, computed once in Start.
	/// </summary>
	private long m_reset_time = long.MinValue;

	/// <summary>
	/// True while the Ex mini tutorial is to be shown. ExAreaBtnCallback clears it before
	/// rebuilding, so the rebuild produces the normal list.
	/// </summary>
	private bool m_bTutorialChallange = false;
	/// <summary>
	/// The last treasure or challenge banner created. The mini tutorial raises it to the front
	/// layer, and ExAreaBtnCallback destroys it.
	/// </summary>
	private GameObject m_ex_area_btn;
	private MiniTutorialPlayer m_mini_tuto_player;
	private TutorialItemSpriteInfo m_spInfo;
	private TreasureQuestPopUpInfo m_treasure_pop;

	/// <summary>
	/// States UpdateMiniTutorial walks through in declaration order. It advances one step per
	/// tutorial trigger until Finish.
	/// </summary>
	private enum eTutorialState
	{
		Idle = 0,
		Lithograph,
		ToTreasureHero,
		ToTreasureHeroWait,
		ToTreasureHeroEnd,
		Finish,
	};
	private eTutorialState m_state = eTutorialState.Idle;
	#endregion

	private bool m_bTutorialShamBattle = false;
	private FieldSpAreaLeadShamBattelDramaPlayer m_lead_sham_battel_drama_player = null;
	/// <summary>
	/// Armed in Start and cleared after the refill, so the refill runs at most once per visit to
	/// this screen.
	/// </summary>
	private bool	m_check_ticket_update	= false;
	/// <summary>
	/// Banner whose ticket count Update refreshes. The refill check is skipped while this is null,
	/// that is, when no ex area banner was built.
	/// </summary>
	private AreaBannerInfo m_update_ex_btn;
	private bool m_Init = false;
	private eSpecialBattleMode m_battle_mode;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// The back button is routed to OnClickReturn. Fade-in stays off until Start has applied
		// the background.
		ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickReturn);
		Singleton<SceneManager>.GetInstance().EnableFadeIn(false);

		// Tutorial flags are only set outside solo mode. The sham-battle drama takes precedence,
		// and the challenge flag is considered only when neither the drama nor the main tutorial
		// runs. It is true when IsPlayMiniTutorial reports false for the Ex bit.
		if ( eSpecialBattleMode.Solo != DataManager.battleMode )
		{
			m_bTutorialShamBattle = FieldSpAreaLeadShamBattelDramaPlayer.IsNecessaryDramaPlay();
			if (!m_bTutorialShamBattle && !Singleton<TutorialManager>.GetInstance().IsTutorial())
			{
				// チュートリアルチャレンジと通常を分ける
				m_bTutorialChallange = !Singleton<TutorialManager>.GetInstance().IsPlayMiniTutorial(TutorialManager.eFirstTutorialBit.Ex);
			}
		}
	}

	private IEnumerator Start()
	{
		// INIT
		m_field_sp_info = FieldSpAreaDispInfo.Create( this );

		// システム画面定義 -> フィールドが所有するモードに変更
		this.m_battle_mode = DataManager.battleMode;

		// デフォルトをマルチにする
		if ( eSpecialBattleMode.None == this.m_battle_mode )
		{
			// GetSortAreaList later selects areas with `m_battle_mode == Multi`, so None behaves
			// as multi and Solo selects non-multi areas.
			this.m_battle_mode = eSpecialBattleMode.Multi;
		}


		// The refill is at 17:00 on TimeUtil.Now's day, moved one day on if the tickets were
		// already refilled at or after that moment. Example: last refill today 17:00, now 18:30 →
		// the reset is tomorrow 17:00. Last refill yesterday 17:00, now 18:30 → the reset is today
		// 17:00, which Update finds already passed, so it refills on its first frame.
		System.DateTime reset_time = new System.DateTime(TimeUtil.Now.Year, TimeUtil.Now.Month, TimeUtil.Now.Day, 17, 0, 0);
		if(DataManager.user.ex_ticket_updated >= TimeUtil.GetUnixtime(reset_time))
		{
			reset_time = reset_time.AddDays(1.0);
		}
		m_reset_time = TimeUtil.GetUnixtime(reset_time);
		m_check_ticket_update = true;

		var tutorial_mgr = Singleton<TutorialManager>.GetInstance();
		// During the main tutorial no banners are built; only the tutorial player is set up below.
		if (!tutorial_mgr.IsTutorial())
		{
			// エリア揃えて表示SceneFieldSpAreaBattle
			StartCoroutine(SettingAreaBattle(b_init: true));
		}

		// 背景ロード
		ResourceData res_bg = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(
									CommonUtil.GetBgTextureName(eBgType.QuestSpecial)
									, resource_tag: eResourceTag.WorldMap);
		while (!res_bg.m_is_ready)
		{
			yield return 0;
		}
		// The texture is assigned before fade-in is re-enabled, so the fade starts with the
		// background in place.
		m_field_sp_info.m_bg.mainTexture = res_bg.m_data as Texture;

		// フェードイン開始
		Singleton<SceneManager>.GetInstance().EnableFadeIn(true);
		// フェード中は後続処理をしない
		while (Singleton<SceneManager>.GetInstance().isChangeScene)
		{
			yield return 0;
		}

		// A null result means normal entry, handled in the else branch.
		TutorialFieldSpAreaPlayer tutorial_player = tutorial_mgr.PlayTutorial() as TutorialFieldSpAreaPlayer;
		if (tutorial_player != null)
		{
			tutorial_player.Set(m_field_sp_info, m_field_sp_info.PanelTutorial);
		}
		else
		{
			// BattleLobb画面 ⇒ SP画面(この画面)へ遷移した際に、詳細を開いた状態にする
			// 共闘ロビー
			if (Singleton<SceneManager>.GetInstance().getPrevScene() == "BattleLobby" && DataManager.joinLobbyId > 0 && DataManager.joinLobbyPass > 0)
			{
				// Coming back from BattleLobby with a positive lobby id and pass reopens the stage
				// detail for DataManager.questMstId, using m_world_info as set so far.
				StageDetailInfo.Create(true, m_world_info, DataManager.questMstId, null, m_field_sp_info.m_stage_detail_node);
			} 
			
			// 宝クエスト
			if (Singleton<SceneManager>.GetInstance().getPrevScene() == "FieldStage")
			{
				// Coming back from FieldStage into an area that has an ex campaign reopens the
				// treasure popup.
				QuestExCampaignInfo exArea = DataManager.field.GetExArea( DataManager.areaMstId );
				if ( exArea != null )
				{
					TreasureQuestPopUpInfo.Create( m_field_sp_info.PanelTreasureQuest );
				}
			}


			// 何もスペシャルエリアがない場合、「クエスト画面に戻ります」メッセージ
			if (m_is_no_area)
			{
				// The dialog callback changes scene whatever the result.
				MessageHandle.Handle(eMessageCode.BattleNoneOfEventStage, (result) => { Singleton<SceneManager>.GetInstance().ChangeScene("FieldTop", null); });
			}

			// 広告対応
			if ( false == m_bTutorialShamBattle && false == m_bTutorialChallange )
			{
				// アピールダイアログ表示タイミング "フィールドスペシャル画面"
				var adData = DataManager.interstitial_ad.GetDispInterstitialAd("FieldSpArea");

				// The appeal dialog only shows when neither tutorial flag is set and an ad is
				// configured for this screen.
				if( adData != null )
				{
					FooterController.GetInstance().OpenAppealDialog(adData, null);
				}
			}
		}
	}

	private void Update()
	{
		// The mini tutorial is advanced every frame while its player exists.
		if (m_mini_tuto_player != null)
		{
			UpdateMiniTutorial();
		}
		m_ts_now = TimeUtil.GetUnixtime(TimeUtil.Now);

		if(m_check_ticket_update && m_update_ex_btn != null)
		{
			if(m_ts_now >= m_reset_time)
			{
				m_check_ticket_update = false;
				// The banner and the user data are set to the maximum. m_reset_time is recorded as
				// the update time, so the same comparison in Start places the next reset on the
				// following day.
				m_update_ex_btn.UpdateExTicket(FieldConst.ExTicketMaxNum);
				DataManager.user.ex_ticket = FieldConst.ExTicketMaxNum;
				DataManager.user.ex_ticket_updated = m_reset_time;
			}
		}
	}

	/// <summary>
	/// 戻る処理
	/// </summary>
	public void OnClickReturn()
	{
		// Also registered as the hardware back callback, and as the callback the sham drama
		// restores when it ends.
		SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
		sound_manager.PlaySE(eSound.BUTTON_6);
		var scene = Singleton<SceneManager>.GetInstance();
		scene.ChangeScene("FieldTop", null);
	}

	/// <summary>
	/// 通常エリアへの切り替えを行う
	/// </summary>
	public void OnClickNormalArea()
	{
		SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
		sound_manager.PlaySE(eSound.BUTTON_2);
		var scene = Singleton<SceneManager>.GetInstance();
		scene.ChangeScene("FieldArea", null);
	}

	/// <summary>
	/// 次のページ
	/// </summary>
	public void NextPage()
	{
		// Reached from the page controls through FieldSpAreaDispInfo. b_init false leaves the
		// pager as it is and plays the slide-out of the current banners.
		StartCoroutine(SettingAreaBattle(b_init: false));
	}

	/// <summary>
	/// 前のページ
	/// </summary>
	public void PrevPage()
	{
		StartCoroutine(SettingAreaBattle(b_init: false));
	}

	/// <summary>
	/// エリア情報揃える用処理
	/// </summary>
	/// <param name="b_init">If set to <c>true</c> b_init.</param>
	private IEnumerator SettingAreaBattle(bool b_init)
	{
		// With b_init true the pager is reset and the slide-out is skipped. Either way the old
		// banners are destroyed and new ones are built for the pager's current range.
		m_world_id = FieldDefine.SPWorldId;

		// 初回でない場合は、タブが入れ替わったタイミングと、追加ダウンロードの受け取りで実行されるため、表示エリアをクリーンアップ
		if (b_init)
		{
			m_field_sp_info.m_Pager.Reset();
		}

		// バナーがあったら、消える演出
		if (m_area_btn_list.Count > 0 && b_init == false) 
		{
			for(int i = 0; i < m_area_btn_list.Count; i++)
			{
				TweenPosition tween_pos = m_area_btn_list[i].GetComponent<TweenPosition>();
				// Each banner's TweenPosition is played in reverse to slide it out.
				tween_pos.Play(false);
			}

			if ( m_area_btn_list.Count >= (m_area_btn_list.Count - 1) )
			{
				TweenPosition tween_pos = m_area_btn_list[m_area_btn_list.Count - 1].GetComponent<TweenPosition>();
				// Waits until the last banner's tween disables itself, then pauses 0.1 s before
				// destroying.
				while (tween_pos.enabled)
				{
					yield return 0;
				}
			}

			yield return new WaitForSeconds(0.1f);
		}

		// スクロールを消して、バナーを全て破棄する
		FieldComm.ScrollCancel(this.m_field_sp_info.m_scroll);
		// The scroll stays hidden while it is rebuilt and is shown again after a 0.1 s wait at the
		// end.
		this.m_field_sp_info.m_scroll.SetActive(false);

		// 子要素が0以上の場合に、子要素を破棄して、0になるまで待つ
		if (this.m_area_btn_list.Count > 0)
		{
			// Unity's Destroy takes effect at the end of the frame. The loop waits for childCount
			// to reach zero, so new banners are not created next to old ones.
			WidgetUtil.Destroy.Children(this.m_field_sp_info.m_scroll);
			while (this.m_field_sp_info.m_scroll.transform.childCount != 0)
			{
				yield return 0;
			}
		}
		m_area_btn_list.Clear();

		this.m_field_sp_info.m_scroll.transform.localPosition = new Vector3(0, 0, 0);
		// Scroll position and NGUI clip region (center x, y and size z, w) are reset to the same
		// fixed values on every rebuild.
		this.m_field_sp_info.m_scroll.GetComponent<UIPanel>().clipRange = new Vector4(0, 60, 670, 730);

		// ワールド情報獲得
		Dictionary<int, BattleWorldInfo> world_list = DataManager.field.GetBattleWorldInfoList();
		// The dictionary indexer throws KeyNotFoundException if the special world id is missing
		// from the list.
		m_world_info = world_list[ m_world_id ];
		if (!FieldComm.IsOpenWorld(m_world_info)) 
		{
			m_is_no_area = true;
		}

		// エリア一覧獲得
		BattleAreaInfo[] area_list = null;
		// Depends on m_world_info being set just above.
		area_list = GetSortAreaList(m_battle_mode == eSpecialBattleMode.Multi).ToArray();

		// 共闘&チュートリアルチャレンジ処理
		if (m_bTutorialShamBattle || m_bTutorialChallange)
		{
			// 共闘エリア
			foreach( var item in area_list )
			{
				// Only sham-battle areas, and only during the sham tutorial. These banners are
				// placed on PanelTutorial at a fixed position, not in the scroll.
				if ( item.IsShamBattleArea() && m_bTutorialShamBattle )
				{
					// バナー.アトラス
					ResourceData resource_data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle("Image/" + item.banner_path, resource_tag:eResourceTag.None);
					while (!resource_data.m_is_ready)
					{
						yield return 0;
					}

					// データ
					AreaClearInfo areaClearInfo = DataManager.user.GetAreaClearInfo(item.area_mst_id);
					AreaBannerInfo info = AreaBannerInfo.Create(this.m_field_sp_info.PanelTutorial);
					AreaBannerCallback callback = null;

					// The drama is created once, even if several sham areas exist. It highlights
					// the first sham banner and restores OnClickReturn as the back callback when
					// it finishes.
					if (m_lead_sham_battel_drama_player == null)
					{
						m_lead_sham_battel_drama_player = FieldSpAreaLeadShamBattelDramaPlayer.Create();

						if (null != m_lead_sham_battel_drama_player)
						{
							m_lead_sham_battel_drama_player.SetObject(OnClickReturn, info.gameObject);
							m_lead_sham_battel_drama_player.DramaPlay();
						}
					}

					// 共闘エリア 直接遷移
					callback = new AreaBannerCallback(ShamBattleAreaBtnCallback);
					info.transform.localPosition = new Vector3(0, 50, -100);

					// Tutorial banners always use slot index 0.
					info.SetInfo(0, item, areaClearInfo, resource_data, null, false, callback);
					m_area_btn_list.Add(info);
				}

				if ( item.IsChallengeArea() && m_bTutorialChallange )
				{
					// バナー.アトラス
					ResourceData resource_data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle("Image/" + item.banner_path, resource_tag:eResourceTag.None);
					while (!resource_data.m_is_ready)
					{
						yield return 0;
					}

					// データ
					AreaClearInfo areaClearInfo = DataManager.user.GetAreaClearInfo(item.area_mst_id);
					AreaBannerInfo info = AreaBannerInfo.Create(this.m_field_sp_info.PanelTutorial);
					AreaBannerCallback callback = null;

					// 宝クエストチュートリアル
					if (m_mini_tuto_player == null)
					{
						// The Ex mini tutorial is started only once. The last challenge banner
						// becomes m_ex_area_btn and m_update_ex_btn.
						m_mini_tuto_player = Singleton<TutorialManager>.GetInstance().PlayMiniTutorial(TutorialManager.eFirstTutorialBit.Ex);
					}
					m_area_btn_list.Add(info);
					callback = new AreaBannerCallback(ExAreaBtnCallback);
					m_ex_area_btn = info.gameObject;
					m_update_ex_btn = info;
					info.SetInfo(0, item, areaClearInfo, resource_data, null, true, callback);
				}
			}
		}
		else if( !Singleton<TutorialManager>.GetInstance().IsTutorial() )
		{
			// 非表示情報フィルタリングを行う
			BattleAreaInfo[] disp_area_list = this.GetDispAreaList( area_list );

			// Pager初期化
			// 移行、次ページ・前ページなどのタブによるコンテンツの切り分けを行った際の対策
			m_field_sp_info.m_Pager.Initialize( this.gameObject, disp_area_list.Length );

			// エリア情報出力
			int index = 0;
			// The pager supplies the half-open range [start, end) of indices into disp_area_list.
			int start =	m_field_sp_info.m_Pager.getStartPage();
			int	end   = m_field_sp_info.m_Pager.getEndPage();
			for( int i = start; i < end; i++ )
			{
				if( disp_area_list[i] == null )
				{
					continue;
				}
				
				// エリアボタンの表示可否
				if( !this.IsShowAreaBtn( disp_area_list[i] ) )
				{
					continue;
				}

				// Only open areas get a banner, and index counts created banners only. Example: a
				// range of 0–5 with area 2 closed gives slots 0, 1, 2, 3 for areas 0, 1, 3, 4.
				if( disp_area_list[i].IsOpenArea() )
				{
					// エリアボタン一覧に表示するバナー情報を獲得
					// バナー.アトラス
					ResourceData resource_data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(
													"Image/" + disp_area_list[i].banner_path, resource_tag:eResourceTag.None);
					while (!resource_data.m_is_ready)
					{
						yield return 0;
					}
					// 達成アトラス（実際には、アイテムアトラスが取れている）
					ResourceData item_resource_data = null;
					// A locked area also loads the image of the item needed to open it.
					if (disp_area_list[i].is_lock == true)
					{
						ItemMstInfo item_mst = FieldComm.GetNeedOpenItem(disp_area_list[i]);
						item_resource_data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle("Image/" + item_mst.image_url, resource_tag:eResourceTag.None);
						while (!item_resource_data.m_is_ready)
						{
							yield return 0;
						}
					}

					// データ
					AreaClearInfo areaClearInfo = DataManager.user.GetAreaClearInfo(disp_area_list[i].area_mst_id);
					AreaBannerInfo info = AreaBannerInfo.Create(this.m_field_sp_info.m_scroll);
					m_area_btn_list.Add(info);

					// The ex campaign check comes last, so an ex area gets ExAreaBtnCallback even
					// when it is locked.
					AreaBannerCallback callback = new AreaBannerCallback(DefaultAreaBtnCallback);
					if (disp_area_list[i].is_lock == true)
					{
						// ロック中の場合
						callback = new AreaBannerCallback(LockAreaBtnCallback);
					}

					// The_宝クエスト処理
					QuestExCampaignInfo exArea = DataManager.field.GetExArea( disp_area_list[ i ].area_mst_id );
					if ( exArea != null )
					{
						m_ex_area_btn = info.gameObject;
						callback = new AreaBannerCallback(ExAreaBtnCallback);
						m_update_ex_btn = info;
					}

					info.SetInfo(index, disp_area_list[i], areaClearInfo, resource_data, item_resource_data, false, callback);
					index++;
				}
			}
		}

		// 大本のアイテムを表示する
		yield return new WaitForSeconds(0.1f);
		this.m_field_sp_info.m_scroll.SetActive(true);

		// LOCK解除で画面リロードさせない為の対応
		m_Init = true;
	}

	/// <summary>
	/// エリアボタン表示情報を取得してくる
	/// </summary>
	/// <returns>The disp area list.</returns>
	/// <param name="area_list">Area list.</param>
	private BattleAreaInfo[] GetDispAreaList( BattleAreaInfo[] area_list )
	{
		// Keeps the sorted order and drops any entry IsShowAreaBtn rejects, including null.
		List<BattleAreaInfo>  results = new List<BattleAreaInfo>();
		foreach( BattleAreaInfo area in area_list )
		{
			if( this.IsShowAreaBtn( area ) )
			{
				results.Add( area );
			}
		}

		return results.ToArray();
	}

	/// <summary>
	/// 並び順を獲得
	///    ・解放済みのエリア ⇒ 解放された順
	///    ・以降、ロックなし、解放アイテム所持、解放アイテム未所持の順に、それぞれ優先度順（高い順）
	/// </summary>
	/// <returns>The sort area list.</returns>
	/// <param name="b_multi">If set to <c>true</c> b_multi.</param>
	private List<BattleAreaInfo> GetSortAreaList(bool b_multi)
	{
		// 末尾に集めていく
		List<BattleAreaInfo> area_list = new List<BattleAreaInfo>();

		List<BattleAreaInfo> temp_open_list                  = new List<BattleAreaInfo>();	// 上部 - 解放済み
		List<BattleAreaInfo> temp_lock_list			         = new List<BattleAreaInfo>();	// 中部 - ロックかかっていない
		List<BattleAreaInfo> temp_unlock_list_not_buy	     = new List<BattleAreaInfo>();	// 下部 - 解放用アイテム所持
		List<BattleAreaInfo> temp_unlock_list	             = new List<BattleAreaInfo>();	// 下部 - 解放用アイテム非所持

		// Only event areas whose multi flag matches b_multi are taken. They are split into four
		// groups that are appended in order: opened by item effect, not locked, locked with the
		// opening item held, locked without it.
		foreach (BattleAreaInfo info in m_world_info.area_list)
		{
			// イベント
			if (!info.is_event)
			{
				continue;
			}

			// マルチ or Solo
			if (info.IsMultiArea() != b_multi)
			{
				continue;
			}

			// 共闘エリア
			if ( m_bTutorialShamBattle )
			{
				// During a tutorial the target sham or challenge area goes into the not-locked
				// group, whatever its lock state.
				if( info.IsShamBattleArea() )
				{
					temp_lock_list.Add( info );
					continue;
				}
			}
			// 挑戦エリア
			if ( m_bTutorialChallange )
			{
				if( info.IsChallengeArea() )
				{
					temp_lock_list.Add( info );
					continue;
				}
			}

			//ロック確認 (同時にアイテム所持を確認する)
			if (info.is_lock == true)
			{
				// A locked area counts as opened while FieldComm.IsOpenEffect returns a positive
				// value for it.
				if (FieldComm.IsOpenEffect(info.area_mst_id) > 0)
				{
					//解放済みの場合
					temp_open_list.Add(info);
				}
				else
				{
					ItemMstInfo useItem = FieldComm.IsPossesionOpenItem(info);
					if (useItem != null)
					{
						//未解放かつ、解放用アイテム保持の場合
						temp_unlock_list_not_buy.Add(info);
					}
					else
					{
						//未解放かつ、解放用アイテム非保持の場合
						temp_unlock_list.Add(info);
					}
				}

			}
			else
			{
				temp_lock_list.Add( info );
			}
		}

		//解放済みのエリア
		if (temp_open_list.Count > 1)
		{
			// Two or more opened areas are ordered by SortOpenArea. A single one is appended
			// unchanged.
			area_list.AddRange(SortOpenArea(temp_open_list));
		}
		else if (temp_open_list.Count > 0)
		{
			area_list.AddRange(temp_open_list);
		}

		// ロックがかかってないエリア
		if (temp_lock_list.Count > 0)
		{
			if (temp_lock_list.Count > 1)
			{
				// Descending priority: priorities 3, 10, 5 become 10, 5, 3. List.Sort is unstable,
				// so areas with equal priority may change places.
				temp_lock_list.Sort((a, b) =>
				{
					return b.priority - a.priority;
				});
			}
			area_list.AddRange(temp_lock_list);
		}
		//解放に使用できるアイテムを所持しているエリア
		if (temp_unlock_list_not_buy.Count > 0)
		{
			if (temp_unlock_list_not_buy.Count > 1)
			{
				temp_unlock_list_not_buy.Sort((a, b) =>
				{
					return b.priority - a.priority;
				});
			}
			area_list.AddRange(temp_unlock_list_not_buy);
		}
		//解放条件も未達成かつアイテムも未所持のエリア
		if (temp_unlock_list.Count > 0)
		{
			if (temp_unlock_list.Count > 1)
			{
				temp_unlock_list.Sort((a, b) =>
				{
					return b.priority - a.priority;
				});
			}
			area_list.AddRange(temp_unlock_list);

		}
		return area_list;
	}

	/// <summary>
	/// 解放済みのエリアを解放された順に入れ替え
	/// </summary>
	private List<BattleAreaInfo> SortOpenArea(List<BattleAreaInfo> open_area_list)
	{

		// Collects the used item effects that target any of the given areas.
		List<ItemEffectInfo> itemEffectInfoList = new List<ItemEffectInfo>();

		foreach (var itemArea in open_area_list)
		{
			foreach (var item in DataManager.user.used_item_effect_info)
			{
				if (item.target_id == itemArea.area_mst_id)
				{
					itemEffectInfoList.Add(item);
				}
			}
		}
		// Ascending end_time, so the effect ending soonest comes first.
		itemEffectInfoList.Sort((a, b) =>
		{
			// end_time is compared as long, so distant times keep their order.
			return a.end_time.CompareTo(b.end_time);
		});
		List<BattleAreaInfo> areaSortByItem = new List<BattleAreaInfo>();
		// Maps each sorted effect back to its area, so areas appear in the order of their effects'
		// end times.
		foreach (var itemEffect in itemEffectInfoList)
		{
			foreach (var areaInfo in open_area_list)
			{
				if (itemEffect.target_id == areaInfo.area_mst_id)
				{
					areaSortByItem.Add(areaInfo);
				}
			}
		}
		return areaSortByItem;
	}

	/// <summary>
	/// エリアボタン表示可否
	/// </summary>
	/// <returns><c>true</c>, if show area btn was ised, <c>false</c> otherwise.</returns>
	/// <param name="areaInfo">Area info.</param>
	private bool IsShowAreaBtn( BattleAreaInfo areaInfo )
	{
		if( areaInfo == null )
		{
			return false;
		}

		// 共闘チュートリアル中は共闘エリアのみ表示
		if( m_bTutorialShamBattle )
		{
			// During the sham tutorial, a non-sham area is hidden only when it occupies the sham
			// banner's slot. Every other area stays visible.
			if( FieldDefine.ShamBattleAreaPosId == areaInfo.area_pos_id &&	// バナー配置位置で判定
				!areaInfo.IsShamBattleArea() )
			{
				return false;
			}
		}
		else
		{
			// 通常時は共闘エリアは非表示
			if( areaInfo.IsShamBattleArea() )
			{
				// Outside that tutorial every sham-battle area is hidden.
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// 通常エリアボタンのコールバック
	/// </summary>
	/// <param name="area_banner_info">Area banner info.</param>
	public void DefaultAreaBtnCallback(AreaBannerInfo area_banner_info)
	{
		DataManager.areaMstId = area_banner_info.m_area_mst_id;
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		// -1 marks a normal area entry, with no ex campaign selected.
		DataManager.questExCampaignMstId = -1;
		Singleton<SceneManager>.GetInstance().ChangeScene("FieldStage", null);
	}

	/// <summary>
	/// ロック中エリアボタンのコールバック
	/// </summary>
	/// <param name="area_banner_info">Area banner info.</param>
	public void LockAreaBtnCallback(AreaBannerInfo area_banner_info)
	{
		MessageExDesc desc = new MessageExDesc();
		// The held item decides the confirm branch, and the needed item is named in the empty-item
		// branch.
		ItemMstInfo useItem = FieldComm.IsPossesionOpenItem(area_banner_info.m_area_info);
		ItemMstInfo needItem = FieldComm.GetNeedOpenItem(area_banner_info.m_area_info);
		// If the banner was built as open: enter the stage while the open effect lasts, otherwise
		// warn and switch the banner back to its locked look.
		if (area_banner_info.m_pre_is_open == true)
		{
			//クエストクリア済み
			if (FieldComm.IsOpenEffect(area_banner_info.m_area_mst_id) > 0)
			{
				//解放済みの場合
				DataManager.areaMstId = area_banner_info.m_area_mst_id;
				Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
				DataManager.questExCampaignMstId = -1;
				Singleton<SceneManager>.GetInstance().ChangeScene("FieldStage", null);
			}
			else
			{
				//どうやら解除してないらしい。。。
				MessageHandle.Handle(eMessageCode.OpenAreaLockAlert, null);
				area_banner_info.LockSetting();
				return;
			}
		}
		else if (useItem != null)
		{
			//アイテム用意している場合
			desc.param_7 = useItem.name;
			desc.param_5 = area_banner_info.m_area_info.open_item_use_num;
			// Effect duration for the dialog, in minutes, by integer division by
			// SECOND_PER_MINUTE.
			desc.param_6 = useItem.effect_time / MasterDataDefineLabel.SECOND_PER_MINUTE;

			MessageHandle.Handle(
				eMessageCode.OpenAreaConfirm
				, (result) => 
				{
					if (result == true)
					{
						// Runs only after the player confirms.
						FieldComm.UseOpenArea(area_banner_info.m_area_mst_id, (ret) => 
						{
							if (ret.IsOk())
							{
								// On success the returned used items and effects replace the
								// user's copies. This is what IsOpenEffect and SortOpenArea read.
								DataManager.user.used_item_info = ret.used_item_info;
								DataManager.user.used_item_effect_info = ret.used_item_effect_info;
								area_banner_info.OpenSetting(ret.end_time);
								area_banner_info.m_lock_item_possesion.text = ret.num.ToString();
								// desc is reused, and its item name slot is replaced by the area
								// name for the success dialog.
								desc.param_7 = area_banner_info.m_area_name.text;
								MessageHandle.Handle(eMessageCode.OpenAreaSuccess, (dialog_result) => {}, desc, this.m_field_sp_info.m_stage_detail_node);
							}
							else
							{
								Debug.Log(" Connection Error");
							}
						});
					}
				}
				, desc
				, m_field_sp_info.m_stage_detail_node);
		}
		else
		{
			//アイテム持ってない
			desc.param_7 = needItem.name;
			MessageHandle.Handle(eMessageCode.OpenAreaEmptyItem, (dialog_result) => { }, desc, this.m_field_sp_info.m_stage_detail_node);
		}
	}
	/// <summary>
	/// The_宝クエスト
	/// </summary>
	/// <param name="area_banner_info">Area banner info.</param>
	public void ExAreaBtnCallback(AreaBannerInfo area_banner_info)
	{
		DataManager.areaMstId = area_banner_info.m_area_mst_id;
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);

		// 宝PopUpPrefab
		m_treasure_pop = TreasureQuestPopUpInfo.Create( m_field_sp_info.PanelTreasureQuest );

		if ( m_mini_tuto_player != null)
		{
			// While the mini tutorial waits for its trigger, the tap ends the tutorial step. The
			// challenge banner is destroyed, the trigger fires, the challenge flag is cleared and
			// the list is rebuilt from scratch in normal form.
			if (isMiniTutWaitTrigger())
			{
				Destroy(m_ex_area_btn);
				m_mini_tuto_player.InvokeTrigger();

				// ゲームが進行するまで、チュートリアルのタグがあたらないようにする。
				m_bTutorialChallange = false;

				// エリアを表示し直す
				StartCoroutine( SettingAreaBattle( b_init: true ) );
			}
		}
		
	}

	/// <summary>
	/// 共闘エリアのボタンに対するコールバック
	/// </summary>
	/// <param name="area_banner_info">Area banner info.</param>
	public void ShamBattleAreaBtnCallback(AreaBannerInfo area_banner_info)
	{
		DataManager.areaMstId = area_banner_info.m_area_mst_id;

		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);

		// リード君ドラマ再生中のタップなら再生終了へ遷移
		if (null != m_lead_sham_battel_drama_player &&
			m_lead_sham_battel_drama_player.Step == FieldSpAreaLeadShamBattelDramaPlayer.eStep.ButtonTapWait)
		{
			m_lead_sham_battel_drama_player.Step = FieldSpAreaLeadShamBattelDramaPlayer.eStep.Finish;
		}

		DataManager.questExCampaignMstId = -1;
		Singleton<SceneManager>.GetInstance().ChangeScene("FieldStage", null);
	}

	private void UpdateMiniTutorial()
	{
		// Each step waits until the mini tutorial is playing and waiting for a trigger, acts, then
		// moves on. ToTreasureHeroWait does not fire the trigger itself; the banner tap in
		// ExAreaBtnCallback does.
		switch (m_state)
		{
			case eTutorialState.Idle:
				{
					if (isMiniTutWaitTrigger())
					{
						// Shows the challenge item sprite on the tutorial panel, scaled to 0.8.
						m_spInfo = TutorialItemSpriteInfo.Create();
						m_spInfo.ChallengeAtlasSprite.gameObject.SetActive(true);
						m_spInfo.transform.parent = this.m_field_sp_info.PanelTutorial.transform;
						m_spInfo.transform.localPosition = new Vector3(-135.0f, 45.0f, -100.0f);
						m_spInfo.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);	// 横幅を外にはみ出  ないようにする
						WidgetUtil.Set.Layer( m_spInfo.transform, "Front2D" );			// レイヤー変更
						m_state = eTutorialState.Lithograph;
						m_mini_tuto_player.InvokeTrigger();
					}
				}break;
			case eTutorialState.Lithograph:
				{
					if (isMiniTutWaitTrigger())
					{
						// The sprite closes in its own coroutine while the state machine moves on.
						StartCoroutine( this.SpriteInfoClose() );
						m_state = eTutorialState.ToTreasureHero;
						m_mini_tuto_player.InvokeTrigger();
					}
				}break;
			case eTutorialState.ToTreasureHero:
				{
					if (isMiniTutWaitTrigger())
					{
						m_state = eTutorialState.ToTreasureHeroWait;
						m_mini_tuto_player.InvokeTrigger();
					}
				}break;
			case eTutorialState.ToTreasureHeroWait:
				{
					if (isMiniTutWaitTrigger())
					{
						if ( m_ex_area_btn != null )
						{
							// Brings the challenge banner to the Front2D layer with z -95, so it
							// can be tapped during the tutorial.
							WidgetUtil.Set.Layer( m_ex_area_btn.transform, "Front2D" );
							var pos = m_ex_area_btn.transform.localPosition;
							pos.z = -95.0f;
							m_ex_area_btn.transform.localPosition = pos;
						}
						m_state = eTutorialState.ToTreasureHeroEnd;
					}
				}break;
			case eTutorialState.ToTreasureHeroEnd:
				{
					// Once the player reports End, the tutorial is closed, fade-in is re-enabled
					// and the back button is restored.
					if (m_mini_tuto_player.GetState() == MiniTutorialPlayer.eState.End)
					{
						m_state = eTutorialState.Finish;
						m_mini_tuto_player.End();

						Singleton<SceneManager>.GetInstance().EnableFadeIn(true);
						ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickReturn);
					}
				}break;
			case eTutorialState.Finish:
				{
				}break;
			default:
				{
				}break;
		}
	}

	/// <summary>
	/// チュートリアル用
	/// </summary>
	/// <returns>The info close.</returns>
	private IEnumerator SpriteInfoClose()
	{
		if(m_spInfo != null)
		{
			// Plays the scale tween in reverse and waits for it to finish. Then it destroys the
			// sprite and reactivates the challenge banner.
			m_spInfo.GetComponent<TweenScale>().Play(false);

			TweenScale tween_scale = m_spInfo.GetComponent<TweenScale>();
			while (tween_scale.enabled)
			{
				yield return 0;
			}

			Destroy(m_spInfo.gameObject);
			if(m_ex_area_btn != null)
			{
				m_ex_area_btn.SetActive(true);
			}
		}
	}

	/// <summary>
	/// アイテムの実体化待ち
	/// </summary>
	/// <returns><c>true</c>, if mini wait trigger was ised, <c>false</c> otherwise.</returns>
	private bool isMiniTutWaitTrigger()
	{
		// Callers must check that m_mini_tuto_player is not null first.
		return m_mini_tuto_player.GetState() == MiniTutorialPlayer.eState.Play && m_mini_tuto_player._IsWaitTrigger();
	}
}
