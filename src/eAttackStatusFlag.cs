/// <summary>
/// Thirteen single-bit flags, 1 through 4096, so any set of them fits in one int.
/// </summary>
[System.Flags]
public enum eAttackStatusFlag
{
	Poison = 1,
	Slow = 2,
	Blind = 4,
	Silent = 8,
	Stun = 16,
	AttackPow = 32,
	Defense = 64,
	AtkSpeed = 128,
	Range = 256,
	Regeneraion = 512,
	AttackTribe = 1024,
	DefenseTribe = 2048,
	Invincible = 4096,
}
