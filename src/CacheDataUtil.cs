/*
 * Builds cache file paths per platform and wraps cached bytes with a SHA-1 hex digest for
 * integrity checks. A writer hashes the data with GetHash and prefixes the result with
 * SetHashCode. A reader strips the prefix with RemoveHashCode and compares it against a fresh hash
 * with CheckFileData.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// データキャッシュ用のユーティリティクラス
/// </summary>
public static class CacheDataUtil
{
    static private object pdpLock = new object();

    /// <summary>
    /// キャッシュパス取得
    /// </summary>
    static public string GetCachePath(string path, string root)
    {
		string cache_path = string.Empty;
        // In the editor the cache sits in an AppCache folder beside the project's Assets folder;
        // on iOS it goes under the temporary cache path, and elsewhere under the persistent data
        // path.
        if (Application.isEditor)
        {
			cache_path = Application.dataPath + "/../AppCache/" + root;
			if(! string.IsNullOrEmpty(path))
			{
				cache_path += "/" + path;
			}
        }
		else
		{
	        lock (pdpLock)
	        {
				if( Application.platform == RuntimePlatform.IPhonePlayer )
				{
					cache_path = Application.temporaryCachePath + "/" + root;
				}
				else
				{
					cache_path = Application.persistentDataPath + "/" + root;
				}
			}
			if(! string.IsNullOrEmpty(path))
			{
				cache_path += "/" + path;
			}
		}
		return cache_path;
    }

	/// <summary>
	/// キャッシュデータからハッシュ値を取得
	/// </summary>
	static public string GetHash(byte[] data)
	{
		SHA1 sha1 = new SHA1CryptoServiceProvider();

        // ハッシュ値を取得
	    var bs = sha1.ComputeHash(data);
	    sha1.Clear();

	    // 連結
		var hash = string.Empty;
	    foreach (byte b in bs)
	        hash += b.ToString("x2");
		return hash;
	}

	/// <summary>
	/// キャッシュデータにハッシュコードを詰める
	/// </summary>
	static public byte[] SetHashCode( byte[] data, string hash )
	{
		byte[] hash_code = System.Text.Encoding.UTF8.GetBytes( hash );
		int size = data.Length + hash_code.Length;
		byte[] cache_data = new byte[size];
		hash_code.CopyTo( cache_data, 0 );
		data.CopyTo( cache_data,hash_code.Length );
		return cache_data;
	}

	/// <summary>
	/// キャッシュデータからハッシュコードを取り除く
	/// </summary>
	static public bool RemoveHashCode( ref byte[] data, ref string hash_code )
	{
		// Input needs at least 40 bytes. The 40 leading bytes match a GetHash string only because
		// its hex characters are one byte each in UTF-8.
		if( data == null )return false;
		byte[] hash = new byte[40];	// ハッシュコードは必ず４０文字
		for( int i = 0;i < 40;i ++ )
		{
			hash[i] = data[i];
		}
		hash_code = System.Text.Encoding.UTF8.GetString( hash );
		byte[] new_data = new byte[data.Length - 40];
		System.Buffer.BlockCopy( data,40,new_data,0,data.Length - 40 );
		data = new_data;
		return true;
	}

	/// <summary>
	/// ハッシュ値でデータの整合性をチェックする
	/// </summary>
	static public bool CheckFileData( byte[] data, string hash )
	{
		var hash_code = GetHash( data );
		if( hash_code.CompareTo( hash ) == 0 )
		{
			// 整合性OK
			return true;
		}
		return false;
	}

	/// <summary>
	/// ディレクトリを作成
	/// </summary>
	static public void CreateDirectory( string root,string path )
	{
		// The last segment is treated as a file name: for "a/b/c.dat" this creates root, root/a
		// and root/a/b, and a path with no slash creates only root.
		string[] dir_array = path.Split('/');
		string[] create_dir_array = null;
		if( dir_array.Length > 1 )
		{
			create_dir_array = new string[dir_array.Length - 1];
			for( int i = 0;i < dir_array.Length - 1;i ++ )
			{
				create_dir_array[i] = dir_array[i];
			}
		}
		FileUtil.CreateDirectory( root,create_dir_array );
	}
}
