/// <summary>
/// Five actions, 1 to 5; the default 0 names none of them.
/// </summary>
public enum eReactionActionType
{
	AttackNormal = 1,
	AttackExtra = 2,
	SetParam = 3,
	SetCollision = 4,
	ExecSpecial = 5,
}
