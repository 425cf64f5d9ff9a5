/*
 * Wraps a native WebViewObject that can be used only on Android and iPhone. Setup must run once
 * before Load: it registers WebviewCallback and copies the server session cookie into the view.
 * Load resolves the URL, remembers it for retries and shows the view. WebviewCallback receives
 * every message string from the page and native side. It hides the view while a page loads and
 * shows it after, tracks error and back state, runs commands embedded in the string, and finally
 * passes every string on to the caller's callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Webview
/// </summary>
public class Webview : MonoBehaviour
{
	//------------------------------------------------------------------------
	// プライベート変数
	//------------------------------------------------------------------------
	
	/// <summary>WebViewObject</summary>
	private WebViewObject	m_webview			= null;
	
	/// コールバック
	Action<string>			m_callback			= null;
	
	/// 初期化済み
	bool					m_init				= false;
	
	/// リクエストしたURL
	string					m_req_url			= null;
	
	/// 戻れるか
	bool					m_enable_back		= false;
	
	/// Webviewを表示する
	private bool			m_visible			= true;
	
	/// 初回の遷移
	bool					m_first_load		= false;

	/// 最初の表示？ 遷移前に一回消してすぐ表示すると真っ白になるので
	bool					m_first_disp		= true;
	
	/// エラーが起こったか
	bool					m_error				= false;
	
	/// 最後に戻るアクションを行ったか
	bool					m_is_back			= false;
	
	
	//------------------------------------------------------------------------
	// 関数
	//------------------------------------------------------------------------
	
	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// The view starts hidden and stays unusable until Setup has run.
		m_webview = gameObject.AddComponent<WebViewObject> ();
		m_webview.SetVisibility(false);
	}
	
	/// <summary>
	///  表示非表示
	/// </summary>
	/// <param name="b_visible"></param>
	public void SetVisible( bool b_visible )
	{
		m_visible = b_visible;
		m_webview.SetVisibility( b_visible );
	}
	
	/// <summary>
	///  マージンを設定
	/// </summary>
	public void SetMargins( float x, float y, float r, float b )
	{
		// The margins are truncated to whole pixels.
		m_webview.SetMargins( (int)x, (int)y, (int)r, (int)b );
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup( Vector2 center, Vector2 scale, Action<string> callback )
	{
		// コールバックを設定
		m_callback = callback;
		
		// 初期化
		if( m_init || !CheckPlatform() ){ return; }
		m_webview.Init( WebviewCallback );
		
		// セッションIDとCookie設定
		string session_id = Singleton<NetworkManager>.GetInstance().GetCookieStrage().GetCookie( WebAPIConfig.WebServerDomain );
		m_webview.SetSession( WebAPIConfig.WebServerDomain, session_id );
		
		// 初期値は非表示
		SetVisible( false );
		
		m_init = true;
	}
	
	/// <summary>
	/// WebView上でJSを使うのに必要な関数を仕込む
	/// </summary>
	void SetupJS()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.IPhonePlayer:
			// Defines window.Unity.call only if it does not exist yet. It sends a message by
			// briefly attaching an iframe whose src uses the unity: scheme, which the native view
			// receives.
			m_webview.EvaluateJS("if(window.Unity == null){" +
			                     "	window.Unity = {" +
			                     "		call:function(msg) {" +
			                     "			var iframe = document.createElement('IFRAME');" +
			                     "			iframe.setAttribute('src', 'unity:' + msg);" +
			                     "			document.documentElement.appendChild(iframe);" +
			                     "			iframe.parentNode.removeChild(iframe);" +
			                     "			iframe = null;" +
			                     "		}" +
			                     "	}" +
			                     "}" );
			break;
		}
	}

	/// <summary>
	/// リロード
	/// </summary>
	public void Reload()
	{
		if( m_init )
		{
			m_error = false;
			m_webview.Reload();
		}
	}
	
	/// <summary>
	///  戻る
	/// </summary>
	public void Back()
	{
		// m_is_back makes the next StartLoad play the back sound in place of the forward one.
		if( m_init && CheckEnableBack() )
		{
			m_error = false;
			m_is_back = true;
			m_webview.Back();
		}
	}
	
	/// <summary>
	///  戻れるかチェック
	/// </summary>
	public bool CheckEnableBack()
	{
		if( m_init && !m_error )
		{
			return m_enable_back;
		}
		
		return false;
	}

	/// <summary>
	///  URLの読み込み
	/// </summary>
	public void Load( string url )
	{
		if( !CheckPlatform() )
		{ 
			Debug.LogWarning("このPlatformではWebviewを利用できません。");
			return;
		}
		
		if( !m_init )
		{
			Debug.LogWarning("webviewのセットアップを先にお願いします。");
			return;
		}

		// The resolved URL is stored so that a load error before any page has finished can retry
		// it.
		url = WebAPIConfig.GetWebRequestUrl(url);
		m_req_url = url;
		m_error = false;
		m_webview.LoadURL( url );
		
		SetVisible( true );
	}
	
	/// <summary>
	///  プラットフォームチェック
	/// </summary>
	bool CheckPlatform()
	{
		// Every other platform, including the editor, is rejected.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{ return true; }
		
		return false;
	}

	/// <summary>
	///  表示
	/// </summary>
	void WebViewSetVisibilityTrue()
	{
		m_webview.SetVisibility(true);
	}

	/// <summary>
	///  Webviewからのコールバック
	/// </summary>
	void WebviewCallback( string arg )
	{
		var scene_mgr = Singleton<SceneManager> .GetInstance();
		var sound_mgr = Singleton<SoundManager> .GetInstance();
		
		switch( arg )
		{
		case "StartLoad":
			if( DLEF.WebView )
			{
				Debug.Log("Webview: StartLoad");
			}
			
			// While an error is pending, StartLoad does nothing, so no sound plays and the view is
			// not hidden.
			if( m_error ){ return; }
			

			// The first load is silent. Later loads play a sound, a different one after Back.
			if( !m_first_disp )
			{
				// 効果音
				eSound se_code = eSound.BUTTON_2;
				if( m_is_back ){ se_code = eSound.BUTTON_6; }
				sound_mgr.PlaySE(se_code);
			}
			
			m_first_disp = false;
			
			// ローディング表示前に、非表示にしておかないと真っ白な画面が出てしまうので
			m_webview.SetVisibility( false );
			
			break;
			
		case "FinishLoad":
			if( DLEF.WebView )
			{
				Debug.Log("Webview: FinishLoad");
			}

			if( !m_error )
			{
				// ローディングアニメ終了前に、表示しておかないと真っ白な画面が出てしまうので。
				// (表示されたURLは表示されない)
				m_first_load = true;
				
				
				m_is_back = false;
				
				
				if( m_visible )
				{
					
					// ローディングアニメが飛んでくる演出との兼ね合い。アニメが駆けてくるので何かと。
					Invoke("WebViewSetVisibilityTrue", 0.1f);
					
					// JSの仕込み
					SetupJS();
				}
				
				// The flag is reset and then requested again. The native side answers with
				// CanGoBack when going back is possible, which sets it to true.
				m_enable_back = false;
				m_webview.CheckEnableBack();
			}
			
			break;
			
		case "LoadError":
			if( DLEF.WebView )
			{
				Debug.Log("Webview: LoadError");
			}
			
			m_error = true;
			m_is_back = false;
			
			m_webview.SetVisibility( false );
			MessageHandle.Handle( eMessageCode.WebviewLoadError,
				delegate( bool result ) {
					// 破棄されていたら、何もしない
					if( this == null ){ return; }
					
					m_error = false;
					
					// リロードしても落ちるし真っ白になるので
					if( m_first_load )
					{
						Reload();
					}
					else
					{
						m_webview.LoadURL( m_req_url );
					}
				}
			);
			
			break;
			
		case "CanGoBack":
			m_enable_back = true;
			break;
			
		default:
			// 例パラメーターがURLとして渡ってきます("StartLoadWithRequest?url")
			if( arg.IndexOf("StartLoadWithRequest") != -1 )
			{
				if( DLEF.WebView )
				{
					Debug.Log("Webview: StartLoadWithRequest " + m_req_url + "\n" + arg);
				}
				
				// RequestURLのみ設定
				string[] name_values = arg.Split('?');
				m_req_url = name_values[1];
			}
			else if( arg.IndexOf("Browser") != -1 )
			{
				// Expects a form such as "x?Browser=encoded", which Parse turns into the key
				// Browser; the value is unescaped before it is opened.
				var dic = Parse( arg );
				if( dic != null && dic.ContainsKey("Browser") )
				{
					string enc_url = WWW.UnEscapeURL( dic["Browser"] );
					Application.OpenURL( enc_url );
					Debug.Log("Browser link url=" + enc_url);
				}
			}
			else if( arg.IndexOf("DeleteCache") != -1 )
			{
				m_webview.SetVisibility(false);
				DataCache.DeleteCache();
				ResourceCache.DeleteCache();
			}
			// メニュー遷移
			else if( arg.IndexOf("NextMenu") != -1 )
			{
				// Only acts while a menu scene is current. Shop, Gacha and FieldSpArea change
				// scene directly, Review only when isReview is false, and FieldStage first reads
				// the area id and picks solo or multi battle.
				if( SceneDefine.IsMenuScene( scene_mgr.getCurrentScene() ) )
				{
					var dic = Parse( arg );
					string scene_name = dic["NextMenu"];
					if(	scene_name == "Shop" ||
						scene_name == "Gacha" ||
					    scene_name == "FieldSpArea"
					)
					{
						sound_mgr.PlaySE(eSound.BUTTON_1);
						scene_mgr.ChangeScene( scene_name );
					}
					else if(scene_name == "Review" )
					{
						if (!DataManager.isReview ()) {
							sound_mgr.PlaySE (eSound.BUTTON_1);
							scene_mgr.ChangeScene (scene_name);
						}
					}
					//FieldSp専用バナー
					else if( scene_name == "FieldStage")
					{
						int areaMstId = int.Parse(dic["area"]);
						DataManager. areaMstId = areaMstId;
						bool is_multi = DataManager.field.IsMultiArea( DataManager.areaMstId );
						DataManager.battleMode = is_multi ? eSpecialBattleMode.MultiBattle : eSpecialBattleMode.SoloBattle;
						sound_mgr.PlaySE(eSound.BUTTON_1);
						scene_mgr.ChangeScene( scene_name );
					}
				}
			}
			else if( arg.IndexOf("Maintenance") != -1 )
			{
				m_webview.SetVisibility(false);
				
				MessageHandle.Handle( eMessageCode.Maintenance,
					delegate( bool result ) {
						
						var mgr = Singleton<SceneManager> .GetInstance();
						mgr.ReturnToTitle();
					}
				);
			}
			else if( arg.IndexOf("Clipboard") != -1 )
			{
				var dic = Parse( arg );
				if( dic != null && dic.ContainsKey("Clipboard") )
				{
					string appleid = WWW.UnEscapeURL( dic["Clipboard"] );
					NativePlugin.SetTextToClipboad( appleid );
				}
			}
			break;
		}
		
		// Every message, including those already handled above, is passed on.
		if( m_callback != null )
		{
			m_callback(arg);
		}
	}
	
	// パラメーターを連想配列にして返す
	private Dictionary<string, string> Parse(string param)
	{
		Dictionary<string,string> vars = null;
		// Input shorter than 3 characters returns null. Otherwise the string is split on '?', each
		// piece on '=', and the first two parts become a key and value. For example,
		// "a?NextMenu=FieldStage?area=3" gives NextMenu and area, and pieces without '=' are
		// skipped. A repeated key makes Dictionary.Add throw.
		if (param != null && param.Length >= 3)
		{
			vars = new Dictionary<string, string>();
			string[] name_values = param.Split('?');
			foreach(var name_value in name_values)
			{
				string[] pair = name_value.Split('=');
				if (pair.Length >= 2)
				{
					vars.Add(pair[0], pair[1]);
				}
			}
		}
		return vars;
	}
}
