/*
 * Writes cache files on a worker thread, one queued task at a time. Set and SetVersionFile enqueue
 * a Task under m_lock_obj. Work writes the head task and sets its status to 1, and Update on the
 * main thread then dequeues it so Work can move on. The state moves to End after about ten seconds
 * with an empty queue, or after a write throws.
 */
using UnityEngine;
using System.Threading;

/// <summary>
/// キャッシュ保存用スレッドクラス
/// </summary>
public class SaveResCacheThread : WorkerThread
{
	private class Task : WorkerThread.BaseTask
	{
		public eTaskType m_task_type;

		public string m_file_path = string.Empty;
		public string m_file_full_path = string.Empty;
		public string m_root_path = string.Empty;
		public byte[] m_data;

		public int m_status;
	}

	private enum eTaskType
	{
		Resource,
		VersionFile,
	}

	float m_sleep_timer;

	public SaveResCacheThread()
		: base()
	{
	}

	private void Awake()
	{
		gameObject.name = this.GetType().ToString();
	}

	/// <summary>
	/// 保存予約
	/// </summary>
	/// <param name="file"></param>
	/// <returns></returns>
	public void Set(byte[] data, string file)
	{
		m_sleep_timer = 0.0f;

		Task task = new Task();
		task.m_data = data;
		// The root and full paths are worked out when the task is queued, on the caller's thread.
		task.m_root_path = ResourceCache.GetCacheRoot();
		task.m_file_path = file;
		task.m_file_full_path = ResourceCache.GetCachePath(file);
		task.m_task_type = eTaskType.Resource;

		lock (m_lock_obj)
		{
			m_request_queue.Enqueue(task);
		}
	}

	public void SetVersionFile(byte[] data, string file)
	{
		m_sleep_timer = 0.0f;

		Task task = new Task();
		task.m_data = data;
		task.m_root_path = ResourceCache.GetCacheRoot();
		task.m_file_path = file;
		task.m_file_full_path = ResourceCache.GetCachePath(file);
		task.m_task_type = eTaskType.VersionFile;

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
                Task task = m_request_queue.Peek() as Task;

                // Status 1 means written; the head task is dequeued only then, so Work never
                // writes the same task twice and never skips ahead.
                if (task.m_status == 1)
                {
                    lock (m_lock_obj)
                    {
                        m_request_queue.Dequeue();
                    }
                }
            }
            else
            {
                // 保存予約がなくなってからしばらくアイドリング後にスレッド終了する
                m_sleep_timer += Time.deltaTime;
                // Idle time adds up only on frames with an empty queue, and any new Set or
                // SetVersionFile call resets it.
                if (10.0f < m_sleep_timer)
                {
                    m_state = eState.End;
                }
            }
        }
        else if (m_state == eState.Exception)
        {
            // After an exception, pending tasks are dropped without being written and no caller is
            // told.
            m_request_queue.Clear(); // 一応空にする
            m_state = eState.End;
        }
    }

	protected override void Work()
	{
		// Work sets Playing itself before looping, so the loop runs as soon as the thread starts.
		m_state = eState.Playing;

		while (m_state == eState.Playing)
		{
			// ちょっと待つ
			ThreadSleep(20);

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
				if (task.m_status == 0)
				{
					try
					{
						if (task.m_task_type == eTaskType.Resource)
						{
							CacheDataUtil.CreateDirectory(task.m_root_path, task.m_file_path);
							FileUtil.Write(task.m_data, task.m_file_full_path, -1L);
						}
						else
						{
							// Version files go through ResourceCache.SaveVersionFileProcess, which
							// also sets DataManager.is_storage_memory_ok to false when the write
							// returns false.
							ResourceCache.SaveVersionFileProcess(task.m_data, task.m_file_path, task.m_file_full_path, task.m_root_path);
						}

						// Status 1 is set whenever the write calls return without throwing.
						task.m_status = 1;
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
