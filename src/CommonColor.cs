/*
 * gray returns a new opaque color at 0.2 per channel on every read.
 */
using UnityEngine;

/// <summary>
/// UIに使う共通色を定義します
/// </summary>
public class CommonColor 
{
	public static Color gray { get { return new Color( 0.2f, 0.2f, 0.2f, 1f); } }
}
