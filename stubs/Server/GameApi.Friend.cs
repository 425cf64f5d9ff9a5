// Stand-in game server: friends (game_data/friend, friend/*). Each account's friends and the applications
// between accounts live in memory; the data set's friendships (Data/friend.json, pairs of uids) are read
// once. A friendship counts for both accounts, an application waits on the account applied to.
using MiniJSON;

public partial class GameApi
{
	// 申請が受けられない時の result (クライアントは IsOk でないなら何もしない)
	const int FriendRefused = 1;

	// フレンド同士 (uid の小さい方, 大きい方) と申請 (申請した uid, された uid)
	HashSet<(int, int)> m_friendships;
	readonly HashSet<(int from, int to)> m_applications = new HashSet<(int, int)>();

	HashSet<(int, int)> Friendships()
	{
		if (m_friendships == null)
		{
			m_friendships = new HashSet<(int, int)>();
			Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "friend.json")));
			foreach (List<object> pair in (List<object>)data["friendships"])
			{
				m_friendships.Add(Pair(Convert.ToInt32(pair[0]), Convert.ToInt32(pair[1])));
			}
		}
		return m_friendships;
	}

	static (int, int) Pair(int a, int b)
	{
		return (Math.Min(a, b), Math.Max(a, b));
	}

	public daFriend Friends(int my_id)
	{
		lock (m_lock)
		{
			return FriendData(m_data.FindMyId(my_id));
		}
	}

	// その人のフレンドと、その人への申請
	daFriend FriendData(Account account)
	{
		int uid = account.user.uid;
		daFriend res = new daFriend();
		res.friend_list = Friendships().Where(f => f.Item1 == uid || f.Item2 == uid)
			.Select(f => FriendOf(f.Item1 == uid ? f.Item2 : f.Item1)).ToArray();
		res.friend_applied_list = m_applications.Where(a => a.to == uid).Select(a => FriendOf(a.from)).ToArray();
		return res;
	}

	FriendInfo FriendOf(int uid)
	{
		FriendInfo friend = Member(m_data.FindUid(uid).user);
		friend.friend_point = 0;
		friend.repeat_count = 0;
		return friend;
	}

	// プレイヤーIDで探す (見つからない・自分なら空)
	WebAPIResponseBase SearchFriend(Account account, HttpFriendSearchReq req)
	{
		int.TryParse(req.search_id, out int my_id);
		Account found = m_data.FindMyId(my_id);
		HttpFriendDataRes res = new HttpFriendDataRes();
		res.search_result = found == null || found == account ? new FriendInfo[0] : new[] { FriendOf(found.user.uid) };
		return res;
	}

	// 申請: 相手からの申請があればそのままフレンドになる. 自分・フレンド・申請済みへは受けない
	WebAPIResponseBase ApplyFriend(Account account, HttpFriendReq req)
	{
		int uid = account.user.uid;
		if (req.friend_uid == uid || m_data.FindUid(req.friend_uid) == null || Friendships().Contains(Pair(uid, req.friend_uid)) || m_applications.Contains((uid, req.friend_uid)))
		{
			return FriendError(account);
		}
		if (m_applications.Remove((req.friend_uid, uid)))
		{
			Friendships().Add(Pair(uid, req.friend_uid));
		}
		else
		{
			m_applications.Add((uid, req.friend_uid));
		}
		return FriendData(account);
	}

	// 承認 (相手からの申請がある時だけ)
	WebAPIResponseBase AcceptFriend(Account account, HttpFriendReq req)
	{
		if (!m_applications.Remove((req.friend_uid, account.user.uid)))
		{
			return FriendError(account);
		}
		Friendships().Add(Pair(account.user.uid, req.friend_uid));
		return FriendData(account);
	}

	// 拒否 (相手からの申請を消す), 取り消し (自分の申請を消す), 解除 (両方のフレンドから消す)
	WebAPIResponseBase RemoveFriend(Account account, bool removed)
	{
		return removed ? FriendData(account) : FriendError(account);
	}

	daFriend FriendError(Account account)
	{
		daFriend res = FriendData(account);
		res.result = FriendRefused;
		return res;
	}
}
