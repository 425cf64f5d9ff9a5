/*
 * Drives one player slot in the lobby. Init must run first, because it sets the slot number and
 * the lobby manager. UpdateInfo takes the slot's packet, fills the name and item-effect UI and
 * starts CreatePlayerData. That coroutine gets the deck, either locally or by waiting for
 * UpdateDeckInfo, then builds unit icons and loads the character model. Update runs a per-frame
 * state machine on m_mode. Outside requests (Exit, Battle) are parked in m_req_mode and applied
 * only once the slot is in Room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyPlayer : MonoBehaviour
{
	public Transform m_CharacterRoot = null;
	public GameObject m_CharacterInfo = null;
	public GameObject dummy_col = null;

	private HomeCharacterController m_chara_cont = null;
	private LobbyManager m_lobby_manager = null;

	/// <summary>
	/// Pending status change set by UpdateInfo (Exit) or StartBattle; None means nothing is
	/// pending. A request made while still IsReady or Enter waits until the slot reaches Room.
	/// </summary>
	private eLobbyPlayerStatus m_req_mode = eLobbyPlayerStatus.None;

	public LobbyPlayerTab		m_LobbyPlayerTab = null;
	public LobbyPlayerInfo		m_LobbyPlayerInfo = null;
	public LobbyDeckInfo		m_LobbyDeckInfo = null;

	/// <summary>
	/// Set true whenever UpdateInfo gets past the exit guard; nothing in this class resets it.
	/// </summary>
	public bool					m_init = false;
	private int m_user_no = 0;
	private eLobbyPlayerStatus	m_mode = eLobbyPlayerStatus.NotEntry;
	public PacketLobbyPlayerData m_user_data = null;

	private List<LobbyPlayerDeck> m_lobby_player_deck_list = new List<LobbyPlayerDeck>();
	private UnitDataInfo[] m_unit_info = null;
	private Transform	m_model = null;
	/// <summary>
	/// Guards the one-time entrance motion in Update; cleared when an exit finishes so the next
	/// occupant plays it again.
	/// </summary>
	private bool		b_init_unit = false;
	/// <summary>
	/// True while the exit motion plays; it makes UpdateInfo ignore packets, holds
	/// CreatePlayerData's wait loop and blocks the entrance motion.
	/// </summary>
	private bool		b_exit_unit = false;

	[Header("Ex")]
	private ExTicketInfo m_ex_ticket_info = null;
	private QuestExCampaignInfo	m_ex_info = null;

	/// <summary>
	/// m_ex_info is loaded before PlayerDispDisable because that method checks it to switch the tab
	/// to treasure layout.
	/// </summary>
	public void Init(int user_no, LobbyManager mgr)
	{
		m_user_no = user_no;

		m_ex_info = DataManager.field.GetExArea(DataManager.areaMstId);

		PlayerDispDisable();

		DeletePlayerData();

		m_lobby_manager = mgr;
	}

	/// <summary>
	/// A null packet for an occupied slot requests Exit. The same room_user_no only refreshes item
	/// effects. A different player clears the old one before the new data is shown.
	/// </summary>
	public void UpdateInfo(PacketLobbyPlayerData player_data, bool is_host)
	{
		//退室処理中は情報の更新処理は行わない
		if (b_exit_unit) { return; }

		//プレイヤー情報取得
		if (m_user_data != null)
		{
			if (player_data == null)
			{
				//退場処理開始
				m_req_mode = eLobbyPlayerStatus.Exit;
				return;
			}
			if (m_user_data.room_user_no == player_data.room_user_no)
			{
				m_LobbyPlayerInfo.SetItemEffect(player_data.item_effect_data_list);
				return;
			}
			PlayerDispDisable();
			DeletePlayerData();
		}

		//プレイヤー情報差し替え
		m_user_data = player_data;

		//初期化
		m_init = true;

		if (m_user_data != null)
		{
			m_mode = eLobbyPlayerStatus.IsReady;

			m_LobbyPlayerInfo.SetPlayerName(m_user_no, m_user_data.name, m_user_data.uid == DataManager.user.uid);
			m_LobbyPlayerTab.SetPlayerName(m_user_data.name);
			
			//チケット表示
			if (m_user_data.ex_ticket != int.MinValue)
			{
				m_ex_ticket_info = daUser.GetExTicketInfo(m_user_data.ex_ticket, m_user_data.ex_ticket_updated);
			}

			// ドロップ率上昇アイテム
			m_LobbyPlayerInfo.SetItemEffect(player_data.item_effect_data_list);

			StartCoroutine(CreatePlayerData(is_host, player_data));
		}
	}

	/// <summary>
	/// Setting m_unit_info non-null releases the wait loop in CreatePlayerData.
	/// </summary>
	public void UpdateDeckInfo(UnitDataInfo[] unit_info)
	{
		m_unit_info = unit_info;
	}

	/// <summary>
	/// An active tab gets its slot's color and a disabled collider; an inactive one gets table
	/// entry 0.
	/// </summary>
	public void SetTabActive(bool b_active)
	{
		m_LobbyDeckInfo.SetDisplayPlayerDeck(m_user_no, b_active);
		m_LobbyPlayerTab.SetCollider(b_active);
		m_LobbyPlayerTab.SetTabColor(b_active ? m_user_no : 0);
	}

	public void StartBattle()
	{
		m_req_mode = eLobbyPlayerStatus.Battle;
	}

	public void SetChatText( string chat_text )
	{
		m_LobbyPlayerInfo.SetChatText(chat_text);
	}

	public PacketLobbyPlayerData GetUserData()
	{
		return m_user_data;
	}

	public bool IsEntry()
	{
		return m_user_data != null;
	}

	public int GetRoomUserNo()
	{
		return m_user_no;
	}

	public string GetTabObjectName()
	{
		return m_LobbyPlayerTab.gameObject.name;
	}
	public eLobbyPlayerStatus GetLobbyStatus()
	{
		return m_mode;
	}

	//!< カード情報を作成
	IEnumerator CreatePlayerData(bool is_host, PacketLobbyPlayerData packet_data)
	{
		//ユーザのデッキ情報取得
		DeleteLobbyPlayerDeck(m_user_data.room_user_no);
		// For the local user the last-used deck is read directly. For others the deck is requested
		// and m_unit_info is cleared, so the loop below waits for UpdateDeckInfo.
		if (m_user_data.uid == DataManager.user.uid)
		{
			int deck_id = DataManager.user.last_deck_data_id;
			DeckDataInfo deck_data = DataManager.user.GetDeckData(deck_id);
			m_unit_info = DataManager.user.GetUnitDataByDeckId(deck_data.deck_data_id);
		}
		else
		{
			//ユーザのデッキ情報取得
			LobbyPacketManager.Get().SendLbDeck(m_user_data.room_user_data_id, m_user_no);
			m_unit_info = null;
		}

		//情報受信待ち
		while (m_unit_info == null || b_exit_unit) { yield return 0; }

		// Sum of happiness over filled slots only, passed to the deck display.
		int happiness = 0;
		//デッキ情報作成
		for (int i = 0; i < m_unit_info.Length; i++)
		{
			UnitIconController icon_controller = UnitIconController.Create();
			icon_controller.transform.parent = m_LobbyDeckInfo.m_unit_node[m_user_no].transform;
			// Icons sit 120 apart from x = -240: slot 0 at -240, slot 2 at 0, slot 4 at 240.
			icon_controller.transform.localPosition = new Vector3(-240 + 120 * i, 0, -10);
			icon_controller.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

			// A slot counts as filled only with a positive unit_player_data_id; others get an
			// empty icon.
			if (m_unit_info[i] != null && m_unit_info[i].unit_player_data_id > 0)
			{
				happiness += m_unit_info[i].happiness;

				//ロビーデッキリストに作成
				LobbyPlayerDeck lobby_player_deck = new LobbyPlayerDeck();
				{
					lobby_player_deck.room_user_data_id = m_user_data.room_user_data_id;
					lobby_player_deck.room_user_no = m_user_data.room_user_no;
					// idx is room_user_no times 100 plus the position; for example user 2,
					// position 3 gives 203. OnHoldIcon searches the list by this value.
					lobby_player_deck.idx = m_user_data.room_user_no * 100 + i;
					lobby_player_deck.unit_info = m_unit_info[i];
					m_lobby_player_deck_list.Add(lobby_player_deck);
				}

				// Holding an icon is enabled only for hero-type units.
				icon_controller._EnableHoldCallback = UnitSceneUtil.IsTypeHero(DataManager.unit.GetPlayerUnit(m_unit_info[i].unit_player_mst_id));
				icon_controller.Refresh(m_unit_info[i], (string)null);
				icon_controller.DisableGeneralText();
				icon_controller.DisableParty();

				icon_controller.SetActiveLockIcon(false);
				icon_controller.m_Level.transform.localPosition = new Vector3( icon_controller.m_Level.transform.localPosition.x, icon_controller.m_Level.transform.localPosition.y, -60);
			}
			else
			{
				icon_controller.RefreshEmpty();
				icon_controller._EnableHoldCallback = false;
			}
			icon_controller._EnableCallback = false;
		}
		m_LobbyPlayerTab.SetEmpty(false);
		//デッキの更新
		m_LobbyDeckInfo.SetPlayerDeck(m_user_no, happiness);
		if (LobbyManager.Get().GetTabIndex() == m_user_no)
		{
			m_LobbyDeckInfo.SetDisplayPlayerDeck(m_user_no, true);
		}

		// Picks the model unit: the first non-null unit with a positive master id. If none has
		// one, the last non-null unit's values stay. With no units at all, the defaults -1, -1, 1
		// remain.
		int unit_player_mst_id = -1;
		long unit_player_data_id = -1;
		int skill_lv = 1;
		for (var i = 0; i < m_unit_info.Length; ++i)
		{
			if (m_unit_info[i] != null)
			{
				unit_player_mst_id = m_unit_info[i].unit_player_mst_id;
				unit_player_data_id = m_unit_info[i].unit_player_data_id;
				skill_lv = m_unit_info[i].skill_level;
				if (unit_player_mst_id > 0)
				{
					break;
				}
			}
		}
		//モデルの読み込み
		yield return StartCoroutine(LoadUnitModel(unit_player_mst_id, unit_player_data_id, skill_lv, is_host, packet_data));
	}

	/// <summary>
	/// Scans every entry, so if several share the idx the last match wins. The manager holds the
	/// window until its close callback clears m_unit_detail.
	/// </summary>
	void OnHoldIcon(int idx)
	{
		UnitDataInfo unit_data_info = null;
		foreach (LobbyPlayerDeck deck in m_lobby_player_deck_list)
		{
			if (deck.idx == idx)
			{
				unit_data_info = deck.unit_info;
				m_lobby_manager.m_detail_open_user_id = deck.room_user_data_id;
			}
		}

		if (unit_data_info != null)
		{
			UnitDetailWindowController window = UnitDetailWindowController.Create();
			window.initialize(unit_data_info, () => { m_lobby_manager.m_unit_detail = null; }, false);
			m_lobby_manager.m_unit_detail = window;
		}
	}

	private struct MoveInfo
	{
		public bool mb_right;
		public float m_end_pos_x;
	}

    /// <summary>
    /// Iterates backwards so RemoveAt does not shift entries not yet checked.
    /// </summary>
    private void DeleteLobbyPlayerDeck(int room_user_no)
    {
        for (int i = m_lobby_player_deck_list.Count - 1; i >= 0; i--)
        {
            if (room_user_no == m_lobby_player_deck_list[i].room_user_no)
            {
                m_lobby_player_deck_list.RemoveAt(i);
            }
        }
    }

	//!< 所有ユニットモデルを作成
	IEnumerator LoadUnitModel(int unit_player_mst_id, long unit_player_data_id, int skill_lv, bool is_host, PacketLobbyPlayerData packet_data)
	{
		GameObject obj = HomeCharacterController.createInstance(
					   m_CharacterInfo, 
					   dummy_col,
					   unit_player_mst_id,
					   m_user_data.room_user_no + 5,
						unit_player_data_id);
		// Controller and transform are kept so Update can drive motions and DeletePlayerData can
		// destroy the model.
		m_chara_cont = obj.GetComponent<HomeCharacterController>();
		m_model = obj.transform;
		m_model.transform.parent = m_CharacterRoot;

		//ロビーシーン以外ではスキップ
		if (Singleton<SceneManager>.GetInstance().getCurrentScene() != "BattleLobby")
		{
			// Outside BattleLobby the model still exists, but m_mode stays IsReady and never
			// enters the Enter/Room flow.
			yield break; 
		}

		SetChatText("宜しくお願いします");

		//モデルの名前を付ける
		m_model.name = "player_model No:" + m_user_no;

		WidgetUtil.Set.Layer(m_model, "Front3D");

		if (m_ex_info != null)
		{
			m_LobbyPlayerTab.SetExTicket(true);
			m_LobbyPlayerTab.MakeExTicket(m_ex_ticket_info);
			//使用チケット情報設定
			if (is_host)
			{
				// The host's ticket in use becomes the lobby manager's ticket.
				m_lobby_manager.m_use_ticket = m_LobbyPlayerTab.GetUseExTicket();
			}
		}
		// Enter makes Update wait for the throw motion before moving to Room.
		m_mode = eLobbyPlayerStatus.Enter;
	}

	/// <summary>
	/// Plays the enter sound as soon as the slot is in any state other than NotEntry or Exit, which
	/// UpdateInfo reaches by setting IsReady.
	/// </summary>
	public IEnumerator EnterSEPlay()
	{
		while (m_mode == eLobbyPlayerStatus.NotEntry
			|| m_mode == eLobbyPlayerStatus.Exit)
		{
			yield return 0;
		}
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.LOBBY_ENTER);
	}

	/// <summary>
	/// Running coroutines are stopped first, so CreatePlayerData and LoadUnitModel cannot act on
	/// the cleared fields. m_chara_cont is left set, and its shadow's parent is destroyed through
	/// it.
	/// </summary>
	private void DeletePlayerData()
	{
		//コルーチンを止める
		StopAllCoroutines();

		//状態変更
		m_mode = eLobbyPlayerStatus.NotEntry;

		m_user_data = null;
		m_unit_info = null;

		if (m_model != null)
		{
			Destroy(m_model.gameObject);
		}
		if (m_chara_cont != null && m_chara_cont.m_shadow != null)
		{
			Destroy(m_chara_cont.m_shadow.transform.parent.gameObject);
		}
	}

	/// <summary>
	/// In an Ex area the tab also returns to treasure layout, with its ticket row emptied and
	/// hidden.
	/// </summary>
	private void PlayerDispDisable()
	{
		//UI
		m_LobbyPlayerTab.SetEmpty(true);

		m_LobbyPlayerInfo.SetDisplay(false);

		m_LobbyDeckInfo.DisablePlayerDeck(m_user_no);

		if (m_ex_info != null)
		{
			m_LobbyPlayerTab.SetTresureMode();
		}
	}

	/// <summary>
	/// Moves a pending request into m_mode; a Battle request also starts the Ready motion.
	/// </summary>
	private void CheckReqMode()
	{
		if (m_req_mode != eLobbyPlayerStatus.None)
		{
			m_mode = m_req_mode;
			m_req_mode = eLobbyPlayerStatus.None;

			if (m_mode == eLobbyPlayerStatus.Battle)
			{
				//出撃モーション
				m_chara_cont.PlayMotion(eUnitMotion.Ready, true);
			}
		}
	}

	/// <summary>
	/// The entrance motion starts once the model is set, whatever m_mode is, unless an exit is
	/// running.
	/// </summary>
	void Update()
	{
		//モデル情報が設定されたら、まだモーションが再生されてなければ
		if (m_chara_cont != null
			&& b_init_unit == false
			&& m_chara_cont.IsSetModel()
			&& b_exit_unit == false)
		{
			//初回登場
			b_init_unit = true;
			m_chara_cont.UnitChangeIn();
		}

		switch (m_mode)
		{
			//initしていない
			case eLobbyPlayerStatus.NotEntry: break;
			//ある 
			case eLobbyPlayerStatus.IsReady: break;
			case eLobbyPlayerStatus.Room:
				{
					//処理要求のチェック
					CheckReqMode();
				}
				break;

			//入場
			case eLobbyPlayerStatus.Enter:
				{
					//モーションの再生待ち
					if (!m_chara_cont.IsThrow())
					{
						// Room is reached when the throw motion ends, and only then are the name
						// and chat shown.
						m_mode = eLobbyPlayerStatus.Room;
						m_LobbyPlayerInfo.SetDisplay(true);
					}
				}
				break;
			//退室
			case eLobbyPlayerStatus.Exit:
				{
					//退場モーション
					m_chara_cont.UnitChangeOut();

					// Exit repeats every frame: UnitChangeOut and the UI clearing run until the
					// model is off screen. Then the flags reset and DeletePlayerData returns the
					// slot to NotEntry.
					PlayerDispDisable();

					b_exit_unit = true;

					//モーションの再生待ち
					if (m_chara_cont.IsOutOfScreen())
					{
						b_exit_unit = false;
						b_init_unit = false;
						DeletePlayerData();
					}
				}
				break;

			case eLobbyPlayerStatus.Battle:
				{
				}
				break;
				
			default:
				break;
		}
	}
	
	/// <summary>
	/// None marks only an empty m_req_mode; Room through Battle continue from 2.
	/// </summary>
	public enum eLobbyPlayerStatus
	{
		None = -1,
		NotEntry = 0,
		IsReady = 1,
		Room,
		Enter,
		Exit,
		Battle,
	}

	public void PlayMotion(eUnitMotion motion)
	{
		if (m_chara_cont != null)
		{
			m_chara_cont.PlayMotion(motion, false);
		}
	}

	/// <summary>
	/// One filled deck slot; the MinValue defaults mark fields not yet set.
	/// </summary>
	public class LobbyPlayerDeck
	{
		public long room_user_data_id = long.MinValue;
		public int room_user_no = int.MinValue;
		public int idx = int.MinValue;
		public UnitDataInfo unit_info;
	}
}
