// Stand-in for the Unity engine: Time (a fixed step per frame), Input (fed by the host), Screen, PlayerPrefs (in memory).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		// every frame is this long in real time
		internal const float Step = 1f / 30f;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = Step;
			deltaTime = Step * timeScale;
			time += deltaTime;
			realtimeSinceStartup += Step;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}

	public static class Input
	{
		internal static bool[] s_next = new bool[3];
		static bool[] s_now = new bool[3];
		static bool[] s_before = new bool[3];
		internal static Vector3 s_mousePosition;

		internal static void NextFrame()
		{
			s_before = s_now;
			s_now = (bool[])s_next.Clone();
		}

		internal static void Reset()
		{
			s_next = new bool[3];
			s_now = new bool[3];
			s_before = new bool[3];
			s_mousePosition = Vector3.zero;
		}

		public static Vector3 mousePosition
		{
			get { return s_mousePosition; }
		}

		public static bool GetMouseButton(int button)
		{
			return s_now[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_now[button] && !s_before[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !s_now[button] && s_before[button];
		}

		// the first mouse button stands for one finger on the screen
		public static int touchCount
		{
			get { return s_now[0] || s_before[0] ? 1 : 0; }
		}

		public static Touch[] touches
		{
			get
			{
				if (touchCount == 0) return new Touch[0];
				// The phase is never Moved and fingerId is always 0, even when the mouse moves
				// while held; Unity reports Moved for a finger that moves.
				TouchPhase phase = !s_before[0] ? TouchPhase.Began : !s_now[0] ? TouchPhase.Ended : TouchPhase.Stationary;
				return new Touch[] { new Touch { position = s_mousePosition, phase = phase } };
			}
		}

		// no keyboard here
		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		O = 111,
		P = 112,
		X = 120,
	}

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;

		public static Resolution currentResolution
		{
			// refreshRate is fixed at 60 here; Unity reports the display's own rate.
			get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static bool HasKey(string key)
		{
			return s_values.ContainsKey(key);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			s_values[key] = value;
		}
	}
}
