/*
 * Soft assertion: a false condition logs an error prefixed "Assert:" and execution continues.
 */
using UnityEngine;

/// <summary>
/// デバッグ補助
/// </summary>
public static class DebugUtils
{
	// 条件が成り立たなければエラーログを出す
	public static void Assert( bool condition, string message )
	{
		if( !condition )
		{
			Debug.LogError( "Assert:" + message );
		}
	}
}
