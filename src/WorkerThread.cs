/*
 * Gives each eThreadType one registered worker, held by the ThreadManager singleton and placed
 * under its transform. Create returns the registered worker while its state is Playing. Otherwise
 * it adds the matching derived component to a new GameObject, registers it and starts a background
 * thread that runs Work. m_state is the only link between the two threads: the worker loop reads
 * it and the main thread changes it. A worker left in Exception is not destroyed by LateUpdate;
 * the next Create for its type builds a new one.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// ワーカースレッド基底クラス.
/// 派生クラスの Work() を別スレッドで回し、結果は派生クラスの Update (メインスレッド) で返す.
/// キューは m_lock_obj で守る. m_state が Playing 以外になると Work() のループが抜けてスレッドが終わる.
/// End になったら LateUpdate でオブジェクトごと破棄し、次の Create で作り直す.
/// </summary>
public abstract class WorkerThread : MonoBehaviour
{
	public enum eState
	{
		None,
		Playing,
		End,
		Abort,
		Exception,
	}

	/// <summary>
	/// キューに積む処理の基底.
	/// </summary>
	public class BaseTask
	{
	}

	protected readonly object		m_lock_obj		= new object();
	/// <summary>
	/// Volatile because the worker thread polls it in Work while the main thread writes it through
	/// StartThread, SetState and OnDestroy.
	/// </summary>
	protected volatile eState		m_state			= eState.None;
	protected Queue<BaseTask>		m_request_queue	= new Queue<BaseTask>();

	private Thread					m_thread		= null;
	private eThreadType				m_thread_type;

	// 派生クラスによって呼び名が違うが同じキュー
	protected Queue<BaseTask> taskQueue
	{
		get { return m_request_queue; }
	}

	/// <summary>
	/// 種類ごとのスレッドを取得. 無い(または終了した)なら作って開始する.
	/// </summary>
	public static WorkerThread Create( eThreadType type )
	{
		ThreadManager thread_manager = Singleton<ThreadManager>.GetInstance();
		WorkerThread thread = thread_manager.GetThread( type );
		// A worker in End, Abort or Exception is not reused: a new one is built and replaces it in
		// the manager.
		if( thread != null && thread.m_state == eState.Playing )
		{
			return thread;
		}

		GameObject obj = new GameObject();
		switch( type )
		{
		case eThreadType.HttpDataParser:	thread = obj.AddComponent<WebAPIDataParseThread>();	break;
		case eThreadType.PacketDataParser:	thread = obj.AddComponent<PacketDataThread>();		break;
		case eThreadType.ResourceLoad:		thread = obj.AddComponent<LoadResCacheThread>();	break;
		case eThreadType.ResourceSave:		thread = obj.AddComponent<SaveResCacheThread>();	break;
		}
		obj.transform.parent = thread_manager.transform;
		thread.m_thread_type = type;
		thread_manager.SetThread( type, thread );
		thread.StartThread();
		return thread;
	}

	private void StartThread()
	{
		// Set before Start so that the first loop check in Work already sees Playing.
		m_state = eState.Playing;
		m_thread = new Thread( ThreadProc );
		// A background thread does not keep the process alive when the app quits.
		m_thread.IsBackground = true;
		m_thread.Name = GetType().ToString();
		m_thread.Start();
	}

	private void ThreadProc()
	{
		try
		{
			Work();
		}
		catch( System.Exception e )
		{
			Debug.LogWarning( GetType() + " thread exception:" + e.Message );
			// LateUpdate does not destroy on this state, so the object stays; the next Create for
			// this type builds a new worker.
			m_state = eState.Exception;
		}
	}

	/// <summary>
	/// 別スレッドで実行される処理. m_state が Playing の間ループすること.
	/// </summary>
	protected abstract void Work();

	/// <summary>
	/// 別スレッドを少し休ませる(ミリ秒).
	/// </summary>
	protected void ThreadSleep( int msec )
	{
		Thread.Sleep( msec );
	}

	public void SetState( eState state )
	{
		m_state = state;
	}

	public bool IsPlaying()
	{
		return m_state == eState.Playing;
	}

	protected void LateUpdate()
	{
		// 終了したスレッドはオブジェクトごと破棄する
		if( m_state == eState.End || m_state == eState.Abort )
		{
			Singleton<ThreadManager>.GetInstance().RemoveThread( m_thread_type, this );
			Destroy( gameObject );
		}
	}

	protected void OnDestroy()
	{
		if( m_state == eState.Playing )
		{
			// Ends the worker loop when the object is destroyed while it runs; any other state is
			// kept as it is.
			m_state = eState.End;
		}
	}
}
