/// <summary>
/// Item master data: the base class carries shared display and effect fields, and ItemMstInfo adds
/// the type and value that GetItemMstInfo matches on.
/// </summary>
public class ItemMstBaseInfo
{
	public string name;
	public string image_url;
	public string icon_image_url;
	public int effect_type;
	public int effect_time;
	public int effect_value;
	public int? sub_effect_value;
	public string description;
	public string ext;
}

public class ItemMstInfo : ItemMstBaseInfo
{
	public eItemType type;
	public int value;
}
