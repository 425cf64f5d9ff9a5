using Xunit;

/// <summary>The battle job: a quest's solo battle runs to its end, the result is sent and shown, and the
/// result returns to the stage list with the stamina spent and the reward given.</summary>
public class BattleJobTests
{
	[Fact]
	public void ASoloBattleRunsToItsResultAndBackToTheField()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToStageList,
			"click m_scroll_grid/QuestBattleInfo_new(Clone)",
			"frames 200",
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
			"frames 1800",
			"screen",
			// the result's "touch the screen" panel: the battle points, then the reward items, then back
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"screen"]).Replace("\r", "");
		// the data set's quest: one slime that walks its route to the goal; once the wave is over the
		// battle is won, battle_result/execute records the clear and the result scene shows the rank
		Assert.Contains("scene: Battle\n", output);
		Assert.Contains("scene: BattleResult\n", output);
		Assert.Contains("label BattleResult/battlePtPanel/m_rank: 12", output);
		string back = output.Substring(output.LastIndexOf("scene: BattleResult\n"));
		Assert.Contains("scene: FieldStage (additive)", back);
		// the quest's stamina (3 of 20) is spent and its reward (1 crystal, 50 before) given
		Assert.Contains("m_Header/PlayerStatusInfo(Clone)/m_StpText:   17", back);
		Assert.Contains("m_Header/PlayerStatusInfo(Clone)/m_CrystalText: 51", back);
	}
}
