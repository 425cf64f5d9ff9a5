/*
 * Base for response payloads and the entry point that turns an HttpResponse into one. Create
 * parses on the worker or inline, and substitutes a bare instance with result -2 when parsing
 * yields nothing. SetResponse then handles success or service-closed results (logging, cookie,
 * access time, AutoUpdate) and always ends by calling the caller's callback. Derived numeric
 * fields start at MinValue so that CheckSetDataRecurcive can flag them as unset.
 */
using UnityEngine;
using MiniJSON;
using System.IO;
using System.Reflection;

using MsgPack;



/// <summary>
/// WebAPIレスポンス基底クラス.
/// </summary>
public class WebAPIResponseBase : HttpResponseBase
{
	#region クライアント側で管理しないメンバ

	public string app_version;                                                              // アプリバージョン
	public string must_version;                                                             // 最低限必要なバージョン
	public string err_msg;                                                                  // エラーメッセージ
	public int elapsedMilliseconds;                                                         // 経過時間

	public MstDataVersion mst_version;                                                      // マスタデータバージョン
	
	/// <summary>
	/// -9999 marks a result that was never set. Success comes from the payload, and the parser
	/// writes -2, -4, -5 or -100 for a parse failure, maintenance, service closed or a derived
	/// connection failure.
	/// </summary>
	public int result = -9999;                       // サーバレスポンス値
	#endregion // クライアント側で管理しないメンバ

	#region クラスメソッド

	/// <summary>
	/// A raw MessagePack unpack with no Base64, decryption or status handling, unlike the
	/// HttpResponse overload.
	/// </summary>
	public static object Create(System.Type type, byte[] msgpack_data)
	{
		MsgPack.ObjectPacker packet = new MsgPack.ObjectPacker();
		return packet.Unpack(type, msgpack_data);
	}

	// MsgPackデータ解析処理
	public static void Create(System.Type type, HttpResponse response, System.Action<WebAPIResponseBase> callback)
	{
		if(WebAPIConfig.UseWebAPIDataParseThread)
		{
			var pd = (WorkerThread.Create(eThreadType.HttpDataParser) as WebAPIDataParseThread);
			pd.Set(type, response, (res) =>
			{
				WebAPIResponseBase data = null;
				// A null parse result still reaches the callback, as a base instance with result
				// -2.
				if (res == null)
				{
					data = new WebAPIResponseBase();
					data.result = -2;
				}
				else
				{
					data = res as WebAPIResponseBase;
				}
				data.SetResponse(data, response, callback);
			});
		}
		else
		{
			var parser = new WebAPIDataParser();
			object api_res = parser.Parse(type, response);
			var data = api_res as WebAPIResponseBase;
			if (data == null)
			{
				data = new WebAPIResponseBase();
				data.result = -2;
			}
			data.SetResponse(data, response, callback);
		}
	}

	private void SetResponse(WebAPIResponseBase data, HttpResponse response, System.Action<WebAPIResponseBase> callback)
	{
		// 正常終了またはサービス終了なら
		if (data.result == 0 || data.result == -5)
		{
			data.CheckData();

			var network_mng = Singleton<NetworkManager>.GetInstance();

			// COOKIEに保存する
			if (network_mng.HttpConnection && response.m_header.ContainsKey("SET-COOKIE"))
			{
				// Only the text before the first semicolon is stored against the response URL, so
				// cookie attributes are dropped.
				var sub = response.m_header["SET-COOKIE"].Split(';');
				network_mng.GetCookieStrage().AddCookie(response.m_url, sub[0]);
			}

			// ヘッダから更新日時を取り出し
			if (network_mng.HttpConnection && response.m_header.ContainsKey("LAST-ACCESSTIME"))
			{
				data.m_access_time = long.Parse(response.m_header["LAST-ACCESSTIME"]);
			}

			data.AutoUpdate();
		}

		if (callback != null)
		{
			callback(data);
		}
	}

	// レスポンス値チェック
	public override void CheckData()
	{
		var network_mng = Singleton<NetworkManager>.GetInstance();
		// Without HttpConnection nothing is logged, which matches IsOk treating every response as
		// fine in that case.
		if (network_mng.HttpConnection && result != 0)
		{
			Debug.LogWarning("Invalid result:" + result + " error message:" + err_msg);
		}
	}

	// パラメータのチェック再帰呼び出し
	private void CheckSetDataRecurcive(string label, object class_obj, string pAdditional="")
	{
		// Walks public fields by reflection, depth first. It warns about nulls and about int, long
		// or float fields still holding their MinValue sentinel. Strings are checked only for
		// null, and a field that IsCheckField rejects is skipped along with everything below it.
		if (class_obj == null)
		{
			Debug.LogWarning("[" + label + "] == null！！");
			return;
		}
		
		System.Type type = class_obj.GetType();
		FieldInfo[] fields = type.GetFields();
		foreach (FieldInfo field in fields)
		{
			object work = field.GetValue(class_obj);

			// チェック不要な項目はチェックしない
			if (!IsCheckField(label, field.Name))
			{
				continue;
			}

			if (work == null)
			{
				Debug.LogWarning(class_obj.GetType() + ": [" + label + "=>" + field.Name + "] == null！！ --> "+pAdditional);
			}
			else
			{
				if (field.FieldType == typeof(string))
				{
					// NOP
				}
				else  if (field.FieldType == typeof(int))
				{
					if (((int)work) == int.MinValue)
					{
						Debug.LogWarning(class_obj.GetType() + ": [" + label + "=>" + field.Name + "] is no set！！ --> " + pAdditional);
					}
				}
				else  if (field.FieldType == typeof(long))
				{
					if (((long)work) == long.MinValue)
					{
						Debug.LogWarning(class_obj.GetType() + ": [" + label + "=>" + field.Name + "] is no set！！ --> " + pAdditional);
					}
				}
				else  if (field.FieldType == typeof(float))
				{
					if (((float)work) == float.MinValue)
					{
						Debug.LogWarning(class_obj.GetType() + ": [" + label + "=>" + field.Name + "] is no set！！ --> " + pAdditional);
					}
				}
				else if (field.FieldType.IsArray)
				{
					// Only arrays of non-string class elements are descended into, one element at
					// a time under the same label; arrays of numbers or strings are not inspected.
					if (field.FieldType.GetElementType().IsClass && field.FieldType.GetElementType() != typeof(string))
					{
						object[] top = work as object[];

						for (int i = 0; i < top.Length; ++i)
						{
							CheckSetDataRecurcive(label + "=>" + field.Name, top[i], pAdditional);
						}
					}
				}
				else if (field.FieldType.IsClass)
				{
					CheckSetDataRecurcive(label + "=>" + field.Name, work, pAdditional);
				}
			}
		}
	}

	public bool IsOk()
	{
		var network_mng = Singleton<NetworkManager>.GetInstance();
		// For example, with HttpConnection set, result -4 gives false; with it cleared, even -2
		// gives true.
		if(network_mng.HttpConnection && result != 0)
		{
			return false;
		}
		else
		{
			return true;
		}
	}


	// チェック不要な項目は派生先でfalseを返す
	public virtual bool IsCheckField(string labelName, string fieldName)
	{
		return true;
	}

	// 各動作内容反映処理
	public virtual void AutoUpdate()
	{
		// 派生先では各自のAutoUpdateメソッドを定義してください
	}

	#endregion // クラスメソッド
}
