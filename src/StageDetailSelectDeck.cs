/*
 * Runs the deck picker on the stage detail screen. Setup loads the last used deck, adds a
 * recording toggle for solo quests where recording is supported, and builds icons with CreateDeck.
 * Arrow buttons and flicks detected in Update call RotateDeck, which wraps the deck number, saves
 * it as the last deck, recolors the parent's difficulty and runs RotateProcess to slide the icons
 * out before rebuilding them. After OnClickShareIcon enters helper selection, tapping an icon
 * marks that slot and SetFriendShareHero puts the friend's unit into it; holding an icon opens a
 * detail window. m_is_mask and m_is_playing block input while a window is open or the slide is
 * running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StageDetailSelectDeck : MonoBehaviour
{

	public UILabel m_party_no;//部隊番号

	public GameObject m_deck_list;//デッキのリストを入れとく親オブジェクト

	public GameObject m_right_button;
	public GameObject m_left_button;
	public GameObject m_pager_btn;
	public GameObject m_select_arrow;

	public GameObject m_right_rope;
	public GameObject m_left_rope;

	public GameObject m_share_hero_btn;

	/// <summary>
	/// Slot index that currently holds the friend's unit, or -1 for none.
	/// </summary>
	[NonSerialized] public int m_share_select_id = -1;//フレンド協力者ボタン押した際に一時的に入れとくやつ
	[NonSerialized] public bool m_is_share_select = false;			//フレンド協力者選択かどうか

	[SerializeField] private UILabel					m_lbl_happiness             = null;// Happiness

	/// <summary>
	/// Phase that Update advances each frame to pulse the selected icon's color.
	/// </summary>
	private Angle m_angle = new Angle(0f);											//選択中のキャラの光らす関数

	private bool m_is_multi = false;											//協力プレイクエストかどうか
	private bool m_is_playing = false;											//演出中かどうか

	private StageDetailInfo m_parent = null;

	/// <summary>
	/// Zero-based deck index; the party label shows it plus one.
	/// </summary>
	private int m_current_deck_no = -1;		//今表示しているデッキの番号
	private int m_last_deck_data_id = -1;		//ラストにいれてた部隊のIDとっとく

	/// <summary>
	/// Slot tapped during helper selection, or -1; Update pulses its color while it is set.
	/// </summary>
	private int m_select_id = -1;//開いてるバトルアイコンのカウント
	/// <summary>
	/// deck_unit_data_id of the unit that the friend replaces, or -1.
	/// </summary>
	private int m_change_deck_unit_data_id = -1;// 交換するデッキにセットされてるユニットのID

	private FriendInfo m_friend_info;			// 協力者キャラの情報
	private List<UnitIconController> m_icon_list = new List<UnitIconController>();// 表示用リスト
	[NonSerialized] public long m_change_player_data_id = -1;		//フレ申請に使用。変更するキャラのplayer_data_idをいれとく。
	/// <summary>
	/// All widgets under the selected icon; SetSelectIconColor recolors exactly these.
	/// </summary>
	private UIWidget[] m_icon_sprites = null;

	private bool m_is_join_lobby = false;

	private QuestInfo m_quest_info = null;
	public QuestInfo quest_info { get { return m_quest_info; } }

	public MovieRecordToggleController m_lobi_btn = null;

	private float m_tch_x = -1f;												//タッチ開始位置
	private float m_tch_y = -1f;												//タッチ開始位置
	private float m_move_x = -1f;												//移動位置ずらす用

	private bool m_is_tch = false;												//タッチしてるか
	private bool m_is_enable_tch = false;										//タッチを受け付けるか。どれか開いてたらタッチ出来ないように
	private bool m_is_frick = false;											//フリックをしてるか
	private bool m_is_pos_save = false;											//今座標を保存しようとしているか

	public	bool m_is_mask = false;												//UIをロック
	private	bool m_is_open_detail = false;

	private bool m_is_flick = false;											//フリックしてるか

	public bool b_limit_deck = false;

	public GameObject m_ranking_btn;

	//--------------------------------------------------------------------------------------
	//外部から触る系
	//--------------------------------------------------------------------------------------
	//遷移する時に必要になるかものの情報
	public int GetDeckNo() { return m_current_deck_no; }
	public FriendInfo GetFriendInfo() { return m_friend_info; }
	public int GetChangeDeckUnitDataId() { return m_change_deck_unit_data_id; }

	//フレンドからの協力してきた人を呼んどく部分
	public void SetFriendShareHero(FriendInfo friend_info, bool isOnlyClose = false)
	{
		// データ格納
		if (friend_info != null || !isOnlyClose)
		{
			// A null friend with isOnlyClose keeps the current friend, so only the cleanup below
			// runs.
			m_friend_info = friend_info;
			m_change_deck_unit_data_id = -1;
		}

		// 協力者枠を指定した枠に上書き
		if (friend_info != null && m_select_id > -1)
		{
			// Rebuilds the deck with the slot index as skip_no, then draws the friend's unit and
			// level over that slot.
			m_share_select_id = m_select_id;
			CreateDeck(m_current_deck_no, m_select_id);																// デッキ再表示
			m_icon_list[m_select_id].Refresh(friend_info.share_unit);												// 協力者キャラをセット

			// 表示まわり
			m_icon_list[m_select_id].m_Level.text = "Lv." + friend_info.share_unit.level;							// レベル表示
			m_icon_list[m_select_id].m_Level.gameObject.SetActive(true);												// レベル表示ON
			m_icon_list[m_select_id].DisableGeneralText();															// 「ジェネラル」マスク非表示
			m_icon_list[m_select_id].m_Level.transform.localPosition = new Vector3(-15f, -46f, -50f);								// レベル文字位置
			m_icon_list[m_select_id].SetShareHeroMark(true);															// フレンドマーク表示
			m_icon_list[m_select_id].m_Level.transform.localScale = new Vector3(32f, 32f, 0f);									// レベル文字サイズ

			DeckDataInfo deck_info = DataManager.user.GetDeckDataByDeckNo(m_current_deck_no);						// デッキデータ取得
			m_change_deck_unit_data_id = deck_info.deck_unit_list[m_select_id].deck_unit_data_id;	// 差し替えるキャラのdeck_unit_data_idを格納

			// 幸せ度再表示
			m_lbl_happiness.text = (deck_info.GetHappiness(m_select_id) + friend_info.share_unit.happiness).ToString();
		}

		// This cleanup runs on every call: the arrows come back, the pulse color is reset and the
		// selection is cleared.
		DisableBrankLabel();											//ランクや幸運超越表示を消す
		SetIsShareHeroSelect(false);											//フレンドボタンがタッチできるようにする
		SetSelectIconColor (new Color (1f, 1f, 1f, 1f));						//選択中のキャラの光を消す
		m_select_id = -1;														//選択中のキャラを消す
	}

	//--------------------------------------------------------------------------------------

	public void Setup(StageDetailInfo parent, QuestInfo quest, bool is_join_lobby)
	{
		m_quest_info = quest;

		m_is_multi = quest.is_multi;
		m_is_join_lobby = is_join_lobby;

		m_parent = parent;
		m_last_deck_data_id = DataManager.user.last_deck_data_id;
		// The deck index is looked up from the last used deck's data id.
		m_current_deck_no = DataManager.user.GetDeckNo(m_last_deck_data_id);

		LobiManager lobi = Singleton<LobiManager>.GetInstance();
		lobi.RecType = eLobiRecType.None;
		// The recording toggle is added only for non-multi quests when recording is supported.
		if (quest.is_multi == false && lobi.IsRecSupported())
		{
			m_lobi_btn = MovieRecordToggleController.Create();

			DebugUtils.Assert(m_lobi_btn != null, "MovieRecordToggleController is null why?");

			if(m_lobi_btn != null)
			{
				WidgetUtil.Set.Parent(m_lobi_btn.gameObject, this.gameObject, new Vector3(147, 276, 0));
				m_lobi_btn.Init();
				m_lobi_btn.Refresh(false);
			}
		}

		CreateDeck(m_current_deck_no);//デッキ作成
	}

	//
	//デッキ作成
	//
	private void CreateDeck(int deck_no, int skip_no = -1)
	{
		// Destroys every existing icon and rebuilds the list, so m_icon_list index i always
		// matches deck slot i, which OnClickIcon and SetFriendShareHero rely on.
		WidgetUtil.Destroy.Children(m_deck_list.gameObject);										//全削除
		m_icon_list.Clear();																		//アイコンリストのクリア

		DeckDataInfo data = DataManager.user.GetDeckDataByDeckNo(deck_no);							//要求デッキ番号から情報取得
		// If the quest has a limit and the parent's job limit check fails, each icon's color
		// change is disabled below.
		b_limit_deck = m_parent.SettingJobLimit();

		if (data != null)
		{

			//デッキ-作成-
			for (int i = 0; i < data.deck_unit_list.Length; i++)
			{
				UnitDataInfo unit_data = DataManager.user.GetUnitDataByDataId(data.deck_unit_list[i].unit_player_data_id);		//ユニット情報取得

				UnitIconController icon = UnitIconController.Create();				//アイコン作成しとく
				icon.name = i.ToString();
																					// タッチ判定を入れるかどうか
				if (unit_data == null)
				{
					icon.RefreshEmpty();
				}
				else
				{
					var player_unit		= DataManager.unit.GetPlayerUnit(unit_data.unit_player_mst_id);
					icon._EnableHoldCallback	= UnitSceneUtil.IsTypeHero(player_unit);
				}

				icon.transform.parent = m_deck_list.transform;
				// Slots are 115 apart: slot 0 sits at x -230 and slot 4 at x 230.
				icon.transform.localPosition = new Vector3(-230f + (115f * i), 0f, -10f);
				icon.transform.localScale = new Vector3(0.85f, 0.85f, 1f);

				icon.m_Level.transform.localPosition = new Vector3(icon.m_Level.transform.localPosition.x, icon.m_Level.transform.localPosition.y, -10f);

				if ((m_quest_info != null && m_quest_info.IsQuestLimit()) && !b_limit_deck)
				{
					icon.GetComponent<UnitIconColorChange>().setEnable(false);
				}

				// The slot index is passed as the id that the click and hold callbacks receive.
				icon.Init(i, OnClickIcon, OnHoldIcon);//コールバック作る
				icon.Refresh(unit_data);//各キャラに合わせてアイコン設定
				icon.SetPartyIcon(false);
				icon.SetActiveLockIcon(false);

				if (m_quest_info != null && m_quest_info.is_multi == false)
				{
					icon.SetFlipBetweenShareAndPlus(false);
					icon.DisableShareHeroMark();
				}

				m_icon_list.Add(icon);

				DisableBrankLabel();
			}
			m_lbl_happiness.text = data.GetHappiness(skip_no).ToString();
		}

		//各ラベルを設定
		m_party_no.text = (deck_no + 1).ToString();									//デッキ番号設定
		// The pager marker moves 25 per deck: deck 0 at x -50 and deck 4 at x 50.
		float x = -50f + ((float)deck_no * 25);
		m_pager_btn.transform.localPosition = new Vector3(x, 0f, 0f);
	}

	//
	//デッキ回転
	//
	private bool RotateDeck(bool b_right)
	{
		// Returns false while the slide is running, so callers play no sound and the deck number
		// does not change.
		if (m_is_playing)
		{
			return false;
		}

		// Switching decks drops any chosen helper.
		m_friend_info = null;										//フレンド情報リセット
		m_change_deck_unit_data_id = -1;
		m_share_select_id = -1;
		int prev_no = m_current_deck_no;
		if (b_right)
		{
			++m_current_deck_no;
			// Going right past the last deck wraps to 0; going left from 0 jumps to deck 4.
			if (m_current_deck_no == UnitDefine.UnitDeckNum)
			{
				m_current_deck_no = 0;
			}
			else if (m_current_deck_no > UnitDefine.UnitDeckNum)
			{
				m_current_deck_no = m_current_deck_no % UnitDefine.UnitDeckNum;
			}
		}
		else
		{
			--m_current_deck_no;
			if (m_current_deck_no < 0)
			{
				m_current_deck_no = 4;
			}
		}

		// Stores the new deck as last used, so the next Setup opens on it.
		DataManager.user.last_deck_data_id = DataManager.user.GetDeckDataByDeckNo(m_current_deck_no).deck_data_id;
		FieldComm.ChangeDiffColor(
			m_parent.m_stage_panel,
			m_quest_info
		);
		if(m_parent.m_field_stage != null )
		{
			m_parent.m_field_stage.ChangeDiffColor();
		}

		StartCoroutine(RotateProcess(prev_no, m_current_deck_no, b_right));
		return true;
	}

	private IEnumerator RotateProcess(int prev_no, int next_no, bool b_right)
	{
		m_is_playing = true;

		// Going right slides the icons left by 500, and going left slides them right.
		float offset = 500f;																						// 回転方向で移動方向は逆にする
		if (b_right)
		{
			offset = -500f;
		}

		List<Transform> list = new List<Transform>();																//リスト用意
		foreach (Transform child in m_deck_list.transform)															//子オブジェクト参照して入れとく
		{
			list.Add(child);																						//子参照
		}

		//左に回る
		if (b_right)																								//右回転
		{
			// Icons are staggered 0.02 s apart, starting from slot 0 when going right and from the
			// last slot when going left, so the leading edge moves first.
			for (int i = 0; i < list.Count; ++i)																	//リスト分回す
			{
				Transform t = list[i];																						//順番に対応するリスト情報取得

				Vector3 p = t.localPosition;																				//現在位置取得
				TweenAlpha.BeginAll(t.gameObject, 0.12f, 0f, 0.02f * i);												//透明アニメ
				TweenPosition tw = TweenPosition.Begin(t.gameObject, 0.66f, (new Vector3(p.x + offset, p.y, p.z)));		//回転に合わせて移動
				tw.delay = 0.02f * i;																					//0.02f秒おきに
			}
		}
		//右に回る
		else//左回転
		{
			int idx = 0;
			for (int i = list.Count - 1; i >= 0; --i)																//リスト分回す
			{
				Transform t = list[i];																						//順番に対応するリスト情報取得

				Vector3 p = t.localPosition;																				//現在位置取得
				TweenAlpha.BeginAll(t.gameObject, 0.12f, 0f, 0.02f * idx);												//透明アニメ
				TweenPosition tw = TweenPosition.Begin(t.gameObject, 0.66f, (new Vector3(p.x + offset, p.y, p.z)));		//回転に合わせて移動
				tw.delay = 0.02f * idx;																					//0.02f秒おきに
				idx++;
			}
		}

		// After 0.25 s the deck is rebuilt while the 0.66 s slides are still running; CreateDeck
		// destroys the sliding icons.
		yield return new WaitForSeconds(0.25f);										// 演出待ち
		CreateDeck(m_current_deck_no);												// デッキ再表示
		m_is_playing = false;
	}

	//協力者選択中かどうかのフラグでボタンの制御
	private void SetIsShareHeroSelect(bool flag)
	{
		// The deck arrows are hidden while helper selection is active.
		bool f = !flag;
		if (m_right_button != null)
		{
			m_right_button.SetActive(f);
		}
		if (m_left_button != null)
		{
			m_left_button.SetActive(f);
		}
	}


	private void Update()
	{
		// Flicks count only when nothing is masked and no tutorial is running. m_is_flick allows
		// one rotation per touch until every finger is lifted.
		if (m_is_mask == false && Menu.GetInstance().isEnableMask() == false && !Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			eFlickState state = FlickController.CheckFlickState(0.1f, 0.9f, 0.45f, 0.6f, 0.1f, -0.1f);
			if (state == eFlickState.Right && !m_is_flick)
			{
				m_is_flick = true;
				this.OnClickRight();
			}

			if (state == eFlickState.Left && !m_is_flick)
			{
				m_is_flick = true;
				this.OnClickLeft();
			}

			if (Input.touchCount <= 0)
			{
				m_is_flick = false;
			}
		}

		if (m_select_id != -1)																						// 選択中のキャラ振動エフェクト
		{
			if (m_icon_sprites != null)
			{
				// The phase advances 5 degrees per frame, so one cycle takes 72 frames. rad_value
				// runs from 0 to 1: at 1 the color is (1, 253/255, 1, 1), and at 0 it is (1,
				// 172/255, 0, 70/255).
				m_angle += (2f * (float)Math.PI) * (5f / 360f);
				float rad_value = 0.5f + (float)Math.Sin(m_angle.Value) / 2f;
				Color col = new Color(1f, ((81f * rad_value) + 172f) / 255f, (rad_value), ((185f * rad_value) + 70f) / 255f);
				SetSelectIconColor (col);
			}
		}
	}

	//指定アイコンの色を変えるやつ
	public void SetSelectIconColor (Color color)
	{
		if (m_icon_sprites != null)
		{
			for (int i = 0; i < m_icon_sprites.Length; i++)
			{
				UIWidget sprite = m_icon_sprites [i];
				sprite.color = color;
			}
		}
	}

	//ボタンだから引数いらないのでごめんなさい。
	private void OnClickLeft()
	{
		if (RotateDeck(false))
		{
			SoundManager sm = Singleton<SoundManager>.GetInstance();
			sm.PlaySE(eSound.BUTTON_2);
		}
	}

	//ボタンだから引数いらないのでごめんなさい。
	private void OnClickRight()
	{
		if (RotateDeck(true))
		{
			SoundManager sm = Singleton<SoundManager>.GetInstance();
			sm.PlaySE(eSound.BUTTON_2);
		}
	}

	/// <summary>
	/// アイコンタッチ
	/// </summary>
	/// <param name="id">ID.</param>
	public void OnClickIcon(int id)
	{
		// Acts only in helper selection mode, on solo quests, while no detail window is open.
		if (m_is_multi || m_is_open_detail || !m_is_share_select)
		{
			return;
		}

		// Tapping the slot that already holds the friend asks for confirmation; on yes the helper
		// is removed and the deck is rebuilt.
		if (id == m_share_select_id)
		{
			MessageHandle.Handle(eMessageCode.BattleCancelShareHero, (result) => {

				if (result == true)
				{
					m_share_select_id	= -1;						// 選択解除
					m_friend_info		= null;						// 協力者データ削除

					CreateDeck(m_current_deck_no);					// デッキ再表示
					m_is_mask = false;
				}

			});
		}
		else
		{
			m_select_id = id; 												//アイコンにあったスプライト格納
			m_select_arrow.SetActive(true);									//矢印だす

			// Runs before m_icon_sprites is replaced, so the previously selected icon goes back to
			// its normal or greyed color.
			IconColorReset();//選択中のアイコンに色をつけるから色を戻す

			var obj = m_icon_list[id].gameObject;											// 対象アイコンのGameObject
			m_icon_sprites = WidgetUtil.FindChild.GetAll<UIWidget>(obj.transform);			// その要素のImage
			DeckDataInfo data = DataManager.user.GetDeckDataByDeckNo(m_current_deck_no);	//デッキ情報取得
																							//選択したユニットのplayer_data_id
			m_change_player_data_id = data.deck_unit_list[id].unit_player_data_id;

			// The arrow moves to 140 below the tapped icon.
			Vector3 pos			= new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - 140, obj.transform.localPosition.z);
			TweenPosition.Begin(m_select_arrow, 0.2f, pos);

			m_select_arrow.transform.localScale = new Vector3(1f, 1f, 1f);
			m_parent.SetFriendShareBtn(true);									//フレンドからの人呼ぶボタン有効にする
		}
	}

	/// <summary>
	/// アイコン長押し
	/// </summary>
	/// <param name="id">ID.</param>
	void OnHoldIcon(int id)
	{
		UnitDataInfo unit_data = null;
		// Holding the friend's slot shows the friend's unit; if the friend data is gone, the slot
		// is reset and an error message is shown.
		if (id == m_share_select_id)
		{
			if (m_friend_info != null)
			{
				unit_data = m_friend_info.share_unit;
			}
			else
			{
				// エラー
				m_share_select_id	= -1;						// 選択解除
				m_friend_info		= null;						// 協力者データ削除

				CreateDeck(m_current_deck_no);					// デッキ再表示
				m_is_mask = false;

				MessageHandle.Handle(eMessageCode.BattleShareHeroFriendNull, (flag) => {
					//エラー処理なのでOKのタッチはなにもしない。
					return;	});
			}
		}
		else
		{
			DeckDataInfo data = DataManager.user.GetDeckDataByDeckNo(GetDeckNo());
			unit_data = DataManager.user.GetUnitDataByDataId(data.deck_unit_list[id].unit_player_data_id);
		}

		if (unit_data != null)
		{
			// Input stays masked until the detail window's callback clears both flags.
			m_is_mask = true;
			m_is_open_detail = true;
			FlickController.Reset ();
			UnitDetailWindowController udwc = UnitDetailWindowController.Create();
			udwc.initialize(unit_data, () => {
				// アイコン押した先でロック解除される
				m_is_open_detail = false;
				m_is_mask = false;
			}, false);
		}
	}

	/// <summary>
	/// 助っ人キャラ選択
	/// </summary>
	private void OnClickShareIcon()
	{
		if (m_is_multi)
		{
			return;
		}

		//ブラウザ遷移防止用
		ApePlugin.ButtonInterface.SetBackBtnCallback(null);
		if( m_lobi_btn != null )
		{
			m_lobi_btn._EnableRecordTogggle = false;
		}

		m_parent.m_is_open_share	= true;			// 助っ人画面表示中である
		m_is_mask					= true;
		m_is_share_select			= true;			// 助っ人選択モードへ変更

		m_share_hero_btn.SetActive(false);
		m_parent.m_help_icon.SetActive(false);

		SetIsShareHeroSelect(true);					// 左右ボタン非表示
		m_parent.StartSelectUnitMode();				// 「自分のキャラから選択する」表示
		DisableBrankLabel();						// ランクや幸運表示を消す
	}

	/// <summary>
	/// ランキングボタンを押した時の処理
	/// </summary>
	private void OnClickRanking()
	{
		Menu.ReqSetEnableMask (true, null);

		SoundManager sm = Singleton<SoundManager>.GetInstance ();
		sm.PlaySE(eSound.BUTTON_2);

		StartCoroutine(GetRanking());
	}

	/// <summary>
	/// ランキング参照
	/// </summary>
	/// <returns>The ranking.</returns>
	IEnumerator GetRanking()
	{
		//ボタンの縮小の演出が終わるまで処理を止める。
		while(m_ranking_btn.GetComponent<TweenScale>().enabled)
		{
			// Waits frame by frame until the ranking button's shrink tween has finished.
			yield return 0;
		}

		// The dialog parent comes from whichever screen is present; later checks override earlier
		// ones, so the guild panel wins if several are set.
		var parent = null as GameObject;
		if (m_parent.m_field_stage  != null)	parent = m_parent.m_field_stage.m_panel_dialog;
		if (m_parent.m_field_top    != null)	parent = m_parent.m_field_top.PanelRanking;
		if (m_parent.m_friend       != null)	parent = m_parent.m_friend.m_panel_ranking;
		if (m_parent.m_guild        != null)	parent = m_parent.m_guild.PanelRanking;

		FieldRankingPopUpInfo.Create(this, parent);
	}

	private void DisableBrankLabel()
	{
		foreach (var i in m_icon_list)
		{
			// Icons whose _HeroMstID is 0 or below have their level, general text, plus, extra and
			// happiness display hidden.
			if (i._HeroMstID <= 0)
			{
				i.DisableLv();
				i.DisableGeneralText();
				i.DisablePlus();
				i.DisableEx();
				i.DisableHappiness();
			}
		}
	}

	//アイコン全体の色が変わっていたら戻す
	public void IconColorReset()
	{
		Color a = new Color(1, 1, 1);
		Color b = new Color(0.4f, 0.4f, 0.4f);

		// White is used when the quest has no limit or the parent's job limit check passes;
		// otherwise grey (0.4). Neither has any effect while m_icon_sprites is null.
		if (m_icon_sprites != null && m_quest_info != null &&
			(!m_quest_info.IsQuestLimit () || (m_quest_info.IsQuestLimit () && m_parent.CheckJobLimitDeck()))) {
			SetSelectIconColor (a);
		} else {
			SetSelectIconColor (b);
		}
	}
}
