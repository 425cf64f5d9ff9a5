/*
 * Fixed placement data for home characters: spawn positions per unit slot, front and back heights,
 * and the horizontal screen bounds that walking off screen measures against.
 */
using UnityEngine;

public static class HomeCharacterDefine
{
	// HomeController.eUnit の順
	public static readonly Vector3[] UnitCreatePosition = new Vector3[]
	{
		new Vector3( -2.0f,  0.3f, 1.0f ),	// BackLeft
		new Vector3( -1.0f, -0.3f, 0.0f ),	// FrontLeft
		new Vector3(  0.0f,  0.3f, 1.0f ),	// BackCenter
		new Vector3(  1.0f, -0.3f, 0.0f ),	// FrontRight
		new Vector3(  2.0f,  0.3f, 1.0f ),	// BackRight
		new Vector3( -3.2f,  0.0f, 0.5f ),	// LeftUnit
		new Vector3( -2.4f,  0.3f, 1.0f ),	// LobbyFirst
		new Vector3( -0.8f, -0.3f, 0.0f ),	// LobbySecound
		new Vector3(  0.8f,  0.3f, 1.0f ),	// LobbyThird
		new Vector3(  2.4f, -0.3f, 0.0f ),	// LobbyForth
	};

	/// <summary>
	/// This is the same array reference, not a copy, so a write through either name changes both.
	/// </summary>
	public static readonly Vector3[] UnitCreatePosition2 = UnitCreatePosition;

	// 奥(偶数ID)・手前(奇数ID)の高さ
	public static readonly float[] DisplayUnitPositionY = new float[] { 0.3f, -0.3f };

	// [0][1]:通常の画面内範囲 [2][3]:ロビー配置(ID 6～9)の画面内範囲
	public static readonly float[] DisplayOutPositionX = new float[] { -6.0f, 6.0f, -7.0f, 7.0f };

	public static readonly float[] HightPosition = new float[] { 0.3f, -0.3f };

	/// <summary>
	/// The enum's int value is the index, so value 3 gives x 1.0; values outside 0 to 9 throw
	/// IndexOutOfRangeException.
	/// </summary>
	public static float GetCharaSetPositionX( HomeController.eUnit type )
	{
		return UnitCreatePosition[(int)type].x;
	}
}
