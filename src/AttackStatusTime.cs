/// <summary>
/// 状態異常・強化の持続(時間[秒]かウェーブ数).
/// </summary>
public class AttackStatusTime
{
	public eAttackStatusTime type = eAttackStatusTime.Nothing;
	/// <summary>
	/// Seconds or a wave count, read according to type.
	/// </summary>
	public float value = 0.0f;
}
