/*
 * Downloads resources from the server with Unity's WWW, limits how many transfers run at once,
 * retries on error and asks the user what to do after a final failure. Callers queue requests on
 * the ResourceDownloader singleton. Its Update starts at most one ResourceDownloadQueue per frame,
 * each on its own child GameObject, while fewer than ResourceConfig.MaxConnectionNum are active.
 * Each ResourceDownloadQueue polls its WWW every frame; on success it passes a DLData to the
 * request's callback and then notifies the parent. The parent removes and destroys finished
 * workers, and after a final failure it stops starting new downloads until the user chooses retry
 * or cancel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// DL完了通知
/// </summary>
public class DLData
{
	/// <summary>
	/// Set only on the cancel path of the failure prompt; successful downloads leave it false.
	/// </summary>
	public bool mb_error;			// エラーがあったかどうか
	public string m_url = string.Empty;	// リクエストURL
	/// <summary>
	/// Filled only for Text and TextPerPlatform downloads; binary types leave it empty.
	/// </summary>
	public string m_text = string.Empty;	// 文字列
	public byte[] m_raw_data;		// バイナリ
	public int m_size = 0;
}

/// <summary>
/// DL完了通知先
/// </summary>
public class DownloadQueueData
{
	public eResourceType	m_resource_type;	// 読み込みリソースタイプ
	public string			m_url;				// URL
	public DLCompleteCallback	m_callback;	// DL完了通知先デリゲート
}

#region MonoBehaviour

/// <summary>
/// リソースDLキュークラス
/// </summary>
public class ResourceDownloadQueue : MonoBehaviour
{
	DownloadQueueData			m_data;
	DLParentNotifyCallbak		m_parent_callback;

	WWW m_www;
	int m_retry_count = 0;		// リトライ回数

	float m_now;				// デバッグ用

	bool m_is_playing = false;

    private float m_debug_delay_time;  //debug

	private void Awake()
	{
		gameObject.name = this.GetType().ToString();
        m_debug_delay_time = 0.0f;  //debug
    }

	public DownloadQueueData GetData()
	{
		return m_data;
	}

	public float GetProgress()
	{
		if (m_www != null)
		{
			// Progress comes from the latest WWW only, because each retry replaces m_www.
			return m_www.progress;
		}
		return 0.0f;
	}

	/// <summary>
	/// DL依頼
	/// </summary>
	/// <param name="data">DLデータ</param>
	/// <param name="callback">完了通知先デリゲート</param>
	public void Download(DownloadQueueData data, DLParentNotifyCallbak callback)
	{
		//
		m_data = data;
		m_parent_callback = callback;

		Execute();
	}

	/// <summary>
	/// 実行
	/// </summary>
	void Execute()
	{
		// The URL is rebuilt on every attempt, and a new WWW replaces the previous one.
		string request_url = ResourceConfig.GetRequestUrl(m_data.m_resource_type, m_data.m_url);

		// サーバにアクセスしてデータDL開始
		m_www = new WWW(request_url, null, ResourceConfig.GetDefaultHeader());
        
        m_now = Time.realtimeSinceStartup;

		m_is_playing = true;
	}

	private void Update()
	{
		if (!m_is_playing) return;

		bool error = false;
		bool isRetry = false;
		bool isDone = false;

		try
		{
			// 読み込み状態チェック
			if(m_www.error != null)
			{
				// Only a non-empty error string counts as a failure; exceptions thrown while
				// reading the WWW state are also treated as errors.
				if (m_www.error.Length > 0)
				{
					// エラーが発生した
					error = true;
				}
			}
			// ロードが完了したかチェック
			isDone = m_www.isDone;
		}
		catch (System.Exception)
		{
			error = true;
		}

		if (!isRetry)
		{
			if (isDone || error)
			{
				if (error)
				{
					// Example with RetryCountMax 3: the first and second errors call Execute again
					// in this same frame, and the third reports failure to the parent and stops
					// polling. The request's own callback is not called here.
					m_retry_count++;

					// エラー発生
					string err_str = "resource download error: " + m_data.m_url + " retry count:" + m_retry_count;
					err_str += "\nerror message:" + m_www.error;
					Debug.LogWarning(err_str);

					if (m_retry_count >= ResourceConfig.RetryCountMax)
					{
						// リトライ回数以上に失敗した場合
						
						// 完了通知
						m_parent_callback(this, error);

						m_is_playing = false;
					}
					else
					{
						// リトライ
						this.Execute();
					}
				}
				else
				{
					// 読み込みバッファ
					eResourceType type = m_data.m_resource_type;
					// Resource types not listed here get no data callback, but the parent is still
					// told the download succeeded.
					switch (type)
					{
						case eResourceType.Text:
						case eResourceType.TextPerPlatform:
							this.CompleteDLText();
							break;
						case eResourceType.Binary:
						case eResourceType.AssetBundle:
						case eResourceType.BinaryPerPlatform:
							this.CompleteDLByteData();
							break;
					}
					// 完了通知
					m_parent_callback(this, error);

					// The parent callback above has already asked for this GameObject to be
					// destroyed; clearing m_is_playing stops any further polling.
					m_is_playing = false;
				}
			}
		}
	}

	/// <summary>
	/// テキストDL完了
	/// </summary>
	void CompleteDLText()
	{
		// 完了通知
		DLData data = new DLData();
		data.m_text = m_www.text;
		// Text downloads also receive the raw bytes, so callers can use either form.
		data.m_raw_data = m_www.bytes;
		data.m_size = m_www.size;

		if (DLEF.ResourceDownloadQueue)
		{
			Debug.Log("Text download complete: " + m_www.url);
		}
		if (m_data.m_callback != null)
		{
			m_data.m_callback(data);
		}
	}

	/// <summary>
	/// バイナリDL完了
	/// </summary>
	void CompleteDLByteData()
	{
		// 完了通知
		DLData data = new DLData();
		data.m_raw_data = m_www.bytes;
		data.m_size = m_www.size;

		if (DLEF.ResourceDownloadQueue)
		{
			Debug.Log("Raw data download complete: " + m_www.url);
		}
		if (m_data.m_callback != null)
		{
			m_data.m_callback(data);
		}
	}
	float GetProcessTime() { return Time.realtimeSinceStartup - m_now; }
}
#endregion

public class ResourceDownloader : Singleton<ResourceDownloader>
{

	private Queue<DownloadQueueData>		m_request_queue = new Queue<DownloadQueueData>();		// DLキュー
	private List<ResourceDownloadQueue>		m_queue_list = new List<ResourceDownloadQueue>();		// DL用インスタンス
	private bool m_is_dl_error = false;

	private ResourceDownloader()
	{
	}

	/// <summary>
	/// Clears only the requests that have not started; active downloads go on and still call back.
	/// </summary>
	public void DownloadCancel(){
		//cancel時はキューをクリア
		m_request_queue.Clear();
	}

    public bool IsPlaying()
    {
        // True while any request is waiting or any worker is still active.
        if (m_request_queue.Count > 0 || m_queue_list.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// テキストDL開始
    /// </summary>
    /// <param name="url"></param>
    /// <param name="callback"></param>
    public void DownloadText(string url, DLCompleteCallback callback)
	{
		this.AddRequest(eResourceType.Text, url, callback);
	}
	/// <summary>
	/// プラットフォームごとの拡張子がつくTextDownload
	/// </summary>
	public void DownloadTextPerPlatform(string url, DLCompleteCallback callback)
	{
		this.AddRequest(eResourceType.TextPerPlatform, url, callback);
	}

	/// <summary>
	/// バイナリDL開始
	/// </summary>
	/// <param name="url"></param>
	/// <param name="callback"></param>
	public void DownloadBinary(string url, DLCompleteCallback callback)
	{
		this.AddRequest(eResourceType.Binary, url, callback);
	}
	/// <summary>
	/// プラットフォームごとの拡張子がつくBinaryDownload
	/// </summary>
	public void DownloadBinaryPerPlatform(string url, DLCompleteCallback callback)
	{
		this.AddRequest(eResourceType.BinaryPerPlatform, url, callback);
	}

	/// <summary>
	/// アセットバンドル読み込みDL開始
	/// </summary>
	/// <param name="url"></param>
	/// <param name="callback"></param>
	public void DownloadBundleData(string url, DLCompleteCallback callback)
	{
		this.AddRequest(eResourceType.AssetBundle, url, callback);
	}

	/// <summary>
	/// DL待ちキューに追加
	/// </summary>
	/// <param name="url"></param>
	/// <param name="callback"></param>
	private void AddRequest(eResourceType resource_type, string url, DLCompleteCallback callback)
	{
		DownloadQueueData que = new DownloadQueueData();
		que.m_resource_type = resource_type;
		que.m_url = url;
		que.m_callback = callback;
		//
		m_request_queue.Enqueue(que);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// ダウンロード失敗していたらダウンローダの処理動作させない
		if (m_is_dl_error) return;

		// DLキューインスタンス生成
		if (m_request_queue.Count > 0 && m_queue_list.Count < ResourceConfig.MaxConnectionNum)
		{
			// キューの先頭からDL実行
			DownloadQueueData que = m_request_queue.Peek();
			// Nothing starts while m_is_dl_error is set, and at most one download starts per
			// frame; for example, with five requests queued and none active, the fifth starts on
			// the fifth frame. The request is dequeued only after Download has been called.
			GameObject go = new GameObject();
			ResourceDownloadQueue queue = go.AddComponent<ResourceDownloadQueue>();
			queue.Download(que, new DLParentNotifyCallbak(DownloadCompleteCallback));
			// Each worker becomes a child of the singleton's GameObject.
			queue.transform.parent = this.gameObject.transform;

			m_queue_list.Add(queue);
			// DL待ちキューから削除
			m_request_queue.Dequeue();
		}
	}

	/// <summary>
	/// DL予約側へのコールバック
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="b_error"></param>
	private void DownloadCompleteCallback(ResourceDownloadQueue sender, bool b_error)
	{
		//DLエラーが発生していたら
		if (b_error)
		{
			// 他処理にてダウンロード失敗している場合
			if (m_is_dl_error == true)
			{
				// DL待ちキューに再登録
				DownloadQueueData que = sender.GetData();
				// While a failure prompt is open, other failed requests go to the back of the
				// waiting queue without a prompt of their own.
				m_request_queue.Enqueue(que);
			}
			// ダウンロード開始時・ダウンロードエラーを検知し、失敗ダイアログ表示
			else
			{
				// Setting the flag stops Update from starting downloads until the user answers;
				// the answer handler clears it again.
				m_is_dl_error = true;
				string msg = null;
                MessageHandle.ExHandle(eMessageCode.ResourceDlError, msg, delegate(bool result)
                {
                    //
                    m_is_dl_error = false;
                    if (result) // リトライ
                    {
                        DownloadQueueData que = sender.GetData();
                        // Retry puts the request at the back of the queue, where it later gets a
                        // new worker with a fresh retry count.
                        m_request_queue.Enqueue(que);
                    }
                    else
                    {
                        // キャンセルの場合は中断
                        DLData data = new DLData();
                        data.mb_error = true;
                        DownloadQueueData que = sender.GetData();
                        // Cancel gives the request's callback a DLData with mb_error true, then
                        // shows the Execption message, whose handler calls ReturnToTitle.
                        que.m_callback(data);

                        MessageHandle.Handle(eMessageCode.Execption, delegate(bool result1) {
                            // タイトルに戻る
							SceneManager.GetInstance().ReturnToTitle();
                        }, null, null);
                    }
                }
                ,null,null);
			}
		}

		// キューから要素排除
		m_queue_list.Remove(sender);
		// This runs for success and failure alike; the worker leaves the active list at once,
		// which frees a slot for the next frame's Update.
		DestroyObject(sender.gameObject);
	}

}
