// Stand-in game server: friends (game_data/friend, friend/*). Each account's friends and the applications
// between accounts live in memory; the data set's friendships (Data/friend.json, pairs of uids), applications and
// friend points are read once. A friendship counts for both accounts, an application waits on the account applied
// to. Friend points count per account and friend towards the rewards of the friend point campaign
// (Data/friend_point_campaign_mst.json); a reward reached goes to the present box.
using MiniJSON;

public partial class GameApi
{
	// 申請が受けられない時の result (クライアントは err_msg をダイアログに出す)
	const int FriendRefused = 1;

	// フレンド同士 (uid の小さい方, 大きい方) と申請 (申請した uid, された uid)
	HashSet<(int, int)> m_friendships;
	readonly HashSet<(int from, int to)> m_applications = new HashSet<(int, int)>();
	// (uid, フレンドの uid) → フレンドポイントと報酬の周回
	readonly Dictionary<(int, int), (int point, int repeat)> m_friend_points = new Dictionary<(int, int), (int, int)>();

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
			foreach (List<object> application in (List<object>)data["applications"])
			{
				m_applications.Add((Convert.ToInt32(application[0]), Convert.ToInt32(application[1])));
			}
			foreach (Dictionary<string, object> point in (List<object>)data["friend_points"])
			{
				m_friend_points[(Convert.ToInt32(point["uid"]), Convert.ToInt32(point["friend_uid"]))] = (Convert.ToInt32(point["friend_point"]), Convert.ToInt32(point["repeat_count"]));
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
			.Select(f => FriendOf(uid, f.Item1 == uid ? f.Item2 : f.Item1)).ToArray();
		res.friend_applied_list = m_applications.Where(a => a.to == uid).Select(a => FriendOf(uid, a.from)).ToArray();
		return res;
	}

	// viewer から見たフレンド (キャンペーンはマスタの最初の物)
	FriendInfo FriendOf(int viewer, int uid)
	{
		FriendInfo friend = Member(m_data.FindUid(uid).user);
		m_friend_points.TryGetValue((viewer, uid), out var point);
		friend.friend_point = point.point;
		friend.repeat_count = Math.Max(point.repeat, 1);
		friend.friend_point_campaign_mst_id = FriendPointCampaigns().campaign_list[0].friend_point_campaign_mst_id;
		return friend;
	}

	daFriendPointCampaign FriendPointCampaigns()
	{
		return (daFriendPointCampaign)m_data.GetMaster("friend_point_campaign_mst");
	}

	// フレンドが上限 (max_friend_num) に達しているか
	bool FriendsFull(int uid)
	{
		return Friendships().Count(f => f.Item1 == uid || f.Item2 == uid) >= m_data.FindUid(uid).user.max_friend_num;
	}

	// フレンドポイントの報酬: 今の周回の報酬に届いていればプレゼントボックスへ送り、ポイントを0にして次の周回へ
	WebAPIResponseBase GetFriendPointBonus(Account account, HttpGetFriendPointBonusReq req)
	{
		daUser user = account.user;
		FriendInfo friend = FriendData(account).friend_list.FirstOrDefault(f => f.uid == req.friend_uid);
		FriendPointRewardInfo reward = friend == null ? null : FriendPointCampaigns().GetRewardInfo(friend);
		WebAPIResponseBase res = new WebAPIResponseBase();
		if (reward == null || friend.friend_point < reward.required_point)
		{
			res.result = FriendRefused;
			res.err_msg = "フレンドポイントが足りません。";
			return res;
		}
		AddPresent(user, reward.item_info, "フレンドポイント報酬 (" + friend.name + ")");
		m_friend_points[(user.uid, friend.uid)] = (0, friend.repeat_count + 1);
		return res;
	}

	// プレイヤーIDで探す (見つからない・自分なら空)
	WebAPIResponseBase SearchFriend(Account account, HttpFriendSearchReq req)
	{
		int.TryParse(req.search_id, out int my_id);
		Account found = m_data.FindMyId(my_id);
		HttpFriendDataRes res = new HttpFriendDataRes();
		res.search_result = found == null || found == account ? new FriendInfo[0] : new[] { FriendOf(account.user.uid, found.user.uid) };
		return res;
	}

	// 申請: 相手からの申請があればそのままフレンドになる (承認と同じ). 自分・フレンド・申請済みへは受けない
	WebAPIResponseBase ApplyFriend(Account account, HttpFriendReq req)
	{
		int uid = account.user.uid;
		string refusal = req.friend_uid == uid || m_data.FindUid(req.friend_uid) == null ? "フレンド申請できません。"
			: Friendships().Contains(Pair(uid, req.friend_uid)) ? "すでにフレンドです。"
			: m_applications.Contains((uid, req.friend_uid)) ? "すでにフレンド申請をしています。" : null;
		if (refusal != null)
		{
			return FriendError(account, refusal);
		}
		if (m_applications.Contains((req.friend_uid, uid)))
		{
			return AcceptFriend(account, req);
		}
		m_applications.Add((uid, req.friend_uid));
		return FriendData(account);
	}

	// 承認 (相手からの申請がある時だけ. どちらかのフレンドが上限なら受けない)
	WebAPIResponseBase AcceptFriend(Account account, HttpFriendReq req)
	{
		if (!m_applications.Contains((req.friend_uid, account.user.uid)) || FriendsFull(account.user.uid) || FriendsFull(req.friend_uid))
		{
			return FriendError(account, m_applications.Contains((req.friend_uid, account.user.uid)) ? "フレンドの人数が上限に達しています。" : "フレンド申請がありません。");
		}
		m_applications.Remove((req.friend_uid, account.user.uid));
		Friendships().Add(Pair(account.user.uid, req.friend_uid));
		return FriendData(account);
	}

	// 拒否 (相手からの申請を消す), 取り消し (自分の申請を消す), 解除 (両方のフレンドから消す)
	WebAPIResponseBase RemoveFriend(Account account, bool removed)
	{
		return removed ? FriendData(account) : FriendError(account, "対象のプレイヤーが見つかりませんでした。");
	}

	daFriend FriendError(Account account, string message)
	{
		daFriend res = FriendData(account);
		res.result = FriendRefused;
		res.err_msg = message;
		return res;
	}
}
