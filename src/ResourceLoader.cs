/*
 * Loads asset bundles, raw binaries and text for one request per loader object, then destroys its
 * own GameObject. The public methods record the path and either read the local cache through
 * ResourceCache or fetch through the ResourceDownloader singleton, saving downloaded bundles to
 * the cache with a hash file. Bundle bytes are stored in m_arg and the state moves to
 * UnpackResource, after which Update advances m_load_seq frame by frame, creates the bundle, keeps
 * four asset types and hands them to the callback. Each finished path calls EndLoadProcess, and a
 * scene change since Awake turns a pending load into a null callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceLoader : MonoBehaviour
{
	#region assetbundle loading

	/// <summary>
	/// States of one load. End marks the moment the callback runs and UnpackResourceComplete the
	/// moment after. EndLoadProcess reads the value to choose between destroying at once and
	/// waiting on the bundle request; Update acts only on UnpackResource and UnpackResourceWait.
	/// </summary>
	public enum eLoadSeq
	{
		LoadCache,         // キャッシュからロード
		Download,          // ダウンロード
		UnpackResource,    // 展開.
		UnpackResourceWait,// 展開.
		UnpackResourceComplete,// 展開.
		End,               // ロード終了.
	}

	/// <summary>
	/// Everything Update needs to unpack a bundle later. m_from_cache is passed back as the
	/// callback's second argument: true for cache hits, false after a download.
	/// </summary>
	private class AssetbundleArg
	{
		public byte[] m_data;
		public string m_file_path;
		public System.Action<Object[], bool> m_callback;
        public bool m_from_cache = true;
	}

	public  eLoadSeq m_load_seq;
	public string m_file_name = string.Empty;

	private string m_cache_key;
	public string cache_key{ set{ this.m_cache_key = value;} get{return m_cache_key;}}
	/// <summary>
	/// Scene that was current when the loader woke; CheckChangeScene compares against it.
	/// </summary>
	private string m_boot_scene_name = string.Empty;
	private string m_boot_menu_name = string.Empty;
	/// <summary>
	/// Pending asynchronous bundle creation, set in UnpackResource and cleared once the bundle is
	/// unloaded; EndLoadProcessForAssetbundle waits on it if it is still set.
	/// </summary>
	private AssetBundleCreateRequest m_assetbundle = null;
	/// <summary>
	/// Filled only after a successful cache read or download, just before the state moves to
	/// UnpackResource.
	/// </summary>
	private AssetbundleArg m_arg = null;

	protected void Awake()
	{
		// Renames the object to the class name and captures the starting scene, so a load that
		// finishes after a scene change can be dropped.
		gameObject.name = this.GetType().ToString();
		this.m_boot_scene_name = Singleton<SceneManager>.GetInstance().getCurrentScene();
	}

	protected void Update()
	{
		// Unity calls this every frame, and each frame does at most one step of the unpack. Any
		// exception, for example from bad bundle bytes, is caught below and reported as a null
		// result.
		try
		{
			switch ( m_load_seq )
			{
			case eLoadSeq.UnpackResource:
				{
					// The stored bytes go through ConvertToRaw first; CreateFromMemory then starts
					// an asynchronous creation that the next state polls.
					byte[] data = ResourceObfuscation.ConvertToRaw( m_arg.m_data );

					m_assetbundle = AssetBundle.CreateFromMemory(data);

					m_load_seq = eLoadSeq.UnpackResourceWait;
				}
				break;

			case eLoadSeq.UnpackResourceWait:
				{
					// Polled once per frame until the request finishes.
					if ( !m_assetbundle.isDone ) break;

					Object[] result = m_assetbundle.assetBundle.LoadAllAssets();
					List<Object> list = new List<Object>();
					if( result != null )
					{
						for( int i = 0; i < result.Length; ++i )
						{
							// Only assets whose exact runtime type is one of these four are passed
							// on; GetType equality skips subclasses and every other asset in the
							// bundle.
							if( result[i].GetType() == typeof( GameObject ) ||
							    result[i].GetType() == typeof( Texture2D ) ||
							    result[i].GetType() == typeof( AudioClip ) ||
							    result[i].GetType() == typeof( AnimationClip ) )
							{
								list.Add( result[i] );
							}
						}
					}
					// Unload(false) frees the bundle itself while the assets already loaded from
					// it stay alive for the callback.
					m_assetbundle.assetBundle.Unload(false);
					m_assetbundle = null;
					
					// With the state at End, EndLoadProcess takes its destroy branch. The state
					// becomes UnpackResourceComplete only afterwards, and Unity defers Destroy to
					// the end of the frame, so the rest of this call still runs.
					m_load_seq = eLoadSeq.End;
					
					if (m_arg.m_callback != null)
					{
                        m_arg.m_callback (list.ToArray (), m_arg.m_from_cache);
					}

					EndLoadProcess();

					m_load_seq = eLoadSeq.UnpackResourceComplete;
				}
				break;
            
                case eLoadSeq.UnpackResourceComplete:
				{
					
				}break;
			}
		}
		catch ( System.Exception )
		{
			// Setting UnpackResourceComplete before EndLoadProcess sends cleanup down the
			// coroutine path, which waits for and unloads any bundle request left by the failed
			// step.
			m_load_seq = eLoadSeq.UnpackResourceComplete;
			if (m_arg.m_callback != null)
			{
				m_arg.m_callback (null, m_arg.m_from_cache);
			}
			
			EndLoadProcess();
		}
	}

	/// <summary>
	/// Does the same unpack in one call with CreateFromMemoryImmediate instead of polling across
	/// frames. The result is filtered, unloaded and delivered as in Update.
	/// </summary>
	public void UpdateAsync()
	{
		AssetBundle imm_bundle=null;

		byte[] data = ResourceObfuscation.ConvertToRaw( m_arg.m_data );

		imm_bundle = AssetBundle.CreateFromMemoryImmediate(data);
		m_load_seq = eLoadSeq.UnpackResourceWait;

		if( imm_bundle != null )
		{
			UnityEngine.Object[] result = imm_bundle.LoadAllAssets();
			List<UnityEngine.Object> list = new List<UnityEngine.Object>();
			if( result != null )
			{
				for( int i = 0; i < result.Length; ++i )
				{
					if( result[i].GetType() == typeof( GameObject ) ||
					   result[i].GetType() == typeof( Texture2D ) ||
					               result[i].GetType() == typeof( AudioClip ) ||
					               result[i].GetType() == typeof( AnimationClip ) )
					{
						list.Add( result[i] );
					}
				}
			}
			imm_bundle.Unload(false);
			m_assetbundle = null;
			
			// As in Update, End makes EndLoadProcess destroy the object directly.
			m_load_seq = eLoadSeq.End;

			if (m_arg.m_callback != null)
			{
				m_arg.m_callback (list.ToArray (), m_arg.m_from_cache);
			}
			
			EndLoadProcess();

			m_load_seq = eLoadSeq.UnpackResourceComplete;
		}
	}

	/// <summary>
	/// Assetbundleをロードしてコールバックに返します.
	/// </summary>
	/// <param name="path">リソースパス</param>
	/// <param name="callback">ロード完了時に渡すコールバック</param>
	/// <param name="b_use_local_cache">ローカルキャッシュを利用するか</param>
	public void LoadAssetbundle( string path, System.Action<Object[], bool> callback, bool b_use_local_cache = true  )
	{
		// Only logs a warning when the DLEF.AssetBundle flag is on; loading continues either way.
		if( DLEF.AssetBundle )
		{
			Debug.Log( "WARNING - OBSOLETE : Load + Download AssetBundle !!!" );
		}

		m_file_name = path;
		this.m_load_seq = eLoadSeq.LoadCache;

		if (b_use_local_cache)
		{
			// The cache is keyed by path plus .bin, the same name DownloadAssetbundle saves under.
			// A null or errored entry falls through to a download.
			ResourceCache.GetCache( path+ ".bin", delegate( LoadResCache cache_data )
              {
                  // Unity overloads == so a destroyed loader compares equal to null, and a
                  // callback arriving after destruction is ignored.
                  if (this == null) return;

                  // ローカルキャッシュを利用する場合キャッシュをロードしてみます.
                  if (cache_data != null && cache_data.m_error == false )
                  {
                      if (DLEF.Verbose)
                      {
                          Debug.Log ("Hit local file cache: " + path);
                      }

                      // If the scene changed since Awake, the bytes are discarded and the caller
                      // gets (null, true).
                      if (!CheckChangeScene())
                      {
                          //キャッシュロード成功
                          m_arg = new AssetbundleArg();
                          m_arg.m_data = cache_data.m_data as byte[];
                          m_arg.m_callback = callback;
                          m_arg.m_file_path = path;
                          m_arg.m_from_cache = true;
                          // Unpacking is left to the next Update.
                          m_load_seq = eLoadSeq.UnpackResource;
                      } else
                      {
                          Debug.Log ("load resource timeout for scene change: " + path);
                          callback (null, true);
                          EndLoadProcess();
                      }
                  }
                  else
                  {
                      //キャッシュロード失敗 - ダウンロード
                      DownloadAssetbundle( path, callback );
                  }
              });
		}
		else
		{
			DownloadAssetbundle( path, callback );
		}
	}
	
	/// <summary>
	/// テクスチャ&Assetbundleを直接ダウンロードしてコールバックに返します.
	/// バイナリからのアセットロードに対応する前に作られたコードのハクショ直しのため
	/// 本来は LoadAssetbundleを使ってください
	/// </summary>
	/// <param name="path">Path.</param>
	/// <param name="callback">Callback.</param>
	/// <param name="b_use_local_cache">If set to <c>true</c> b_use_local_cache.</param>
	public void OMNI_DL_AssetBundle( string path, System.Action<Object[], bool> callback, bool b_use_local_cache = true )
	{
		m_file_name = path;
		this.m_load_seq = eLoadSeq.LoadCache;
		
		if (b_use_local_cache)
		{
			// OMNI_CheckVersion only validates the cached entry. On success the caller gets (null,
			// true) with no objects and the loader ends. Otherwise the bundle is downloaded and
			// delivered with a from-cache flag of false.
			ResourceCache.OMNI_CheckVersion( path + ".bin", delegate( LoadResCache cache_data )
             {
                 if (this == null) return;
                 
                 if (cache_data.m_error == false )
                 {
                     //キャッシュロード成功
                     if (DLEF.Verbose)
                     {
                         Debug.Log ("Hit local file cache: " + path);
                     }
                     callback (null, true);        // キャッシュの有効を確認下のみでデータのロードはダウンロードの終了を待ちます
                     
                     EndLoadProcess();
                 }
                 else
                 {
                     //キャッシュロード失敗 - ダウンロード
                     DownloadAssetbundle ( path, callback );
                 }
             } );
		}
		else
		{
			DownloadAssetbundle ( path, callback );
		}
	}
	
	
	/// <summary>
	/// Assetbundleをローカルのキャッシュから直接ロードしてコールバックに返します.
	/// 事前にダウンロードされているキャッシュのみ利用します.
	/// </summary>
	/// <param name="path">リソースパス</param>
	/// <param name="callback">ロード完了時に渡すコールバック</param>
	/// <param name="b_use_local_cache">ローカルキャッシュを利用するか</param>
	public void OMNI_Load_AssetBundle( string path, System.Action<Object[], bool> callback, bool b_use_local_cache = true  )
	{
		m_file_name = path;
		this.m_load_seq = eLoadSeq.LoadCache;
		
		if (b_use_local_cache)
		{
			// Cache only: a hit is unpacked as in LoadAssetbundle. A miss or error has no else
			// branch, so the callback is not called and the loader stays at LoadCache.
			ResourceCache.OMNI_LoadOnly( path+ ".bin", delegate( LoadResCache cache_data )
             {
                 if (this == null) return;
                 
                 // ローカルキャッシュを利用する場合キャッシュをロードしてみます.
                 if (cache_data != null && cache_data.m_error == false )
                 {
                     if (DLEF.Verbose)
                     {
                         Debug.Log ("Hit local file cache: " + path);
                     }
                     
                     if (!CheckChangeScene())
                     {
                         //キャッシュロード成功
                         m_arg = new AssetbundleArg();
                         m_arg.m_data = cache_data.m_data as byte[];
                         m_arg.m_callback = callback;
                         m_arg.m_file_path = path;
                         m_arg.m_from_cache = true;
                         m_load_seq = eLoadSeq.UnpackResource;
                     } else
                     {
                         Debug.Log ("load resource timeout for scene change: " + path);
                         callback (null, true);
                         EndLoadProcess();
                     }
                 }
             } );
		}
		else
		{
			// Without the cache this method does nothing beyond the warning, and the loader is not
			// ended.
			Debug.LogWarning("[ResourceLoader] b_use_local_cache MUST BE TRUE!!");
		}
	}


	/// <summary>
	/// Assetbundleをローカルのキャッシュから直接ロード(Async)してコールバックに返します.
	/// 事前にダウンロードされているキャッシュのみ利用します.
	/// </summary>
	/// <param name="path">リソースパス</param>
	/// <param name="callback">ロード完了時に渡すコールバック</param>
	/// <param name="b_use_local_cache">ローカルキャッシュを利用するか</param>
	public void OMNI_Load_AssetBundle_Async( string path, System.Action<Object[], bool> callback, bool b_use_local_cache = true )
	{
		m_file_name = path;
		this.m_load_seq = eLoadSeq.LoadCache;
		
		if (b_use_local_cache)
		{
			// Same flow as OMNI_Load_AssetBundle, differing only in the asynchronous cache read.
			ResourceCache.OMNI_LoadOnly_Async( path+ ".bin", delegate( LoadResCache cache_data )
             {
                 if (this == null) return;
                 
                 // ローカルキャッシュを利用する場合キャッシュをロードしてみます.
                 if (cache_data != null && cache_data.m_error == false )
                 {
                     if (DLEF.Verbose)
                     {
                         Debug.Log ("Hit local file cache: " + path);
                     }
                     
                     if (!CheckChangeScene())
                     {
                         //キャッシュロード成功
                         m_arg = new AssetbundleArg();
                         m_arg.m_data = cache_data.m_data as byte[];
                         m_arg.m_callback = callback;
                         m_arg.m_file_path = path;
                         m_arg.m_from_cache = true;
                         m_load_seq = eLoadSeq.UnpackResource;
                     } else
                     {
                         Debug.Log ("load resource timeout for scene change: " + path);
                         callback (null, true);
                         EndLoadProcess();
                     }
                 }
             } );
		}
		else
		{
			Debug.LogWarning("[ResourceLoader] b_use_local_cache MUST BE TRUE!!");
		}
	}


	/// <summary>
	/// Assetbundle直接ダウンロード&キャッシュ保存
	/// </summary>
	/// <param name="path">Path.</param>
	/// <param name="callback">Callback.</param>
	private void DownloadAssetbundle( string path, System.Action<Object[], bool> callback)
	{
		this.m_load_seq = eLoadSeq.Download;
		
		ResourceDownloader downloader = Singleton<ResourceDownloader>.GetInstance();
		downloader.DownloadBundleData( path+".bin", ( DLData data ) =>
        {
            if (this == null) return;

            if (!data.mb_error)
            {
                // The bytes are cached as received, before ConvertToRaw, so later cache hits go
                // through the same conversion in Update.
                ResourceCache.SaveCache( data.m_raw_data, path + ".bin");

                byte[] check_array = data.m_raw_data;

                if (check_array != null)
                {
                    string asbH = CacheDataUtil.GetHash(check_array);

                    if (DLEF.AssetBundle)
                    {
                        Debug.Log ("SAVED : " + asbH);
                    }

                    // A hash of the same bytes is written beside the bundle as UTF-8 text. For
                    // path a/b the files are a/b.bin and a/b.bin.txt.
                    string path_hash = path + ".bin.txt";

                    ResourceCache.SaveCache(System.Text.Encoding.UTF8.GetBytes(asbH), path_hash);
                }

                if (!CheckChangeScene())
                {
                    m_arg = new AssetbundleArg();
                    m_arg.m_data = data.m_raw_data;
                    m_arg.m_callback = callback;
                    m_arg.m_file_path = path;
                    m_arg.m_from_cache = false;
                    m_load_seq = eLoadSeq.UnpackResource;
                } else
                {
                    // The scene changed during the download: the data is already cached, but the
                    // caller gets (null, false).
                    callback (null, false);
                    EndLoadProcess();
                }
            }
            else
            {
                // Download error: the state is still Download, so EndLoadProcess destroys the
                // object at once.
                callback (null, false);
                EndLoadProcess();
            }
        });
	}
	
	
	/// <summary>
	/// バイナリをダウンロードしてコールバックに返します.
	/// </summary>
	/// <param name="path"></param>
	/// <param name="callback"></param>
    public void DownloadBinary( string path, System.Action<object, bool> callback, bool per_platform = false)
	{
		//ファイル名を記録しておく.
		m_file_name = path;
		m_load_seq = eLoadSeq.LoadCache;
		
		this.ExecDownloadBinary( path, callback, per_platform );
	}
	
	/// <summary>
	/// バイナリをダウンロードしてコールバックに返します.
	/// </summary>
	/// <param name="path"></param>
	/// <param name="callback"></param>
	private void ExecDownloadBinary( string path, System.Action<object, bool> callback, bool per_platform )
	{
		m_load_seq = eLoadSeq.Download;
		
		ResourceDownloader downloader = Singleton<ResourceDownloader>.GetInstance();
        // Picks the per-platform downloader method through a delegate, so one completion handler
        // serves both.
        System.Action<string, DLCompleteCallback> f = downloader.DownloadBinary;
        if ( per_platform )
        {
            f = downloader.DownloadBinaryPerPlatform;
        }

        f( path, ( DLData data ) =>
		{
			if (this == null) return;
			
			// Setting End before the callback makes EndLoadProcess destroy the object directly.
			// Unlike the bundle paths, a null callback is tolerated here.
			m_load_seq = eLoadSeq.End;
			
			if (!data.mb_error)
			{
				if (callback != null)
				{
					callback( data.m_raw_data, false );
				}
			} else
			{
				if (callback != null)
				{
					callback( null, false );
				}
			}
			
			EndLoadProcess();
		});
	}
	
	/// <summary>
	/// テキストをダウンロードしてコールバックに返します.
	/// </summary>
	/// <param name="path"></param>
	/// <param name="callback"></param>
    public void DownloadText( string path, System.Action<string, bool> callback, bool per_platform = false )
	{
		//ファイル名を記録しておく.
		m_file_name = path;
		m_load_seq = eLoadSeq.LoadCache;
		
		this.ExecDownloadText( path, callback, per_platform);
	}
	
	/// <summary>
	/// テキストをダウンロードしてコールバックに返します.
	/// </summary>
	/// <param name="path"></param>
	/// <param name="callback"></param>
    private void ExecDownloadText( string path, System.Action<string, bool> callback, bool per_platform)
	{
		m_load_seq = eLoadSeq.Download;

        ResourceDownloader downloader = Singleton<ResourceDownloader>.GetInstance();
        // Mirrors ExecDownloadBinary but hands back DLData.m_text instead of the raw bytes.
        System.Action<string, DLCompleteCallback> f = downloader.DownloadText;
        if ( per_platform )
        {
            f = downloader.DownloadTextPerPlatform;
        }

        f( path, ( DLData text ) =>
		{
			if (this == null) return;
			
			m_load_seq = eLoadSeq.End;
			
			if (!text.mb_error)
			{
				if (callback != null)
				{
					callback( text.m_text, false );
				}
			} else
			{
				if (callback != null)
				{
					callback( null, false );
				}
			}
			
			EndLoadProcess();
		});
    }


    /// <summary>
    /// アセットバンドルロード終了処理.
    /// </summary>
    public void EndLoadProcess()
    {      
        // Stopping coroutines first means at most one cleanup coroutine from this loader is
        // running.
        StopAllCoroutines ();

        // Only the two unpack-related states wait on m_assetbundle; End, Download and LoadCache
        // destroy at once. A normal Update finish calls this at End and is destroyed immediately,
        // while the exception path calls it at UnpackResourceComplete and waits.
        if (m_load_seq == eLoadSeq.UnpackResourceWait
            || m_load_seq == eLoadSeq.UnpackResourceComplete)
        {
            StartCoroutine (this.EndLoadProcessForAssetbundle ());
        } else
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }        
    }

    private IEnumerator EndLoadProcessForAssetbundle()
    {
        // With no request pending, cleanup skips straight to destroy.
        if (this.m_assetbundle != null)
        {
            while (true)
            {
                // Waits one frame per check until the request reports done.
                yield return 0;

                if (EndLoadProcessForAssetbundle_check())
                {
                    break;
                }
            }

            this.EndLoadProcessForAssetbundle_unload();            
        }

        EndLoadProcessForAssetbundle_destroy();

        Debug.Log ("EndLoadProcessForAssetbundle");
    }

    private bool EndLoadProcessForAssetbundle_check()
    {
        // An exception from isDone is logged to the server and counted as done, so a failing
        // request cannot hold the loop.
        try
        {
            if (m_assetbundle.isDone)
            {
                return true;
            }
            return false;
        } catch (System.Exception)
        {
            AppInit.debugSendServerLog ("EndLoadProcessForAssetbundle isDone");
            return true;
        }
    }

    private void EndLoadProcessForAssetbundle_unload()
    {
        try
        {
            this.m_assetbundle.assetBundle.Unload(false);
            
        } catch (System.Exception)
        {            
            AppInit.debugSendServerLog ("EndLoadProcessForAssetbundle Unload");
            
        }

        // Cleared even if Unload threw, so the request is not touched again.
        this.m_assetbundle = null;
    }

    private void EndLoadProcessForAssetbundle_destroy()
    {   
        try
        {
            // A failure to destroy is only logged.
            UnityEngine.Object.Destroy(this.gameObject);
            
        } catch (System.Exception)
        {
            AppInit.debugSendServerLog ("EndLoadProcessForAssetbundle Destroy");
        }
    }
    
    private bool CheckChangeScene()
    {
        // Returns true when the current scene name differs from the one captured in Awake. For
        // example, a boot scene "A" with current scene "B" makes each pending load report null.
        if (m_boot_scene_name == Singleton<SceneManager>.GetInstance().getCurrentScene())
        {
            return false;
        }
        return true;
    }
	#endregion
}
