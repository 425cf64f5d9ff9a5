/*
 * Reads cached files on a worker thread and hands the results back to callers from Unity's Update.
 * Set and SetVersionFile enqueue a Task under m_lock_obj. Work peeks at the head task, reads its
 * file and sets m_status to 1 if it got data or -1 if it did not. Update then checks the head
 * task, calls its callback with a LoadResCache and only afterwards dequeues it. Because the head
 * task stays queued until Update is done with it, tasks are handled one at a time in FIFO order.
 * The state moves to End after about ten seconds with an empty queue, or after the worker catches
 * an exception.
 */
using UnityEngine;
using System.Threading;

/// <summary>
/// リソースキャッシュ非同期管理クラス
/// </summary>
public class LoadResCacheThread : WorkerThread
{
	private class Task : WorkerThread.BaseTask
	{
		public eTaskType m_task_type;

		public string m_file_path;
		public string m_file_full_path;
		public LoadResCacheCallback m_callback;
		public string m_version = string.Empty;
		public bool m_bCheckVersion = true;

		/// <summary>
		/// 0 means not yet read, 1 means read with data, and -1 means failed; Work writes it on the
		/// worker thread and Update reads it on the main thread.
		/// </summary>
		public int m_status;
		public byte[] m_data;
		public long m_flist_version;
	}

	private enum eTaskType
	{
		Resource,
		VersionFile,
	}

	float m_sleep_timer;

	public LoadResCacheThread()
		: base()
	{
	}

	private void Awake()
	{
		gameObject.name = this.GetType().ToString();
	}



	/// <summary>
	/// リソース読み込み予約
	/// </summary>
	/// <param name="file"></param>
	/// <returns></returns>
	public void Set(string path, string version, LoadResCacheCallback callback, bool bCheckVersion = true)
	{
		// Resetting the idle timer keeps the thread from reaching End while new requests keep
		// arriving.
		m_sleep_timer = 0.0f;

		Task task = new Task();
		task.m_task_type	= eTaskType.Resource;
		task.m_file_path	= path;
		task.m_file_full_path = ResourceCache.GetCachePath(path);
		task.m_callback		= callback;
		task.m_version		= version;
		task.m_bCheckVersion = bCheckVersion;

		lock (m_lock_obj)
		{
			m_request_queue.Enqueue(task);
		}
	}

	/// <summary>
	/// バージョンリソース読み込み予約
	/// </summary>
	/// <param name="file"></param>
	/// <returns></returns>
	public void SetVersionFile(string path, long version, LoadResCacheCallback callback)
	{
		m_sleep_timer = 0.0f;

		Task task = new Task();
		task.m_task_type	= eTaskType.VersionFile;
		task.m_file_path	= path;
		task.m_file_full_path = ResourceCache.GetCachePath(path);
		task.m_callback		= callback;
		task.m_flist_version = version;

		lock (m_lock_obj)
		{
			m_request_queue.Enqueue(task);
		}
	}

	private void Update()
	{
		if (m_state == eState.Playing)
		{
			if (m_request_queue.Count > 0)
			{
				// Only the head task is examined, so later tasks wait until this one has been
				// called back and dequeued.
				Task task = m_request_queue.Peek() as Task;

				if (task.m_status != 0)
				{
					if (task.m_task_type == eTaskType.Resource)
					{
						if (task.m_status == 1)	// DL OK
						{
							if (task.m_data != null)
							{
								// ファイルが読み込まれていたらハッシュ値を比較
								if (task.m_bCheckVersion == true)
								{
									// m_version carries the expected hash from the resource info,
									// and it is compared with the hash of the bytes as read from
									// disk; a mismatch discards the data and turns the result into
									// an error.
									string c_hash = CacheDataUtil.GetHash(task.m_data);
									if (task.m_version != c_hash)
									{
										string str = "diff cache version:" + task.m_file_path + "\n";
										str += "c:" + c_hash + "/f:" + task.m_version;
										Debug.Log(str);
										// ローカルに保存されているのと異なる = エラー
										task.m_data = null;
										task.m_status = -1;
									}
								}
							}
							else
							{
								if (DataManager.resource == null)
								{
									// resource fileがないためヴァージョンチェックできない。
									Debug.LogWarning("resource fileが無いからバージョンチェックできない。:" + task.m_file_path);
									task.m_data = null;
									task.m_status = -1;
								}
							}
						}
						LoadResCache cache = new LoadResCache();
						cache.m_data = task.m_data;
						// m_error is true for every status other than 1, including the -1 set by
						// the checks above, and the callback always runs before the dequeue below.
						cache.m_error = task.m_status == 1 ? false : true;
						if (task.m_callback != null)
						{
							task.m_callback(cache);
						}
					}
					else if (task.m_task_type == eTaskType.VersionFile)
					{
						daResourceInfo flist = null;

						if (task.m_status == 1)	// DL OK
						{
							flist = new daResourceInfo();
							// The version file bytes are decoded as UTF-8 and parsed. The callback
							// receives the parsed daResourceInfo, with m_error true if parsing
							// fails or its version differs from the long passed to SetVersionFile.
							bool res = flist.ParseInfoData(System.Text.Encoding.UTF8.GetString(task.m_data));

							if (!res || flist.GetVersion() != task.m_flist_version)
							{
								if (DLEF.SystemCheck)
								{
									Debug.Log("データハッシュ値比較 flist c_ver:" + flist.GetVersion() + " s_ver:" + task.m_flist_version);
								}
								// ローカルに保存されているのと異なる = エラー
								task.m_status = -1;
							}
						}

						LoadResCache cache = new LoadResCache();
						cache.m_data = flist;
						cache.m_error = task.m_status == 1 ? false : true;
						if (task.m_callback != null)
						{
							task.m_callback(cache);
						}
					}
					// Dequeuing only after the callback is what lets Work move on to the next
					// task; the lock is the same one Work takes when it peeks.
					lock (m_lock_obj)
					{
						m_request_queue.Dequeue();
					}
				}
			}
			else
			{
				// 読み込み予約がなくなってからしばらくアイドリング後にスレッド終了する
				m_sleep_timer += Time.deltaTime;
				// Time.deltaTime adds up only on frames with an empty queue; for example, at 60
				// frames per second about 600 idle frames pass before End.
				if (10.0f < m_sleep_timer)
				{
					m_state = eState.End;
				}
			}
		}
		else if (m_state == eState.Exception)
		{
			// 例外発生時はコールバックにエラーだったことを伝えて終了
			while (m_request_queue.Count > 0)
			{
				Task task = m_request_queue.Peek() as Task;
				// Every pending task, including one that was already read, gets a callback with
				// m_error true and no data; tasks without a callback are simply dropped.
				if (task.m_callback != null)
				{
					LoadResCache cache = new LoadResCache();
					cache.m_error = true;
					task.m_callback(cache);
				}
				m_request_queue.Dequeue();
			}
			m_state = eState.End;
		}
	}

	/// <summary>
	/// 別スレッド
	/// </summary>
	/// <param name="req"></param>
	protected override void Work()
	{
		// The loop runs only while the state is Playing, so an abort or an exception ends it after
		// the current pass.
		while (m_state == eState.Playing)
		{
			// ちょっと待つ
			ThreadSleep(3);

			Task task = null;

			lock (m_lock_obj)
			{
				if (m_request_queue.Count > 0)
				{
					task = m_request_queue.Peek() as Task;
				}
			}

			if (task != null)
			{
				// A head task that has already been read (status not 0) is skipped until Update
				// dequeues it, so each task is read only once.
				if (task.m_status == 0)
				{
					try
					{
						if (task.m_task_type == eTaskType.VersionFile)
						{
							// VersionFile tasks go through GetVersionFileProcess, which converts
							// the bytes after reading; Resource tasks get the bytes exactly as
							// stored.
							task.m_data = ResourceCache.GetVersionFileProcess(task.m_file_path, task.m_file_full_path);
							task.m_status = task.m_data == null ? -1 : 1;
						}
						else if (task.m_task_type == eTaskType.Resource)
						{
							task.m_data = FileUtil.Read(task.m_file_full_path);
							task.m_status = task.m_data == null ? -1 : 1;
						}
					}
					catch (System.Threading.ThreadAbortException)
					{
						m_state = eState.Abort;
					}
					catch (System.Exception)
					{
						task.m_status = -1;
						this.m_state = eState.Exception;
					}
				}
			}
		}
	}
}
