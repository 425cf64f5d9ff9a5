/// <summary>
/// Two display modes; MemberJoinEdit is 0 and so the default.
/// </summary>
public enum eGuildDispType
{
	MemberJoinEdit = 0,
	Search = 1,
}
