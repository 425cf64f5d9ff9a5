/// <summary>
/// Two target areas: EnemyArea at 0, the default, and PlayerArea at 1.
/// </summary>
public enum eSkillTargetAtv
{
	EnemyArea = 0,
	PlayerArea = 1,
}
