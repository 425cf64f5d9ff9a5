/// <summary>
/// Has no members; its values can only arise by casting.
/// </summary>
public enum eSkillPsvCategory
{
}
