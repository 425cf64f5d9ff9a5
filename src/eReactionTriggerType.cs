/// <summary>
/// Fourteen triggers, 1 to 14; LifeRate and BattleTime have different values here than in
/// eReactionLimitType.
/// </summary>
public enum eReactionTriggerType
{
	AttackTarget = 1,
	LifeRate = 2,
	BattleTime = 3,
	Damage = 4,
	DamageShort = 5,
	DamageLong = 6,
	DamageSpecial = 7,
	ChangeStatus = 8,
	ChangeSpeed = 9,
	ChangePower = 10,
	ChangeDefense = 11,
	ChangeAtkSpd = 12,
	CollisionLifeRate = 13,
	TypeDamage = 14,
}
