/*
 * String helpers for full-width conversion, trimming that also removes the ideographic space, and
 * hard-wrapping lines to a fixed length.
 */
using System.Text;

/// <summary>
/// 文字列処理
/// </summary>
public static class StringUtil
{
	/// <summary>
	/// 半角英数記号・空白を全角にする
	/// </summary>
	public static string ToZenkaku( string text )
	{
		if( string.IsNullOrEmpty( text ) )
		{
			return text;
		}
		StringBuilder sb = new StringBuilder( text.Length );
		foreach( char c in text )
		{
			if( c == ' ' )
			{
				sb.Append( '\u3000' );
			}
			else if( c >= '!' && c <= '~' )
			{
				// Printable ASCII moves by a fixed offset into the full-width block: '!' (0x21)
				// becomes U+FF01, and 'A' (0x41) becomes U+FF21.
				sb.Append( (char)(c - '!' + '\uFF01') );
			}
			else
			{
				sb.Append( c );
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// 前後の空白(全角空白も)を取り除く
	/// </summary>
	public static string TrimWhiteSpace( string text )
	{
		if( text == null )
		{
			return text;
		}
		return text.Trim( ' ', '\u3000', '\t', '\r', '\n' );
	}

	/// <summary>
	/// 1行が line_length 文字を超えないように改行を入れ直す
	/// </summary>
	public static string ReProcessText( string text, int line_length )
	{
		StringBuilder sb = new StringBuilder( text.Length );
		// CRLF is normalised to LF before splitting. Existing breaks are kept and long lines are
		// cut every line_length characters. Example: "abcdefg" with length 3 becomes
		// "abc\ndef\ng", and an empty line stays empty.
		string[] lines = text.Replace( "\r\n", "\n" ).Split( '\n' );
		for( int i = 0; i < lines.Length; i++ )
		{
			if( i > 0 )
			{
				sb.Append( '\n' );
			}
			string line = lines[i];
			for( int pos = 0; pos < line.Length; pos += line_length )
			{
				if( pos > 0 )
				{
					sb.Append( '\n' );
				}
				sb.Append( line, pos, System.Math.Min( line_length, line.Length - pos ) );
			}
		}
		return sb.ToString();
	}
}
