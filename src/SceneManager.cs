/*
 * Runs as a singleton Unity component that coordinates scene changes, queued dialogs, input
 * blocking and the connecting indicator. Each frame, Update shows or hides the connecting icon,
 * advances the system and common dialog queues, runs the button interface when allowed, and checks
 * for a pending URL-scheme jump to FieldTop. ChangeScene starts ChangeSceneProcess, which runs an
 * optional pre-load coroutine under a block, records previous and current scene names, then spawns
 * a SceneLoader and waits for it before setting TrueScene. A shared counter, blockCnt, is raised
 * and lowered by SetBlock; while it is above zero, UICamera components outside the System layer
 * are disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Scene管理
public class SceneManager : Singleton<SceneManager>
{
   	/// <summary>
   	/// Takes the old curScene each time a transition starts, and is what "Return" resolves to.
   	/// </summary>
   	private string	prevScene = string.Empty;
	private string 	curScene = string.Empty;
	/// <summary>
	/// Set at each transition and kept until the next one or clearSceneParam.
	/// </summary>
	private string	sceneParam = null;
	/// <summary>
	/// Set only after the loader leaves its Befor state, so during a load it still lags behind
	/// curScene, which changes as soon as the transition starts.
	/// </summary>
	public string TrueScene { get; private set; }
	/// <summary>
	/// While true, ChangeScene drops every request; within this class only CancelLoadScene clears
	/// it.
	/// </summary>
	public bool		isChangeScene;

	private float	screenWidth = 640.0f;
	private float	screenHeight = 1136.0f;

	public SystemScreen	screen;

	// 通信系の操作をブロックしたい場合はSetBlockを使ってください
	private int		blockCnt = 0;

	private Queue<DialogDesc>	queueSystemDialog = new Queue<DialogDesc>();
	private Queue<DialogDesc>	queueCommonDialog = new Queue<DialogDesc>();

	/// <summary>
	/// Reset to true at each transition; while false, URL-scheme transitions are refused.
	/// </summary>
	private bool 	enableFadeIn = true;

	void Awake()
	{
		// Created here so that screen exists before the first Update calls SetConnecting.
		screen = SystemScreen.Create( this.gameObject );
		this.screenWidth = Screen.width;
		this.screenHeight = Screen.height;

	}
	
	void Update()
	{
		if( Singleton<NetworkManager>.GetInstance().IsHttpRequest() || Singleton<ResourceDownloader>.GetInstance().IsPlaying() ) {
			//接続中アイコン表示させるか。
			screen.SetConnecting( true );
		}
		else {
			screen.SetConnecting( false );
		}

		// The system queue is processed before the common queue each frame.
		UpdateDialog( queueSystemDialog, true );
		UpdateDialog( queueCommonDialog, false );

		// Dialogs keep the button interface alive even while blocked: an open system dialog raises
		// blockCnt to 1, which disables input, but IsOpenDialog is still true.
		if ( m_enable_input || IsOpenDialog() ) {
			bool enable_button_interface = true;
			if( Menu.GetInstance() != null && Menu.GetInstance().isEnableMask() ) {
				enable_button_interface = false;
			}	
			if( Singleton<TutorialManager>.GetInstance().IsTutorial() ) {
				enable_button_interface = false;
			}	
			if( enable_button_interface ){
				ApePlugin.ButtonInterface.ButtonInterfaceUpdate();
			}
		}

		checkUrlSchemeChangeScene();
	}

	// URLスキームからのシーン遷移チェック.
	private void checkUrlSchemeChangeScene()
	{
		// The flag is consumed either way: during battle it is dropped without moving; otherwise
		// it stays set and is rechecked each frame until the lobby conditions pass.
		if( DataManager.urlSchemeParam.IsAutoTransition ){
			if(SceneDefine.IsBattleScene(getCurrentScene())){
				// バトル中の場合、一旦シーン遷移を行わない.
				DataManager.urlSchemeParam.IsAutoTransition = false;
			}
			else if(isEnableToUrlSchemeLobbyScene()){
				// ロビーシーンへの遷移許可.
				DataManager.urlSchemeParam.IsAutoTransition = false;
				// Even after the flag is cleared, ChangeScene can still refuse because of its own
				// checks.
				SceneManager.GetInstance().ChangeScene("FieldTop", "AutoTransition");
			}
		}
	}

	// URLスキームからのロビーシーン遷移を許可するかどうか.
	public bool isEnableToUrlSchemeLobbyScene()
	{
		// ロビーシーン(メニュー)じゃない.
		if(!SceneDefine.IsMenuScene(curScene)) return false;

		// 未ログイン状態.
		if(DataManager.user == null) return false;
		
		// 何らかの通信中.
		if(0 != GetBlockCnt()) return false;
		
		// 画面遷移中.
		if (isChangeScene) return false;
		
		// フェードイン/アウト中.
		if (!GetEnableFadeIn()) return false;
		
		// ダイアログ表示中.
		if (IsOpenDialog()) return false;

		// マスク有効状態.
		if ( Menu.GetInstance() != null && Menu.GetInstance().isEnableMask() ) return false;

		// チュートリアル中.
		if( Singleton<TutorialManager>.GetInstance().IsTutorial() ) return false;

		// フッターコントローラーを取得.
		FooterController _FooterController = FooterController.GetInstance();

		// フッターコントローラーが無い or オブジェクトが非表示.
		if (_FooterController == null || !_FooterController.gameObject.activeSelf) return false;

		return true;
	}

	/// <summary>
	/// Per call, at most one closed head is removed, then null or ReqClose heads are skipped, then
	/// a head still in state None is created. The front of the queue is therefore the dialog being
	/// shown.
	/// </summary>
	private void UpdateDialog( Queue<DialogDesc> queueList, bool isSystem )
	{
		if( queueList.Count <= 0 )
		{
			return ;
		}

		// 終了しているダイアログを破棄
		DialogDesc dialog = queueList.Peek();
		if( dialog != null && dialog.m_state == eDialogState.Close )
		{
			queueList.Dequeue();
			// Removing a system dialog releases one block, pairing with the SetBlock(true) issued
			// when it was created; SetBlock clamps the count at zero.
			if( isSystem ) { SetBlock( false ); }
		}

		// 次に表示するダイアログを探す
		dialog = null;
		// Stops at the first dialog that is neither null nor ReqClose, or when the queue runs
		// empty.
		while( queueList.Count > 0 && dialog == null )
		{
			dialog = queueList.Peek();
			// 要求がリセットされていたら削除し次に行く
			if( dialog == null || dialog.m_state == eDialogState.ReqClose )
			{
				dialog = null;
				queueList.Dequeue();
				if( isSystem ) { SetBlock( false ); }
			}
		}

		// 未表示のダイアログがあれば作成
		if( dialog != null && dialog.m_state == eDialogState.None )
		{
			// システムダイアログのみ入力をブロックする
			if( isSystem ) { SetBlock( true ); }
			// 作成
			SystemDialog.CreateDialog( dialog );
		}

		return ;
	}

	public void ReturnToTitle()
	{
		AppInit.debugSendServerLog ("ReturnToTitle:stackTrace");
		// Cancelling first clears isChangeScene; otherwise the ChangeScene call at the end would
		// be dropped.
		CancelLoadScene();
		// Forcing the counter to zero discards any outstanding blocks, and UpdateBlock then
		// re-enables input.
		blockCnt = 0;
		UpdateBlock();
		Singleton<NetworkManager>.GetInstance().CloseSocket();
		Time.timeScale = 1.0f;
		Application.targetFrameRate = 30;

		// ログインチェックをリセットする
		Singleton<LoginManager>.GetInstance().Logout();
		// This still goes through CheckState; if storage fails, the message callback calls
		// ReturnToTitle again.
		ChangeScene( "Title" );
	}

	// シーン切り替え時に使用する関数(この関数が実行されている間にChangeSceneを呼んだ場合は失敗します)
	public void SetPreLoadSceneFunc( IEnumerator func )
	{
		// Used by the next transition only, then reset to null.
		this.pre_load_scene_func = func;
	}
	private IEnumerator	pre_load_scene_func = null;

	// シーン切り替え 「Return」で一つ前のシーンへ
	public void ChangeScene(string scene_name, string scene_param = null)
	{
		if (isChangeScene)
			return;

		if (!CheckState())
			return;

		// Example: after A to B, "Return" goes to A; prevScene then becomes B, so a second
		// "Return" goes back to B.
		if (scene_name == "Return")
		{
			scene_name = prevScene;
		}

		StartCoroutine(ChangeSceneProcess(scene_name, scene_param));

		// The back-button callback is cleared as soon as the transition coroutine starts.
		ApePlugin.ButtonInterface.SetBackBtnCallback(null);
	}

	IEnumerator ChangeSceneProcess(string next_scene, string scene_param = null)
	{
		// 読み込み前の関数があったら処理する
		SetBlock( true );
		// The pre-load coroutine runs with input blocked and is awaited before any scene state
		// changes.
		if( this.pre_load_scene_func != null ) {
			yield return StartCoroutine( pre_load_scene_func );
		}
		this.pre_load_scene_func = null;

		SetBlock( false );
		
		this.prevScene = this.curScene;
		this.curScene = next_scene;
		this.sceneParam = scene_param;

		// Set only after the pre-load step, so ChangeScene calls made during that step pass the
		// isChangeScene guard.
		this.isChangeScene = true;
		this.enableFadeIn = true;
		
		GameObject loaderGO = new GameObject();
		SceneLoader loader = loaderGO.AddComponent<SceneLoader>();
		// The load coroutine runs on the loader's own component, not on this manager.
		loader.StartCoroutine(loader.LoadScene());
		yield return StartCoroutine(waitChangeScene(loader,this.curScene));
	}
	
	IEnumerator waitChangeScene(SceneLoader loader,string nextScene){
		// yield return 0 waits one frame per check.
		while( loader.State == SceneLoader.eState.Befor ){
			yield return 0;
		}
		this.TrueScene = nextScene;
	}

	// シーン遷移できるか.
	bool CheckState()
	{
		if( !DataManager.is_storage_memory_ok )
		{
			AppInit.debugSendServerLog( "SceheManager::CheckState: | is_storage_memory_ok" );
			Debug.Log( DataManager.is_storage_memory_ok );
			// A failed storage check shows a message whose callback returns to the title; the
			// transition is refused.
			MessageHandle.Handle( eMessageCode.RuckOfExternalMemory2, (_ret) => { ReturnToTitle (); } , null, null );
			return false;
		}
		return true;
	}

	// シーン遷移中にキャンセルする.
	void CancelLoadScene()
	{
		isChangeScene = false;
		StopCoroutine("ChangeSceneProcess");

		// Child objects named SceneLoader have their coroutines stopped before they are destroyed.
		foreach(Transform c in gameObject.transform)
		{
			GameObject childObj = c.gameObject;
			if(childObj.name == "SceneLoader")
			{
				childObj.GetComponent<SceneLoader>().StopAllCoroutines();
				GameObject.Destroy(childObj);
			}
		}
	}
	
	// 現在のシーン名取得.
	public string getCurrentScene()
	{
		return curScene;
	}
	
	// 前のシーン名取得.
	public string getPrevScene()
	{
		return prevScene;
	}
	
	// 渡されたシーンパラメータの取得.
	public string getSceneParam()
	{
		return sceneParam;
	}

	//シーン遷移時のパラメーターをクリアする
	public void clearSceneParam()
	{
		sceneParam = null;
	}

	// システム側のダイアログをリクエスト
	public void RequestSystemDialog( DialogCallback callback, string title, string message, string ok, string cancel = null )
	{
		// System dialogs are created with no parent object.
		DialogDesc dialog = new DialogDesc();

		dialog.m_callback = callback;
		dialog.m_title = title;
		dialog.m_message = message;
		dialog.m_ok = ok;
		dialog.m_cancel = cancel;
		dialog.m_type = eDialogType.System;
		dialog.m_parent = null;

		RequestDialog( dialog );

		return ;
	}

	//追加システムダイアログリクエスト
	public void RequestSystemDialog( DialogCallback callback, DialogDesc desc )
	{
		// The passed descriptor is modified in place and enqueued itself, not a copy.
		desc.m_callback = callback;
		desc.m_type = eDialogType.System;
		desc.m_parent = null;
		RequestDialog( desc );
	}

	//パラメータ引数指定ダイアログリクエスト
	public void RequestSystemDialog( DialogCallback callback, string title, string message, string ok, string cancel, Vector3 panel_scale, Vector3 panel_position, Vector3 ok_position, Vector3 cancel_position, Vector3 title_position, Vector3 message_position )
	{
		DialogDesc dialog = new DialogDesc();

		dialog.m_callback = callback;
		dialog.m_title = title;
		dialog.m_message = message;
		dialog.m_ok = ok;
		dialog.m_cancel = cancel;
		dialog.m_type = eDialogType.System;
		dialog.m_parent = null;
		dialog.m_panel_scale = panel_scale;
		dialog.m_panel_position = panel_position;
		dialog.m_ok_position = ok_position;
		dialog.m_cancel_position = cancel_position;
		dialog.m_title_position = title_position;
		dialog.m_message_position = message_position;

		RequestDialog( dialog );

		return ;
	}



	// Dialogをリクエスト
	public void RequestCommonDialog( DialogCallback callback, string title, string message, string ok, string cancel, GameObject parent )
	{
		DialogDesc dialog = new DialogDesc();

		dialog.m_callback = callback;
		dialog.m_title = title;
		dialog.m_message = message;
		dialog.m_ok = ok;
		dialog.m_cancel = cancel;
		dialog.m_type = eDialogType.CommonDialog;
		dialog.m_parent = parent;

		RequestDialog( dialog );

		return ;
	}

	//追加コモンダイアログリクエスト
	public void RequestCommonDialog( DialogCallback callback, CommonDialogDesc desc )
	{
		// Unlike the system variant, m_parent is left as the caller set it.
		desc.m_callback = callback;
		desc.m_type = eDialogType.CommonDialog;
		RequestDialog( desc );
	}

	// パラメータ引数指定ダイアログリクエスト
	public void RequestCommonDialog( DialogCallback callback, string title, string message, string ok, string cancel, Vector3 panel_scale, Vector3 panel_position, Vector3 ok_position, Vector3 cancel_position, Vector3 title_position, Vector3 message_position, GameObject parent )
	{
		DialogDesc dialog = new DialogDesc();
		
		dialog.m_callback = callback;
		dialog.m_title = title;
		dialog.m_message = message;
		dialog.m_ok = ok;
		dialog.m_cancel = cancel;
		dialog.m_type = eDialogType.CommonDialog;
		dialog.m_parent = parent;
		dialog.m_panel_scale = panel_scale;
		dialog.m_panel_position = panel_position;
		dialog.m_ok_position = ok_position;
		dialog.m_cancel_position = cancel_position;
		dialog.m_title_position = title_position;
		dialog.m_message_position = message_position;
		
		RequestDialog( dialog );
		
		return ;
	}

	// ダイアログをリクエスト
	public void RequestDialog( DialogDesc desc )
	{
		// A descriptor of any other type is ignored and never shown.
		if( desc.m_type == eDialogType.System )
		{
			queueSystemDialog.Enqueue( desc );
		}
		else if( desc.m_type == eDialogType.CommonDialog )
		{
			queueCommonDialog.Enqueue( desc );
		}
	}

	// ダイアログが出ているかどうかを返す
	public bool IsOpenDialog()
	{
		// 何かのダイアログがあったらtrue
		if( queueSystemDialog.Count > 0 ) return true;
		// Dialogs that are queued but not yet created also count as open.
		if( queueCommonDialog.Count > 0 ) return true;

		return false;
	}

	public bool IsOpenSystemDialog()
	{
		if( queueSystemDialog.Count > 0 ) return true;

		return false;
	}

	public void EnableFadeIn( bool flag )
	{
		enableFadeIn = flag;
	}

	public bool GetEnableFadeIn()
	{
		return enableFadeIn;
	}

	// 通信系の絡む処理をブロックします
	public void SetBlock( bool flag )
	{
		// Nested blocks stack: two true calls need two false calls, so 2 goes to 1 and stays
		// blocked. An extra false is clamped to 0 with a warning.
		blockCnt += flag? 1 : -1;
		if( blockCnt < 0 )
		{
			Debug.LogWarning("SetBlock:blockCnt<0:" + flag);
			blockCnt = 0;
		}
		UpdateBlock();
	}
	public void UpdateBlock()
	{
		// Input is enabled only when no block is outstanding.
		EnableInput( blockCnt <= 0 );
	}
	public int GetBlockCnt()
	{
		return blockCnt;
	}

	private bool m_enable_input = true;
	public void EnableInput( bool enable )
	{
		m_enable_input = enable;
		Camera[] cameras = Camera.allCameras;
		
		if(cameras == null)
			return;
		
		// UICameras on the System layer are never toggled, so system UI stays usable while
		// blocked.
		int systemLayer = LayerMask.NameToLayer("System");
		
		if(DLEF.Verbose)
			Debug.Log("=========Camera :" + cameras.Length);
		
		foreach(Camera camera in cameras)
		{
			UICamera c = camera.GetComponent<UICamera>();
			if(c != null && c.gameObject.layer != systemLayer)
			{
				c.enabled = enable;
			}
		}
	}

	public void RefreshResolution()
	{
		Resolution i = Screen.currentResolution;
	}
}
