/*
 * Parses HTTP responses away from the main thread. Set queues a task under m_lock_obj, the worker
 * loop parses the task at the head of the queue and marks its status, and Update on the Unity main
 * thread runs the callback and dequeues it. Tasks finish one at a time in queue order, because
 * both sides only look at the head.
 */
using System;

using UnityEngine;

using MsgPack;
using MiniJSON;

public class WebAPIDataParseThread : WorkerThread
{
	private class Task : BaseTask
	{
		public Type m_obj_type;
		public HttpResponse m_http_data;
		public object m_parse_data;
		public HttpParseEndCallback m_callback;

		public int m_status;
	}

	private float					m_sleep_timer		= 0f;

	#region MonoBehaviourメソッド
	private void Awake()
	{
		gameObject.name = GetType().ToString();
	}

	#endregion // MonoBehaviourメソッド

	#region クラスメソッド

	public void Set(Type obj_type, HttpResponse response, HttpParseEndCallback callback)
	{
		m_sleep_timer = 0f;

		var task = new Task();
		task.m_obj_type = obj_type;
		task.m_http_data = response;
		task.m_callback = callback;
		lock (m_lock_obj)
		{
			taskQueue.Enqueue(task);
		}
	}

	override protected void Work()
    {
		while (m_state == eState.Playing)
		{
			ThreadSleep(3);

			Task task = null;

			lock (m_lock_obj)
			{
				if (taskQueue.Count > 0)
				{
					task = taskQueue.Peek() as Task;
				}
			}

			if (task != null)
			{
				// A nonzero status means the head is parsed but Update has not dequeued it yet, so
				// the worker waits instead of parsing it again.
				if (task.m_status != 0)
					continue;

				var api_res = WebAPIDataParser.ExecParse(task.m_http_data, task.m_obj_type);
				var wapi_res = api_res as WebAPIResponseBase;
				task.m_parse_data = api_res;
				if (wapi_res.result == 0)
				{
					task.m_status = 1;
				}
				else
				{
					task.m_status = -1;
				}
			}
		}
	}

	private void Update()
	{
		if (taskQueue.Count > 0)
		{
			Task task = taskQueue.Peek() as Task;
			if (task.m_status != 0)
			{ 
				if (task.m_callback != null)
				{
					var data = task.m_parse_data as HttpResponseBase;
					task.m_callback(data);
				}

				lock (m_lock_obj)
				{
					taskQueue.Dequeue();
				}

			}
		}
		else
		{
			m_sleep_timer += Time.deltaTime;

			// After more than 10 seconds of accumulated empty-queue frames the thread is told to
			// end; Set resets this timer.
			if (m_sleep_timer > 10f)
			{
				m_state = eState.End;
			}
		}
	}
	#endregion
}
