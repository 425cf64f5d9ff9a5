using Xunit;

/// <summary>The guild: the header's guild button opens GuildTop; a user with no guild creates one and sees it.</summary>
public class GuildJobTests
{
	static readonly string[] ToHome = PlayerRun.ToHome();

	[Fact]
	public void UserWithNoGuildCreatesOneAndSeesIt()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToHome,
			"click Menu/m_Header/PlayerStatusInfo(Clone) OnClickGuild",
			"frames 200",
			"screen",
			"click GuildInitialMenuInfo(Clone) OnClickGuildCreate",
			"frames 100",
			// the create button takes no touch while the name is empty
			"click GuildCreatePopUpInfo(Clone)/m_btn_create OnClickSendGuildCreate",
			"type GuildCreatePopUpInfo(Clone)/m_input_name テストギルド",
			"click GuildCreatePopUpInfo(Clone)/m_btn_create OnClickSendGuildCreate",
			"frames 100",
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 300",
			"screen"]);
		// no guild yet (guild/get_joined_guild_id answers 0): the initial menu
		Assert.Contains("scene: GuildTop (additive)", output);
		Assert.Contains("click InMenuObject/DispRoot/GuildTopDispInfo(Clone)/PanelMain/GuildInitialMenuInfo(Clone) OnClickGuildCreate", output);
		Assert.Contains("disabled GuildCreatePopUpInfo(Clone)/m_btn_create", output);
		Assert.Contains("labelMessage: " + Message.GetMessageDesc(eMessageCode.GuildCreateOK).message, output);
		// the new guild's profile, its creator its master and only member
		Assert.Contains("GuildProfileInfo(Clone)/m_guild_name: テストギルド", output);
		Assert.Contains("GuildProfileInfo(Clone)/m_master_name: テストユーザー", output);
		Assert.Contains("GuildProfileInfo(Clone)/m_member_num: 1 / 30", output);
		Assert.DoesNotContain("unknown endpoint guild/", output);
	}
}
