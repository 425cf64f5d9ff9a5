/*
 * Runs one server API call on a temporary component and blocks scene input until it ends. Request
 * creates the object under the NetworkManager and starts PreExecute. PreExecute stamps a request
 * token and optional OAuth header, then sends the request again after each connection failure
 * until a reply arrives, and builds the typed response from it. A failed response goes straight to
 * EndProcess. A successful one goes through PostExecute first, which syncs server time, checks the
 * app and master data versions and may wait on dialogs. EndProcess calls the caller's callback,
 * unblocks the scene and destroys the object, which also stops any coroutine still running on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// WebAPI 
/// </summary>
public class WebAPIRequest : MonoBehaviour 
{
	private WebAPIFilter m_url_filter = new WebAPIFilter();
	
	private void Awake()
	{
		// Every request object gets the same name, the type name, so several can exist under the
		// NetworkManager at once.
		gameObject.name = this.GetType().ToString();
	}

	/// <summary>
	/// APIのリクエスト
	/// </summary>
	/// <param name="url">リクエストURL</param>
	/// <param name="send_data">送信データ</param>
	/// <param name="callback">API実行後のコールバック</param>
	public static void Request<T>(string url, WebAPIRequestBase send_data, Action<WebAPIResponseBase> callback)
	{
		// シーンを操作不能にする
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
		// The block is lifted only in EndProcess, so each path through the coroutines has to reach
		// it or the scene stays blocked.
		scene_mgr.SetBlock(true);

		GameObject temp = new GameObject();
		WebAPIRequest webapi = temp.AddComponent<WebAPIRequest>();

		// ネットワークが親（アプリケーションごとに複数作られないように）
		webapi.transform.parent = Singleton<NetworkManager>.GetInstance().transform;

		// A null payload becomes an empty one so that the token and OAuth header can still be set
		// on it.
		if (send_data == null)
		{
			send_data = new WebAPIRequestBase();
		}

		// T is used only as a Type to build the response object, and the coroutine belongs to the
		// new component.
		webapi.StartCoroutine(
			webapi.PreExecute(
				url,
				send_data,
				callback,
				typeof(T)
			)
		);
	}

	
	/// <summary>
	/// Shared by every request. Only the first request to hit a connection failure shows the error
	/// dialog and waits for it. Other failing requests skip that block while the flag is set and
	/// send again straight away.
	/// </summary>
	private static bool ms_is_connection_error = false;
	/// <summary>
	/// APIの実行（実行前処理）
	/// </summary>
	/// <param name="url"></param>
	/// <param name="send_data"></param>
	/// <param name="callback"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator PreExecute(
		string url,
		WebAPIRequestBase send_data,
		Action<WebAPIResponseBase> callback,
		Type response_type
	)
	{
		NetworkManager network_mgr = Singleton<NetworkManager>.GetInstance();

		// 送信データにリクエストトークンを設定する
		int request_token = network_mgr.GetToken(url);
		// The token is fetched once before the loop, so every resend carries the same token.
		send_data.request_token = request_token;

		send_data = SetOAuthInfo(url, send_data);

		WebAPIResponseBase api_response = null;
		HttpResponse http_response = null;
		// The key is chosen once from the URL and reused on every resend.
		string key = GetCryptKey(url);

		// 実行前の時間を記録（リクエストから現在時間までの、リクエストにかかった時間を算出する）
		Stopwatch stopwatch = new Stopwatch();
		// The timer covers every resend and dialog wait, so elapsedMilliseconds counts the whole
		// time up to the final reply, not only the last attempt.
		stopwatch.Start();

		while (true)
		{
			// Http通信(リクエストトークン付与)
			bool b_use_localdata = false;
			string dummy_data = string.Empty;


			// Cleared on each pass so that the wait loops below block until the new callbacks
			// assign fresh values.
			api_response = null;
			http_response = null;

			// リクエストを行うか、ダミーデータを使用するかを判定
			if( b_use_localdata )
			{
				// Builds an Ok reply from local text in place of a network call, so the rest of
				// the loop handles it like a server response.
				http_response = new HttpResponse();

				http_response.m_text = dummy_data;
				http_response.m_url = WebAPIConfig.WebServerUrl;
				http_response.m_query = url;
				http_response.m_error = null;
				http_response.m_secret_key = string.Empty;
				http_response.m_status = eHttpStatus.Ok;
			}
			else
			{
				// 実行
				network_mgr.HttpRequest(
					WebAPIConfig.WebServerUrl,
					url,
					send_data,
					response_type,
					delegate( HttpResponse ret )
					{
						http_response = ret;
					},
					key,
					request_token
				);
			}

			// レスポンス待ち
			while (http_response == null)
			{
				// Yields one frame per check until the HttpRequest callback fills http_response.
				yield return 0;
			}

			// リトライ処理
			if (http_response.m_status == eHttpStatus.ConnectionFail)
			{
				if( !ms_is_connection_error )
				{
					ms_is_connection_error = true;
					// Stops the network manager's own retrying while the dialog is open. The
					// dialog callback clears the flag and turns retrying back on, which releases
					// the wait below and loops to send again.
					network_mgr.SetHttpUpdateFlag(false);	// 自動リトライ停止
					WebAPIResultHandle.Handle(
						eWebAPIResultCode.WWWError,
						null,
						delegate(bool result)
						{
							ms_is_connection_error = false;
							network_mgr.SetHttpUpdateFlag(true);	// 自動リトライ再開
						}
					);

					while( ms_is_connection_error )
					{
						yield return 0;
					}
				}
			}
			else
			{
				// 通信成功
				WebAPIResponseBase.Create(
					response_type,
					http_response,
					delegate(WebAPIResponseBase api_obj)
				    {
				        api_response = api_obj;
				    }
				);

				while (api_response == null)
				{
					yield return 0;
				}
				// Any status other than ConnectionFail leaves the loop, including server errors.
				// IsOk decides afterwards whether PostExecute runs.
				break;
			}

		}	// while (true) の終わり

		stopwatch.Stop();

		// 処理時間を記録
		api_response.elapsedMilliseconds = (int)stopwatch.ElapsedMilliseconds;

		// リクエスト失敗
		if (!api_response.IsOk())
		{
			// 終了処理。コールバックを呼ぶ
			EndProcess(api_response, callback);
		}
		// リクエスト成功
		else
		{
			// 後処理を実行
			StartCoroutine(PostExecute(url, api_response, callback, send_data.CheckMstDataFlag));
		}
	}


	/// <summary>
	/// APIの実行（実行後処理）
	/// </summary>
	/// <param name="url"></param>
	/// <param name="data"></param>
	/// <param name="callback"></param>
	/// <param name="check_mst_data"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator PostExecute(
		string url,
		WebAPIResponseBase data,
		Action<WebAPIResponseBase> callback,
		bool check_mst_data
	)
	{
		// ローカルとサーバー時間の設定
		TimeUtil.SetServerTimestamp(data.GetAccsessTime(), data.GetTimezone());
		
		// 共通チェック処理実行
		// API実行後のマスターデータバージョンチェック
		// API実行後のアプリバージョンチェック
		
		// アプリバージョンの確認
		bool next_version = false;
		// Any difference from the local version is logged. An update is forced only when
		// must_version is set and CompareVersion finds the local version older than it.
		if( !string.IsNullOrEmpty(data.app_version) &&
			data.app_version != GlobalDefine.GetAppVersion() )
		{
			// 最新バージョン更新通知
			String message = "lastest release app version:" + data.app_version;
			message += "\n lastest must update app version:" + data.must_version;
			Debug.Log(message);
			
			if (!string.IsNullOrEmpty(data.must_version) && 
				CompareVersion(GlobalDefine.GetAppVersion(), data.must_version) < 0)
			{
				next_version = true;
			}
		}
		
		// If the user accepts, the store opens, the game returns to title and EndProcess runs with
		// a null callback, so the caller is never called back. Destroying the object there ends
		// this coroutine while it is still waiting. Declining clears the flag and the request
		// carries on.
		if( m_url_filter.IsAppVersionCheckOk( url ) && next_version )
		{
			bool is_version_message = true;
			MessageHandle.Handle(
				eMessageCode.AppVersionUpMust,
				delegate( bool ret )
				{
					if( ret )
					{
						Application.OpenURL( GlobalDefine.GetStoreURL() );
						SceneManager mgr = Singleton<SceneManager> .GetInstance();
						mgr.ReturnToTitle();
						EndProcess(data, null);
					}
					else
					{
						is_version_message = false;
					}
				}
			);
			
			while( is_version_message )
			{
				yield return 0;
			}
		}

		
		// マスタバージョンの確認
		bool version_up = false;
		// The master data version is compared only while the network manager reports a connection
		// and the request set CheckMstDataFlag.
		if(Singleton<NetworkManager>.GetInstance().HttpConnection)
		{
			if (check_mst_data)
			{
				version_up = DataManager.UpdateMstDataVersion(data.mst_version);
			}
		}
		
		if (m_url_filter.IsDataVersionCheckOk(url) && version_up)
		{
			// Loads the master data again after each failure, showing a message between attempts,
			// with no attempt limit. The connection is held during each load and released after
			// it.
			while (true)
			{
				Singleton<NetworkManager>.GetInstance().RetainConnection();
				DataManager.InitMasterData(data.mst_version);
				bool is_ready = false;
				bool is_error = false;
				while( !is_ready && !is_error )
				{
					is_ready = DataManager.IsReadyMasterData();
					is_error = DataManager.IsLoadMasterDataError();
					// Yields one frame per poll of the ready and error flags.
					yield return 0;
				}
				
				Singleton<NetworkManager>.GetInstance().ReleaseConnection();
				
				if (is_ready)
				{
					DataManager.ResetMstDataVersionChange();
					Debug.Log ("Auto mst data update complete!!");
					break;
				}
				else
				{
					bool end_message = false;
					MessageHandle.Handle(eMessageCode.FailToInitMasterData,
						delegate( bool ret )
						{
							end_message = true;
						}
					);
					
					while(!end_message )
					{
						yield return 0;
					}
				}
			}
		}
		
		
		// 終了処理。コールバックを呼ぶ
		EndProcess(data, callback);
	}

	/// <summary>
	/// 終了処理。コールバックを呼ぶ
	/// </summary>
	/// <param name="data"></param>
	/// <param name="callback"></param>
	private void EndProcess(WebAPIResponseBase data, Action<WebAPIResponseBase> callback)
	{
		// コールバックの呼び出し
		if (null != callback)
		{
			// The callback runs before the scene is unblocked and before this object is destroyed.
			callback(data);
		}

		// シーンを操作可能にする
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
		scene_mgr.SetBlock(false);

		// 自殺
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// バージョン文字列の比較（a が古ければ負、同じなら0、新しければ正）
	/// </summary>
	private static int CompareVersion(string a, string b)
	{
		// Splits on dots and compares part by part, treating missing parts as 0. For example,
		// "1.2" against "1.10" gives 2 vs 10, which is negative, and "1.2" against "1.2.0" gives
		// 0. Any part that is not a number returns -1, so the caller then treats the local version
		// as older.
		if (a == b) { return 0; }
		string[] pa = a.Split('.');
		string[] pb = b.Split('.');
		int n = Math.Max(pa.Length, pb.Length);
		for (int i = 0; i < n; i++)
		{
			int va = 0;
			int vb = 0;
			if ((i < pa.Length && !int.TryParse(pa[i], out va)) ||
				(i < pb.Length && !int.TryParse(pb[i], out vb)))
			{
				return -1;
			}
			if (va != vb) { return va.CompareTo(vb); }
		}
		return 0;
	}
	
	/// <summary>
	/// 暗号キー取得
	/// </summary>
	/// <param name="url"></param>
	/// <returns></returns>
	private string GetCryptKey( string url )
	{
		string secret_key = string.Empty;
		switch( url )
		{
		// These two URLs prefer the login token and fall back to the general HTTP token when it is
		// empty. Every other URL uses the HTTP token.
		case "data_shift/do_data_shift":
		case "login/register":
			secret_key = DataManager.login.http_login_token;
			if( string.IsNullOrEmpty(secret_key) )
			{
				secret_key = DataManager.login.http_token;
			}
			break;
		default:
			secret_key = DataManager.login.http_token;
			break;
		}
		return secret_key;
	}
	
	/// <summary>
	/// OAuth認証情報の設定
	/// </summary>
	/// <param name="url"></param>
	/// <param name="req_data"></param>
	/// <returns></returns>
	private WebAPIRequestBase SetOAuthInfo( string url, WebAPIRequestBase req_data )
	{
		// Only URLs the filter marks get a header. The payload is encoded with the login token,
		// and the signature is always built against the login/register URL, whatever url was
		// requested.
		if (req_data == null) { return null; }
		
		if (!m_url_filter.IsSetOAuth(url))
		{
			// 特定APIのみ、OAuth認証
			return req_data;
		}
		
		Hashtable post_param = new Hashtable ();
		
		post_param.Add ("value", req_data.GetSendData (DataManager.login.http_login_token));
		
		string url_login = WebAPIConfig.GetWebRequestUrl ("login/register");
		string oauth_str = HttpOAuth.CreateOAuthForLorvaRa (url_login, post_param,
		                                                      DataManager.login.consumer_key, DataManager.login.consumer_secret,
		                                                      DataManager.login.access_token_key, DataManager.login.access_token_secret);
		req_data.SetHeaderInfo ("Authorization", oauth_str);
		
		return req_data;
	}
}
