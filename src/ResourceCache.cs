using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// ローカルリソースキャッシュ管理クラス
/// 基本的に同期処理なので、大きなデータ(アセンブル含む)はバイナリ用非同期クラス等しよう。
/// </summary>
public static class ResourceCache
{
	/// <summary>
	/// 指定したリソースをローカルキャッシュから取得します
	/// </summary>
	/// <param name="file"></param>
	public static void GetCache(string file, LoadResCacheCallback callback)
	{
		// リソースファイルサイズとキャッシュサイズが一致しているかチェック
		string hash = string.Empty;
		// The expected hash is looked up by the name before conversion, and it stays empty if
		// DataManager.resource is null or has no entry for the file.
		if (DataManager.resource != null) {
			ResourceInfo info = DataManager.resource.GetResourceInfo(file);
			if (info != null) {
				hash = info.m_hash;
			}
		}

		// .txtが付加されているのはmetaファイルの拡張子とかぶるため、メタファイルを消してしまわないよう回避する。
		string version_file_name = ResourceObfuscation.ConvertFileName(file + ".txt");

		// ハッシュ化
		file = ResourceObfuscation.ConvertFileName(file);

		// On the threaded path the callback runs later, from the load thread's Update, and its
		// hash check works on the bytes as read from disk without ConvertToRaw.
		if (ResourceConfig.UseLocalCacheThead)
		{
			LoadResCacheThread loader = WorkerThread.Create(eThreadType.ResourceLoad) as LoadResCacheThread;
			loader.Set(file, hash, callback);
		}
		else
		{
			// キャッシュ読み込み
			bool error = false;
			string full_path = GetCachePath(file);

			byte[] data = FileUtil.Read(full_path);
			if (data == null)
			{
				// キャッシュ読み込みに失敗
				error = true;
			}
			else
			{
				// デオブファスケーション処理
				data = ResourceObfuscation.ConvertToRaw(data);
				// ハッシュ値を比較
				string c_hash = CacheDataUtil.GetHash(data);
				// The hash is taken after ConvertToRaw, so it describes the converted bytes rather
				// than the file as stored; on a mismatch the callback gets no data and m_error
				// true.
				if (hash != c_hash)
				{
					Debug.Log("diff cache version:" + file);
					// ハッシュ値が異なるためエラー扱い
					data = null;
					error = true;
				}
			}

			LoadResCache cache = new LoadResCache();
			cache.m_data = data;
			cache.m_error = error;

			// On this path the callback runs before GetCache returns.
			if (callback != null)
			{
				callback.Invoke(cache);
			}
		}
	}

	/// <summary>
	/// OMNI用 バージョンチェックのみ行う
	/// </summary>
	/// <param name="file"></param>
	public static void OMNI_CheckVersion(string file, LoadResCacheCallback callback)
	{
		// リソースファイルサイズとキャッシュサイズが一致しているかチェック
		string hash = string.Empty;
		if (DataManager.resource != null)
		{
			ResourceInfo info = DataManager.resource.GetResourceInfo(file);
			if (info != null)
			{
				hash = info.m_hash;
			}
		}

		// .txtが付加されているのはmetaファイルの拡張子とかぶるため、メタファイルを消してしまわないよう回避する。
		string version_file_name = ResourceObfuscation.ConvertFileName(file + ".txt");

		// ハッシュ化
		file = ResourceObfuscation.ConvertFileName(file);

		bool error = false;

		// キャッシュ存在チェック
		string full_path = GetCachePath(file);
		// Only the existence of the data file is checked; its contents are never read or hashed
		// here.
		bool is_exist_data = File.Exists(full_path) ? true : false;
		if (!is_exist_data)
		{
			error = true;
		}
		else
		{
			// The version file sits beside the data file under the converted name of file + ".txt"
			// and holds the expected hash as UTF-8 text; for example, for "a/b" it is the
			// converted name of "a/b.txt".
			string version_file = GetCachePath(version_file_name);

			byte[] dat = FileUtil.Read(version_file);
			if (dat == null)
			{
				// バージョンが存在しない
				error = true;
			}
			else
			{
				string s_hash = System.Text.Encoding.UTF8.GetString(dat);
				// error ends up false only when the data file exists, the version file can be read
				// and its text equals the hash exactly; m_data is null in every case.
				if (hash != s_hash)
				{
					Debug.Log("Version Mismatch!! :" + file);
					// ハッシュ値が異なるためエラー扱い
					error = true;
				}
				else
				{
					error = false;
				}
			}
		}

		LoadResCache cache = new LoadResCache();
		cache.m_data    = null;
		cache.m_error   = error;

		if (callback != null) {
			callback.Invoke(cache);
		}
	}
	/// <summary>
	/// ローカルキャッシュを探さず、指定したリソースを読み込む予約を行う
	/// </summary>
	/// <param name="file"></param>
	/// <param name="callback"></param>
	public static void OMNI_LoadOnly(string file, LoadResCacheCallback callback)
	{
		// リソースファイルサイズとキャッシュサイズが一致しているかチェック
		string hash = string.Empty;
		if (DataManager.resource != null) {
			ResourceInfo info = DataManager.resource.GetResourceInfo(file);
			if (info != null) {
				hash = info.m_hash;
			}
		}

		// .txtが付加されているのはmetaファイルの拡張子とかぶるため、メタファイルを消してしまわないよう回避する。
		string version_file_name = ResourceObfuscation.ConvertFileName(file + ".txt");

		// ハッシュ化
		file = ResourceObfuscation.ConvertFileName(file);

		LoadResCacheThread loader = WorkerThread.Create(eThreadType.ResourceLoad) as LoadResCacheThread;
		// Passing false for bCheckVersion makes the load thread skip the hash comparison, so the
		// hash is passed along but not compared; the callback runs later from that thread's
		// Update.
		loader.Set(file, hash, callback, false);
	}

	/// <summary>
	/// OMNI用 バージョンチェックせずに読み込む
	/// </summary>
	/// <param name="file"></param>
	public static void OMNI_LoadOnly_Async(string file, LoadResCacheCallback callback)
	{
		// リソースファイルサイズとキャッシュサイズが一致しているかチェック
		string hash = string.Empty;
		if (DataManager.resource != null) {
			ResourceInfo info = DataManager.resource.GetResourceInfo(file);
			if (info != null) {
				hash = info.m_hash;
			}
		}

		// .txtが付加されているのはmetaファイルの拡張子とかぶるため、メタファイルを消してしまわないよう回避する。
		string version_file_name = ResourceObfuscation.ConvertFileName(file + ".txt");

		// ハッシュ化
		file = ResourceObfuscation.ConvertFileName(file);

		// 読み込み
		bool error = false;
		string full_path = GetCachePath(file);

		// The read happens on the calling thread, and the callback runs before this method
		// returns; the bytes are passed on without ConvertToRaw and without a hash check.
		byte[] data = FileUtil.Read(full_path);
		if (data == null)
		{
			Debug.LogError("[ResourceCache] LOAD FAILED - File not found : " + full_path);
			error = true;
		}

		LoadResCache cache = new LoadResCache();
		cache.m_data = data;
		cache.m_error = error;

		if (callback != null)
		{
			callback.Invoke(cache);
		}
	}

	/// <summary>
	/// 指定したバージョンリソースファイルをローカルキャッシュから取得します
	/// </summary>
	/// <param name="file"></param>
	public static void GetVersionFile(string file, long version, LoadResCacheCallback callback)
	{
		// ハッシュ化
		file = ResourceObfuscation.ConvertFileName(file);

		if (ResourceConfig.UseLocalCacheThead)
		{
			LoadResCacheThread loader = WorkerThread.Create(eThreadType.ResourceLoad) as LoadResCacheThread;
			loader.SetVersionFile(file, version, callback);
		}
		else
		{
			string full_path = GetCachePath(file);
			// The threaded path hands the callback a parsed daResourceInfo and compares versions.
			// This path instead passes the converted raw bytes and does not use version.
			byte[] rawdat = GetVersionFileProcess(file, full_path);

			// キャッシュ読み込み
			bool error = (rawdat == null);
			LoadResCache cache	= new LoadResCache();
			cache.m_data		= rawdat;
			cache.m_error		= error;

			if (callback != null)
			{
				callback.Invoke(cache);
			}
		}
	}

    /// <summary>
    /// Shared by GetVersionFile and by the load thread's Work: it reads the stored file and returns
    /// the result of ConvertFlistToRaw applied to it.
    /// </summary>
    public static byte[] GetVersionFileProcess(string file, string full_path)
    {
        byte[] rawData = FileUtil.Read(full_path);
        rawData = ResourceObfuscation.ConvertFlistToRaw(rawData);

        return rawData;
    }

	/// <summary>
	/// 指定したリソースをローカルキャッシュに保存する
	/// ローカルに追加で保存する必要があるリソースはこちらへ
	/// </summary>
	public static void SaveCache(byte[] data, string file)
	{
		if (data == null) return;

		// The required space is data.Length / 1024, using integer division, plus 1024 KB; for
		// example, 3,000,000 bytes needs 2929 + 1024 = 3953 KB free. If space is short the method
		// returns without saving and without touching DataManager.is_storage_memory_ok, and in the
		// editor the check is skipped.
		long free_kb = 1024;
		// 必要空き容量[kb] + ファイルサイズになるかチェック
		if(!Application.isEditor && NativePlugin.GetStorageFreeKB() < (data.Length / 1024)+free_kb) {
			// 不足している場合、保存できない
			return;
		}
		// ハッシュ化
		file = ResourceObfuscation.ConvertFileName(file);

        if (ResourceConfig.UseLocalCacheThead)
        {
			// Threaded saves return at once; creating the folder and writing the file happen later
			// on the save thread.
			SaveResCacheThread saver = WorkerThread.Create(eThreadType.ResourceSave) as SaveResCacheThread;
            saver.Set(data, file);
        }
        else
        {
			string full_path = GetCachePath(file);

            // Folders for the converted name are created under the cache root before the write, so
            // the write has a target folder.
            CacheDataUtil.CreateDirectory(GetCacheRoot(), file);
            if (!FileUtil.Write(data, full_path, -1L))
            {
				// 保存できない
				DataManager.is_storage_memory_ok = false;
			}
        }
	}
    
    /// <summary>
    /// 指定したバージョンリソースファイルをローカルキャッシュに保存する
    /// ローカルに追加で保存する必要があるリソースはこちらへ
    /// </summary>
    public static void SaveVersionFile(byte[] data, string file) 
    {
        if (data == null) return;
        
        long free_kb = 1024;
        // 必要空き容量[kb] + ファイルサイズになるかチェック
        if(!Application.isEditor && NativePlugin.GetStorageFreeKB() < (data.Length / 1024)+free_kb) {
            // 不足している場合、保存できない
            return;
        }
        // ハッシュ化
        file = ResourceObfuscation.ConvertFileName(file);
        
        if (ResourceConfig.UseLocalCacheThead)
        {
            SaveResCacheThread saver = WorkerThread.Create(eThreadType.ResourceSave) as SaveResCacheThread;
            saver.SetVersionFile(data, file);
        }
        else
        {
            string full_path    = GetCachePath(file);
            string root_path    = GetCacheRoot();

            // SaveVersionFileProcess is also what SaveResCacheThread calls for VersionFile tasks,
            // so both paths set DataManager.is_storage_memory_ok to false when a write fails.
            SaveVersionFileProcess(data, file, full_path, root_path);
        }
    }

    public static void SaveVersionFileProcess(byte[] data, string path, string full_path, string root_path)
    {
        CacheDataUtil.CreateDirectory(root_path, path);
        if (!FileUtil.Write(data, full_path, -1L))
        {
            // 保存できない
            DataManager.is_storage_memory_ok = false;
        }
    }

	/// <summary>
	/// パスから保存先フルパスを取得
	/// </summary>
	/// <param name="path"></param>
	/// パスが指定されていなければ保存先の先頭パスを取得する
	/// <returns></returns>
	public static string GetCachePath(string path)
	{
		return CacheDataUtil.GetCachePath(path, ResourceConfig.ResourcePathRoot);
	}
	/// <summary>
	/// リソース保存先のパスを取得
	/// </summary>
	/// <returns></returns>
	public static string GetCacheRoot()
	{
		return CacheDataUtil.GetCachePath(string.Empty, ResourceConfig.ResourcePathRoot);
	}

	/// <summary>
	/// キャッシュクリア
	/// </summary>
	public static void DeleteCache()
	{
		// Removes the whole cache root, including version files and anything saved by SaveCache.
		FileUtil.DeleteDirectory(GetCacheRoot());
	}

	/// <summary>
	/// Deletes everything under the cache root that the current resource list does not name. If
	/// DataManager.resource is null, both keep-lists stay empty, so every subfolder and file under
	/// the root is deleted.
	/// </summary>
	public static void DeleteNeedlessCache()
	{
		List<string> f_list = new List<string>();
		List<string> d_list = new List<string>();

		if (DataManager.resource != null) {
			List<ResourceInfo> list = DataManager.resource.GetAllResourceInfo();
			for (int i = 0; i < list.Count; ++i) {
				string full_path = list[i].m_dir + "/" + list[i].m_file;
				full_path = ResourceObfuscation.ConvertFileName(full_path);
				// Keeps only the text before the first '.', which drops the extension; for
				// example, "dir/name.ext" becomes "dir/name", and a '.' in the folder part would
				// cut the path there instead.
				full_path = full_path.Split('.')[0];
				full_path = ResourceCache.GetCachePath(full_path);
				string dir_path = ResourceCache.GetCachePath(ResourceObfuscation.ConvertFileName(list[i].m_dir));
				if (!d_list.Contains(dir_path))
				{
					d_list.Add(dir_path);
					// Each kept folder and file also keeps its ".meta" companion.
					f_list.Add(dir_path + ".meta");
				}
				f_list.Add(full_path);
				f_list.Add(full_path + ".meta");
			}
		}

		// Directory.GetDirectories lists only the direct children of the root, so any top-level
		// folder not in d_list is removed together with all its contents.
		string[] dirs = System.IO.Directory.GetDirectories(ResourceCache.GetCacheRoot());
		for (int i = 0; i < dirs.Length; ++i)
		{
			// Backslashes become forward slashes before the exact-string comparison with the
			// keep-lists; any path that fails to match is deleted.
			dirs[i] = dirs[i].Replace("\\", "/");
			if (!d_list.Contains(dirs[i])) {
				FileUtil.DeleteDirectory(dirs[i]);
			}
		}

		// キャッシュディレクトリにあるファイルのフルパスリストを取得
		List<string> file_list = new List<string>();
		// Files are listed after the folder pass. Any file not in f_list is deleted, including
		// files directly in the root.
		FileUtil.GetAllFiles(ResourceCache.GetCacheRoot(), ref file_list);

		for (int i = 0; i < file_list.Count; ++i)
		{
			file_list[i] = file_list[i].Replace("\\", "/");
			if (!f_list.Contains(file_list[i]))
			{
				FileUtil.DeleteFile(file_list[i]);
			}
		}
	}
}
