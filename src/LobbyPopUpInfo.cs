/*
 * Drives a pop-up that either creates an ID lobby from a numeric passphrase or joins one by room
 * ID and passphrase. After Create, the caller picks the mode with SetRoomMake, SetRoomSearch or
 * SetRoomSearchFriend. Each frame, Update enables the execute button only while checkNumber
 * accepts the inputs and no request is in flight. Create swaps the back-button callback for
 * OnClickClose and keeps the previous one. Every close goes through DispMakeLobbyPopup(false),
 * whose tween-finished handler restores that callback, fires the join, make and close callbacks in
 * that order and destroys the pop-up.
 */
using UnityEngine;

public delegate void MakeIdLobbyCallback(int tPass);

public class LobbyPopUpInfo : MonoBehaviour
{
    //作成
	public MakeIdLobbyCallback m_make_lobby_callback;
	public GameObject m_make_id_lobby;	// ID 作成バトルのポップアップ
	public GameObject BtnMakeIdLobbyExecute;	// ID 作成バトルのポップアップのボタン
	public UIInput   m_make_lobby_pass;				// 合言葉
    public UILabel m_ex_host_warning; //　EXだったら警告文を表示させる

    
    private bool m_is_lobby_make;
    private System.Action m_close_callback;
    private bool m_is_defaut_pass_set; // 初期設定合言葉 設定済み 
    private string m_save_pass;         // 直前の合言葉保存

    //参加
    public SearchIdLobbyCallback m_search_lobby_callback;    // 検索完了
	public UILabel m_join_enter_my_id;
	public UILabel m_join_enter_pass;
	public GameObject m_join_id_lobby;	// ID 参加バトルのポップアップ
	public GameObject BtnJoinIdLobbyExecute;	// ID 参加バトルのポップアップのボタン
	public UIInput m_join_lobby_myid;	// マイ（ルーム）ID
	public UIInput m_join_lobby_pass;				// 合言葉
	public GameObject m_join_input_id;
    public GameObject m_join_input_pass;
    public UILabel m_join_lobby_text;
	private bool m_is_lobby_join;
	public UILabel	m_join_btn_text;
	private bool						m_is_enable_text;
	private bool						m_is_disable_text;

	public GameObject  m_lobby_popup;
	public UITweener   m_tw;

	//詳細度の上げる処理
	private System.Action m_btn_callback;
    bool m_is_connecting;     // 通信中
    public bool m_is_close;
    /// <summary>
    /// Stays -1 until the make button parses the passphrase. The close handler calls the make
    /// callback only when this is 0 or more, so closing with the back button never triggers a lobby
    /// creation.
    /// </summary>
    public int m_input_make_pass = -1;       // 作成時の合番号
    public int m_search_area_mst_id = -1;
	//-----------------------------------------------
	private void Awake()
	{
		// Plays the open tween forward; the finish handler installed here does nothing for a
		// forward play.
		DispMakeLobbyPopup( true );
	}


    //===============
    // 作成 パラメータ
    public static LobbyPopUpInfo Create(GameObject parent, System.Action close_callback )
    {
        GameObject prefab = Resources.Load("2D/Prefab/FieldTop/LobbyPopup") as GameObject;
        GameObject obj = NGUITools.AddChild(parent, prefab);
        LobbyPopUpInfo result = obj.GetComponent<LobbyPopUpInfo>();

		//詳細度の上げる処理
		LobbyPopUpInfo info = obj.GetComponent<LobbyPopUpInfo>();
		// result and info are the same component. The previous back callback is read before
		// SetBackBtnCallback replaces it so it can be restored on close.
		info.m_btn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
		ApePlugin.ButtonInterface.SetBackBtnCallback(info.OnClickClose);
        info.SetCloseCallback(close_callback);

        SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
        sound_mgr.PlaySE(eSound.WINDOW_OPEN01);         // 始める

        return result;
    }

    public void SetMyId(string id)
    {
        m_join_enter_my_id.text = id;
        m_join_lobby_myid.text = id;
    }

    void Update()
    {
        // 通信中は検索できない
        if ( (m_is_lobby_join) && ( m_is_connecting == false ) )
        {
            // input box から　IDと、Passを受け取り
            UIButton aBtn = BtnJoinIdLobbyExecute.GetComponent<UIButton>();

            aBtn.isEnabled = false;
            if(checkNumber() )          // 数値確認
            {
                // 有効
                aBtn.isEnabled = true;
            }
        }

        if ( ( m_is_lobby_make ) && ( m_is_connecting == false ) )
        {
            // input box から　IDと、Passを受け取り
            UIButton aBtn = BtnMakeIdLobbyExecute.GetComponent<UIButton>();

            aBtn.isEnabled = false;
            if (checkNumber())          // 数値確認
            {
                // 有効
                aBtn.isEnabled = true;
            }
        }
    }

    //
    void OnClickClose()
    {
        // Public flag for other code to poll. The back-button callback is restored here at once,
        // before the close tween ends, and again when it finishes.
        m_is_close = true;
        // SE終了時
        SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
        sound_mgr.PlaySE(eSound.WINDOW_CLOSE);         // 終わる

        // ポップアップ戻すアニメーション
        DispMakeLobbyPopup(false);

		//現在の値を設定する。
		ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);
    }

	// 作成
	public void SetRoomMake( MakeIdLobbyCallback callback )
    {
        m_is_lobby_make = true;
        m_make_lobby_callback = callback;

        m_make_id_lobby.SetActive( true );

        m_make_lobby_pass.text = string.Empty;   // 直前の値を表示

		//前回の値を入力しておく。
		if( DataManager.makeLobbyPass>=0 ){
			// The text is formatted to length 3 by InputUtil.SupplyNumberLength; checkNumber's
			// first make-mode call fills this field again.
			m_make_lobby_pass.text  = InputUtil.SupplyNumberLength(DataManager.makeLobbyPass.ToString(), 3);
		}
    }

    // 参加
    public void SetRoomSearch( SearchIdLobbyCallback callback )
    {
        m_is_lobby_join = true;
        m_search_lobby_callback = callback;
        // input box から　IDと、Passを受け取り
        m_join_lobby_myid.text = string.Empty;
        // The join ID is pre-filled only when it is positive, while the passphrase is restored for
        // any value of 0 or more.
        if (DataManager.joinLobbyId > 0)
        {
            m_join_lobby_myid.text = "" + DataManager.joinLobbyId;   // 直前の値を表示
        }

        m_join_lobby_pass.text = string.Empty;
        if (DataManager.joinLobbyPass >= 0)
        {
            m_join_lobby_pass.text = InputUtil.SupplyNumberLength("" + DataManager.joinLobbyPass, 3);   // 直前の値を表示
        }

        m_join_id_lobby.SetActive(true);
    }

    // 参加(フレンド用)
    public void SetRoomSearchFriend(string id, SearchIdLobbyCallback callback)
    {
        m_is_lobby_join = true;
        m_search_lobby_callback = callback;
        // input box から　IDと、Passを受け取り
        m_join_lobby_myid.text = id;
        m_join_lobby_pass.text = string.Empty;

        // Unlike SetRoomSearch, the saved passphrase is restored only when the given ID equals the
        // last joined ID and the passphrase is above 0, so a saved passphrase of 0 is not filled
        // in here.
        if (m_join_lobby_myid.text == DataManager.joinLobbyId.ToString() && DataManager.joinLobbyPass > 0)
        {
            m_join_lobby_pass.text = InputUtil.SupplyNumberLength("" + DataManager.joinLobbyPass, 3);   // 直前の値を表示
        }

        m_join_id_lobby.SetActive(true);
    }

    //===============
    // 検索バトル
    void SearchIdLobbyCallback()
    {
        // 通信中
        if ( m_search_lobby_callback !=null)
        {
            // Setting m_is_connecting stops Update from toggling the join button, and disabling
            // the collider stops the button from receiving further clicks.
            m_is_connecting = true;
            BtnJoinIdLobbyExecute.GetComponent<BoxCollider>().enabled = false;

            SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
            sound_mgr.PlaySE(eSound.BUTTON_1);         // ボタンを押したら.

            int idValue = -1;

            // Values are read from the display labels, not the UIInput fields; int.TryParse writes
            // 0 on a parse failure, replacing the -1 start value.
            int.TryParse(InputUtil.GetInputString( m_join_enter_my_id.text ), out idValue);
            int passValue = -1;
            int.TryParse(InputUtil.GetInputString(m_join_enter_pass.text), out passValue);

            FieldComm.SearchIdLobby(idValue, passValue,
                ( HttpSearchIdLobbyRes ret ) =>
                {
                    if ( ret.IsOk() )
                    {
                        // On success, the found lobby's ID, passphrase, area and quest are stored.
                        // The ID and passphrase are also saved to the options before the close
                        // tween starts.
                        DataManager.joinLobbyId = ret.my_id;
                        DataManager.joinLobbyPass = ret.pass;
                        DataManager.areaMstId = ret.area_mst_id;
                        DataManager.questMstId = ret.quest_mst_id;

                        // オプションの保存
                        DataManager.option.last_join_lobby_id = DataManager.joinLobbyId;
                        DataManager.option.last_join_lobby_pass = DataManager.joinLobbyPass;
                        DataManager.option.SaveData();

                        // 値を登録する。
                        m_search_area_mst_id = ret.area_mst_id;

                        sound_mgr.PlaySE(eSound.WINDOW_CLOSE);         // 終わる.
                        DispMakeLobbyPopup( false );
                    }
                    else
                    {
                        // On failure only the connecting flag is cleared, so Update resumes
                        // validating and the pop-up stays open.
                        m_is_connecting = false;
                    }
                }
            );
        }
    }

    //===============
    // 作成バトル
    void MakeIdLobbyCallback()
    {
        SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
        sound_mgr.PlaySE(eSound.BUTTON_1);         // ボタンを押したら.

		DispMakeLobbyPopup( false );

        if (m_make_lobby_callback!=null)
        {
        	// The close tween started above ends later, so its handler sees this parsed value. The
        	// parse relies on Update having enabled the button only when checkNumber accepted the
        	// text.
        	m_input_make_pass = int.Parse( m_make_lobby_pass.text );
        }
    }    

	//===============
	//ポップアップの表示する
	void DispMakeLobbyPopup( bool b_disp )
	{
		//アニメーション開始
		m_tw.Play( b_disp );
		
		//全部終了したら、呼ばれるようにする。
		m_tw.onFinished = ( ( UITweener result )=>{
			//実行終了
			if( b_disp==false )
			{
				//バックボタンの設定を戻す
				ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);

                // 参加
                {
                    // Runs whenever a search callback was set, including when the pop-up closes
                    // through OnClickClose without a successful search. Each DispMakeLobbyPopup
                    // call assigns onFinished rather than adding to it, so only the latest handler
                    // runs.
                    if (m_search_lobby_callback != null)
                    {
                        m_search_lobby_callback();
                    }
                }

                // 作成
                {
                    // The make callback receives the parsed passphrase only after a make click has
                    // set it; the close callback runs next, and then the pop-up destroys itself.
                    if ( (m_make_lobby_callback != null) && (m_input_make_pass>=0) )
                    {
                        m_make_lobby_callback( m_input_make_pass);   
                    }
                }

                // 描画終了したの コールバック
                if (m_close_callback != null)
                    m_close_callback();

                //本体を削除する
                Destroy(gameObject);
			}
		});
}

    /// <summary>
    /// In join mode, both label texts must pass InputUtil.CheckNumberCode. In make mode, the first
    /// call fills the passphrase with the stored value or "000". While the field is focused,
    /// m_save_pass follows each non-empty edit, and once focus leaves, the text is reset to
    /// m_save_pass. For example, typing "12" saves "12"; deleting it all keeps "12" saved, so
    /// leaving the field shows "12" again. Returns false when neither mode is set.
    /// </summary>
    bool checkNumber()
    {
        // 参加
        if ( m_is_lobby_join )
        {
            string idStr = m_join_enter_my_id.text;       // 入力されたID
            string passStr = m_join_enter_pass.text;     // 入力された合言葉

            eInputStatus id_status = InputUtil.CheckNumberCode(idStr, m_join_lobby_myid.maxChars, m_join_lobby_myid.maxChars);
            // The passphrase check passes the passphrase field's maxChars and the ID field's
            // maxChars as its two limits.
            eInputStatus pass_status = InputUtil.CheckNumberCode(passStr, m_join_lobby_pass.maxChars, m_join_lobby_myid.maxChars);

            if ((id_status == eInputStatus.Ok) && (pass_status == eInputStatus.Ok))
            {
                return true;
            }
        }
        else
        {
            // 作成
            if (m_is_lobby_make)
            {
                if (m_is_defaut_pass_set == false)
                {
                    m_is_defaut_pass_set = true;

                    // 表示テキスト
                    //前回の値を入力しておく。
                    if (DataManager.makeLobbyPass >= 0)
                    {
                        m_make_lobby_pass.text = InputUtil.SupplyNumberLength(DataManager.makeLobbyPass.ToString(), 3);
                    }
                    else
                    {
                        // 0で初期化している
                        m_make_lobby_pass.text = "000";
                    }
                    // 保存された合言葉
                    m_save_pass = m_make_lobby_pass.text;
                }

                // 編集中は、保存中の合言葉を最新にするのみ...
                if ((m_make_lobby_pass.selected == true) && (m_make_lobby_pass.text.Length > 0))
                {
                    m_save_pass = m_make_lobby_pass.text;
                }

                //  編集後は保存中の合言葉に戻す...
                if ((m_make_lobby_pass.selected == false) && (m_save_pass != null) && (m_save_pass.Length > 0))
                {
                    m_make_lobby_pass.text = m_save_pass;
                }

                //------------------

                // 作成
                string passStr = m_make_lobby_pass.text;     // 入力された合言葉

                eInputStatus code_status = InputUtil.CheckNumberCode(passStr, m_make_lobby_pass.maxChars, m_make_lobby_pass.maxChars);
                if (code_status == eInputStatus.Ok)
                {
                    return true;
                }
            }
        }


        return false;
    }

    // コライダーをONOFF
    public void SetMakeLobbyColliderEnable(bool isEnable)
    {
        // Update overwrites this every frame while the matching mode is active and no request is
        // in flight.
        UIButton aBtn = BtnMakeIdLobbyExecute.GetComponent<UIButton>();
        aBtn.isEnabled = isEnable;
    }

    public void SetJoinLobbyColliderEnable(bool isEnable)
    {
        UIButton aBtn = BtnJoinIdLobbyExecute.GetComponent<UIButton>();
        aBtn.isEnabled = isEnable;
    }

    void SetCloseCallback(System.Action callback)
    {
        m_close_callback = callback;
    }
}
