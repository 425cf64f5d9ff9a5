/// <summary>
/// Holds the data shown on a banner: its resource, link, subject and type, plus one BannerUnitInfo
/// per shown unit with that unit's id, summed deck stats and the top and bottom captions.
/// </summary>
public class BannerUnitInfo
{
	//バナーに表示されるやつはリーダーである必要性がないのと、master_idでは表示するユニットが変化した際に対応できないのでスキップしていたユニットデータの管理IDを送ってもらって使用する
	//実は、friend内のフレンド一覧のデータの party_dataのリーダスキルの管理ID
	public int unit_player_mst_id = int.MinValue;
	//デッキに入っている各ユニットのステータス合計値をここに入れる（今の所バナー表示にしかつかわないものとする）
	public int max_attack = int.MinValue;
	public int max_hp = int.MinValue;
	//バナー表示上の一番上にあるやつ。
	public int caption1 = int.MinValue;
	//バナー表示上の一番下にあるやつ。
	public int caption2 = int.MinValue;

}

public class BannerInfo
{
	public string resource_name;
	public string url;
	public string subject;
	public eBannerType banner_type;
	public BannerUnitInfo[] unit_info;
}
