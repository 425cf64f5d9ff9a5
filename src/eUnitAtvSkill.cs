/// <summary>
/// Has no members; its values can only come from casts.
/// </summary>
public enum eUnitAtvSkill
{
}
