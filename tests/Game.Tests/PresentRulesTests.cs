using System.Net;
using Xunit;

/// <summary>The server's rules of the rewards, asked as the client asks them: a present of each kind that the client's item
/// types name is given when it is received (gold, crystals, items and heroes: PresentsJobTests).</summary>
public class PresentRulesTests
{
	[Fact]
	public void PresentsOfGachaPointsAndAnEmblemAreGiven()
	{
		using var server = StandInServer.Start();
		using var http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(server.Url) };
		string key = ApePlugin.LoginInterface.HttpLoginToken;
		// the account 100000004 (200 gacha points) on this device: its box holds 100 gacha points and the emblem 伝説の召喚士
		UnitRulesTests.Post<HttpUserDataTransitionRes>(http, "data_shift/do_data_shift", new HttpDataMigrationReq { my_id = "100000004", password = "random400pass", uuid = "rules-device" }, key);
		string token = UnitRulesTests.Post<HttpLoginRes>(http, "login/register", new HttpLoginReq { uuid = "rules-device" }, key).token;

		HttpPresentAcceptProcessRes res = UnitRulesTests.Post<HttpPresentAcceptProcessRes>(http, "present/process_all", new WebAPIRequestBase(), token);
		Assert.Equal((2, 300), (res.receive_info.receive_num, res.gacha_point));
		Assert.Contains(UnitRulesTests.Post<daEmblem>(http, "emblem/get", new WebAPIRequestBase(), token).emblem_mst_info, e => e.emblem_mst_id == 3);
	}
}
