using Xunit;

/// <summary>The server's friend application rules, asked as the client asks them, between two new users.</summary>
public class FriendRulesTests
{
	[Fact]
	public void AnApplicationToOneAlreadyAskedToAFriendOrToOneselfIsRefusedWithTheMessageThatTheClientShows()
	{
		using var server = StandInServer.Start();
		var (first, first_token, first_user) = UnitRulesTests.NewUser(server);
		var (second, second_token, second_user) = UnitRulesTests.NewUser(server, "rules-device-2");
		using var _ = first;
		using var __ = second;
		Func<HttpClient, string, int, daFriend> apply = (http, token, uid) =>
			UnitRulesTests.Post<daFriend>(http, "friend/apply", new HttpFriendReq { friend_uid = uid }, token);

		// the first application goes through; the same again is refused
		Assert.Equal(0, apply(first, first_token, second_user.uid).result);
		daFriend again = apply(first, first_token, second_user.uid);
		Assert.Equal((1, "すでにフレンド申請をしています。"), (again.result, again.err_msg));
		// the other's application back makes them friends; an application to a friend, or to oneself, is refused
		Assert.Equal(0, apply(second, second_token, first_user.uid).result);
		daFriend friend = apply(first, first_token, second_user.uid);
		Assert.Equal((1, "すでにフレンドです。"), (friend.result, friend.err_msg));
		daFriend self = apply(first, first_token, first_user.uid);
		Assert.Equal((1, "フレンド申請できません。"), (self.result, self.err_msg));
	}
}
