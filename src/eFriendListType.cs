/// <summary>
/// Thirteen list modes, 0 to 12; the nine from 4 onward all begin with Guild.
/// </summary>
public enum eFriendListType
{
	Friend = 0,
	Accept = 1,
	Search = 2,
	FriendPoint = 3,
	GuildMasterChange = 4,
	GuildMemberList = 5,
	GuildMemberListSelf = 6,
	GuildMemberManage = 7,
	GuildPopUpConfirm = 8,
	GuildRecieveInvitation = 9,
	GuildRecieveJoinRequest = 10,
	GuildSendInvitation = 11,
	GuildSendJoinRequest = 12,
}
