/*
 * Turns the gacha gauge into a fill ratio clamped to 0–1; IsFull is true once it reaches 1.
 */
using System;
using System.Linq;

public class GachaUserInfo {
	// データ．
	public bool magical_defined_flag;
	public int magical_gauge_max = int.MinValue;
	public int magical_gauge = int.MinValue;

	// 引いている割合を取得．【0.0-1.0】
	public float GetRate() {
		// Max(…,1) keeps the divisor at least 1: max 0 with gauge 5 gives 5, clamped to 1.
		float rate = (float)magical_gauge / Math.Max( magical_gauge_max, 1 );
		return UnityEngine.Mathf.Clamp01( rate );
	}

	// 引ききっているか取得．
	public bool IsFull() {
		if( GetRate() >= 1.0f ) {
			return true;
		}
		return false;
	}
}
