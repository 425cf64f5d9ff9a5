/// <summary>
/// Left is 0 and Right is 1, so an unset field faces Left.
/// </summary>
public enum eUnitDirection
{
	Left = 0,
	Right = 1,
}
