// Stand-in game server: its data. The master data and the accounts come from the JSON files in Data/ (field
// names as the game's own classes spell them); the accounts then live in memory, one daUser each.
using MiniJSON;

// 1アカウント: 端末ID・通信トークン・引継ぎパスワードとユーザー情報そのもの
public class Account
{
	public string uuid;
	public string token;
	public string password;
	public daUser user;
	// ログインボーナス: 最後に受けた日時と受けた日数
	public long last_login_bonus_date;
	public int total_login_num;
	// ガチャごとの、続けてレアを外した回数 (gacha_mst_id → 回数)
	public Dictionary<int, int> rare_miss_count = new Dictionary<int, int>();
	// フレンドにシェアヒーローを使われた回数 (次のホームで知らせて0に戻す)
	public int share_count;
}

public class GameData
{
	// game_mst/xxx のマスタ: xxx とそのクラス (Data/xxx.json)
	static readonly Dictionary<string, Type> ms_master_types = new Dictionary<string, Type>
	{
		{ "unit",						typeof(daUnit) },
		{ "skill",						typeof(daSkill) },
		{ "reaction",					typeof(daReaction) },
		{ "field",						typeof(daField) },
		{ "conf",						typeof(daConfig) },
		{ "catalog_bonus",				typeof(daCatalog) },
		{ "item",						typeof(daItem) },
		{ "interstitial_ad",			typeof(daInterstitialAd) },
		{ "friend_point_campaign_mst",	typeof(daFriendPointCampaign) },
		{ "summoners_ranking",			typeof(RENLELIA.System.Data.Structure.SummonersRanking.daSummonersRanking) },
		{ "guild_activity_history",		typeof(daGuild) },
		{ "emblem",						typeof(daEmblem) },
	};

	// どの応答にも付けるマスタのバージョン (リソースリストの版も兼ねる)
	public MstDataVersion mst_version = new MstDataVersion();

	// セッションCOOKIE → アカウント
	public Dictionary<string, Account> sessions = new Dictionary<string, Account>();

	string m_dir;
	List<Account> m_accounts = new List<Account>();
	Dictionary<string, WebAPIResponseBase> m_masters = new Dictionary<string, WebAPIResponseBase>();
	int m_next_uid;
	int m_next_my_id;

	public static GameData Load(string dir)
	{
		GameData data = new GameData();
		data.m_dir = dir;
		Json.ToObject(data.mst_version, data.ReadJson("version.json"));

		foreach (KeyValuePair<string, Type> pair in ms_master_types)
		{
			WebAPIResponseBase mst = (WebAPIResponseBase)Activator.CreateInstance(pair.Value);
			Json.ToObject(mst, data.ReadJson(pair.Key + ".json"));
			data.m_masters[pair.Key] = mst;
		}

		// 既存のアカウント (引継ぎパスワード付き)
		Dictionary<string, object> accounts = (Dictionary<string, object>)data.ReadJson("accounts.json");
		foreach (object item in (List<object>)accounts["accounts"])
		{
			Dictionary<string, object> dict = (Dictionary<string, object>)item;
			Account account = new Account();
			account.password = dict["password"] as string;
			account.user = new daUser();
			Json.ToObject(account.user, dict["user"]);
			data.m_accounts.Add(account);
			data.m_next_uid = Math.Max(data.m_next_uid, account.user.uid);
			data.m_next_my_id = Math.Max(data.m_next_my_id, account.user.my_id);
		}
		return data;
	}

	public WebAPIResponseBase GetMaster(string name)
	{
		WebAPIResponseBase mst;
		m_masters.TryGetValue(name, out mst);
		return mst;
	}

	/// <summary>Data/file を T に読む (毎回新しいインスタンス)</summary>
	public T LoadData<T>(string file) where T : new()
	{
		T obj = new T();
		Json.ToObject(obj, ReadJson(file));
		return obj;
	}

	public Account FindSession(string session)
	{
		Account account = null;
		if (session != null)
		{
			sessions.TryGetValue(session, out account);
		}
		return account;
	}

	public Account FindUuid(string uuid)
	{
		return string.IsNullOrEmpty(uuid) ? null : m_accounts.Find(a => a.uuid == uuid);
	}

	public Account FindUid(int uid)
	{
		return m_accounts.Find(a => a.user.uid == uid);
	}

	public Account FindMyId(int my_id)
	{
		return m_accounts.Find(a => a.user.my_id == my_id);
	}

	public IEnumerable<Account> Accounts()
	{
		return m_accounts;
	}

	/// <summary>新規ユーザー (Data/new_user.json: チュートリアルの最初)</summary>
	public Account NewAccount(string uuid)
	{
		Account account = new Account();
		account.uuid = uuid;
		account.user = LoadData<daUser>("new_user.json");
		account.user.uid = ++m_next_uid;
		account.user.my_id = ++m_next_my_id;
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		account.user.stamina_updated = now;
		account.user.ex_ticket_updated = now;
		// 新規ユーザーは魔王討伐戦「初級」(共闘のモックバトル) へ導かれる (チュートリアル中はクライアントが見ない). 遊べば結果が消す
		account.user.extension_bit_flg |= (int)daUser.eExtensionBit.LeadShamBattle;
		m_accounts.Add(account);
		return account;
	}

	/// <summary>16文字のASCII (CryptUtil の鍵にすると AES-128)</summary>
	public static string NewToken()
	{
		return Guid.NewGuid().ToString("N").Substring(0, 16);
	}

	object ReadJson(string file)
	{
		return Json.Deserialize(File.ReadAllText(Path.Combine(m_dir, file)));
	}
}
