/// <summary>
/// ユーザーデータの定義
/// </summary>
public class UserData
{
	/// <summary>
	/// 報酬のアイテム種別(ItemInfo.type)
	/// </summary>
	public enum eItemType
	{
		/// <summary>ゴールド(魔法石)</summary>
		GOLD = global::eItemType.VirtualMoney,
		/// <summary>キララ(ガチャポイント)</summary>
		KIRARA = global::eItemType.GachaPoint,
		/// <summary>クエストの鍵(アイテム)</summary>
		QUEST_KEY = global::eItemType.UsedItem,
		/// <summary>ユニット</summary>
		UNIT = global::eItemType.Unit,
	}
}
