// 弾情報．
public class BulletInfo {
	// データ．
	public int bullet_mst_id = int.MinValue;					// 弾UID．
	/// <summary>
	/// Numeric fields start at their type's MinValue, so a field never filled keeps that value;
	/// rot_type has no initializer and starts at 0.
	/// </summary>
	public int type = int.MinValue;								// 弾種別．
	public float bullet_speed = float.MinValue;				// 直進速度．
	public float fly_time = float.MinValue;					// 直進時間．
	public float arch_y = float.MinValue;						// 放物線の高さ．
	public float line_y = float.MinValue;						// 直進弾の位置．
	public float col_size = float.MinValue;					// 当たり範囲．
	public float bomb_range = float.MinValue;					// 爆発範囲．
	public string bullet_effect;								// 弾エフェクトリソース名．
	public string bomb_effect;									// 爆発エフェクトリソース名．    
	public string se_shot;						// SE射出．
	public string se_hit;						// SEヒット．
	public int rot_type;                                        // 回転方法．  0:画像マスタに準拠，1:Y軸回転，2:SetDirectionに準拠.

	/// <summary>
	/// Builds a new BulletInfo copying every field, so daUnit.Clone can give each table entry its
	/// own object; strings are immutable, so sharing them is harmless.
	/// </summary>
	public BulletInfo Clone() {
		return new BulletInfo {
			bullet_mst_id = this.bullet_mst_id,
			type = this.type,
			bullet_speed = this.bullet_speed,
			fly_time = this.fly_time,
			arch_y = this.arch_y,
			line_y = this.line_y,
			col_size = this.col_size,
			bomb_range = this.bomb_range,
			bullet_effect = this.bullet_effect,
			bomb_effect = this.bomb_effect,
			se_shot = this.se_shot,
			se_hit = this.se_hit,
			rot_type = this.rot_type,
		};
	}
}
