/*
 * Turns a raw HttpResponse into an instance of the requested response type, either inline or
 * through the parsing worker. ExecParse reverses the request pipeline: it undoes Base64 or UTF-8
 * text, decrypts with the response's secret key, then reads JSON or MessagePack. Non-OK HTTP
 * statuses are mapped to negative result codes.
 */
using System;
using MsgPack;
using System.IO;
using MiniJSON;

using UnityEngine;
using System.Text;


public class WebAPIDataParser
{
	#region クラスメソッド

	public WebAPIDataParser()
	{
	}

	public void ParseByThread(System.Type type, HttpResponse data, HttpParseEndCallback callback)
	{
		if(WebAPIConfig.UseWebAPIDataParseThread)
		{
			// WorkerThread.Create is called for every request, and the callback then fires later
			// from the worker's Update rather than before this method returns.
			var pd = (WorkerThread.Create(eThreadType.HttpDataParser) as WebAPIDataParseThread);
			pd.Set(type, data, callback);
		}
		else
		{
			var api_res = Parse(type, data);
			if(callback != null)
			{
				callback(api_res); 
			}
		}
	}

	// MsgPackデータ解析処理
	public object Parse(Type type, HttpResponse response)
	{
		var api_response = ExecParse(response, type);
		return api_response;
	}

	public static object ExecParse(HttpResponse response, Type type)
	{
		var before_data = TimeUtil.Now;

		string log_json = string.Empty;

		// Created up front so the error and status branches always have an object to mark. The
		// MessagePack path later replaces it, while the JSON path fills it in place.
		object api_response = System.Activator.CreateInstance(type);
		// 正常レスポンスの場合
		if (response.m_status == eHttpStatus.Ok)
		{
			try
			{
				string load_text = string.Empty;

				// Base64からバイナリに戻す
				byte[] text_bin = null;
				byte[] work_text_bin = null;
				if (NetworkConfig.HttpBase64Encoding)
				{
					work_text_bin = System.Convert.FromBase64String(response.m_text);
				}
				else
				{
					work_text_bin = Encoding.UTF8.GetBytes(response.m_text);
				}

				// Decryption applies only when encryption is on and HttpConnection is set;
				// otherwise the decoded bytes are used as they are.
				if (NetworkConfig.HttpEncryption && NetworkConfig.HttpConnection)
				{
					// 複合化する
					CryptUtil crypt = new CryptUtil(response.m_secret_key);
					text_bin = crypt.Decode(work_text_bin);
				}
				else
				{
					// 暗号化していないのでそのまま使用する
					text_bin = work_text_bin;
				}

				// JSON is read whenever MessagePack is off or HttpConnection is not set, so
				// without a connection the text path is always taken.
				if (NetworkConfig.HttpUseMessagePack == false || NetworkConfig.HttpConnection == false)
				{
					load_text = System.Text.Encoding.UTF8.GetString(text_bin);

					log_json = load_text;

					var deserialize = Json.Deserialize(load_text);
					Json.ToObject(api_response, deserialize);
				}
				else
				{
				
					// MessagePackから復元
					MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
					// If Unpack returns null, the next line throws. The catch then
					// sets result on the object created above.
					object unpacked = packer.Unpack(type, text_bin);

					log_json = (unpacked as WebAPIResponseBase).GetJson();
					api_response = unpacked;
				}
			}
			catch (Exception e)
			{
				(api_response as WebAPIResponseBase).result = -2;
				
				// サーバエラー
				string work = "↓↓server error response↓↓ " + e.Message + "\n";
				work += "URL:" + response.m_url + "/" + response.m_query + "  response:" + response.m_text;
				Debug.LogWarning(work);
			}
		}
		// メンテナンス中
		else if (response.m_status == eHttpStatus.Maintenance)
		{
			(api_response as WebAPIResponseBase).result = -4;
		}
		// サービス終了
		else if (response.m_status == eHttpStatus.ServiceClose)
		{
			(api_response as WebAPIResponseBase).result = -5;
		}
		else if (response.m_status == eHttpStatus.DerivedConnectionFail)
		{
			(api_response as WebAPIResponseBase).result = -100;
		}

		// Statuses not handled above leave result at the value the type starts with, which is
		// -9999 for WebAPIResponseBase.
		return api_response;
	}
	#endregion // クラスメソッド
}
