/// <summary>
/// 索敵結果: 見つかったユニットとその距離 (近い順に並べる時に使う), 当たった判定, 見つけた経路.
/// 値の型: 一覧に無い時の Find は unit が null の既定値を返す (UnitController.UpdateTargetList).
/// </summary>
public struct UnitSearch
{
	public UnitController unit;
	public float length;
	public UnitCollision collision;
	public SearchRoute route;
}
