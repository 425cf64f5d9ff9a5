// Stand-in for the Unity engine: coroutines and what they can wait for (YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal object m_wait;
		internal int m_waitFrame;
		internal float m_waitUntil;
	}

	internal static partial class Engine
	{
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName, m_done = true };
			// A null routine gives back a Coroutine that is already done, with no message, unlike
			// Unity, which throws a NullReferenceException.
			if (routine == null) return c;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return c;
			}
			c.m_done = false;
			c.m_stack.Push(routine);
			s_coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_owner == owner && which(c)) Finish(c);
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_done = true;
			s_coroutines.Remove(c);
		}

		// run the coroutine up to its next wait
		static void Step(Coroutine c)
		{
			while (!c.m_done)
			{
				IEnumerator top = c.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.m_done) return;
				if (!more)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0) Finish(c);
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					c.m_stack.Push(nested);
					continue;
				}
				c.m_wait = current;
				c.m_waitFrame = Time.frameCount;
				if (current is WaitForSeconds w) c.m_waitUntil = Time.time + w.m_seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object wait = c.m_wait;
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount <= c.m_waitFrame) return false;
			if (wait is WaitForSeconds) return Time.time >= c.m_waitUntil;
			if (wait is Coroutine other) return other.m_done;
			if (wait is AsyncOperation op) return op.isDone;
			if (wait is WWW www) return www.isDone;
			// Any other yielded value resumes on the next frame's pass, WaitForFixedUpdate
			// included; Unity resumes WaitForFixedUpdate after the next physics step instead.
			return true;
		}

		// resume every coroutine whose wait is over (the pass after Update, or the end of the frame)
		internal static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done) continue;
				if (c.m_owner == null)
				{
					Finish(c);
					continue;
				}
				if (Ready(c, endOfFrame)) Step(c);
			}
		}
	}
}
