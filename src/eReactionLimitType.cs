/// <summary>
/// Fourteen limit kinds, 1 to 14, with 0 unnamed; members 9 to 13 match eReactionTriggerType in
/// both name and value.
/// </summary>
public enum eReactionLimitType
{
	LifeRate = 1,
	BattleTime = 2,
	AttackTarget = 3,
	EnemyNum = 4,
	TargetRange = 5,
	GoalLife = 6,
	WarningLine = 7,
	StatusFlag = 8,
	ChangeSpeed = 9,
	ChangePower = 10,
	ChangeDefense = 11,
	ChangeAtkSpd = 12,
	CollisionLifeRate = 13,
	PlayerNum = 14,
}
