/// <summary>
/// Plain holder for the raw_uuid, uuid and ttid strings, without the StringProvision handling that
/// IdInfo applies.
/// </summary>
public class NativeIdInfo
{
	public string raw_uuid;
	public string uuid;
	public string ttid;
}
