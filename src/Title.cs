/*
 * Title screen controller driven by a mode value that Update advances once per frame. Start hides
 * everything and lets the opening animations play; when the last one stops, Init enters Standby
 * and shows the version, the saved ID, the buttons and the touch prompt. A tap in Standby runs
 * through login info, the login request, boot data, asset bundle downloads and resource loading,
 * then the terms check and NextScene, filling the loading bar as it goes. Handlers that open
 * dialogs or web views set mode to Wait, and their close callbacks call Init to return to Standby.
 */
using UnityEngine;
using System.Collections.Generic;

public class Title : MonoBehaviour {

	public UnityEngine.GameObject	m_window_panel;
	public UnityEngine.GameObject	m_dialog_panel;
	public UnityEngine.GameObject	m_loading_panel;
	public UnityEngine.GameObject[]	m_animations;

	public UIButton					m_button_service_terms;
    public UIButton					m_button_skip;
	public UIButton					m_button_duser;

	public UISprite					m_touch_sprite;

	public UILabel 	m_text_version;
	public UILabel	m_text_id;

	/// <summary>
	/// These fields track the resource phase: the queue of bundle paths still to request, its
	/// starting size, and the starting request count used for the last part of the bar. LoadWait
	/// resets them every frame, so LoadResource builds a fresh queue on entry.
	/// </summary>
	private int dlabRequestNum = 0;
	private List<string> dlabRequestList = new List<string>();
	private int	requestNumMax = 0;
	private float counter = 0;

    private enum eMode
	{
		/// <summary>
		/// Wait, Standby, AgreeWait and Next have no work in Update. The machine leaves them only
		/// through Init, a click handler or a dialog callback.
		/// </summary>
		Wait = -1 ,
		Opening   ,
		Standby   ,
		LoginInfo ,
		LoginInfoWait ,
		Login       ,
		LoginWait   ,
		Load        ,
		LoadWait    ,
		LoadResource,
		LoadResourceWait,
		LoadMission,
		LoadMissionWait,
		Agree,
		AgreeWait,
		Next,
	};

	private eMode mode = eMode.Wait;
	private DataLoading m_loading = null;

    private bool m_isResume = false;

	private void Start()
	{
		mode = eMode.Opening;
		
        m_text_version.text = string.Empty;
		m_text_id.text = string.Empty;
		m_touch_sprite.gameObject.SetActive(false);

		m_loading = DataLoading.Create( m_loading_panel );

        ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickReturn);

        SetDispButton(false);
		SetButtonEnable(false);
		m_loading.SetDisp(false);
		m_loading.SetRate(0.0f);

        // 前のシーンがロゴならオープニング
        if (Singleton<SceneManager>.GetInstance().getPrevScene() != "Logo")
        {
            foreach (GameObject obj in m_animations)
            {
                Animation animation = obj.GetComponent<Animation>();
                AnimationClip clip = animation.clip;
                AnimationState state = animation[clip.name];
                state.time = clip.length;
            }
        }
	}

	/// <summary>
	/// Called from Opening and from the error and dialog-close callbacks. It sets Standby, hides
	/// and zeroes the loading bar, and re-enables the buttons.
	/// </summary>
	private void Init()
	{
		mode = eMode.Standby;
		m_text_version.text = "ver "+GlobalDefine.GetDispAppVersion();

		if(DataManager.option.my_id > 0)
        {
			m_text_id.text = "ID:" + CommonUtil.GetMyIdString(DataManager.option.my_id);
		}

		m_touch_sprite.gameObject.SetActive(true);

        Singleton<SocialManager>.GetInstance().GetNoahIf().ShowBanner();

		SetDispButton(true);
		SetButtonEnable(true);

		m_loading.SetDisp(false);
		m_loading.SetRate(0.0f);

		//点滅開始
		m_touch_sprite.enabled = true;
	}

	private void Update()
	{
		LoginManager login_manager = Singleton<LoginManager>.GetInstance();

		switch( mode )
		{
		case eMode.Opening:
			// Only the last element is checked, so the opening counts as finished when that
			// animation stops, whatever the others are doing.
			int end_no = m_animations.Length - 1;

			if( !m_animations[ end_no ].GetComponent<Animation>().isPlaying )
			{
				Init();
			}
			break;

		case eMode.LoginInfo:
			m_loading.SetTitle("ログインしています");
			login_manager.SetupLoginInfo();
			mode = eMode.LoginInfoWait;
			break;
		case eMode.LoginInfoWait:
			if( login_manager.GetLoginInfoStatus() == eLoginInfo.Ready ){
				mode = eMode.Login;
			}else if( login_manager.GetLoginInfoStatus() == eLoginInfo.Fail ){
				// Mode goes to Wait before the message opens, so Update stops polling the failed
				// status while the dialog is shown.
				mode = eMode.Wait;
                MessageHandle.Handle(eMessageCode.LoginError, (result) => {
                        Init();
                });
                
			}
			break;

		case eMode.Login:
			login_manager.LoginRequest();
			mode = eMode.LoginWait;
			break;

		case eMode.LoginWait:
			eLoginStatus status = login_manager.GetLoginStatus();
		
			if (status == eLoginStatus.Login)
			{
				mode = eMode.Load;
			}
			else if(status == eLoginStatus.Maintenance)
			{
                // Maintenance and service-close each set Wait inside their open method, so the
                // window opens only once. Error returns straight to Standby, and
                // ReConnectToReviewServer sends the login request again.
                OpenMaintenanceWindow();
            }
            else if(status == eLoginStatus.ServiceClose)
            {
                OpenServiceCloseWindow();
            }
            else if (status == eLoginStatus.Error)
            {
				Init();
			}
            else if (status == eLoginStatus.ReConnectToReviewServer)
            {
                mode = eMode.Login;
            }

			break;

		case eMode.Load:
			m_loading.SetTitle("ローディング中です");
            NetworkManager network = Singleton<NetworkManager>.GetInstance();
            // The connection retained here is released in LoadWait on either outcome.
            network.RetainConnection();
			DataManager.InitBootData(login_manager.GetLoginMstVersion());
			mode = eMode.LoadWait;
			break;

		case eMode.LoadWait:

			if (DataManager.IsLoadBootDataError())
			{
                NetworkManager network2 = Singleton<NetworkManager>.GetInstance();
                network2.CancelHttpRequest();
                network2.ReleaseConnection();
                mode = eMode.Wait;
				MessageHandle.Handle(eMessageCode.FailToInitMasterData, (result) => {
						Init();
				});
			}
			else if (DataManager.IsReadyBootData())
			{
				// ブートデータをロードしたら通信終了
				Singleton<NetworkManager>.GetInstance().ReleaseConnection();

                // ロビー初期化
                Kayac.Lobi.SDK.LobiCoreBridge.PrepareExternalId(DataManager.login.lobbi_id, DataManager.login.lobbi_key_iv, DataManager.user.name);
                Singleton<LobiChatManager>.GetInstance().LobiChat.Signup();
                
                // IDをオプションに保存
                DataManager.option.SetMyId(DataManager.user.my_id);
                
				mode = eMode.LoadResource;
			}
			// Boot data fills the first half of the bar, so a load rate of 0.6 shows 0.3. The
			// queue fields are reset here on every frame, which makes LoadResource build its queue
			// on entry.
			m_loading.SetRate( DataManager.GetLoadingMaterDataRate() * 0.5f );
            dlabRequestList = null;
            dlabRequestNum = 0;
            requestNumMax = 0;
            break;

		case eMode.LoadResource:

            if (dlabRequestList == null)
            {
                dlabRequestList = new List<string>();
                dlabRequestList.AddRange(Singleton<ResourceManager>.GetInstance().GetDownloadAssetBundleList("SE"));
                dlabRequestList.AddRange(Singleton<ResourceManager>.GetInstance().GetDownloadAssetBundleList("Effect"));
                dlabRequestNum = dlabRequestList.Count;
            }

            if (dlabRequestList.Count > 0)
            {
                // Requests at least 10 bundles per frame, or one fifteenth of the starting queue
                // if that is larger. A queue of 300 gives 20 per frame and empties in 15 frames; a
                // queue of 30 gives 10 per frame.
                for (int i = 0; i < Mathf.Max(dlabRequestNum / 15, 10); ++i)
                {
                    if (dlabRequestList.Count == 0)
                        break;

                    var path = dlabRequestList[0];
                    Singleton<ResourceManager>.GetInstance().OMNI_DL_AssetBundle(path);
                    dlabRequestList.RemoveAt(0);
                }

                // Bundle requests cover 0.5 to 0.6 of the bar: with 30 queued and 20 left, the
                // rate is 0.5 + 10/30 × 0.1 ≈ 0.533. The Count > 0 check guarantees dlabRequestNum
                // is not zero in this division.
                m_loading.SetRate(0.5f + (dlabRequestNum - dlabRequestList.Count) / (float)dlabRequestNum * 0.1f);
            }
            else
            {
                // Once the queue is empty, the party units are requested and the current request
                // count becomes the total for the last part of the bar.
                UnitFactory.RequestParty();
                requestNumMax = Singleton<ResourceManager>.GetInstance().GetRequestNum();
                dlabRequestList = null;
                dlabRequestNum = 0;
                mode = eMode.LoadResourceWait;
            }
			break;

		case eMode.LoadResourceWait:

            // ロード経過(Assetbundle生成数の0.6～1.0をローディング中に表示)
            int nowNum = Singleton<ResourceManager>.GetInstance().GetRequestNum();
			if( requestNumMax != 0 )
			{
                // For example, 40 requests at the start with 10 left gives 0.6 + 0.75 × 0.4 = 0.9.
                // A starting total of zero shows a full bar instead of dividing.
                m_loading.SetRate( 0.6f + (( (float)requestNumMax-(float)nowNum)/(float)requestNumMax) * 0.4f );
			}
            else
			{
                m_loading.SetRate( 1.0f );
			}
			if( Singleton<ResourceManager>.GetInstance().IsDataRequest()==false )
			{
                requestNumMax = 0;
				mode = eMode.Agree;
			}


			break;
		case eMode.Agree:
			// Only a user still at the S001_Agree step sees the agreement dialog, and its callback
			// initializes save data before moving on. Every other user goes straight to NextScene.
			if(Singleton<TutorialManager>.GetInstance().GetTutorialStep() == TutorialManager.eStep.S001_Agree){
				m_loading.SetDisp(false);
				mode = eMode.AgreeWait;
				AgreeDialog.CreateDialog(m_dialog_panel,()=>{
					DataManager.InitSaveData();
					NextScene();
				});
            }else{
				NextScene();
			}
			break;
		case eMode.AgreeWait:
			break;
        }
    }

	/// <summary>
	/// Picks the next scene: the tutorial when one is in progress, FieldArea when the first quest
	/// has not been played, otherwise Home. Mode becomes Next, so Update does no further work.
	/// </summary>
	private void NextScene()
	{
			mode = eMode.Next;
            m_loading.SetDisp(false);
            TutorialManager tutorial_manager = Singleton<TutorialManager>.GetInstance();
            if (tutorial_manager.IsTutorial() == true)
            {
                tutorial_manager.StartTutorial();
            }
            else if (DataManager.user.IsPlayedFirstQuest() == false)
            {
                SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
                scene_mgr.ChangeScene("FieldArea");
            }
            else
            {
                //Homeシーンへ
                SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
                scene_mgr.ChangeScene("Home");
            }
	}
    /// <summary>
    /// 押下可能設定
    /// </summary>
    private void SetButtonEnable(bool b_enable)
    {
        m_button_service_terms.isEnabled = b_enable;
        m_button_skip.isEnabled = b_enable;
        m_button_duser.isEnabled = b_enable;
    }
    
    /// <summary>
    /// Only the service-terms button follows the flag; m_button_skip and m_button_duser are hidden
    /// whatever is passed.
    /// </summary>
    private void SetDispButton(bool bDisplay)
    {
	    m_button_service_terms.gameObject.SetActive(bDisplay);
        m_button_skip.gameObject.SetActive(false);
        m_button_duser.gameObject.SetActive(false);
    }

    /// <summary>
    /// This method and OpenServiceCloseWindow both park the machine in Wait, close the banner and
    /// show a web view; only a "close" result returns to Standby through Init.
    /// </summary>
    private void OpenMaintenanceWindow()
    {
        mode = eMode.Wait;
        Singleton<SocialManager>.GetInstance().GetNoahIf().CloseBanner();
        WebviewDialog.CreateWebviewWindow("index/maintenance", (string sender) =>
        {
            // 「OK」ボタンの処理
            if (sender == "close")
            {
                Init();
            }
        }, m_window_panel);
    }

    private void OpenServiceCloseWindow()
    {
        mode = eMode.Wait;
        Singleton<SocialManager>.GetInstance().GetNoahIf().CloseBanner();
        WebviewDialog.CreateWebviewWindow("refund/index", (string sender) =>
        {
            // 「OK」ボタンの処理
            if (sender == "close")
            {
                Init();
            }
        }, m_window_panel);
    }

	private void OnClickDataTransition()
    {
		if ( mode == eMode.Standby )
        {
            Singleton<SocialManager>.GetInstance().GetNoahIf().CloseBanner();
			SoundManager controller = Singleton<SoundManager>.GetInstance();
			controller.PlaySE(eSound.BUTTON_2);

            SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
            scene_mgr.ChangeScene("DataTransition");
        }
    }
    
    private void OnClickLogin()
    {
        // Taps during a scene change are ignored. In Opening, a tap skips the animations to their
        // end; in Standby, it starts login by setting LoginInfo, which Update picks up on the next
        // frame.
        if (Singleton<SceneManager>.GetInstance().isChangeScene)
        {
            // シーン切り替え中は、ここから先の処理には入らない
            return;
        }

        if (mode == eMode.Opening)
        {
            foreach (GameObject obj in m_animations)
            {
                Animation animation = obj.GetComponent<Animation>();
                AnimationClip clip = animation.clip;
                AnimationState state = animation[clip.name];
                state.time = clip.length;
            }
        }
        else if( mode == eMode.Standby )
        {				
            mode = eMode.LoginInfo;
            m_touch_sprite.enabled = false;
            SetButtonEnable(false);
            ///ボタンを消す
            SoundManager controller = Singleton<SoundManager>.GetInstance();
            controller.PlaySE(eSound.BUTTON_1);
            Singleton<SocialManager>.GetInstance().GetNoahIf().CloseBanner();
            m_loading.SetDisp(true);
        }
    }

    private void OnClickReturn()
    {
        // The quit confirmation is offered only in Standby, and Application.Quit runs only when
        // the player confirms.
        if (mode == eMode.Standby)
        {
            MessageHandle.Handle(eMessageCode.ApplicationQuitConfirm, (result) =>
            {
                if (result == true)
                {
                    Application.Quit();
                }
            });
        }
    }

	/// <summary>
	/// サービス規約の同意のボタン処理
	/// </summary>
	private void OnClickServiceTerms()
	{
		if ( mode == eMode.Standby )
		{
            mode = eMode.Wait;
            Singleton<SocialManager>.GetInstance().GetNoahIf().CloseBanner();
			SoundManager controller = Singleton<SoundManager>.GetInstance();
			controller.PlaySE(eSound.BUTTON_2);

            // The iOS terms page is the default and Android uses its own page. The buttons stay
            // disabled and hidden until the web view closes and Init restores them.
            string url = "legal_document/apptermsjpios";
            if(Application.platform == RuntimePlatform.Android){
                url = "legal_document/apptermsjpand";
            }
            WebviewDialog.CreateWebviewWindow(url, (string result) => {
					// 「OK」ボタンの処理
					if (result == "close")
					{
						Init();
					}
				}, m_window_panel);

            SetButtonEnable(false);
            SetDispButton(false);
        }
    }

	private void OnClickCacheClear()
    {
		// Returning outside Standby, together with switching to Wait below, keeps a second tap
		// from opening a second dialog.
		if( mode != eMode.Standby ){
            return;
        }

		mode = eMode.Wait;
        SoundManager controller = Singleton<SoundManager>.GetInstance();
        controller.PlaySE(eSound.BUTTON_2);
        Singleton<SocialManager>.GetInstance().GetNoahIf().CloseBanner();
		SetButtonEnable(false);
		SetDispButton(false);

        // 確認ダイアログ
        SceneManager sceneMgr = Singleton<SceneManager>.GetInstance();
        // Two dialogs run in sequence. Confirming deletes the resource and data caches and then
        // shows a notice whose close calls Init. Declining calls Init directly, so either way the
        // screen returns to Standby.
        sceneMgr.RequestSystemDialog((DialogCallback)(
                                         (bool flag) =>
                                         {
                                             // ダイアログ終了時のコールバック

                                             if (flag)
                                             {
                                                 // キャッシュクリア
                                                 ResourceCache.DeleteCache();
                                                 DataCache.DeleteCache(string.Empty);

                                                 // 通知
                                                 sceneMgr.RequestSystemDialog((DialogCallback)(
                                                                                  (bool _flag) =>
                                                                                  {
                                                                                      Init();
                                                                                  }
                                                                              ), null, "キャッシュデータを削除しました。", "OK");
                                             }
                                             else
                                             {
                                                 Init();
                                             }
                                         }
                                     ), null, "キャッシュデータを削除しますか？\n[ff0000]※ユーザーデータは削除されません。[-]", "はい", "いいえ");
    }
}
