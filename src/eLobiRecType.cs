/// <summary>
/// Recording modes 0 to 2; RecNone and RecMic are aliases of None and Mic.
/// </summary>
public enum eLobiRecType
{
	None = 0,
	Srceen = 1,
	Mic = 2,
	RecNone = None,
	RecMic = Mic,
}
