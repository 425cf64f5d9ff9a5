/*
 * Keeps an angle in radians wrapped into the range 0 to 2π. The constructor with a value, the
 * Value setter and every operator all pass their result through JustValue, so no public path
 * stores an unwrapped angle.
 */
using UnityEngine;

/// <summary>
/// 角度クラス
/// </summary>
public class Angle
{
	private float m_value;
	
	/// インスタンス化(引数無し
	public Angle(){}
	/// インスタンス化(引数あり
	public Angle(float val) {
		m_value = JustValue(val);
	}
	
	
	public float Value {
		get { return m_value; }
		set {
			// 代入されたときは調整する
			m_value = JustValue(value);
		}
	}

	// 0~2πの範囲内に調整
	private float JustValue(float value) {
		// Adds or subtracts 2π until the value is in range, so inputs far outside it take several
		// passes. For example, 7 becomes 0.717, and -1 becomes 5.283. Exactly 2π is kept as it is.
		while(!(0 <= value && value <= (Mathf.PI * 2))){
			if (value > (Mathf.PI * 2)) { value -= (Mathf.PI * 2); }
			if (value < 0) { value += (Mathf.PI * 2); }
		}
		return value;
	}
	
	// --------------------
 	// 演算用
	// --------------------
	public static Angle operator +(Angle src, float val) {
		// Each operator returns a new Angle built from plain float arithmetic and wraps the result
		// again; neither operand is changed.
		return new Angle(src.Value + val);
	}	
	public static Angle operator +(Angle a, Angle b) {
		return new Angle(a.Value + b.Value);
	}
	public static Angle operator -(Angle src, float val) {
		return new Angle(src.Value - val);
	}
	public static Angle operator -(Angle a, Angle b) {
		return new Angle(a.Value - b.Value);
	}
	public static Angle operator *(Angle a, float val) {
		return new Angle(a.Value * val);
	}
	public static Angle operator /(Angle a, float val) {
		return new Angle(a.Value / val);
	}
}
