/// <summary>
/// Five single-bit flags, 1 to 16, that combine into one value.
/// </summary>
[System.Flags]
public enum eAttackHitFlag
{
	IgnoreDef = 1,
	Death = 2,
	HPSteal = 4,
	Shock = 8,
	KnockBack = 16,
}
