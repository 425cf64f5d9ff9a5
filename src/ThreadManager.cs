/*
 * Keeps a registry of worker threads, one per thread type. SetThread replaces any existing entry.
 * RemoveThread deletes an entry only while it still holds the given thread, so a thread that was
 * replaced cannot remove its successor.
 */
using System.Collections.Generic;

/// <summary>
/// ワーカースレッド管理. 種類ごとに1本のスレッドを持つ.
/// </summary>
public class ThreadManager : Singleton<ThreadManager>
{
	private Dictionary<eThreadType, WorkerThread>	m_thread_list = new Dictionary<eThreadType, WorkerThread>();

	private void Awake()
	{
		gameObject.name = GetType().ToString();
	}

	/// <summary>
	/// 指定した種類のスレッドを取得. 無ければ null.
	/// </summary>
	public WorkerThread GetThread( eThreadType type )
	{
		WorkerThread thread = null;
		m_thread_list.TryGetValue( type, out thread );
		if( thread == null )
		{
			return null;
		}
		return thread;
	}

	public void SetThread( eThreadType type, WorkerThread thread )
	{
		m_thread_list[type] = thread;
	}

	public void RemoveThread( eThreadType type, WorkerThread thread )
	{
		WorkerThread current = null;
		if( m_thread_list.TryGetValue( type, out current ) && current == thread )
		{
			m_thread_list.Remove( type );
		}
	}
}
