using MiniJSON;

/// <summary>ログインAPI</summary>
public class HttpLoginReq : WebAPIRequestBase 
{
	/// <summary>端末ID</summary>
	public string uuid;

	/// <summary>トラッキングID</summary>
	public string ttid;

	/// <summary>広告ID</summary>
	public string adid;

	/// <summary>アプリバージョン</summary>
	public string app_version;

	/// <summary>プッシュ通知用ハードウェアID</summary>
	public string pw_hwid;

	/// <summary>プッシュ通知用デバイストークン</summary>
	public string device_token;

	/// <summary>端末名</summary>
	public string device_name;

	/// <summary>OSバージョン</summary>
	public string os_version;

	/// <summary>OS種別</summary>
	public int os_type = int.MinValue;

	/// <summary>リクエスト先</summary>
	public string urlpara;

}


/// <summary>ログインAPI</summary>
public class HttpLoginRes : WebAPIResponseBase 
{
	/// <summary>通信トークン</summary>
	public string token;

	/// <summary>プレイ種別(1:審査環境)</summary>
	public int play_type = int.MinValue;

	/// <summary>Lobi用ID(暗号化済)</summary>
	public string ex_id_encrypted;

	/// <summary>Lobi用ID(encryptの初期化ベクトル)</summary>
	public string iv;

}


/// <summary>データ引き継ぎAPI</summary>
public class HttpDataMigrationReq : WebAPIRequestBase 
{
	/// <summary>引き継ぎ元のID</summary>
	public string my_id;

	/// <summary>パスワード</summary>
	public string password;

	/// <summary>この端末のID</summary>
	public string uuid;

}


/// <summary>ログインボーナス1件</summary>
public class LoginBonusItem
{
	/// <summary>ボーナス</summary>
	public ItemInfo item_info;
}


/// <summary>ログインボーナスのカレンダー1日分</summary>
public class LoginBonusCalenderItem
{
	/// <summary>デイリーボーナス</summary>
	public LoginBonusItem[] daily_bonus;

	/// <summary>累計ログインボーナス</summary>
	public LoginBonusItem[] total_bonus;
}


/// <summary>ログインボーナス表示用のまとめ</summary>
public class LoginBonusDataInfo
{
	/// <summary>デイリーボーナス</summary>
	public LoginBonusItem[] daily_bonus;

	/// <summary>累計ログインボーナス</summary>
	public LoginBonusItem[] total_bonus;

	/// <summary>キャンペーンボーナス</summary>
	public LoginBonusItem[] campaign_bonus;

	/// <summary>累計ログイン日数</summary>
	public int total_login_num = int.MinValue;

	/// <summary>次の累計ボーナスまでの日数</summary>
	public int next_total_login_num = int.MinValue;

	/// <summary>次の累計ボーナスのクリスタル数</summary>
	public int next_crystal_num = int.MinValue;

	/// <summary>カレンダー</summary>
	public LoginBonusCalenderItem[] login_bonus_calender_list;
}


/// <summary>ログインボーナス付与API</summary>
public class HttpLoginBonusProcessRes : WebAPIResponseBase 
{
	/// <summary>最後にログインボーナスを受けた日時</summary>
	public long last_login_bonus_date = long.MinValue;

	/// <summary>デイリーボーナス</summary>
	public LoginBonusItem[] login_bonus_list;

	/// <summary>累計ログインボーナス</summary>
	public LoginBonusItem[] total_login_bonus_list;

	/// <summary>キャンペーンボーナス</summary>
	public LoginBonusItem[] campaign_bonus_list;

	/// <summary>累計ログイン日数</summary>
	public int total_login_num = int.MinValue;

	/// <summary>次の累計ボーナスまでの日数</summary>
	public int next_total_login_num = int.MinValue;

	/// <summary>次の累計ボーナスのクリスタル数</summary>
	public int next_crystal_num = int.MinValue;

	/// <summary>カレンダー</summary>
	public LoginBonusCalenderItem[] login_bonus_calender_list;

	/// <summary>デイリーミッション</summary>
	public MissionResponseSingle[] daily_missions;

	/// <summary>ウィークリーミッション</summary>
	public MissionResponseSingle weekly_mission;

	/// <summary>報酬出現数</summary>
	public int mission_reward_count = int.MinValue;

	/// <summary>プレゼント数</summary>
	public int present_num = int.MinValue;

}
