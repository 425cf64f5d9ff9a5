// 報酬情報.
public class FriendPointRewardInfo
{
	//報酬の一回あたりのリピート回数
	public int repeat_count = int.MinValue;
	//この値を達成したら報酬データをみてアイテムが送られる
	public int required_point = int.MinValue;
	//報酬のアイテム情報
	public ItemInfo item_info;
}
