/// <summary>
/// Eight list kinds, 0 to 7; the last three end in BelongGuild.
/// </summary>
public enum eGuildListType
{
	Invitation = 0,
	JoinRequest = 1,
	SearchResult = 2,
	SearchResultAutoAccept = 3,
	Confirm = 4,
	InvitationBelongGuild = 5,
	JoinRequestBelongGuild = 6,
	SearchResultBelongGuild = 7,
}
