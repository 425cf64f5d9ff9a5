// Stand-in for BestHTTP (BestHTTP.HTTPUpdateDelegator): the hidden object whose Update calls, on the main thread,
// the callbacks that the connection threads have queued.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
	public class HTTPUpdateDelegator : MonoBehaviour
	{
		private static HTTPUpdateDelegator s_instance;
		private static ConcurrentQueue< Action > s_queue = new ConcurrentQueue< Action >();

		/// <summary>Creates the object, kept across scenes, unless it is there. Main thread.</summary>
		public static void CheckInstance()
		{
			if( s_instance != null )
				return;

			GameObject go = new GameObject( "HTTP Update Delegator" );
			s_instance = go.AddComponent< HTTPUpdateDelegator >();
			DontDestroyOnLoad( go );
		}

		public static void Enqueue( Action callback )
		{
			s_queue.Enqueue( callback );
		}

		private void Update()
		{
			Action callback;
			while( s_queue.TryDequeue( out callback ) )
			{
				callback();
			}
		}
	}
}
