/*
 * Gives one shared response to API result codes. Negative codes are logged to the server. Codes
 * from 22000 to 22999, and the server-bug, maintenance and service-close codes, replace the
 * caller's callback with a return to title. DerivedConnectionFail fetches the user data again and
 * handles the result a second time with a rewritten code. Every other code shows a system dialog,
 * whose close calls the callback and then any extra action.
 */
using System;


/// <summary>
/// WebAPI共通の応答時処理
/// </summary>
public class WebAPIResultHandle
{
	
	/// <summary>応答リザルトコードに基づいた共通処理をする</summary>
	public static void Handle(WebAPIResponseBase response, Action<bool> callback = null)
	{
		// Casts the raw integer result to the enum, so values with no enum member are still passed
		// through.
		Handle((eWebAPIResultCode)response.result, response.err_msg, callback);
	}
	
	/// <summary>応答リザルトコードに基づいた共通処理をする</summary>
	public static void Handle(eWebAPIResultCode error_code, string error_message = "", Action<bool> callback = null)
	{
		if ((int)error_code < 0)
		{
			AppInit.debugSendServerLog(String.Format("ec:{0} | em:{1}", error_code, error_message));
		}
		Action<bool> func = null;
		
		if ((22000 <= (int)error_code && (int)error_code <= 22999) || error_code == eWebAPIResultCode.ServerProgramBug || error_code == eWebAPIResultCode.Maintenance || error_code == eWebAPIResultCode.ServiceClose)
		{
			func = (bool result) =>
			{
				// リザルトコードが異常の場合は、強制的にステージデータを破棄してタイトルに戻る
				var mgr = Singleton<SceneManager>.GetInstance();
				mgr.ReturnToTitle();
			};
			// The caller's callback is dropped, so closing the dialog only returns to title.
			callback = null;
		}
		
		if (error_code == eWebAPIResultCode.DerivedConnectionFail)
		{
			Debug.LogWarning("<<<<<< Catch DerivedConnectionFail >>>>>>");
			WebAPIRequestBase data = new WebAPIRequestBase();
			data.SetAutoRetryCount( -1 );
			// This nested request blocks the scene on its own. Success stores the user data, and
			// either outcome rewrites the result code and feeds it back through Handle with the
			// original callback.
			WebAPIRequest.Request<daUser>(
				"game_data/user",
				data,
				delegate(WebAPIResponseBase response)
				{
					daUser user_response = response as daUser;
					if (user_response.IsOk())
					{
						Debug.LogWarning("<<<<<< Success Get UserData >>>>>>");
						DataManager.user = user_response;
						user_response.result = 30000;
						Handle(user_response, callback);
					}
					else {
						Debug.LogWarning("<<<<<< Failed Get UserData" + user_response.result + " >>>>>>>");
						user_response.result = -3;
						Handle(user_response, callback);
					}
				}
			);
			// No dialog is shown at this point; the re-handled call after the fetch shows one.
			return;
		}
		
		// 警告とかも、システムダイアログ
		ShowErrorDialog(error_code, error_message, callback, func);
	}

	/// <summary>
	/// dialogの表示
	/// </summary>
	/// <param name="error_code"></param>
	/// <param name="error_message"></param>
	/// <param name="callback"></param>
	public static void ShowErrorDialog(eWebAPIResultCode error_code, string error_message = "", Action<bool> callback = null, Action<bool> func = null)
	{
		AppInit.debugSendServerLog(String.Format("ShowErrorDialog:{0} | {1}", error_code, error_message));
		
		string title = string.Empty;
		string message = string.Empty;
		string ok = string.Empty;
		string no = string.Empty;
		GetErrorDialogMessage(error_code, ref title, ref message, ref ok, ref no);

		// Codes not listed in GetErrorDialogMessage leave message empty, so the server's message
		// text is shown instead.
		if (string.IsNullOrEmpty(message))
		{
			message = error_message;
		}

		var scene_mgr = Singleton<SceneManager>.GetInstance();
		scene_mgr.RequestSystemDialog
		(
			(result) =>
			{
				// The caller's callback runs before the extra action, so for the return-to-title
				// codes the callback (already null) is skipped.
				if (null != callback)
				{
					callback(result);
				}
				if (null != func)
				{
					func(result);
				}
			}
			, title
			, message
			, ok
			, no
		);
	}
	
	/// <summary>
	/// エラーメッセージの取得
	/// </summary>
	public static void GetErrorDialogMessage( eWebAPIResultCode error_code, ref string title, ref string message, ref string ok, ref string no )
	{
		title = string.Empty;
		ok = "はい";
		// Every code gets an empty title, the same OK label and a null second label; only message
		// depends on the code.
		no = null;
		
		switch( error_code )
		{
		case eWebAPIResultCode.Success:
			message = "通信に成功しました。";
			break;
		case eWebAPIResultCode.WWWError:
			message = "通信接続に失敗しました。\n環境をお確かめください。";
			break;
		case eWebAPIResultCode.ServerProgramBug:
			message = "通信エラーが発生しました。\nタイトルに戻ります。";
			break;
		case eWebAPIResultCode.Maintenance:
			message = "メンテナンスに入りました。\nタイトルに戻ります。";
			break;
		case eWebAPIResultCode.ServiceClose:
			message = "サービスを停止しております。\nタイトルに戻ります。";
			break;
		case eWebAPIResultCode.UpdatedUserData:
			message = "通信に失敗しました。\nユーザーデータを更新しました。";
			break;
		}
	}

}
