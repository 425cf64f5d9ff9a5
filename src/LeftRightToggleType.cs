/// <summary>
/// Two-way side choice with explicit values, Left 0 and Right 1.
/// </summary>
public enum LeftRightToggleType
{
	Left = 0,
	Right = 1,
}
