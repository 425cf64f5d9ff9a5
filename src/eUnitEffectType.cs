/// <summary>
/// Has no members; its values can only be casts.
/// </summary>
public enum eUnitEffectType
{
}
