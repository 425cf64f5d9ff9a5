/// <summary>
/// Only NORMAL is named, at 0, which is also the default value.
/// </summary>
public enum ePlayerType
{
	NORMAL = 0,
}
