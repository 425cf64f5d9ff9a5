/*
 * Loads asset bundles, binaries, text and Resources assets and keeps results in
 * m_mem_cache_resources under the key path + "_" + object name, while m_req_list holds the paths
 * of asset bundle loads still running. The non-callback load calls look the key up when caching is
 * on; on a miss they put a not-ready placeholder under it, spawn a ResourceLoader child GameObject
 * and return at once. The loader's callback builds ready entries and hands them to CacheToMemory,
 * which calls Copy on an entry already under the key instead of replacing it, so an object handed
 * out earlier stays the one in the table. Asset bundle loads add their path to m_req_list before
 * the loader starts and remove it in the callback, and GetLoadingRate divides ready entries by
 * entries plus requests. Each entry carries an eResourceTag: entries tagged None are dropped on
 * level load, and other tags go only through DeleteCache(tag) or DeleteAllCache.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//! @class	リソースの読み込みとキャッシュを管理するクラス
//! 
public class ResourceManager : Singleton<ResourceManager>
{
    //! @interface	リソースのデータ操作類のためのインターフェース
    protected internal interface IResourceDataAccess
    {
        void SetData(Object obj);           //!< データのセット
        void SetText(string text);           //!< テキストのセット
        void SetBinary(byte[] data);        //!< バイナリのセット
        void SetLoadFlag(bool is_ready);    //!< 読み込みフラグの設定
        void SetFileName(string file_name); //!< ファイル名のセット
        void SetObjName(string obj_name);    //!< オブジェクト名のセット
    }

/// <summary>
/// Entry count of the cache for debug display; CacheToMemory and ClearCacheOnLevelLoaded refresh
/// it, while the DeleteCache overloads, DeleteCacheFilename and DeleteAllCache leave it unchanged.
/// </summary>
public int m_debug_disp_cache_resource_num;
/// <summary>
/// メモリキャッシュ上に読み込んだ事のあるデータのテーブル.
/// </summary>
public Dictionary<string, ResourceData> m_mem_cache_resources = new Dictionary<string, ResourceData>();
// リクエストリスト
List<string> m_req_list = new List<string>();

/// <summary>
/// コンストラクタ.
/// </summary>
ResourceManager()
{
}

/// <summary>
/// 初期化.
/// </summary>
void Awake()
{
}

    /// <summary>
    /// タグによる分類テーブルを取得する.
    /// </summary>
    private Dictionary<eResourceTag, Dictionary<string, ResourceData>> getTagTable(Dictionary<string, ResourceData> rTable)
    {
        // Groups the given table by each entry's m_res_tag and keeps the original keys, so a key
        // lands in only one inner table and Add never meets a duplicate; an empty input gives an
        // empty result.
        Dictionary<eResourceTag, Dictionary<string, ResourceData>> tagTable = new Dictionary<eResourceTag, Dictionary<string, ResourceData>>();

        foreach (string file_key in rTable.Keys)
        {
            ResourceData data = rTable[file_key];
            eResourceTag tag = data.m_res_tag;

            if (!tagTable.ContainsKey(tag))
                tagTable.Add(tag,new Dictionary<string, ResourceData>());
            tagTable[tag].Add(file_key, data);
        }

        return tagTable;
    }

    /// <summary>
    /// キャッシュ状態の文字列を作成.
    /// </summary>
    private string countString()
    {
        // Builds a debug text: the total on the first line, then per tag a line with its count
        // and, indented below, one line per directory part of the keys with how many keys share
        // it. Keys "ui/a_a" and "ui/b_b" tagged None give "RMMCRC:2", " None:2" and "  ui:2"; a
        // key with no slash counts under an empty directory name.
        string str = string.Empty;

        Dictionary<eResourceTag, Dictionary<string, ResourceData>> tagTable
          = getTagTable(m_mem_cache_resources);

        str += string.Format("RMMCRC:{0}\n",m_mem_cache_resources.Count);
        foreach (eResourceTag tag in tagTable.Keys)
        {
            // 文字列のキーをディレクトリで分類しておく.
            Dictionary<string, int> subCountTable = new Dictionary<string, int>();

            Dictionary<string, ResourceData> subTable = tagTable[tag];
            str += string.Format(" {0}:{1}\n", tag,subTable.Count);
            int subCountMax=0;
            foreach (string key in subTable.Keys)
            {
                string subDir=Path.GetDirectoryName(key);
                if (!subCountTable.ContainsKey(subDir))
                {
                    subCountTable.Add(subDir,0);
                }
                subCountTable[subDir]++;
            }
            foreach (string subKey in subCountTable.Keys)
            {
                str += string.Format("  {0}:{1}\n", subKey, subCountTable[subKey]);
            }
        }

        return str;
    }

    //! @brief	ロード処理のキャンセル
    public void LoadCancel()
    {
        // ダウンロード処理のキャンセル.
        ResourceDownloader downloader = ResourceDownloader.GetInstance();
        // The shared downloader is stopped first, then each loader child is ended; this method
        // removes no cache entries itself.
        downloader.DownloadCancel();

        // ロード処理のキャンセル.
        foreach (Transform child in gameObject.transform)
        {
            // Only children named exactly "ResourceLoader" are matched.
            if (child.gameObject.name == "ResourceLoader")
            {
                // ダウンロード処理のキャンセル.
                ResourceLoader loader;
                loader = child.gameObject.GetComponent<ResourceLoader>();
                if (loader!=null)
                {
                    // The path leaves m_req_list before the loader ends, so IsDataRequest and
                    // GetLoadingRate stop counting it.
                    DeleteRequestAssetbundle(loader.m_file_name);
                    loader.EndLoadProcess();
                }
            }
        }
    }

    //! @brief	LevelLoad毎のリソース クリア(常駐,デバッグリソース以外)
    public void ClearCacheOnLevelLoaded()
{
    // キャンセル処理
    LoadCancel();

    // キャッシュの削除.
    DestroyCache();

    // Runs after LoadCancel and DestroyCache, so the count shows only what survived: the entries
    // with a tag other than None.
    m_debug_disp_cache_resource_num = m_mem_cache_resources.Count;
}

/// <summary>
/// アセットバンドル形式の読み込みを行う.
/// </summary>
/// <param name="path">パス</param>
/// <param name="object_name">オブジェクト名</param>
/// <param name="tag">タグ</param>
/// <param name="b_use_cache">キャッシュを利用するか</param>
/// <returns>リソースデータ</returns>
public ResourceData LoadAssetbundle(string path, string object_name = null, eResourceTag resource_tag = eResourceTag.None, bool b_use_cache = true)
{
    // オブジェクト名に設定が無ければ、ファイル名を元に自動作成する.
    if (object_name == null)
    {
        // With no object name the file name without directory or extension is used, so
        // "chara/hero.ab" loads object "hero" under the key "chara/hero.ab_hero".
        object_name = GetFileName(path);
    }

    // キャッシュ済みかどうかをチェック
    if (b_use_cache == true)
    {
        string cache_key = GetCacheKey(path, object_name);
        ResourceData data = GetMemoryCache(cache_key);
        if (data != null)
        {
            // A cache hit can only be retagged: a None argument keeps the entry's tag and any
            // other tag replaces it.
            if (resource_tag != eResourceTag.None)
            {
                data.m_res_tag = resource_tag;
            }
            return data;
        }
    }

    // On a miss, or with caching off, a placeholder with the load flag false is built; the tag
    // goes to the entries the callback creates.
    ResourceData new_data = new ResourceData();
    ((IResourceDataAccess)new_data).SetFileName(path);
    ((IResourceDataAccess)new_data).SetObjName(object_name);
    ((IResourceDataAccess)new_data).SetLoadFlag(false);

    // ロード途中状態でキャッシュに登録
    CacheToMemory(new_data);
    // An entry already under the key (cache use off) took the placeholder's state; that entry is
    // the one the load fills, so it is the one returned.
    new_data = GetMemoryCache(GetCacheKey(path, object_name));

    // 読み込みプロセスを実行
    LoadAssetbundleProcess(path, object_name, resource_tag, null, b_use_cache);

    // The entry comes back while the load is still running; this overload passes no callback, so
    // completion shows only through the table entry.
    return new_data;
}

/// <summary>
/// アセットバンドル形式の読み込みを行う.
/// </summary>
/// <param name="path">パス</param>
/// <param name="object_name">オブジェクト名</param>
/// <param name="res_tag">タグ</param>
/// <param name="callback">コールバック</param>
/// <param name="b_use_cache">キャッシュを利用するか</param>
private void LoadAssetbundleProcess(string path, string object_name, eResourceTag res_tag, LoadResourceCallback callback, bool b_use_cache)
{
    // Key of the entry the callback reports; computed once here and captured by the lambda.
    string cache_key = GetCacheKey(path, object_name);

    // The path is listed before the loader starts and the callback removes it, so the request
    // count includes this load until its callback runs.
    AddRequest(path);
    GameObject loader_obj = new GameObject();
    ResourceLoader loader = loader_obj.AddComponent<ResourceLoader>();
    // Parenting to the manager is what lets LoadCancel and GetLoadingResourceList find the loader
    // among the children.
    loader.transform.parent = gameObject.transform;
    loader.m_file_name = path;
    loader.cache_key = cache_key;

    // 読み込みを実行
    loader.LoadAssetbundle(
        path,
        (datas, from_cache) =>
        {
            // Read before the new entries are merged, so this is the placeholder object, or null
            // if no entry is under the key.
            ResourceData call_back_data = GetMemoryCache(cache_key);

            // キャッシュ登録
            List<ResourceData> new_datas = new List<ResourceData>();
            if (datas != null)
            {
                for (int i = 0; i < datas.Length; i++)
                {
                    ResourceData new_data = new ResourceData();
                    ((IResourceDataAccess)new_data).SetFileName(path);
                    ((IResourceDataAccess)new_data).SetObjName(datas[i].name);
                    ((IResourceDataAccess)new_data).SetData(datas[i]);
                    ((IResourceDataAccess)new_data).SetLoadFlag(true);
                    new_data.m_res_tag = res_tag;

                    new_datas.Add(new_data);
                    // Every asset of the bundle is cached under path + "_" + its own name, but
                    // only the one named object_name becomes the callback result; if none matches,
                    // the callback gets the entry read before the loop.
                    if (new_data.m_object_name == object_name)
                    {
                        call_back_data = new_data;
                    }
                }

                // キャッシュに登録
                CacheToMemory(new_datas);
            }
            else
            {
                // A null result removes the placeholder, so the next LoadAssetbundle or
                // ReqLoadAssetbundle for this key starts a new load instead of finding a not-ready
                // hit.
                DeleteCache(cache_key);
            }

            // Runs on success and failure alike, after the cache has been updated.
            DeleteRequestAssetbundle(path);

            if (callback != null)
                callback(call_back_data);
        },
        b_use_cache
        );
}

//! @brief	Assetbundle先行ロード要求
//! @param[in]	path			: パス
//! @param[in]	object_name		: ロードするファイル名(指定ない場合はpathの末端)
//! @param[in]	res_tag			: リソースタグ(デフォルトNone)
//! @param[in]	b_use_cache		: キャッシュを使用するか(デフォルトtrue）
//! @return							なし
//!
public void ReqLoadAssetbundle(string path,string object_name=null,eResourceTag res_tag=eResourceTag.None,bool b_use_cache=true)
{
    // 既にリクエストが発行されているか
    for (int i = 0; i < m_req_list.Count; i++)
    {
        // The check is on path only, so a request for another object name of the same bundle is
        // dropped while the first load is in flight.
        if (m_req_list[i] == path) {
            // ロード済み
            return;
        }
    }

    // オブジェクト名に設定が無ければ、ファイル名を元に自動作成する.
    if (object_name == null)
    {
        object_name = GetFileName(path);
    }

    // キャッシュ済みかどうかをチェック
    if (b_use_cache == true)
    {
        // A hit, loaded or still loading, ends the request without starting a second loader; only
        // the tag may change, as in LoadAssetbundle.
        ResourceData data = GetMemoryCache(GetCacheKey(path, object_name));
        if (data != null)
        {
            if (res_tag != eResourceTag.None)
            {
                data.m_res_tag = res_tag;
            }

            // ロード済みの場合はリターン
            return;
        }
    }

    // 読み込みの作成（自動起動)
    ResourceData new_data = new ResourceData();
    ((IResourceDataAccess)new_data).SetFileName(path);
    ((IResourceDataAccess)new_data).SetObjName(object_name);
    ((IResourceDataAccess)new_data).SetLoadFlag(false);
    ((IResourceDataAccess)new_data).SetData(null);

    // ロード途中状態でキャッシュに登録
    CacheToMemory(new_data);

    // 読み込みプロセスを実行
    LoadAssetbundleProcess(path, object_name, res_tag, null, b_use_cache);
}

/// <summary>
/// Starts a bundle download with no cache lookup and no placeholder; the callback stores nothing in
/// the table, it only deletes the entry under the key when the result is null and clears the
/// request.
/// </summary>
public void OMNI_DL_AssetBundle(string path, string object_name = null, bool b_use_cache = true)
{
    // オブジェクト名に設定が無ければ、ファイル名を元に自動作成する.
    if (object_name == null)
    {
        object_name = GetFileName(path);
    }

    // Used only by the callback's delete and by the loader.
    string cache_key = GetCacheKey(path, object_name);

    AddRequest(path);
    GameObject loader_obj = new GameObject();
    ResourceLoader loader = loader_obj.AddComponent<ResourceLoader>();
    loader.transform.parent = gameObject.transform;
    loader.m_file_name = path;
    loader.cache_key = cache_key;

    // 読み込みを実行
    loader.OMNI_DL_AssetBundle(
        path,
        (datas , from_cache) =>
        {
            if (datas == null)
            {
                DeleteCache(cache_key);
            }

            DeleteRequestAssetbundle(path);            
        },
        b_use_cache
        );
}

/// <summary>
/// Same flow as ReqLoadAssetbundle, but the load runs through the non-async branch of
/// _OMNI_LoadProcess.
/// </summary>
public void OMNI_Load_Assetbundle(string path, string object_name = null, eResourceTag res_tag = eResourceTag.None, bool b_use_cache = true)
{
    // 既にリクエストが発行されているか
    for (int i = 0; i < m_req_list.Count; i++)
    {
        if (m_req_list[i] == path)
        {
            // ロード済み
            return;
        }
    }

    // オブジェクト名に設定が無ければ、ファイル名を元に自動作成する.
    if (object_name == null)
    {
        object_name = GetFileName(path);
    }

    // キャッシュ済みかどうかをチェック
    if (b_use_cache == true)
    {
        ResourceData data = GetMemoryCache(GetCacheKey(path, object_name));
        if (data != null)
        {
            if (res_tag != eResourceTag.None)
            {
                data.m_res_tag = res_tag;
            }

            // ロード済みの場合はリターン
            return;
        }
    }

    // 読み込みの作成（自動起動)
    ResourceData new_data = new ResourceData();
    ((IResourceDataAccess)new_data).SetFileName(path);
    ((IResourceDataAccess)new_data).SetObjName(object_name);
    ((IResourceDataAccess)new_data).SetLoadFlag(false);
    ((IResourceDataAccess)new_data).SetData(null);

    // ロード途中状態でキャッシュに登録
    CacheToMemory(new_data);

    // 読み込みプロセスを実行
    _OMNI_LoadProcess(path, object_name, res_tag, null, b_use_cache);
}

/// <summary>
/// Same flow as LoadAssetbundle, placeholder read-back included, but the load runs through the
/// async branch of _OMNI_LoadProcess, whose merge rules favor GameObject data.
/// </summary>
public ResourceData OMNI_Load_Assetbundle_Async(string path, string object_name = null, eResourceTag res_tag = eResourceTag.None, bool b_use_cache = true)
{
    // オブジェクト名に設定が無ければ、ファイル名を元に自動作成する.
    if (object_name == null)
    {
        object_name = GetFileName(path);
    }

    // キャッシュ済みかどうかをチェック
    if (b_use_cache == true)
    {
        string cache_key = GetCacheKey(path, object_name);
        ResourceData data = GetMemoryCache(cache_key);
        if (data != null)
        {
            if (res_tag != eResourceTag.None)
            {
                data.m_res_tag = res_tag;
            }
            return data;
        }
    }

    ResourceData new_data = new ResourceData();
    ((IResourceDataAccess)new_data).SetFileName(path);
    ((IResourceDataAccess)new_data).SetObjName(object_name);
    ((IResourceDataAccess)new_data).SetLoadFlag(false);

    // ロード途中状態でキャッシュに登録
    CacheToMemory(new_data);
    // Read back from the table so the caller gets the object that stays under the key when an
    // entry was already there.
    new_data = GetMemoryCache(GetCacheKey(path, object_name));

    // 読み込みプロセスを実行
    _OMNI_LoadProcess(path, object_name, res_tag, null, b_use_cache, true);

    return new_data;
}

/// <summary>
/// Shared by both OMNI load calls: bIsAsync picks the loader method and, when true, both the
/// callback result and CacheToMemory keep GameObject data over other types for the same key.
/// </summary>
private void _OMNI_LoadProcess(string path, string object_name, eResourceTag res_tag, LoadResourceCallback callback, bool b_use_cache, bool bIsAsync = false)
{
    string cache_key = GetCacheKey(path, object_name);

    AddRequest(path);
    GameObject loader_obj = new GameObject();
    ResourceLoader loader = loader_obj.AddComponent<ResourceLoader>();
    loader.transform.parent = gameObject.transform;
    loader.m_file_name = path;
    loader.cache_key = cache_key;

    // 読み込みを実行
    if (bIsAsync)
    {
        loader.OMNI_Load_AssetBundle_Async(
        path,
        (datas, from_cache) =>
        {
            ResourceData call_back_data = GetMemoryCache(cache_key);

            // キャッシュ登録
            List<ResourceData> new_datas = new List<ResourceData>();
            if (datas != null)
            {
                for (int i = 0; i < datas.Length; i++)
                {
                    ResourceData new_data = new ResourceData();
                    ((IResourceDataAccess)new_data).SetFileName(path);
                    ((IResourceDataAccess)new_data).SetObjName(datas[i].name);
                    ((IResourceDataAccess)new_data).SetData(datas[i]);
                    ((IResourceDataAccess)new_data).SetLoadFlag(true);
                    new_data.m_res_tag = res_tag;

                    new_datas.Add(new_data);
                    if (new_data.m_object_name == object_name)
                    {
                        
                        // The current result is replaced only when it holds no GameObject. If a
                        // bundle has a Texture2D and a GameObject both named "icon", the callback
                        // gets the GameObject whichever order they arrive in.
                        if (call_back_data != null)
                        {
                            if (call_back_data.m_data as GameObject == null)
                            {
                                call_back_data = new_data;
                            }
                        }
                        else
                        {
                            call_back_data = new_data;
                        }
                    }
                }

                // キャッシュに登録
                CacheToMemory(new_datas,bIsAsync);
            }
            else
            {
                DeleteCache(cache_key);
            }

            DeleteRequestAssetbundle(path);

            if (callback != null)
                callback(call_back_data);
        },
        b_use_cache
        );

        // Called only in this branch, after the async load has been handed its callback.
        loader.UpdateAsync();
    }
    else
    {
        loader.OMNI_Load_AssetBundle(
        path,
        (datas, from_cache) =>
        {
            ResourceData call_back_data = GetMemoryCache(cache_key);

            // キャッシュ登録
            List<ResourceData> new_datas = new List<ResourceData>();
            if (datas != null)
            {
                for (int i = 0; i < datas.Length; i++)
                {
                    ResourceData new_data = new ResourceData();
                    ((IResourceDataAccess)new_data).SetFileName(path);
                    ((IResourceDataAccess)new_data).SetObjName(datas[i].name);
                    ((IResourceDataAccess)new_data).SetData(datas[i]);
                    ((IResourceDataAccess)new_data).SetLoadFlag(true);
                    new_data.m_res_tag = res_tag;

                    new_datas.Add(new_data);
                    // Here the last asset with the requested name wins.
                    if (new_data.m_object_name == object_name)
                    {
                        call_back_data = new_data;
                    }
                }

                // キャッシュに登録
                CacheToMemory(new_datas);
            }
            else
            {
                DeleteCache(cache_key);
            }

            DeleteRequestAssetbundle(path);

            if (callback != null)
                callback(call_back_data);
        },
        b_use_cache
        );
    }
}


//! @brief	リクエストの追加
//! @param[in]	path		: パス
//! @return		なし
//!
public void AddRequest(string path)
{
    // Each path is stored once, so loads of several object names from one bundle share one entry,
    // and the first of their callbacks to finish removes it.
    if (!m_req_list.Contains(path))
    {
        m_req_list.Add(path);
    }
}

//! @brief	リクエスト中か
//! @return	リクエストしているか
//!
public bool IsDataRequest()
{
    // True while any asset bundle load is in flight; binary and text loads never add to the list.
    return m_req_list.Count > 0;
}

/// <summary>
/// Same count as GetRequestNum.
/// </summary>
public int GetDataRequestNum()
{
    return m_req_list.Count;
}
/// <summary>
/// Removing a path that is not listed does nothing, so LoadCancel and a later callback can both
/// call this for one path.
/// </summary>
private void DeleteRequestAssetbundle(string path)
{
    // リクエストリストから除去する
    if (m_req_list.Contains(path) == true)
    {
        m_req_list.Remove(path);
    }
}

//! @brief	すべてのAssetbundle先行ロード要求
//! @return 						なし
//!
public void ReqLoadAllAssetbundle()
{
    // With no resource list loaded, nothing is requested.
    if (DataManager.resource == null) {
        return;
    }

    List<ResourceInfo> info_list = DataManager.resource.GetAllResourceInfo();
    for (int i = 0; i < info_list.Count; i++)
    {
        // "chara" and "hero.ab" give "chara/hero.ab"; the split then keeps the text before the
        // first dot of the whole string, "chara/hero", so a dot inside m_dir cuts there too.
        string path = info_list[i].m_dir + "/" + info_list[i].m_file;
        path = path.Split('.')[0];

        // Assetbundle先行ロード
        ReqLoadAssetbundle(path);
    }
}

/// <summary>
/// バイナリを読み込む.
/// </summary>
/// <param name="path">パス</param>
/// <param name="per_platform">プラットフォーム別のファイル</param>
/// <param name="b_use_cache">キャッシュを利用するか</param>
/// <returns>データ（ロード中のデータまたはキャッシュ）</returns>
public ResourceData LoadBinaryData(string path, bool per_platform = false, bool b_use_cache = true)
{
    // キャッシュ済みかどうかをチェック
    if (b_use_cache == true)
    {
        // The same key as the placeholder below, the callback overload and the loader:
        // "data/x.bin" gives "data/x.bin_x".
        string cache_key = GetCacheKey(path, null);
        ResourceData data = GetMemoryCache(cache_key);
        // A hit is returned as is, whether loaded or still loading.
        if (data != null)
        {
            return data;
        }
    }

    // ロード中として作成
    ResourceData new_data = new ResourceData();
    ((IResourceDataAccess)new_data).SetFileName(path);
    ((IResourceDataAccess)new_data).SetLoadFlag(false);
    ((IResourceDataAccess)new_data).SetBinary(null);

    // ロード途中状態でキャッシュに登録
    CacheToMemory(new_data);

    // 読み込みプロセスを実行
    LoadBinaryProcess(path, null, per_platform, b_use_cache);

    // The entry comes back while the download runs; the callback later merges the bytes into the
    // entry under the same key.
    return new_data;
}

/// <summary>
/// バイナリを読み込む.
/// </summary>
/// <param name="path">パス</param>
/// <param name="callback">コールバック</param>
/// <param name="per_platform">プラットフォーム別のファイル</param>
/// <param name="b_use_cache">キャッシュを利用するか</param>
/// <returns>なし</returns>
public void LoadBinaryData(string path, LoadResourceCallback callback, bool per_platform = false, bool b_use_cache = true)
{
    // キャッシュ済みかどうかをチェック
    if (b_use_cache == true)
    {
        ResourceData data = GetMemoryCache(GetCacheKey(path, null));
        // A hit is used only when there is a callback to take it; with a null callback a hit falls
        // through and loads again.
        if (data != null && callback != null)
        {
            if (DLEF.ResourceManager) { Debug.Log("Hit memory object cache: " + path); }
            callback(data);
            return;
        }
    }

    // No placeholder is cached on this path, so two calls made before the first finishes each
    // start a download.
    LoadBinaryProcess(
        path,
        (resource) =>
        {
            if (callback != null)
                callback(resource);
        },
        per_platform,
        b_use_cache
        );
}

/// <summary>
/// バイナリの読み込みを行う.
/// </summary>
/// <param name="path">パス</param>
/// <param name="callback">コールバック</param>
/// <param name="per_platform">プラットフォーム別のファイル</param>
/// <param name="b_use_cache">キャッシュを利用するか</param>
private void LoadBinaryProcess(string path, LoadResourceCallback callback, bool per_platform, bool b_use_cache)
{
    // Binary loads skip AddRequest and never set m_file_name on the loader.
    GameObject loader_obj = new GameObject();
    ResourceLoader loader = loader_obj.AddComponent<ResourceLoader>();
    loader.transform.parent = gameObject.transform;
    loader.cache_key = GetCacheKey(path, null);

    // 読み込みを実行
    loader.DownloadBinary(
        path,
        (object data, bool from_cache) =>
        {
            // キャッシュ登録
            ResourceData new_data = new ResourceData();
            // On failure the callback still gets a ResourceData, one on which no setter was
            // called, rather than null.
            if (data != null)
            {
                ((IResourceDataAccess)new_data).SetFileName(path);
                ((IResourceDataAccess)new_data).SetObjName(GetFileName(path));
                ((IResourceDataAccess)new_data).SetBinary(data as byte[]);
                ((IResourceDataAccess)new_data).SetLoadFlag(true);

                // キャッシュに登録
                CacheToMemory(new_data);
            }
            else
            {
                // The placeholder's key goes, so a later request loads again.
                DeleteCache(GetCacheKey(path, null));
            }

            if (callback != null)
                callback(new_data);
        },
        per_platform
        );
}

//! @brief	テキスト形式の読み込みを行う
//! @param[in]	path				: パス
//! @param[in]	per_platform		: プラットフォーム毎のデータか
//! @param[in]	b_use_cache			: セッションキャッシュを利用するか
//! @return		データ（ロード中のデータまたはキャッシュ）
//!
public ResourceData DownloadTextData(string path, bool per_platform = false, bool b_use_cache = true)
{
    // キャッシュ済みかどうかをチェック
    if (b_use_cache == true)
    {
        ResourceData data = GetMemoryCache(GetCacheKey(path, null));
        if (data != null)
        {
            return data;
        }
    }

    // ロード中として作成
    ResourceData new_data = new ResourceData();
    ((IResourceDataAccess)new_data).SetFileName(path);
    ((IResourceDataAccess)new_data).SetLoadFlag(false);
    ((IResourceDataAccess)new_data).SetText(string.Empty);

    // ロード途中状態でキャッシュに登録
    CacheToMemory(new_data);

    // Unlike the binary path, b_use_cache is not passed on; LoadTextProcess takes no such flag.
    LoadTextProcess(path, null, per_platform);
    return new_data;
}

//! @brief	テキスト形式の読み込みを行う
//! @param[in]	path				: パス
//! @param[in]	callback			: ロード時のコールバック
//! @param[in]	per_platform		: プラットフォーム毎のデータか
//! @param[in]	b_use_cache			: セッションキャッシュを利用するか
//! @return		なし
//!
public void DownloadTextData(string path, LoadResourceCallback callback, bool per_platform = false, bool b_use_cache = true)
{
    // キャッシュ済みかどうかをチェック
    if (b_use_cache == true)
    {
        ResourceData data = GetMemoryCache(GetCacheKey(path, null));
        if (data != null)
        {
            // Unlike LoadBinaryData, a hit ends the call even when callback is null.
            if (callback != null) callback(data);
            return;
        }
    }

    LoadTextProcess(
        path,
        (resource) =>
        {
            if (callback != null)
                callback(resource);
        },
        per_platform
        );
}

//! @brief	テキスト形式の読み込みを行う
//! @param[in]	path				: パス
//! @param[in]	callback			: ロード時のコールバック
//! @param[in]	per_platform		: プラットフォーム毎のデータか
//! @return		なし
//!
private void LoadTextProcess(string path, LoadResourceCallback callback, bool per_platform)
{
    GameObject loader_obj = new GameObject();
    ResourceLoader loader = loader_obj.AddComponent<ResourceLoader>();
    loader.transform.parent = gameObject.transform;
    loader.cache_key = GetCacheKey(path, null);

    // 読み込みを実行
    loader.DownloadText(
        path,
        (text, from_cache) =>
        {
            // キャッシュ登録
            ResourceData new_data = new ResourceData();
            ((IResourceDataAccess)new_data).SetFileName(path);
            ((IResourceDataAccess)new_data).SetObjName(GetFileName(path));
            ((IResourceDataAccess)new_data).SetText(text);
            ((IResourceDataAccess)new_data).SetLoadFlag(true);

            // キャッシュに登録
            CacheToMemory(new_data);

            // There is no failure branch: whatever text arrives, null included, is cached as
            // loaded and passed on.
            if (callback != null)
                callback(new_data);
        },
        per_platform
        );
}

//! @brief	Resources内のリソースの読み込みを行う
//! @param[in]	path				: パス
//! @param[in]	res_tag				: リソースタグ
//! @param[in]	b_use_cache			: キャッシュを利用するか
//! @return		データ（読み込めなかった場合はnull）
//!
public ResourceData LoadBundledResource<T>(string path, eResourceTag res_tag=eResourceTag.None, bool b_use_cache = true)
{
    // Resources.Load is synchronous, so this returns finished data or null, never a placeholder.
    string cache_key = GetCacheKey(path, null);

    // キャッシュ済みかどうかをチェック
    if (b_use_cache == true)
    {
        ResourceData data = GetMemoryCache(cache_key);
        // A hit is returned regardless of T and without applying res_tag, since the key does not
        // include the type.
        if (data != null)
        {
            return data;
        }
    }

    ResourceData resource = null;
    Object obj = Resources.Load(path, typeof(T));
    // A missing asset gives null and caches nothing, so the next call tries Resources.Load again.
    if (obj != null)
    {
        resource = new ResourceData();
        ((IResourceDataAccess)resource).SetFileName(path);
        ((IResourceDataAccess)resource).SetObjName(GetFileName(path));
        ((IResourceDataAccess)resource).SetData(obj);
        ((IResourceDataAccess)resource).SetLoadFlag(true);
        resource.m_res_tag = res_tag;

        if (b_use_cache == true)
        {
            // キャッシュに登録
            CacheToMemory(resource);
        }
    }

    return resource;
}

//! @brief	キャッシュキーの取得
//! @param[in]	path			: パス
//! @param[in]	object_name		: オブジェクト名
//! @return		キャッシュキー
//!
private string GetCacheKey(string path, string object_name)
{
    // A null object name falls back to the file name: ("ui/icon", null) and ("ui/icon", "icon")
    // both give "ui/icon_icon", while ("ui/icon", "btn") gives "ui/icon_btn".
    if (object_name == null) {
        object_name = GetFileName(path);
    }
    return path + "_" + object_name;
}

/// <summary>
/// メモリのキャッシュ情報を取得する.
/// </summary>
/// <param name="cache_key">キャッシュキー</param>
/// <returns>リソースデータ</returns>
private ResourceData GetMemoryCache(string cache_key)
{
    // キャッシュ済みならそのデータを返す
    if (m_mem_cache_resources.ContainsKey(cache_key))
    {
        return m_mem_cache_resources[cache_key];
    }

    // キャッシュがなかった時はnull
    return null;
}

/// <summary>
/// リソースデータをメモリのキャッシュ情報に登録する.
/// </summary>
/// <param name="resource_list">リソースデータリスト</param>
private void CacheToMemory(List<ResourceData> resource_list ,bool isCheck = false)
{
    // Items go in list order, so for a repeated key the later item is copied in last, unless
    // isCheck keeps it out.
    for (int i = 0; i < resource_list.Count; i++)
    {
        ResourceData data = resource_list[i];
        CacheToMemory(data ,isCheck);
    }
}

/// <summary>
/// リソースデータをメモリのキャッシュ情報に登録する.
/// </summary>
/// <param name="data">リソースデータ</param>
private void CacheToMemory(ResourceData data ,bool isCheck = false)
{
    // A null entry is ignored and leaves the debug count as it was.
    if (data == null) {
        return;
    }

    // キャッシュ走査の為にキーを作る
    string cache_key = GetCacheKey(data.m_file_name, data.m_object_name);

    // すでにキャッシュされていたら内容を上書きする
    if (m_mem_cache_resources.ContainsKey(cache_key))
    {
        // The object already in the table stays there and receives the new data through Copy, so
        // references handed out earlier keep pointing at the table entry.
        ResourceData comp_data = m_mem_cache_resources[cache_key];

        // With isCheck, data is copied in only if it is a GameObject or the cached data is not: a
        // Texture2D over a cached GameObject compares 0 >= 1 and is skipped, a GameObject over
        // anything compares 1 >= 0 or 1 >= 1 and is copied, and two non-GameObjects compare 0 >= 0
        // and are copied.
        if (isCheck)
        {
            // キャッシュ済みのデータがプレハブなら、プレハブ以外では上書きしない
            int inCompData_IsPrefab = comp_data.m_data != null && comp_data.m_data.GetType() == typeof(GameObject) ? 1 : 0;
            int data_IsPrefab = data.m_data != null && data.m_data.GetType() == typeof(GameObject) ? 1 : 0;
            if (data_IsPrefab >= inCompData_IsPrefab)
            {
                comp_data.Copy(data);
            }
        }
        else
        {
            comp_data.Copy(data);
        }
    }
    else
    {
        // キャッシュに登録
        m_mem_cache_resources.Add(cache_key, data);
    }

    m_debug_disp_cache_resource_num = m_mem_cache_resources.Count;
}

/// <summary>
/// 前回と判断基準が反転するシーンでタグ付けしたリソースの削除に使用.
/// </summary>
/// <param name="old_tag">変更前のタグ</param>
/// <param name="new_tag">変更後のタグ</param>
public void ChangeTag(eResourceTag old_tag, eResourceTag new_tag)
{
    // Only values change and no keys are added or removed, so enumerating the live Keys collection
    // does not throw.
    foreach (string key in m_mem_cache_resources.Keys)
    {
        if (m_mem_cache_resources[key].m_res_tag == old_tag)
        {
            m_mem_cache_resources[key].m_res_tag = new_tag;
        }
    }
}

/// <summary>
/// 指定のキーをキャッシュから削除する.
/// </summary>
/// <param name="cache_key">キャッシュキー</param>
public void DeleteCache(string cache_key)
{
	// Keys are copied first because the loop removes from the dictionary; an entry whose value is
	// null is left in place.
	foreach (string key in new List<string>( m_mem_cache_resources.Keys ))
	{
		if(key == cache_key)
		{
			if(m_mem_cache_resources[cache_key] != null)
			{
				m_mem_cache_resources.Remove(cache_key);
			}
			break;
		}
	}
}

/// <summary>
/// 指定のデータをキャッシュから削除する.
/// </summary>
/// <param name="data">リソースデータ</param>
public void DeleteCache(ResourceData data)
{
    // Values are compared with ==, and only the first key holding this object is removed.
    foreach (string key in new List<string>(m_mem_cache_resources.Keys))
    {
        if (m_mem_cache_resources[key] == data)
        {
           m_mem_cache_resources.Remove(key);
            break;
        }
    }
}

/// <summary>
/// 指定のタグを持つデータをキャッシュから削除する.
/// </summary>
/// <param name="tag">タグ</param>
public void DeleteCache(eResourceTag tag)
{
    // Removes every entry with the tag; unlike DestroyCache, it destroys no objects.
    foreach (string key in new List<string>(m_mem_cache_resources.Keys))
    {
        if (m_mem_cache_resources[key].m_res_tag == tag)
        {
            m_mem_cache_resources.Remove(key);
        }
    }   
    if (DLEF.ResourceManager) { Debug.Log("Resource tag:["+tag+"]     DELETE!!"); }
}

/// <summary>
/// キャッシュから削除する.
/// </summary>
public void DeleteCache()
{
    // Same filter as DestroyCache: drops None-tagged entries without destroying their textures.
    foreach (string key in new List<string>(m_mem_cache_resources.Keys))
    {
        if (m_mem_cache_resources[key].m_res_tag == eResourceTag.None)
        {
            m_mem_cache_resources.Remove(key);
        }
    }
}

//! @brief	[Android専用]既にキャッシュ登録してある場合、メモリから削除する
//! @param[in]	filename	: ファイル名
//! @return		無し
//!
public void DeleteCacheFilename(string filename)
{
    // The break must stay right after Remove, because this loop runs over the live Keys collection
    // and moving on after a removal would make the enumerator throw. So only the first entry with
    // this file name goes; other object names from the same file stay.
    foreach (string key in m_mem_cache_resources.Keys)
    {
        ResourceData data = m_mem_cache_resources[key];
        if (filename == data.m_file_name)
        {
            m_mem_cache_resources.Remove(key);
            break;
        }
    }
}

/// <summary>
/// 全てのキャッシュを削除する（素材、測定データ問わず）.
/// </summary>
public void DeleteAllCache()
{
    // Clears entries of every tag but leaves m_req_list and the debug count untouched.
    m_mem_cache_resources.Clear();
}

// Private Method

void DestroyCache()
{
    // Texture2D data is destroyed with allowDestroyingAssets set, which Unity requires for
    // destroying loaded assets; other types are only removed from the table.
    foreach (string key in new List<string>(m_mem_cache_resources.Keys))
    {
        if (m_mem_cache_resources[key].m_res_tag == eResourceTag.None)
        {
            if (m_mem_cache_resources[key].m_data is Texture2D)
            {
                DestroyImmediate(m_mem_cache_resources[key].m_data, true);
            }
            m_mem_cache_resources.Remove(key);
        }
         
    }
}

/// <summary>
/// リクエスト数の取得
/// </summary>
public int GetRequestNum()
{
    return m_req_list.Count;
}

/// <summary>
/// Ready entries divided by entries plus in-flight paths. One pending bundle counts twice, as
/// placeholder and request: 0/2 = 0; after its callback it is ready and the request is gone: 1/1 =
/// 1. With 2 ready of 3 entries and one request the rate is 2/4 = 0.5.
/// </summary>
public float GetLoadingRate()
{
    int all_res_num = m_mem_cache_resources.Count + m_req_list.Count;
    int res_num = 0;
    
    // An empty table and list give 0 instead of dividing by zero.
    if (all_res_num <= 0)
    {
        return 0f;
    }

    foreach (KeyValuePair<string, ResourceData> pair in m_mem_cache_resources)
    {
        if (pair.Value.m_is_ready)
        {
            res_num += 1;
        }
    }

    return (float)res_num / (float)all_res_num;
}

/// <summary>
/// 拡張子抜きのファイル名を取得する.
/// </summary>
/// <param name="path">パス</param>
/// <returns>拡張子抜きのファイル名</returns>
private string GetFileName(string path)
{
    // Takes the text after the last slash, then the text before its first dot: "a/b.c.d" gives
    // "b", "a/b" gives "b", and "a/" gives an empty string.
    string filename = path;

    string[] temp;

    temp = path.Split('/');
    if (temp.Length > 0)
    {
        filename = temp[temp.Length - 1];
    }

    temp = filename.Split('.');
    if (temp.Length > 0)
    {
        filename = temp[0];
    }

    return filename;
}

/// <summary>
/// 指定したタグがついたリソースの数を取得.デバッグ用
/// </summary>
/// <param name="tag">タグ</param>
/// <returns>リソースの数</returns>
public int GetNumCacheResources(eResourceTag tag)
{
    int num = 0;

    foreach (string key in new List<string>(m_mem_cache_resources.Keys))
    {
        if (m_mem_cache_resources[key].m_res_tag == tag)
        {
            num++;
        }
    }
    return num;
}

/// <summary>
/// ロード中のリソース名リスト（フルパス）を取得する.
/// </summary>
public List<string> GetLoadingResourceList()
{
    List<string> load_list = new List<string>();

    // Lists the m_file_name of each child named "ResourceLoader"; binary and text loaders never
    // set that field.
    foreach (Transform child in gameObject.transform)
    {
        if (child.gameObject.name == "ResourceLoader")
        {
            ResourceLoader loader = child.gameObject.GetComponent<ResourceLoader>();
            load_list.Add(loader.m_file_name);
        }
    }
    
    return load_list;
}

/// <summary>
/// Builds "dir/name" for every resource info, or only those whose m_dir equals dir;
/// GetFileNameWithoutExtension drops just the last extension, so "a.b.ab" becomes "a.b", unlike the
/// first-dot split in ReqLoadAllAssetbundle.
/// </summary>
public List<string> GetDownloadAssetBundleList(string dir=null)
{
    List<ResourceInfo> info_list = DataManager.resource.GetAllResourceInfo();

    List<string> dl_list = new List<string>();

    foreach (ResourceInfo info in info_list)
    {
        if (dir == null || info.m_dir == dir)
        {
            dl_list.Add(info.m_dir + "/" + Path.GetFileNameWithoutExtension(info.m_file));
        }
    }

    return dl_list;
}

/// <summary>
/// Starts one OMNI_DL_AssetBundle download per listed path; these put nothing in the cache, only
/// request entries while they run.
/// </summary>
public void CheckDownloadAssetBundle(string dir=null)
{
    List<string> dl_list = GetDownloadAssetBundleList(dir);
    if (dl_list == null) {
        return;
    }

    foreach (string path in dl_list)
    {
        OMNI_DL_AssetBundle(path);
    }
}

}
