// Stand-in for the Unity engine: the frame loop (Start, FixedUpdate, Update, Invoke, coroutines, animation, LateUpdate, destroys) and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static partial class Engine
	{
		internal sealed class PendingInvoke
		{
			public MonoBehaviour m_owner;
			public string m_methodName;
			public float m_time;
			public float m_repeat;
		}

		internal static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeat)
		{
			s_invokes.Add(new PendingInvoke { m_owner = owner, m_methodName = methodName, m_time = Time.time + time, m_repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke i in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(i) || Time.time < i.m_time) continue;
				if (i.m_repeat >= 0f) i.m_time += Mathf.Max(i.m_repeat, Time.deltaTime);
				else s_invokes.Remove(i);
				if (i.m_owner != null) Call(i.m_owner, i.m_methodName, null);
			}
		}

		// the behaviours that run this frame: awake, enabled, on an active object
		static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components)
				{
					if (c is MonoBehaviour mb && mb.m_awoken && mb.m_enabled && !mb.m_destroyed) list.Add(mb);
				}
			}
			return list;
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_enabled && mb.m_gameObject.activeInHierarchy;
		}

		internal static void Frame()
		{
			Time.Advance();
			Input.NextFrame();
			RunSceneLoads();

			foreach (MonoBehaviour mb in Running())
			{
				if (mb.m_started || !Runs(mb)) continue;
				mb.m_started = true;
				Call(mb, "Start", null);
			}
			// one fixed step a frame (the fixed step is the frame's); a WaitForFixedUpdate resumes in the coroutine pass after it
			foreach (MonoBehaviour mb in Running())
			{
				if (mb.m_started && Runs(mb)) Call(mb, "FixedUpdate", null);
			}
			foreach (MonoBehaviour mb in Running())
			{
				if (mb.m_started && Runs(mb)) Call(mb, "Update", null);
			}
			RunInvokes();
			RunCoroutines(false);
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components.ToArray())
				{
					if (c is Animation a && a.m_enabled) a.Advance(Time.deltaTime);
					else if (c is Animator an && an.m_enabled) an.Advance(Time.deltaTime);
				}
			}
			foreach (MonoBehaviour mb in Running())
			{
				if (mb.m_started && Runs(mb)) Call(mb, "LateUpdate", null);
			}
			RunCoroutines(true);
			RunPendingDestroys();
		}

		// --- scenes ---

		internal static readonly Dictionary<string, Type[]> s_scenes = new Dictionary<string, Type[]>();
		internal static readonly Dictionary<string, string> s_sceneRootNames = new Dictionary<string, string>();
		internal static readonly Dictionary<string, Type> s_prefabs = new Dictionary<string, Type>();
		internal static readonly Dictionary<(Type, string, string), int> s_arraySizes = new Dictionary<(Type, string, string), int>();
		internal static readonly Dictionary<(Type, string), string[]> s_arrayNames = new Dictionary<(Type, string), string[]>();
		internal static readonly Dictionary<Type, List<(string, Type)>> s_parts = new Dictionary<Type, List<(string, Type)>>();
		internal static readonly HashSet<(Type, string)> s_unsetFields = new HashSet<(Type, string)>();
		internal static readonly HashSet<(Type, Type)> s_absent = new HashSet<(Type, Type)>();
		internal static readonly Dictionary<(Type, string, string), object> s_fieldValues = new Dictionary<(Type, string, string), object>();
		internal static readonly List<(Type, string, string, string)> s_links = new List<(Type, string, string, string)>();
		internal static readonly Dictionary<string, float> s_clipLengths = new Dictionary<string, float>();
		internal static readonly HashSet<(Type, string)> s_inactive = new HashSet<(Type, string)>();
		internal static readonly Dictionary<Type, string> s_layers = new Dictionary<Type, string>();
		internal static readonly Dictionary<string, (string, Vector3)> s_colliders = new Dictionary<string, (string, Vector3)>();
		internal static readonly Dictionary<(Type, string), (string, float, string[])> s_cameras = new Dictionary<(Type, string), (string, float, string[])>();
		internal static readonly Dictionary<string, (float, string, string)[]> s_animatorEvents = new Dictionary<string, (float, string, string)[]>();

		sealed class SceneLoad
		{
			public string m_name;
			public bool m_additive;
			public AsyncOperation m_op;
			public int m_frame;
		}

		static readonly List<SceneLoad> s_sceneLoads = new List<SceneLoad>();

		// LoadLevel takes effect at the start of the next frame; an async load a frame later
		internal static AsyncOperation RequestScene(string name, bool additive, bool async)
		{
			AsyncOperation op = async ? new AsyncOperation() : null;
			s_sceneLoads.Add(new SceneLoad { m_name = name, m_additive = additive, m_op = op, m_frame = Time.frameCount + (async ? 2 : 1) });
			return op;
		}

		static void RunSceneLoads()
		{
			foreach (SceneLoad s in s_sceneLoads.ToArray())
			{
				if (Time.frameCount < s.m_frame || (s.m_op != null && !s.m_op.allowSceneActivation))
				{
					// While waiting, progress is set to 0.9 at once, where Unity raises it as
					// loading goes and holds it at 0.9 only while allowSceneActivation is false.
					if (s.m_op != null) s.m_op.progress = 0.9f;
					continue;
				}
				s_sceneLoads.Remove(s);
				LoadScene(s.m_name, s.m_additive);
				if (s.m_op != null)
				{
					s.m_op.progress = 1f;
					s.m_op.isDone = true;
				}
			}
		}

		internal static void LoadScene(string name, bool additive)
		{
			if (!s_scenes.TryGetValue(name, out Type[] scripts))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the scene table");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in s_objects.ToArray())
				{
					if (!go.m_destroyed && go.transform.m_parent == null && !go.m_keepOnLoad) DestroyNow(go);
				}
				Application.s_loadedLevelName = name;
			}
			Host.Output(additive ? "scene: " + name + " (additive)" : "scene: " + name);
			CreateScene(s_sceneRootNames[name], scripts);
		}

		// forget everything (for tests)
		internal static void Reset(bool keepScenes)
		{
			foreach (GameObject go in s_objects) go.m_destroyed = true;
			s_objects.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_pendingDestroy.Clear();
			s_sceneLoads.Clear();
			if (!keepScenes) s_scenes.Clear();
			Application.s_loadedLevelName = "";
			PlayerPrefs.s_values.Clear();
			Resources.Reset();
			Time.Reset();
			Input.Reset();
		}
	}
}
