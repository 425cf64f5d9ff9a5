using System.Security.Cryptography;
using System.Text;

//セーブファイル名を難読化する
//リソース名、データファイル名を難読化する
public class DataObfuscation
{
	//リソースファイルやデータファイルを難読化する
	public static string ConvertFileName( string file )
	{
		string ret = file;

		// When the flag is off, the name is returned unchanged.
		if( DataConfig.FileObfuscationFlag )
		{
			ret = string.Empty;

			// Each path segment is hashed on its own and the '/' separators are kept, so the
			// directory depth stays the same. For example, "a/b" becomes two 40-character hex
			// strings joined by '/'.
			SHA1 sha = new SHA1CryptoServiceProvider();

			string[] dir_list = file.Split('/');
			for(int i=0;i<dir_list.Length;++i)
			{
				if(i>=1)
				{
					ret += "/";
				}
				byte[] bs = sha.ComputeHash(Encoding.UTF8.GetBytes(dir_list[i]));

				string result = string.Empty;
				foreach(byte b in bs) {
					result += b.ToString("x2");
				}
				ret += result;
			}
		}

		return ret;
	}
}
