// Stand-in game server: the present box. Each user's presents come from Data/present.json (by uid) the first
// time they are asked for, then live in memory; accepting one (or all) gives its item and moves it to the
// user's history.
using MiniJSON;

public partial class GameApi
{
	// ユーザー(uid) → 受け取っていないプレゼント
	readonly Dictionary<int, List<PresentInfo>> m_presents = new Dictionary<int, List<PresentInfo>>();

	// Data/present.json の1件: 誰宛てか (uid) とプレゼント
	class PresentEntry
	{
		public int uid;
		public PresentInfo present;
	}

	List<PresentInfo> Presents(daUser user)
	{
		if (!m_presents.TryGetValue(user.uid, out List<PresentInfo> list))
		{
			list = new List<PresentInfo>();
			Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "present.json")));
			foreach (object o in (List<object>)data["presents"])
			{
				PresentEntry entry = new PresentEntry();
				Json.ToObject(entry, o);
				if (entry.uid == user.uid)
				{
					list.Add(entry.present);
				}
			}
			m_presents[user.uid] = list;
		}
		return list;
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

		HttpPresentAcceptProcessRes res = new HttpPresentAcceptProcessRes();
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
