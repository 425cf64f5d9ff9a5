/// <summary>
/// Only None is named, at 0; any other number must come from a cast.
/// </summary>
public enum eUnitTribe
{
	None = 0,
}
