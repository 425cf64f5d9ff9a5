/// <summary>
/// Plain holder for login keys, tokens and device details. Every field starts as string.Empty
/// rather than null, so reads see null only if null is assigned.
/// </summary>
public class NativeLoginKeyInfo
{
	public string consumer_key = string.Empty;
	public string consumer_secret = string.Empty;
	public string access_token_key = string.Empty;
	public string access_token_secret = string.Empty;
	public string local_cache_token = string.Empty;
	public string http_login_token = string.Empty;
	public string socket_entry_token = string.Empty;
	public string os_version = string.Empty;
	public string device_name = string.Empty;
}
