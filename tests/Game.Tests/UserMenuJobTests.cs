using Xunit;

/// <summary>The user menu: the footer's UserMenu, its buttons to the friend list, the profile and the options.</summary>
public class UserMenuJobTests
{
	static readonly string[] ToHome = PlayerRun.ToHome();

	[Fact]
	public void UserMenuOpensTheFriendListTheProfileAndTheOptions()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToHome,
			"click FooterController/UserMenu OnClickFooter",
			"frames 100",
			"click InMenuObject/FriendList OnClickButton",
			"frames 200",
			"screen",
			"click FooterController/UserMenu OnClickFooter",
			"frames 100",
			"click InMenuObject/Profile OnClickButton",
			"frames 200",
			"screen",
			"click FooterController/UserMenu OnClickFooter",
			"frames 100",
			"click InMenuObject/Option OnClickButton",
			"frames 200",
			"screen",
			// the BGM volume slid from 0.5 to 0.8, then the options opened again
			"slide OptionInfo(Clone)/m_sld_bgm/slider 0.8",
			"click FooterController/UserMenu OnClickFooter",
			"frames 100",
			"click InMenuObject/Option OnClickButton",
			"frames 200",
			"screen"]);
		Assert.Contains("scene: UserMenu (additive)\nscene: FriendList (additive)", output.Replace("\r", ""));
		// the data set's friend, with the number of friends over the user's limit
		Assert.Contains("label InMenuObject/m_friendNum: 1/20", output);
		Assert.Contains("FriendListInfo(Clone)/m_name: フレンドユーザー", output);
		Assert.Contains("FriendListInfo(Clone)/m_level: 15", output);
		// the profile of the account itself
		Assert.Contains("scene: Profile (additive)", output);
		Assert.Contains("ProfileInfo(Clone)/m_name: テストユーザー", output);
		Assert.Contains("ProfileInfo(Clone)/m_my_id: 100000001", output);
		// the options' volume sliders show the sound manager's volumes
		Assert.Contains("scene: Option (additive)", output);
		Assert.Contains("OptionInfo(Clone)/m_sld_bgm/label: 5\n", output.Replace("\r", ""));
		Assert.EndsWith("OptionInfo(Clone)/m_sld_bgm/label: 8", output.Substring(0, output.LastIndexOf("m_sld_bgm/label: ") + 18));
		Assert.DoesNotContain("at OptionInfo.", output);
	}
}
