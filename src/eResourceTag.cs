/// <summary>
/// メモリキャッシュしたリソースの分類タグ. タグ単位でキャッシュを消す.
/// </summary>
public enum eResourceTag
{
	None = 0,
	Party,
	PartyOld,
	Sound,
	UnitIcon,
	WorldMap,
}
