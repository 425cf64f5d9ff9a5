/*
 * Gathers device login data and performs the login request, exposing progress as status values
 * that callers poll. SetupLoginInfo fills DataManager.login. In the editor this happens
 * synchronously, using a UUID kept in PlayerPrefs. On devices a coroutine asks the native login
 * plugin for login info, UUID and ad ID in turn. LoginRequest reads that data, so it must follow
 * once the info status is Ready. Its response either sets the login status and stores tokens, or
 * redirects the endpoints when the server returns play_type 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginManager : Singleton<LoginManager>
{
    /// <summary>
    /// Values written into os_type on devices. INVALID remains when the runtime platform is neither
    /// iPhone nor Android.
    /// </summary>
    private enum ePlatformType
    {
        PC = 0,
        IPHONE,
        ANDROID,
        INVALID = 99
    }
    
    public const string UuidDebugSaveKey = "uuid";

    private ApePlugin.LoginInterface m_login_plugin;

	private MstDataVersion			m_login_mst_version;
	private HttpLoginRes			m_login_response;

	/// <summary>
	/// Progress of SetupLoginInfo, which becomes Ready or Fail when gathering ends.
	/// </summary>
	private eLoginInfo				m_login_info_status = eLoginInfo.IsReady;
	/// <summary>
	/// Outcome of LoginRequest. It stays Logout until the response callback runs.
	/// </summary>
	private eLoginStatus			m_login_status = eLoginStatus.Logout;
	
	LoginManager()
	{
	}

	void Awake()
	{
        // The plugin lives as a component on this object, so it exists before Init configures it.
        m_login_plugin = gameObject.AddComponent<ApePlugin.LoginInterface>();
        this.gameObject.name = GetType().ToString();

		Init();
	}

	void Init()
	{
		m_login_info_status	= eLoginInfo.IsReady;

        m_login_plugin.Init(false, "23", "ポイッとヒーロー", WebAPIConfig.WebServerDomain, "support@app-contact.example");
	}

	public eLoginInfo GetLoginInfoStatus()
	{
		return m_login_info_status;
	}

    public void SetSession(string session)
	{
        m_login_plugin.SetSession(session);
    }

    public string GetDataCacheKey()
	{
        return m_login_plugin.GetCacheDataKey();
    }
	
	/// <summary>
	/// Resets the status and DataManager first; callers poll GetLoginInfoStatus until it shows
	/// Ready or Fail.
	/// </summary>
	public void SetupLoginInfo()
	{
		m_login_info_status	= eLoginInfo.IsReady;

		DataManager.Init();

		// The editor path completes within this call, while the device path spreads over later
		// frames.
		if (Application.isEditor)
			LoginInfoForEditor();
		else
			StartCoroutine(LoginInfo());

		return;
	}

	void LoginInfoForEditor()
	{
		NetworkManager mgr = Singleton<NetworkManager>.GetInstance();
		// Every RetainConnection, here and in LoginInfo, is paired with a ReleaseConnection on
		// each exit path.
		mgr.RetainConnection();

		string raw_uuid = string.Empty;
		// Reusing the saved GUID keeps the editor identity stable across sessions. A new GUID is
		// generated and saved only on the first run.
		if( PlayerPrefs.HasKey(UuidDebugSaveKey) )
		{
			raw_uuid = PlayerPrefs.GetString(UuidDebugSaveKey);
		}
		else
		{
			raw_uuid = System.Guid.NewGuid().ToString();
			PlayerPrefs.SetString(UuidDebugSaveKey, raw_uuid);
		}
		
		IdInfo id_info = new IdInfo();
		id_info.uuid = CryptUtil.EncodeDaldatraUUID(raw_uuid);
		id_info.raw_uuid = raw_uuid;
		id_info.ttid = raw_uuid;

		// ログイン情報の作成
		daLogin login = new daLogin();
		login.os_type = (int)eOSType.Editor;
		login.device_token = string.Empty;
		login.pw_hwid = string.Empty;
		login.http_token = string.Empty;

		DataManager.login = login;		
		DataManager.login.id_info = id_info;
		
		mgr.ReleaseConnection();
		
		m_login_info_status = eLoginInfo.Ready;
	}

	IEnumerator LoginInfo()
	{
		NetworkManager mgr = Singleton<NetworkManager>.GetInstance();
		mgr.RetainConnection();

		float wait_timer = 0f;

		string login_info = null;
		// The plugin answers through a callback, possibly on a later frame. The callback marks
		// Fail on an empty answer so the wait loop below can stop early.
		m_login_plugin.GetLoginInfo(info =>
			{
				login_info = info;
				Debug.Log("login info:" + (string.IsNullOrEmpty(login_info) ? "empty" : "received"));

				if (string.IsNullOrEmpty(login_info))
				{
					m_login_info_status = eLoginInfo.Fail;
					Debug.Log("eLoginInfo.Fail 1:" + WebAPIConfig.GetWebRequestUrl(string.Empty));
				}
			});

		wait_timer = 0;
		// Polls once per frame, adding frame time until the answer arrives, the NetworkConfig
		// timeout is exceeded, or a callback marks failure. Each failure path releases the
		// connection before ending the coroutine.
		while (string.IsNullOrEmpty(login_info))
		{
			wait_timer += Time.deltaTime;

			if (wait_timer > NetworkConfig.HttpResponseTimeout
			|| m_login_info_status == eLoginInfo.Fail)
			{
				m_login_info_status = eLoginInfo.Fail;
				Debug.Log("eLoginInfo.Fail 2:" + WebAPIConfig.GetWebRequestUrl(string.Empty));
				mgr.ReleaseConnection();
				yield break;
			}

			yield return 0;
		}

		string uuid_json_str = null;
		// The UUID request starts only after login info has arrived, so the three native queries
		// run strictly one after another.
		m_login_plugin.GetUuid(info =>
			{
				uuid_json_str = info;
				Debug.Log("uuid info:" + uuid_json_str);

				if (string.IsNullOrEmpty(uuid_json_str))
				{
					m_login_info_status = eLoginInfo.Fail;
					Debug.Log("eLoginInfo.Fail 3:" + WebAPIConfig.GetWebRequestUrl(string.Empty));
				}
			});

		wait_timer = 0;
		while (string.IsNullOrEmpty(uuid_json_str))
		{
			wait_timer += Time.deltaTime;

			if (wait_timer > NetworkConfig.HttpResponseTimeout
			|| m_login_info_status == eLoginInfo.Fail)
			{
				m_login_info_status = eLoginInfo.Fail;
				Debug.Log("eLoginInfo.Fail 4:" + WebAPIConfig.GetWebRequestUrl(string.Empty));
				mgr.ReleaseConnection();
				yield break;
			}

			yield return 0;
		}

		string adid_str = null;
		// An empty ad ID is not a failure. It becomes an empty string, which ends the wait loop
		// below because that loop checks only for null.
		m_login_plugin.GetAdId(info =>
			{
				adid_str = info;
				Debug.Log("AdId:" + adid_str);

				if (string.IsNullOrEmpty(adid_str))
				{
					adid_str = string.Empty;
				}
			});
		
		wait_timer = 0;
		while (adid_str == null)
		{
			wait_timer += Time.deltaTime;
			
			if (wait_timer > NetworkConfig.HttpResponseTimeout
			|| m_login_info_status == eLoginInfo.Fail)
			{
				m_login_info_status = eLoginInfo.Fail;
				Debug.Log("eLoginInfo.Fail 5:" + WebAPIConfig.GetWebRequestUrl(string.Empty));
				mgr.ReleaseConnection();
				yield break;
			}
			
			yield return 0;
		}

        NotificationManager notification_mgr = Singleton<NotificationManager>.GetInstance();
		string device_token = notification_mgr.GetDeviceToken();
		device_token = device_token != null ? device_token : string.Empty;

		IdInfo id_info = new IdInfo();
        NativeIdInfo native_id_info = new NativeIdInfo();
        // The UUID answer is JSON parsed by MiniJSON into NativeIdInfo, then copied field by
        // field, with the ad ID added.
        var uuid_data = MiniJSON.Json.Deserialize(uuid_json_str);
        MiniJSON.Json.ToObject(native_id_info, uuid_data);
		id_info.raw_uuid = native_id_info.raw_uuid;
		id_info.uuid = native_id_info.uuid;
		id_info.ttid = native_id_info.ttid;
		id_info.adid = adid_str;

        daLogin login = new daLogin();
        NativeLoginKeyInfo native_info = new NativeLoginKeyInfo();
        // Login info is also JSON; its tokens and device details are copied into daLogin.
        var json_data = MiniJSON.Json.Deserialize(login_info);
        MiniJSON.Json.ToObject(native_info, json_data);
        login.id_info = id_info;
        login.device_token = device_token;
        login.pw_hwid = notification_mgr.GetPwHWID();
        login.os_type = (int)ePlatformType.INVALID;
        login.device_name = native_info.device_name;
        login.os_version = native_info.os_version;
        login.consumer_key = native_info.consumer_key;
        login.consumer_secret = native_info.consumer_secret;
        login.access_token_key = native_info.access_token_key;
        login.access_token_secret = native_info.access_token_secret;
        login.local_cache_token = native_info.local_cache_token;
        login.http_login_token = native_info.http_login_token;
        login.socket_entry_token = native_info.socket_entry_token;

        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            login.os_type = (int)ePlatformType.IPHONE;
        }
        else if (Application.platform == RuntimePlatform.Android) {
            login.os_type = (int)ePlatformType.ANDROID;
        }
        
        DataManager.login = login;

        mgr.ReleaseConnection();
		
		// Set last, after DataManager.login is stored and the connection is released, so pollers
		// never see Ready before the data exists.
		m_login_info_status = eLoginInfo.Ready;
	}
	
	public void LoginRequest(string debugName = null)
	{
		// Resets to Logout so pollers wait for this response rather than seeing a previous
		// outcome.
		m_login_status	= eLoginStatus.Logout;
		
		HttpLoginReq req  = new HttpLoginReq ();
		req.Format			= eWebAPIFormatType.Json;
		// Reads DataManager.login, so SetupLoginInfo must have reached Ready first.
		req.uuid            = DataManager.login.id_info.uuid;
		req.ttid            = DataManager.login.id_info.ttid;
		req.adid            = DataManager.login.id_info.adid;
		req.app_version     = GlobalDefine.GetAppVersion();
		req.pw_hwid         = DataManager.login.pw_hwid;
		req.device_token    = DataManager.login.device_token;
		req.device_name = DataManager.login.device_name;
		req.os_version = DataManager.login.os_version;
		req.os_type         = DataManager.login.os_type;
		req.urlpara         = "login/register";
		 
		WebAPIRequest.Request<HttpLoginRes>( "login/register", req, ( response ) => 
		{
			m_login_response	= response as HttpLoginRes;
			
			if( m_login_response.IsOk() )
			{
				// With play_type 1 while connected to the service server, the login is not
				// completed. Instead the web, resource and redirect endpoints are switched, the
				// plugin host is updated, and the status tells the caller to connect again.
				if (m_login_response.play_type == 1
				&& WebAPIConfig.IsConnectToServiceServer())
				{
                    // ネイティブのWebRequest等の設定から作り替えしてあげる.
                    WebAPIConfig.ChangeWebAccess("https://store.review-server.example", true);
					ResourceConfig.ChangeResourceAccess("http://store-static.review-server.example", true);
                    WebAPIConfig.ChangeRedirectAccess("http://store.review-server.example", true);
                    m_login_plugin.SetHost(WebAPIConfig.WebServerDomain);
					m_login_status = eLoginStatus.ReConnectToReviewServer;
				}
				else
				{
					// Otherwise the login is completed. A conversion is reported with the raw
					// UUID, and the master version, token, play type, lobbi_id and lobbi_key_iv
					// are stored.
					FoxPlugin.sendConversion ("title", DataManager.login.id_info.raw_uuid);
					m_login_mst_version	= m_login_response.mst_version;
					DataManager.login.http_token	= m_login_response.token;
					DataManager.login.play_type		= m_login_response.play_type;
					DataManager.login.lobbi_id = m_login_response.ex_id_encrypted;
					DataManager.login.lobbi_key_iv = m_login_response.iv;

					m_login_status = eLoginStatus.Login;
				}
			}
			else if (m_login_response.result == (int)eWebAPIResultCode.Maintenance)
			{
				m_login_status = eLoginStatus.Maintenance;
			}
			else if (m_login_response.result == (int)eWebAPIResultCode.ServiceClose)
			{
				m_login_status = eLoginStatus.ServiceClose;
			}
			else
			{
				// Other failures go to the shared result handler. The status becomes Error only
				// when its callback runs, and stays Logout until then.
				WebAPIResultHandle.Handle( m_login_response, ( result ) =>
				{
					m_login_status	= eLoginStatus.Error;
				});
			}
		});
	}
	
	public eLoginStatus GetLoginStatus()
	{
		return m_login_status;
	}
	
	public MstDataVersion GetLoginMstVersion()
	{
		return m_login_mst_version;
	}
	
	public void Logout()
	{
		// Only resets the status; the login data in DataManager is kept.
		m_login_status	= eLoginStatus.Logout;
	}
}
