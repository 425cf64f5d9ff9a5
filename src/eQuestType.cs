/// <summary>
/// Has no members, so any value of this type comes from a cast.
/// </summary>
public enum eQuestType
{
}
