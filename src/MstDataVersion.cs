/// <summary>
/// マスタデータのバージョン. サーバ応答の mst_version に入り、キャッシュしたマスタと比べて更新を判定する.
/// </summary>
public class MstDataVersion
{
	/// <summary>
	/// Each master category carries its own version number, so categories can be compared one by
	/// one.
	/// </summary>
	public long unit;
	public long skill;
	public long reaction;
	public long field;
	public long config;
	public long catalog;
	public long interstitial_ad;
	public long item;
	public long resource;
	public long guild;
	public long friend_point_campaign_mst;
	public long summoners_ranking;
	public long emblem;
}
