using System.Net;
using Xunit;

/// <summary>The server's rules under the heroes' menu, asked as the client asks them, for a new user's own heroes
/// (the screens check the same before they ask, so these answers are not reached through them).</summary>
public class UnitRulesTests
{
	internal static T Post<T>(HttpClient http, string path, WebAPIRequestBase req, string key)
	{
		var body = new FormUrlEncodedContent(new Dictionary<string, string> { { "value", req.GetSendData(key) } });
		string text = http.PostAsync(path, body).Result.Content.ReadAsStringAsync().Result;
		return (T)WebAPIDataParser.ExecParse(new HttpResponse { m_text = text, m_secret_key = key, m_status = eHttpStatus.Ok }, typeof(T));
	}

	// a new user's session: its token and its user data as the server keeps them
	internal static (HttpClient, string, daUser) NewUser(StandInServer server, string uuid = "rules-device")
	{
		var http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(server.Url) };
		string token = Post<HttpLoginRes>(http, "login/register", new HttpLoginReq { uuid = uuid }, ApePlugin.LoginInterface.HttpLoginToken).token;
		return (http, token, server.User(Post<daUser>(http, "game_data/user", new WebAPIRequestBase(), token).my_id));
	}

	[Fact]
	public void ALockedHeroIsNotSoldUntilItIsUnlocked()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = NewUser(server);
		using var _ = http;
		long id = user.unit_info[0].unit_player_data_id;
		var sell = new HttpSellReq { sell_info = new SellInfo { sell_unit_player_data_ids = new[] { id } } };

		Assert.Equal(1, Post<HttpSetUnitLockRes>(http, "unit/protect", new HttpSetUnitLockReq { unit_player_data_id = id, protect = 1 }, token).protect);
		Assert.NotEqual(0, Post<HttpSellRes>(http, "unit/sell", sell, token).result);
		Assert.Contains(user.unit_info, u => u.unit_player_data_id == id);

		Assert.Equal(0, Post<HttpSetUnitLockRes>(http, "unit/protect", new HttpSetUnitLockReq { unit_player_data_id = id, protect = 0 }, token).protect);
		HttpSellRes sold = Post<HttpSellRes>(http, "unit/sell", sell, token);
		Assert.Equal(0, sold.result);
		Assert.DoesNotContain(sold.unit_info, u => u.unit_player_data_id == id);
	}

	[Fact]
	public void TheBoxGrowsByFiveForACrystalUpToItsLimit()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = NewUser(server);
		using var _ = http;
		Func<HttpIncreaseUnitMaxNumRes> extend = () => Post<HttpIncreaseUnitMaxNumRes>(http, "unit/increase_unit_max_num", new WebAPIRequestBase(), token);

		// no crystal: refused
		Assert.NotEqual(0, extend().result);
		Assert.Equal(50, user.max_unit_num);

		user.crystal = 3;
		HttpIncreaseUnitMaxNumRes res = extend();
		Assert.Equal((2, 55), (res.crystal, res.max_unit_num));

		// the data set's limit is 300: the last extension stops there, the next is refused
		user.max_unit_num = 298;
		Assert.Equal((1, 300), (extend().crystal, user.max_unit_num));
		Assert.NotEqual(0, extend().result);
		Assert.Equal(1, user.crystal);
	}

	[Fact]
	public void AMergeRaisesHappinessByOneForEachMaterialOfTheBasesSkill()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = NewUser(server);
		using var _ = http;
		// a ノエル (its skill set that of the new user's アルス, id 1) beside the リーナ (id 2, another skill set)
		user.unit_info = [.. user.unit_info, new UnitDataInfo { unit_player_data_id = 9, unit_player_mst_id = 1004, level = 1, happiness = 0, levelup_exp = 100 }];
		Func<long[], HttpUnitMergeConfirmRes> confirm = materials => Post<HttpUnitMergeConfirmRes>(http, "unit_merg/confirm",
			new HttpUnitMergeReq { merg_info = new MergeInfo { base_unit_player_data_id = 1, material_unit_player_data_ids = materials } }, token);

		Assert.Equal(0, confirm([2]).up_happiness);
		HttpUnitMergeConfirmRes res = confirm([2, 9]);
		Assert.Equal((1, 1), (res.up_happiness, res.merg_unit.happiness));
	}
}
