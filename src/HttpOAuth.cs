/*
 * Builds an OAuth 1.0 HMAC-SHA1 Authorization header for a POST. The oauth_* parameters, the
 * posted fields and the URL's query pairs are percent-encoded, sorted and joined into the
 * signature base string. That string is signed with the encoded consumer and token secrets. The
 * signature is then added to the oauth_* set, and the set is written out as the header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// OAuth 1.0 (HMAC-SHA1) の Authorization ヘッダ作成.
/// </summary>
public static class HttpOAuth
{
	/// <summary>
	/// POST する url と送信パラメータに署名し、Authorization ヘッダの値 ("OAuth oauth_consumer_key=..., ...") を返す.
	/// </summary>
	public static string CreateOAuthForLorvaRa( string url, Hashtable post_param, string consumer_key, string consumer_secret, string token, string token_secret )
	{
		// Ordinal ordering means the header lists the oauth_* names in byte order, with
		// oauth_signature placed among them by key once it is added.
		SortedDictionary< string, string > oauth = new SortedDictionary< string, string >( StringComparer.Ordinal );
		oauth.Add( "oauth_consumer_key", consumer_key ?? string.Empty );
		// Every call gets a fresh GUID nonce and the current Unix seconds, so the header belongs
		// to the request it is built for.
		oauth.Add( "oauth_nonce", Guid.NewGuid().ToString( "N" ) );
		oauth.Add( "oauth_signature_method", "HMAC-SHA1" );
		oauth.Add( "oauth_timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() );
		oauth.Add( "oauth_token", token ?? string.Empty );
		oauth.Add( "oauth_version", "1.0" );

		// 署名対象: oauth_*・送信パラメータ・URLのクエリ(エンコード後の名前・値で並べる)
		List< KeyValuePair< string, string > > pairs = new List< KeyValuePair< string, string > >();
		foreach( KeyValuePair< string, string > pair in oauth )
		{
			pairs.Add( new KeyValuePair< string, string >( Encode( pair.Key ), Encode( pair.Value ) ) );
		}
		foreach( DictionaryEntry entry in post_param )
		{
			pairs.Add( new KeyValuePair< string, string >( Encode( entry.Key.ToString() ), Encode( entry.Value == null ? string.Empty : entry.Value.ToString() ) ) );
		}
		Uri uri = new Uri( url );
		// Query pairs are decoded, then re-encoded so they are normalised like the other pairs; a
		// name without '=' gets an empty value.
		foreach( string query in uri.Query.TrimStart( '?' ).Split( '&', StringSplitOptions.RemoveEmptyEntries ) )
		{
			string[] name_value = query.Split( '=', 2 );
			pairs.Add( new KeyValuePair< string, string >( Encode( Uri.UnescapeDataString( name_value[0] ) ), Encode( name_value.Length > 1 ? Uri.UnescapeDataString( name_value[1] ) : string.Empty ) ) );
		}
		// Pairs are sorted by encoded name, and repeated names are sorted by encoded value, before
		// they are joined with '&'.
		pairs.Sort( ( a, b ) =>
		{
			int c = string.CompareOrdinal( a.Key, b.Key );
			return c != 0 ? c : string.CompareOrdinal( a.Value, b.Value );
		} );
		List< string > joined = new List< string >();
		foreach( KeyValuePair< string, string > pair in pairs )
		{
			joined.Add( pair.Key + "=" + pair.Value );
		}

		// GetLeftPart(Path) keeps the scheme, host, port and path and drops the query, which is
		// already included as pairs.
		string base_url = uri.GetLeftPart( UriPartial.Path );
		string base_string = "POST&" + Encode( base_url ) + "&" + Encode( string.Join( "&", joined ) );
		// A null secret counts as empty; the two encoded secrets are always joined by '&'.
		string key = Encode( consumer_secret ?? string.Empty ) + "&" + Encode( token_secret ?? string.Empty );

		string signature;
		using( HMACSHA1 hmac = new HMACSHA1( Encoding.UTF8.GetBytes( key ) ) )
		{
			signature = Convert.ToBase64String( hmac.ComputeHash( Encoding.UTF8.GetBytes( base_string ) ) );
		}
		oauth.Add( "oauth_signature", signature );

		StringBuilder header = new StringBuilder( "OAuth " );
		bool first = true;
		foreach( KeyValuePair< string, string > pair in oauth )
		{
			if( !first )
				header.Append( ", " );
			// Values are encoded again inside the quotes, so the base64 signature's '+', '/' and
			// '=' appear as %2B, %2F and %3D.
			header.Append( Encode( pair.Key ) ).Append( "=\"" ).Append( Encode( pair.Value ) ).Append( "\"" );
			first = false;
		}
		return header.ToString();
	}

	// RFC 3986 のパーセントエンコード (英数字と -._~ 以外)
	private static string Encode( string value )
	{
		return Uri.EscapeDataString( value );
	}
}
