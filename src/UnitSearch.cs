/// <summary>
/// 索敵結果: 見つかったユニットとその距離 (近い順に並べる時に使う), 当たった判定, 見つけた経路.
/// </summary>
public class UnitSearch
{
	public UnitController unit;
	public float length;
	public UnitCollision collision;
	public SearchRoute route;
}
