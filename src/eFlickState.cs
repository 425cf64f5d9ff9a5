/// <summary>
/// Flick direction: None at 0, then Left at 1 and Right at 2.
/// </summary>
public enum eFlickState
{
	None = 0,
	Left = 1,
	Right = 2,
}
