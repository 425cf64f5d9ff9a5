/*
 * Keeps binary caches under the Data root. Saving optionally encrypts with the key, prepends a
 * hash of the result and writes under a converted file name. Loading reverses this, treats short
 * or hash-mismatched files as missing, and MessagePack-unpacks into the requested type. One lock
 * orders file access between the main thread and background saves.
 */
using System;
using UnityEngine;

/// <summary>
/// データのローカルキャッシュ.
/// 保存形式: ハッシュ(40文字) + 本体. 本体は MessagePack のバイナリで、キーがあれば CryptUtil(キー) で暗号化する.
/// ファイル名は DataObfuscation で難読化する.
/// </summary>
public static class DataCache
{
	private static readonly object ms_lock = new object();

	/// <summary>
	/// キャッシュを読み込んで type に復元し、callback で返す.
	/// </summary>
	public static void GetCacheByThread( string path, string key, Type type, Action<LoadCache> callback )
	{
		LoadCache cache = new LoadCache();
		try
		{
			byte[] data = Load( path, key );
			// Missing data, a null type and any exception all end as m_error, and the callback
			// gets the result on the calling thread.
			if( data == null || type == null )
			{
				cache.m_error = true;
			}
			else
			{
				MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
				cache.m_data = packer.Unpack( type, data );
				cache.m_error = cache.m_data == null;
			}
		}
		catch( Exception e )
		{
			Debug.LogWarning( "data cache load error:" + path + " " + e.Message );
			cache.m_data = null;
			cache.m_error = true;
		}

		if( callback != null )
		{
			callback( cache );
		}
	}

	/// <summary>
	/// キャッシュを保存する
	/// </summary>
	public static void SaveCache( byte[] data, string path, string key )
	{
		if( data == null )
		{
			return;
		}
		try
		{
			Save( data, path, key );
		}
		catch( Exception e )
		{
			Debug.LogWarning( "data cache save error:" + path + " " + e.Message );
		}
	}

	/// <summary>
	/// キャッシュを別スレッドで保存する
	/// </summary>
	public static void SaveCacheByThread( byte[] data, string path, string key )
	{
		if( data == null )
		{
			return;
		}
		// パスはメインスレッドで決めておく
		string root = GetCacheRoot();
		// The lambda captures data by reference, so the caller must not change the array until the
		// save has run.
		System.Threading.Tasks.Task.Run( () =>
		{
			try
			{
				Save( data, path, key, root );
			}
			catch( Exception e )
			{
				Debug.LogWarning( "data cache save error:" + path + " " + e.Message );
			}
		} );
	}

	/// <summary>
	/// キャッシュを削除する. パスが空なら全て削除.
	/// </summary>
	public static void DeleteCache( string path = "" )
	{
		lock( ms_lock )
		{
			if( string.IsNullOrEmpty( path ) )
			{
				FileUtil.DeleteDirectory( GetCacheRoot() );
			}
			else
			{
				FileUtil.DeleteFile( GetCacheRoot() + "/" + DataObfuscation.ConvertFileName( path ) );
			}
		}
	}

	private static string GetCacheRoot()
	{
		return CacheDataUtil.GetCachePath( string.Empty, DataConfig.DataPathRoot );
	}

	private static byte[] Load( string path, string key )
	{
		byte[] data = null;
		lock( ms_lock )
		{
			data = FileUtil.Read( GetCacheRoot() + "/" + DataObfuscation.ConvertFileName( path ) );
		}
		// Under 40 bytes there is no room for the hash, so the file counts as missing.
		if( data == null || data.Length < 40 )
		{
			return null;
		}
		string hash = string.Empty;
		CacheDataUtil.RemoveHashCode( ref data, ref hash );
		// The hash covers the stored, possibly encrypted bytes, so a damaged file is rejected
		// before decoding.
		if( !CacheDataUtil.CheckFileData( data, hash ) )
		{
			// 壊れている
			return null;
		}
		if( !string.IsNullOrEmpty( key ) )
		{
			data = new CryptUtil( key ).Decode( data );
		}
		return data;
	}

	private static void Save( byte[] data, string path, string key )
	{
		Save( data, path, key, GetCacheRoot() );
	}

	private static void Save( byte[] data, string path, string key, string root )
	{
		// An empty key stores the body unencrypted; loading must use the same key.
		if( !string.IsNullOrEmpty( key ) )
		{
			data = new CryptUtil( key ).Encode( data );
		}
		data = CacheDataUtil.SetHashCode( data, CacheDataUtil.GetHash( data ) );

		string file = DataObfuscation.ConvertFileName( path );
		// Only directory creation and the write sit inside the lock; encoding and hashing run
		// outside it.
		lock( ms_lock )
		{
			CacheDataUtil.CreateDirectory( root, file );
			FileUtil.Write( data, root + "/" + file );
		}
	}
}
