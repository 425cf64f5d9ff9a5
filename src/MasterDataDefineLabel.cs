/// <summary>
/// マスタデータの値の単位
/// </summary>
public static class MasterDataDefineLabel
{
	public const int SECOND_PER_MINUTE = 60;
}
