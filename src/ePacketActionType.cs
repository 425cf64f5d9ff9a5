/// <summary>
/// Five action kinds numbered 0 to 4, with Attack at 0.
/// </summary>
public enum ePacketActionType
{
	Attack = 0,
	Damage = 1,
	Heal = 2,
	GoalAttack = 3,
	GoalBomb = 4,
}
