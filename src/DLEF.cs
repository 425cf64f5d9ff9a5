/// <summary>
/// デバッグログ出力フラグ (Debug Log Enable Flag). 全て既定で出力しない.
/// </summary>
public static class DLEF
{
	/// <summary>
	/// Static fields rather than constants, so any flag can be switched at run time; each gates its
	/// own area's debug output.
	/// </summary>
	public static bool AssetBundle = false;
	public static bool Banner = false;
	public static bool Battle = false;
	public static bool DataLoader = false;
	public static bool Dialog = false;
	public static bool Gacha = false;
	public static bool Menu = false;
	public static bool Mission = false;
	/// <summary>
	/// Read by AdLtv before each ltv log line, so those lines appear only when this is true.
	/// </summary>
	public static bool Plugin = false;
	public static bool Present = false;
	public static bool ResourceDownloadQueue = false;
	public static bool ResourceManager = false;
	public static bool Socket = false;
	public static bool SystemCheck = false;
	public static bool Tutorial = false;
	public static bool Unit = false;
	public static bool UpdateResourceMemCache = false;
	public static bool UrlScheme = false;
	public static bool Verbose = false;
	public static bool WebAPIFilter = false;
	public static bool WebView = false;
}
