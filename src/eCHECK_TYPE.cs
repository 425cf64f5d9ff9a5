/// <summary>
/// Two check kinds with the gapped values 2 and 5; other numbers have no name.
/// </summary>
public enum eCHECK_TYPE
{
	SKILL_MOT = 2,
	SKILLID = 5,
}
