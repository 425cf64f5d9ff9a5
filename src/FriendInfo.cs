/// <summary>
/// Carries one friend's profile, friend point, campaign id and repeat count as received from the
/// server. Clone uses MemberwiseClone, which makes a shallow copy: share_unit in the copy refers to
/// the same object as in the original, while value fields are copied.
/// </summary>
public class FriendInfo
{
	/// 自分のuid
	public int uid = int.MinValue;
	/// フレンドのmy_id
	public int my_id = int.MinValue;
	/// フレンドの名前
	public string name;
	/// フレンドのレベル
	public int level = int.MinValue;
	/// フレンドポイント
	public int friend_point = int.MinValue;
	//フレンドポイントのキャンペーンID(マスタの変化により別のものを選択される可能性を考慮して作成)
	public int friend_point_campaign_mst_id = int.MinValue;
	/// 無料招待可能であればtrue
	public bool play_time_1 = false;
	/// 有料招待可能であればtrue
	public bool play_time_2 = false;
	///  紹介した人のuidが自分のuidの場合、場合、trueになる
	public bool play_time_3 = false;
        public int repeat_count = int.MinValue;

	/// エール受信時刻の1,000倍
	public long last_play = long.MinValue;
	/// コメント
	public string comment;
	//ゲストの愛機情報
	public UnitDataInfo share_unit;
	//友達のユーザーが現在持つ記章ID
	public int current_emblem_mst_id = int.MinValue;

	public FriendInfo()
	{

	}

	public FriendInfo Clone()
	{
		return (FriendInfo)MemberwiseClone();
	}
}
