using Xunit;

/// <summary>The battles' and heroes' branches that the server's answers open: a friend's share hero in a solo battle
/// and its owner's gacha points, the result's reward boxes and the quest's complete reward, the experience book's bonus
/// rate.</summary>
public class BattleRewardJobTests
{
	// from the field top's normal area to 草原の入口's detail
	static readonly string[] ToDetail =
	[
		.. QuestsJobTests.ToStageList.Skip(QuestsJobTests.ToHome.Length),
		"click m_scroll_grid/QuestBattleInfo_new(Clone)#2",
		"frames 200",
	];

	[Fact]
	public void AFriendsShareHeroFightsInTheChosenSlotGivesTheFirstBattleBonusAndItsOwnersHomeShowsTheUseAndItsPoints()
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
			"frames 900",
			// the result: the battle points (the quest was cleared before: no boxes), then the first battle with the friend
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"screen"]).Replace("\r", "");
		Assert.Contains("m_select_deck/m_deck_list/1/m_Level: Lv.10", output);
		// the battle's second slot is the friend's hero (3 mana), deployed, and it shoots both slimes down
		string battle = output.Substring(output.IndexOf("scene: Battle\n"));
		Assert.Matches("BattleSlot\\(Clone\\)/lblCostSet: 3\n.*\n.*BattleSlot\\(Clone\\)/lblCostSet: 3\n", battle);
		Assert.Single(battle.Split("mySlot is Null.").Skip(1));
		Assert.Equal(2, battle.Split("NotifyDeadUnit").Length - 1);
		Assert.Contains("scene: BattleResult\n", battle);
		// the quest's first-battle bonus (Data/battle.json: 50 gacha points) for the first battle with the friend
		Assert.Contains("FirstBattleBonusInfo(Clone)/m_lblName: ランダム5さん\nと初めて共闘したプレゼントだよ♪", battle);
		Assert.Equal(250, server.User(100000004).gacha_point);

		// the friend's next Home: one use, the configuration's 10 gacha points (200 before)
		string home = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000005", "random500pass")[..13], "screen"]).Replace("\r", "");
		Assert.Contains("GachaPointDialog(Clone)/m_labelShareCount: 1", home);
		Assert.Contains("GachaPointDialog(Clone)/m_labelGachaPoint: +10", home);
		Assert.Equal(210, server.User(100000005).gacha_point);
	}

	[Fact]
	public void TheResultsBoxesOpenWithoutATapTheLastBoxGivesTheCompleteRewardAndTheExperienceBookShowsItsRate()
	{
		using var server = StandInServer.Start();
		// the first account's 経験値の書 runs (the player's experience at 200%)
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		server.User(100000001).used_item_effect_info = [new ItemEffectInfo { effect_type = (int)eItemEffectType.PlayerExpRate, effect_value = 200,
			start_time = now, end_time = now + 3600 }];
		string output = PlayerRun.Run(server, [.. PlayerRun.ToHome(), .. ToDetail,
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
			"frames 360",
			"drag BattleSlot(Clone)#1 StageFlag/FlagObject(Clone)#1",
			"frames 30",
			"drag BattleSlot(Clone)#2 StageFlag/FlagObject(Clone)#2",
			"frames 1200",
			"screen",
			// the battle points, then the reward boxes, left untapped
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 60",
			"screen"]).Replace("\r", "");
		string result = output.Substring(output.IndexOf("scene: BattleResult\n"));
		// the bonus panel: the book's 100% over the quest's experience
		Assert.Contains("BattleResult/BonusPanel/m_total_rate: 100%", result);
		Assert.Matches("BattleResult/BonusPanel/.*: \\+100%", result);
		// 草原の入口's one box (a crystal) and, the last box taken, its complete reward: 2000 gold, whose box shows its
		// amount once it has slid in
		string boxes = result.Substring(result.LastIndexOf("scene BattleResult\n"));
		Assert.Contains("RewardItemPanel/BattleResultRewardItem(Clone)/m_grid/BattleResultRewardBox(Clone)/label: 2000", boxes);
		Assert.Equal(1000 + 2000, server.User(100000001).virtual_money);
	}
}
