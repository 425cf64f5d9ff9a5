using UnityEngine;

// ユニットコリジョン情報．
public class UnitCollision {
	// データ
	public UnitCollisionMst data;					// マスタ情報．

	/// <summary>
	/// Runtime state of one hit area, separate from the shared master data.
	/// </summary>
	public int hp;
	/// <summary>
	/// hp counts down during battle while hp_max keeps the starting value.
	/// </summary>
	public int hp_max;
	public float def_near;							// 物理攻撃防御力
	public float def_far;							// 魔法攻撃防御力
	public Transform nodeTransform;				// ボーンTransform
	public Vector2 nodePosition;					// ボーンから見た位置

	public UnitCollision() {
	}
}
