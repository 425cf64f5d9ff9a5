/*
 * Fixed settings for resource caching and downloading, plus request URLs built from the current
 * server base address. GetRequestUrl joins the base, a prefix from GetRequestUrlPrefix chosen by
 * resource type, and the relative path. ChangeResourceAccess replaces the base for every later
 * request.
 */
using System.Collections.Generic;

public static class ResourceConfig
{
	public const string ResourcePathRoot = "ResourceCache";
	public const string ResourceVersionFile = "flist.fbin";
	public const string AssetBundleExt = ".bin";	// アセットバンドルの拡張子
	public static readonly bool AddTimestampFlag = false;	// リクエストURLにタイムスタンプを付加するかどうか
	/// <summary>
	/// ResourceDownloader starts a new download only while fewer than this many are active.
	/// </summary>
	public static readonly int MaxConnectionNum = 5;	// 同時接続リソース数
	/// <summary>
	/// This counts failures, not retries: with 3, the first two errors start the download again and
	/// the third is reported, so each request gets at most three attempts.
	/// </summary>
	public static readonly int RetryCountMax = 3;		// リソースDLする際のリトライ回数
	public static readonly bool UseLocalCacheThead = true;	// ロードをキャッシュスレッドでやるかどうか	// Update移行のため常時true
	public static readonly bool FileObfuscationFlag = true;	// ファイル難読化処理行うかどうか
	private static string m_resource_server_url = "http://app-static.example";

	/// <summary>
	/// バージョンファイル保存パスを取得
	/// </summary>
	/// <returns></returns>
	public static string GetVersionFilePath()
	{
		return ResourceCache.GetCachePath(ResourceVersionFile);
	}

	/// <summary>
	/// リクエストURLを取得
	/// </summary>
	public static string GetRequestUrl(eResourceType type, string url)
	{
		// Example: type Text with "a.txt" becomes the base + "/client/text/a.txt"; when
		// AddTimestampFlag is set, "?" and the current Unix time are appended.
		url = GetRequestUrlPrefix(type) + url;
		// 相対URL
		string ret_url = m_resource_server_url;
		ret_url += '/';
		ret_url += url;
		//
		if (AddTimestampFlag)
		{
			ret_url += "?" + TimeUtil.GetUnixtime(TimeUtil.Now).ToString();
		}

		return ret_url;
	}

	/// <summary>
	/// リクエストURLのパスプレフィックスを取得
	/// </summary>
	static string GetRequestUrlPrefix(eResourceType resource_type)
	{
		string prefix = string.Empty;

		if (resource_type == eResourceType.AssetBundle
		||	resource_type == eResourceType.TextPerPlatform
		||	resource_type == eResourceType.BinaryPerPlatform) {
			// The per-platform types share one prefix that contains Application.unityVersion,
			// followed by a folder chosen by platform; every platform other than iOS and Android
			// gets bundle_pc.
			prefix = "client/bundle" + UnityEngine.Application.unityVersion;
			switch (UnityEngine.Application.platform) {
			case UnityEngine.RuntimePlatform.IPhonePlayer:
				prefix += "/bundle_ios/";
				break;
			case UnityEngine.RuntimePlatform.Android:
				prefix += "/bundle_android/";
				break;
			default:
				prefix += "/bundle_pc/";
				break;
			}
		} else {
			switch (resource_type) {
			case eResourceType.Binary:
				prefix = "client/img/";
				break;
			case eResourceType.Text:
				prefix = "client/text/";
				break;
			default:
				prefix = "client/img/";
				break;
			}
		}

		return prefix;
	}

	/// <summary>
	/// リソース取得先ドメイン
	/// </summary>
	public static string ResourceServerDomain
	{
		get { return m_resource_server_url.Substring(7); }	// server.comの部分のみ
	}

	/// <summary>
	/// リソース取得先URL取得
	/// </summary>
	public static string ResourceServerUrl
	{
		get { return m_resource_server_url; }
	}

	/// <summary>
	/// アクセスするリソースサーバを変更する
	/// </summary>
	/// <param name="url">http://~~~ で始まるアドレスを指定する</param>
	public static void ChangeResourceAccess(string url,bool save=true)
	{
		// The new base applies to every later GetRequestUrl call and to both properties above.
		m_resource_server_url = url;
	}

	public static Dictionary<string, string> GetDefaultHeader()
	{
		// A new dictionary is built on each call, so a caller can change it without affecting
		// others.
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("Cache-Control", "no-cache");
		return dic;
	}
}
