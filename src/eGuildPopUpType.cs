/// <summary>
/// Eight pop-up kinds numbered 0 to 7, UserSearchResult being first.
/// </summary>
public enum eGuildPopUpType
{
	UserSearchResult = 0,
	JoinAccept = 1,
	JoinCancel = 2,
	ScoutCancel = 3,
	GuildToUserJoinAccept = 4,
	GuildToUserJoinCancel = 5,
	GuildToUserRequestCancel = 6,
	GuildSearchResult = 7,
}
