/// <summary>
/// Attack kinds numbered 0 to 11 in steps of one, Normal being 0.
/// </summary>
public enum eAttackType
{
	Normal = 0,
	Long = 1,
	Special = 2,
	SpLong = 3,
	Heal = 4,
	SpHeal = 5,
	Poison = 6,
	GoalAttack = 7,
	GoalBomb = 8,
	God = 9,
	Storm = 10,
	OwnDamage = 11,
}
