/*
 * Static helpers for resource bytes and names. The two byte methods strip a three-byte 'a','p','e'
 * header and invert every bit after it; data without that header comes back unchanged. The name
 * method, when a ResourceConfig flag is set, replaces each slash-separated part with its SHA-1
 * hash in hex.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class ResourceObfuscation
{
	public static byte[] ConvertToRaw( byte[] data )
	{
		byte[] rtn_data = data;
		// Length must exceed 3, so a header-only array is returned unchanged. The clone leaves the
		// caller's array intact: {'a','p','e',0x00,0x0F} gives {0xFF,0xF0}.
		if( rtn_data != null && rtn_data.Length > 3 && rtn_data[ 0 ] == 'a' && rtn_data[ 1 ] == 'p' && rtn_data[ 2 ] == 'e' )
		{
			rtn_data = ( data.Clone() as byte[] );
			
			for( int i = 3; i < rtn_data.Length; i++ )
				rtn_data[ i ] = ( byte )( rtn_data[ i ] ^ 0xFF );
			
			byte[] tarr = new byte[ rtn_data.Length - 3 ];
			Buffer.BlockCopy( rtn_data, 3, tarr, 0, rtn_data.Length - 3 );
			
			return tarr;
		}
		
		return rtn_data;
	}

	public static byte[] ConvertFlistToRaw( byte[] data )
    {
		byte[] rtn_data = data;
        if( rtn_data != null && rtn_data.Length > 3 && rtn_data[ 0 ] == 'a' && rtn_data[ 1 ] == 'p' && rtn_data[ 2 ] == 'e' )
        {
            rtn_data = ( data.Clone() as byte[] );

            for( int i = 3; i < rtn_data.Length; i++ )
                rtn_data[ i ] = ( byte )( rtn_data[ i ] ^ 0xFF );

            byte[] tarr = new byte[ rtn_data.Length - 3 ];
            Buffer.BlockCopy( rtn_data, 3, tarr, 0, rtn_data.Length - 3 );

            return tarr;
        }

        return data;
    }
	
	public static string ConvertFileName(string file)
	{
		string rtn_file = file;
		if(ResourceConfig.FileObfuscationFlag)
		{
			rtn_file = string.Empty;
			SHA1 sha1 = new SHA1CryptoServiceProvider();
			string[] split_files = file.Split('/');
	        for (int i = 0; i < split_files.Length; i++)
			{
				if( i >= 1 )
					rtn_file += "/";

				// Each part, even an empty one, becomes 40 lowercase hex digits, so "a/b" gives
				// two hashes joined by a slash.
				byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(split_files[i]));
	        	string str = string.Empty;
	        	foreach (byte hs in hash) 
				{
	            	str += hs.ToString("x2");
	        	}
				rtn_file += str;
			}
		}
		return rtn_file;
	}
}
