/// <summary>
/// Area clear states with values 0 to 3, NotClear being the default.
/// </summary>
public enum eAreaClearMode
{
	NotClear = 0,
	Clear = 1,
	AllClear = 2,
	NowClear = 3,
}
