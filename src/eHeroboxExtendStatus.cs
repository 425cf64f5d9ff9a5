/// <summary>
/// Six outcomes, 0 to 5, BuyCrystal at 0 being the default.
/// </summary>
public enum eHeroboxExtendStatus
{
	BuyCrystal = 0,
	Arrange = 1,
	Cancel = 2,
	Fail = 3,
	Ok = 4,
	End = 5,
}
