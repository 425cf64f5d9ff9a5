/*
 * Base for request payloads, whose public fields are what gets serialized. GetSendData packs the
 * object as MessagePack or JSON according to Format, optionally encrypts it with the token key,
 * then renders it as Base64 or raw UTF-8 text. This is the reverse of the order in which
 * WebAPIDataParser reads responses.
 */
using UnityEngine;
using System.Text;

using MiniJSON;

/// <summary>
/// WebAPIリクエスト基底クラス.
/// </summary>
public class WebAPIRequestBase : HttpRequestBase
{
	//----リクエスト値----

	// リクエストを行う毎に変動する番号
	public int request_token;
	//--------------------

	// 通信フォーマット
	protected eWebAPIFormatType m_format_type;

	// MstData照合フラグ
	protected bool m_check_mst_data = true;

	//------------------------------------------------------------------------

	public WebAPIRequestBase()
	{
		// Every request built on this base carries this header from construction on.
		this.SetHeaderInfo("X-Poitto-Content", "true");
	}

	public eWebAPIFormatType Format
	{
		get
		{
			return m_format_type;
		}
		set
		{
			m_format_type = value;
		}
	}

	public bool CheckMstDataFlag
	{
		get
		{
			return m_check_mst_data;
		}
		set
		{
			m_check_mst_data = value;
		}
	}

	/// <summary>
	/// HTTP通信用に設定されたフォーマットにそってHTTPリクエスト文字列を生成する
	/// </summary>
	public override string GetSendData(string token_key)
	{
		return GetSendData(token_key, m_format_type);
	}

	private string GetSendData(string token_key, eWebAPIFormatType type)
	{
		string sendData = string.Empty;

		byte[] sendData_binary = null;
		byte[] encode_binary = null;
		// Any Format other than messagepack falls through to JSON.
		if (type == eWebAPIFormatType.messagepack)
		{
			// バイナリ化
			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
			encode_binary = packer.Pack(this);
		}
		else
		{
			// HTTPリクエストをJSON化
			string sendLog = GetJson();
			encode_binary = System.Text.Encoding.UTF8.GetBytes(sendLog);
		}
		// 暗号化処理を行う
		if(NetworkConfig.HttpEncryption && !string.IsNullOrEmpty(token_key))
		{
			// 暗号情報を設定する
			CryptUtil crypt = new CryptUtil(token_key);

			// Reached only with a non-empty token key; an empty or null key sends the payload
			// unencrypted even when encryption is on.
			sendData_binary = crypt.Encode(encode_binary);
		}
		else
		{
			// 暗号化処理を行わない
			sendData_binary = encode_binary;
		}

		// BASE64エンコード
		if(NetworkConfig.HttpBase64Encoding)
		{
			sendData = System.Convert.ToBase64String(sendData_binary);
		}
		else
		{
			sendData = System.Text.Encoding.UTF8.GetString(sendData_binary);
		}

		return sendData;
	}
}
