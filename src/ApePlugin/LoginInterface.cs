/*
 * Answers the login plugin's requests on this platform: login key info and device id as JSON, and
 * the ad id as an empty string, each passed to the callback before the method returns. Per-device
 * values are made from GUIDs on first request and kept in PlayerPrefs, so later calls and later
 * runs return the same value, while the shared keys are constants. Init and SetHost only record
 * the host, and SetSession the session.
 */
using System;
using UnityEngine;

namespace ApePlugin
{
	/// <summary>
	/// ログイン用ネイティブプラグイン(端末側).
	/// 端末ID・アプリに組み込まれたキーを JSON で返す. この環境(PC)の素直な値を使う.
	/// 端末ごとの値は PlayerPrefs に保存して同じ値を返す.
	/// </summary>
	public class LoginInterface : MonoBehaviour
	{
		// アプリに組み込まれたキー (サーバと共有)
		public const string HttpLoginToken		= "AppLoginCryptKey";	// login/register の暗号キー (16文字 = AES-128)
		public const string ConsumerKey			= "app_consumer_key";
		public const string ConsumerSecret		= "app_consumer_secret";
		public const string SocketEntryToken	= "AppSocketEntryKy";

		private const string UuidSaveKey			= "ape_uuid";
		private const string CacheTokenSaveKey		= "ape_local_cache_token";
		private const string AccessTokenSaveKey		= "ape_access_token";
		private const string AccessSecretSaveKey	= "ape_access_token_secret";

		private string m_host = string.Empty;
		private string m_session = string.Empty;

		public void Init( bool debug, string app_id, string app_name, string host, string support_mail )
		{
			m_host = host;
		}

		public void SetHost( string host )
		{
			m_host = host;
		}

		public void SetSession( string session )
		{
			m_session = session;
		}

		/// <summary>
		/// ローカルキャッシュの暗号キー (端末ごと, 16文字)
		/// </summary>
		public string GetCacheDataKey()
		{
			return GetSaved( CacheTokenSaveKey, 16 );
		}

		/// <summary>
		/// ログインキー情報 (NativeLoginKeyInfo の JSON)
		/// </summary>
		public void GetLoginInfo( Action<string> callback )
		{
			NativeLoginKeyInfo info = new NativeLoginKeyInfo();
			info.consumer_key			= ConsumerKey;
			info.consumer_secret		= ConsumerSecret;
			info.access_token_key		= GetSaved( AccessTokenSaveKey, 32 );
			info.access_token_secret	= GetSaved( AccessSecretSaveKey, 32 );
			info.local_cache_token		= GetCacheDataKey();
			info.http_login_token		= HttpLoginToken;
			info.socket_entry_token		= SocketEntryToken;
			info.os_version				= Environment.OSVersion.ToString();
			info.device_name			= Environment.MachineName;
			callback( MiniJSON.Json.Serialize( info ) );
		}

		/// <summary>
		/// 端末ID (NativeIdInfo の JSON)
		/// </summary>
		public void GetUuid( Action<string> callback )
		{
			NativeIdInfo info = new NativeIdInfo();
			// Length 0 gives a hyphenated 36-character GUID rather than a cut hex string.
			info.raw_uuid	= GetSaved( UuidSaveKey, 0 );
			info.uuid		= CryptUtil.EncodeDaldatraUUID( info.raw_uuid );
			// ttid is the raw id; only uuid goes through CryptUtil.EncodeDaldatraUUID.
			info.ttid		= info.raw_uuid;
			callback( MiniJSON.Json.Serialize( info ) );
		}

		/// <summary>
		/// 広告ID. この環境には無いので空.
		/// </summary>
		public void GetAdId( Action<string> callback )
		{
			callback( string.Empty );
		}

		// 保存した値. 無ければ作って保存する (length 0 なら GUID)
		private static string GetSaved( string key, int length )
		{
			// A stored value is returned as is, whatever length is asked for now.
			if( PlayerPrefs.HasKey( key ) )
			{
				return PlayerPrefs.GetString( key );
			}
			string value = Guid.NewGuid().ToString( "N" );
			if( length == 0 )
			{
				value = Guid.NewGuid().ToString();
			}
			else
			{
				// Appends 32-character hex GUIDs until long enough, then cuts: 16 takes half of
				// one GUID, 32 exactly one, and 40 cuts two GUIDs (64 characters) down to 40.
				while( value.Length < length )
				{
					value += Guid.NewGuid().ToString( "N" );
				}
				value = value.Substring( 0, length );
			}
			PlayerPrefs.SetString( key, value );
			return value;
		}
	}
}
