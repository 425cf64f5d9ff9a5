// Stand-in game server: the present box. Each user's presents come from Data/present.json (by uid) the first
// time they are asked for, then live in memory; accepting one (or all) gives its item and moves it to the
// user's history.
using MiniJSON;

public partial class GameApi
{
	// ユーザー(uid) → 受け取っていないプレゼント
	readonly Dictionary<int, List<PresentInfo>> m_presents = new Dictionary<int, List<PresentInfo>>();

	List<PresentInfo> Presents(daUser user)
	{
		return PerUser(m_presents, user, "present.json", "presents", "present");
	}

	// ユーザーごとの一覧: 初回はデータファイルの項目 ({"uid": ..., item: {...}}) のうちそのユーザーの物, 以後はメモリ上の物
	static List<T> PerUser<T>(Dictionary<int, List<T>> cache, daUser user, string file, string list_key, string item_key) where T : new()
	{
		if (!cache.TryGetValue(user.uid, out List<T> list))
		{
			list = new List<T>();
			Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));
			foreach (Dictionary<string, object> entry in (List<object>)data[list_key])
			{
				// uid 0: どのユーザーにもその写し
				int uid = Convert.ToInt32(entry["uid"]);
				if (uid != user.uid && uid != 0) continue;
				T item = new T();
				Json.ToObject(item, entry[item_key]);
				list.Add(item);
			}
			cache[user.uid] = list;
		}
		return list;
	}

	// プレゼントボックスに入れる (ID は今までのプレゼントの続き)
	void AddPresent(daUser user, ItemInfo item, string comment)
	{
		List<PresentInfo> presents = Presents(user);
		int id = presents.Concat(user.present_history ?? new PresentInfo[0]).Select(p => p.present_data_id).DefaultIfEmpty(0).Max() + 1;
		presents.Add(new PresentInfo { present_data_id = id, item_info = item, comment = comment, date = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
		user.present_num = presents.Count;
	}

	// プレゼント一覧
	WebAPIResponseBase PresentList(Account account)
	{
		HttpPresentProcessRes res = new HttpPresentProcessRes();
		res.present_info = Presents(account.user).ToArray();
		return res;
	}

	// 1件 (present_data_id) か全部 (-1) を受け取る: アイテムを付け、受け取った日時で履歴へ移す
	WebAPIResponseBase PresentAccept(Account account, int present_data_id)
	{
		daUser user = account.user;
		List<PresentInfo> presents = Presents(user);
		List<PresentInfo> accepted = presents.FindAll(p => present_data_id == -1 || p.present_data_id == present_data_id);
		HttpPresentAcceptProcessRes res = new HttpPresentAcceptProcessRes();
		// クライアントの決まり (PresentHeroLimit.IsOverUnit) どおり: ヒーローボックスが満杯なら、ヒーローを含む受け取り
		// (全部なら一覧の先頭20件にヒーローがあるもの) は断る
		if (user.max_unit_num <= user.unit_info.Length && accepted.Take(20).Any(p => p.item_info.type == (int)eItemType.Unit))
		{
			res.result = UnitRefused;
			res.err_msg = "ヒーローボックスがいっぱいです。";
			return res;
		}
		List<PresentInfo> history = new List<PresentInfo>(user.present_history ?? new PresentInfo[0]);
		foreach (PresentInfo present in accepted)
		{
			Give(user, present.item_info);
			presents.Remove(present);
			// 履歴の日時は受け取った日時
			present.date = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			history.Insert(0, present);
		}
		user.present_history = history.ToArray();
		user.present_num = presents.Count;

		res.crystal = user.crystal;
		res.virtual_money = user.virtual_money;
		res.gacha_point = user.gacha_point;
		res.unit_info = user.unit_info;
		res.used_item_info = user.used_item_info ?? new ItemInfo[0];
		res.present_history = user.present_history;
		res.present_info = presents.ToArray();
		res.catalog_info = user.catalog_info ?? new int[0];
		res.catalog_bonus_info = user.catalog_bonus_info ?? new CatalogBonusUserInfo[0];
		res.receive_info = new ReceiveInfo { receive_num = accepted.Count };
		return res;
	}
}
