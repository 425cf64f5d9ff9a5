using Xunit;

/// <summary>The heroes' evolution from the heroes' menu: the data set's evolving account (ノエル Lv20 into 聖騎士ノエル,
/// a リーナ as material), unit_evol/evol, the EvolEvent and GetEvent2 scenes, the evolved hero's detail and back.</summary>
public class EvolveJobTests
{
	[Fact]
	public void AHeroEvolvesWithItsMaterial()
	{
		const string List = "InMenuObject/null_HeroList/UnitHeroSelectController(Clone)/m_goNullScrollListRoot/HeroList(Clone)/";
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000003", "evol500pass"),
			"click FooterController/UnitMenu OnClickFooter",
			"frames 200",
			"click InMenuObject/null_evol/UnitEvol OnClickButton",
			"frames 200",
			// the one hero that can evolve, then its evolution with the material it needs
			"click " + List + "MiniIconCtr_000 OnClickIcon",
			"frames 100",
			"screen",
			"click InMenuObject/m_UnitMergeEvolutionInfo OnClickEvo",
			"frames 60",
			"screen",
			"click HeroConfirm(Clone) OnClickYes",
			"frames 300",
			"click InMenuObject OnClickSkip",
			"frames 100",
			"screen",
			"click GetEvent2 OnClickScreen",
			"frames 200",
			"screen",
			"click InMenuObject/m_goDetailRoot/HeroDetailWindow(Clone)/m_HeaderCtr OnClickBack",
			"frames 200",
			"screen",
			// the merge screen shows the gold left
			"click InMenuObject/null_UnitHeader/TitleBarHero(Clone) OnClickReturn",
			"frames 200",
			"click InMenuObject/null_merge/UnitMerge OnClickButton",
			"frames 200",
			"screen",
			// the evolved hero's price is its own master's (unit.json: 40)
			"click InMenuObject/null_UnitHeader/TitleBarHero(Clone) OnClickReturn",
			"frames 200",
			"click InMenuObject/null_sell/UnitSell OnClickButton",
			"frames 200",
			"click " + List + "MiniIconCtr_002 OnClickIcon",
			"frames 10",
			"click InMenuObject OnClickSell",
			"frames 60",
			"screen"]).Replace("\r", "");
		Assert.Contains("m_AfterUnitStripCtr/m_CharacterName: 聖騎士ノエル", output);
		Assert.Contains("m_MoneyCtr/m_labelAddMoney: －2400", output);
		Assert.Contains("m_labelMessage: ノエルを進化させます\nリーナ", output);
		Assert.Contains("scene: EvolEvent (additive)", output);
		Assert.Contains("GetEvent2/NameLabel: 聖騎士ノエル", output);
		Assert.Contains("HeroDetailWindow(Clone)/m_HeaderCtr/m_labelName: 聖騎士ノエル", output);
		Assert.Contains("HeroDetailWindow(Clone)/m_DetailLv/m_Lv/m_labelValue: 1", output);
		// back on the base list: the material is gone; the cost is paid (the account's 3000 less 2400; the
		// day's login bonus waits in the present box)
		Assert.Contains("m_labelTotal: 3/50", output);
		Assert.Contains("m_UnitMoneyCtr/m_labelOwnMoney: 600", output);
		Assert.Contains("m_labelMessage: 1体を売却します\n売却額: 40\n", output);
	}
}
