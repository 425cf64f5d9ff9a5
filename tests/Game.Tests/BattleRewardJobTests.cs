using Xunit;

/// <summary>The battles' and heroes' branches that the server's answers open: a friend's share hero in a solo battle
/// and its owner's gacha points, the result's reward boxes and the quest's complete reward, the experience book's bonus
/// rate, and a merge's drawn outcome.</summary>
public class BattleRewardJobTests
{
	// from the field top's normal area to 草原の入口's detail
	static readonly string[] ToDetail =
	[
		"click FooterController/FieldTop OnClickFooter",
		"frames 300",
		"click InMenuObject OnClickNormalArea",
		"frames 300",
		"click AreaBtn(Clone)",
		"frames 300",
		"click m_scroll_grid/QuestBattleInfo_new(Clone)",
		"frames 200",
	];

	[Fact]
	public void AFriendsShareHeroFightsInTheChosenSlotAndItsOwnersHomeShowsTheUseAndItsPoints()
	{
		using var server = StandInServer.Start();
		// the fourth account takes its friend's (the fifth's) main hero, Lv10, into its deck's second slot (a Lv8 of 4 mana)
		string output = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000004", "random400pass"), .. ToDetail,
			"click StageDetailPopup(Clone)/m_select_deck OnClickShareIcon",
			"frames 100",
			"click StageDetailPopup(Clone)/m_select_deck/m_deck_list/1 OnClickIcon",
			"frames 30",
			"click StageDetailPopup(Clone)/m_share_hero_root/ShareHeroSelectDialog(Clone)/m_grid/FriendListInfo(Clone) OnClick",
			"frames 60",
			"screen",
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
			"frames 360",
			"screen",
			// the friend's hero alone onto a flag
			"drag BattleSlot(Clone)#2 StageFlag/FlagObject(Clone)#1",
			"frames 900"]).Replace("\r", "");
		Assert.Contains("m_select_deck/m_deck_list/1/m_Level: Lv.10", output);
		// the battle's second slot is the friend's hero (3 mana), deployed, and it shoots both slimes down
		string battle = output.Substring(output.IndexOf("scene: Battle\n"));
		Assert.Matches("BattleSlot\\(Clone\\)/lblCostSet: 3\n.*\n.*BattleSlot\\(Clone\\)/lblCostSet: 3\n", battle);
		Assert.Single(battle.Split("mySlot is Null.").Skip(1));
		Assert.Equal(2, battle.Split("NotifyDeadUnit").Length - 1);
		Assert.Contains("scene: BattleResult\n", battle);

		// the friend's next Home: one use, the configuration's 10 gacha points (200 before)
		string home = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000005", "random500pass")[..13], "screen"]).Replace("\r", "");
		Assert.Contains("GachaPointDialog(Clone)/m_labelShareCount: 1", home);
		Assert.Contains("GachaPointDialog(Clone)/m_labelGachaPoint: +10", home);
		Assert.Equal(210, server.User(100000005).gacha_point);
	}
}
