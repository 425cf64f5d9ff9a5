/*
 * Shared helpers: a check that server time, in Unix seconds, falls in a range, and a parser that
 * turns a URL query into a dictionary.
 */
using System.Collections.Generic;

/// <summary>
/// 汎用処理
/// </summary>
public static class Util
{
	/// <summary>
	/// 現在(サーバ時刻)が start_date～end_date (UNIX時間秒) の期間内か
	/// </summary>
	public static bool IsOnTime( long start_date, long end_date )
	{
		long now = TimeUtil.GetUnixtime( TimeUtil.Now );
		// Both ends are inclusive: a now equal to end_date still counts as in range.
		return start_date <= now && now <= end_date;
	}

	/// <summary>
	/// "a=1&amp;b=2" 形式のクエリを名前と値に分ける (値はURLデコードする)
	/// </summary>
	public static Dictionary<string, string> getUrlParamFromQuery( string query )
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		// A leading ? is dropped, so "?a=1" and "a=1" give the same result.
		if( query.StartsWith( "?" ) )
		{
			query = query.Substring( 1 );
		}
		foreach( string pair in query.Split( '&' ) )
		{
			// Empty pieces, such as those from "&&" or a trailing "&", are skipped.
			if( pair.Length == 0 )
			{
				continue;
			}
			int pos = pair.IndexOf( '=' );
			string key = pos >= 0 ? pair.Substring( 0, pos ) : pair;
			// A pair with no '=' becomes a key with an empty value.
			string value = pos >= 0 ? pair.Substring( pos + 1 ) : string.Empty;
			// A later duplicate key overwrites the earlier one. Plus signs become spaces only in
			// values, before unescaping, so "b=x+y" gives "x y".
			param[System.Uri.UnescapeDataString( key )] = System.Uri.UnescapeDataString( value.Replace( '+', ' ' ) );
		}
		return param;
	}
}
