/*
 * Numeric helpers for rounding toward or away from zero at a decimal digit, tolerance comparison,
 * range tests and points on quadratic and cubic Bezier curves. The Bezier methods clamp t to 0..1
 * and return it in a BeziePosInfo with the position and the derivative with respect to t.
 */
using System;
using UnityEngine;
public class BeziePosInfo 
{
	public float m_rate;
	public Vector3 m_pos;
	public Vector3 m_vec;
}

class MathUtil 
{

	/// <summary>
	/// 小数点切り捨て
	/// </summary>
	/// <param name="value"></param>
	/// <param name="digit"></param>
	/// <returns></returns>
	public static double RoundDown(double value, int digit) 
	{ 
		// Scales by 10^digit, floors positive values and ceils the rest, so it truncates toward
		// zero: 1.239 with digit 2 gives 1.23, and -1.239 gives -1.23.
		double ret = Math.Pow(10, digit); 
		return (value > 0) 
			? Math.Floor(value * ret) / ret 
				: Math.Ceiling(value * ret) / ret; 
	}

	/// <summary>
	/// 小数点繰り上げ
	/// </summary>
	/// <param name="value"></param>
	/// <param name="digit"></param>
	/// <returns></returns>
	public static double RoundUp(double value, int digit) 
	{ 
		// Mirror of RoundDown that rounds away from zero: 1.231 with digit 2 gives 1.24, and
		// -1.231 gives -1.24.
		double ret = Math.Pow(10, digit); 
		return (value > 0) 
			? Math.Ceiling(value * ret) / ret 
				: Math.Floor(value * ret) / ret; 
	}
	/// <summary>
	///小数点第３位を四捨五入する
	/// </summary>
	/// <param name="val">Value.</param>
	public static int RoundToIntDigit3(float val) 
	{

		float pow = 1000f;
		// Rounds at the third decimal, then the int cast drops the fraction, so 2.9996 becomes 3
		// while 2.6 becomes 2.
		float num = Mathf.RoundToInt(val * pow) / pow;
		return (int)num;
	}

	public static bool FloatEquals(float fA , float fB , float fTolerance = 1e-05f ) 
	{

		float fDiffAbs = Mathf.Abs(fA - fB);
		// A difference exactly equal to the tolerance still counts as equal.
		if (fDiffAbs > fTolerance) {return false;}
		
		return true;
	}


	/// <summary>
	/// 二次ベジェ曲線を求める。
	/// </summary>
	/// <param name="s_pos">S position.</param>
	/// <param name="e_pos">E position.</param>
	/// <param name="point1">Point1.</param>
	/// <param name="t">T.</param>
	public static BeziePosInfo Bezier2( Vector3 s_pos , Vector3 e_pos, Vector3 point1 , float t ) 
	{
		if( t < 0 ) {t = 0;}
		if( t > 1 ) {t = 1;}


		float x = (1-t)*(1-t) * s_pos.x + 2*(1-t)*t*point1.x + t*t*e_pos.x;
		float y = (1-t)*(1-t) * s_pos.y + 2*(1-t)*t*point1.y + t*t*e_pos.y;
		float z = (1-t)*(1-t) * s_pos.z + 2*(1-t)*t*point1.z + t*t*e_pos.z;

		// Derivative of the curve with respect to t. At t=0 it is 2*(point1-s_pos), pointing from
		// the start toward the control point.
		float vx = -2*(1-t)*s_pos.x + 2*(1-2*t)*point1.x + 2*t*e_pos.x;
		float vy = -2*(1-t)*s_pos.y + 2*(1-2*t)*point1.y + 2*t*e_pos.y;
		float vz = -2*(1-t)*s_pos.z + 2*(1-2*t)*point1.z + 2*t*e_pos.z;


		return new BeziePosInfo(){ m_rate = t , m_pos = new Vector3(x,y,z) , m_vec = new Vector3( vx , vy , vz ) };
	}


	/// <summary>
	/// 三次ベジェ曲線を求める。
	/// </summary>
	/// <param name="s_pos">開始座標</param>
	/// <param name="e_pos">終了座標</param>
	/// <param name="point1">途中ポイント１</param>
	/// <param name="point2">途中ポイント２</param>
	/// <param name="t">t</param>
	public static BeziePosInfo Bezier3( Vector3 s_pos , Vector3 e_pos, Vector3 point1 ,Vector3 point2 , float t ) 
	{
		if( t < 0 ) {t = 0;}
		if( t > 1 ) {t = 1;}

		float x = (1-t)*(1-t)*(1-t) * s_pos.x + 3*(1-t)*(1-t)*t*point1.x + 3*(1-t)*t*t*point2.x + t*t*t*e_pos.x;
		float y = (1-t)*(1-t)*(1-t) * s_pos.y + 3*(1-t)*(1-t)*t*point1.y + 3*(1-t)*t*t*point2.y + t*t*t*e_pos.y;
		float z = (1-t)*(1-t)*(1-t) * s_pos.z + 3*(1-t)*(1-t)*t*point1.z + 3*(1-t)*t*t*point2.z + t*t*t*e_pos.z;


		float vx = (6*t-3*t*t-3) *s_pos.x + (9*t*t - 12*t + 3)*point1.x + (6*t-9*t*t)*point2.x + 3*t*t*e_pos.x ;
		float vy = (6*t-3*t*t-3) *s_pos.y + (9*t*t - 12*t + 3)*point1.y + (6*t-9*t*t)*point2.y + 3*t*t*e_pos.y ;
		float vz = (6*t-3*t*t-3) *s_pos.z + (9*t*t - 12*t + 3)*point1.z + (6*t-9*t*t)*point2.z + 3*t*t*e_pos.z ;

		return new BeziePosInfo(){ m_rate = t , m_pos = new Vector3(x,y,z) ,  m_vec = new Vector3( vx , vy , vz )};


	}


	public static bool isInside<T>(T val ,T min , T max) where T : IComparable 
	{
		// Both bounds are inclusive: isInside(5, 1, 5) is true.
		if( min.CompareTo(val) <= 0 && max.CompareTo(val) >= 0 )
		{
			return true;
		}
		return false;
	}



}
