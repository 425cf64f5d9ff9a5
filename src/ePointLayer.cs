/// <summary>
/// Two layers: Far at 0, which is the default, and Front at 1.
/// </summary>
public enum ePointLayer
{
	Far = 0,
	Front = 1,
}
