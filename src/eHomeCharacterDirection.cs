/// <summary>
/// Four facings, 0 to 3: Front, Back, Left and Right in that order.
/// </summary>
public enum eHomeCharacterDirection
{
	Front = 0,
	Back = 1,
	Left = 2,
	Right = 3,
}
