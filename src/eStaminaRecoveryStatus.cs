/// <summary>
/// Four outcomes, 0 to 3; BuyCrystal is 0 and so the default.
/// </summary>
public enum eStaminaRecoveryStatus
{
	BuyCrystal = 0,
	Cancel = 1,
	Ok = 2,
	End = 3,
}
