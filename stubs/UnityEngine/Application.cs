// Stand-in for the Unity engine: Application (scene loading, platform, paths), Debug (through Host.Output), and small device settings.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static string s_loadedLevelName = "";
		static string s_dataRoot;

		public static string loadedLevelName
		{
			get { return s_loadedLevelName; }
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestScene(name, false, false);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Engine.RequestScene(name, false, true);
		}

		public static void LoadLevelAdditive(string name)
		{
			Engine.RequestScene(name, true, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			return Engine.RequestScene(name, true, true);
		}

		public static RuntimePlatform platform
		{
			// the device the code is built for, so that its device paths run into their stand-ins
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static string unityVersion
		{
			get { return "4.6.0f1"; }
		}

		public static int targetFrameRate { get; set; } = -1;

		// a folder of its own under the system temp folder: each run is a new install (PlayerPrefs are in
		// memory too), and the folder goes when the run ends
		static string DataRoot
		{
			get
			{
				if (s_dataRoot == null)
				{
					string root = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
					AppDomain.CurrentDomain.ProcessExit += (sender, e) => { try { Directory.Delete(root, true); } catch (IOException) { } };
					s_dataRoot = root;
				}
				return s_dataRoot;
			}
		}

		static string Folder(string name)
		{
			string path = Path.Combine(DataRoot, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath
		{
			get { return Folder("persistent"); }
		}

		public static string temporaryCachePath
		{
			get { return Folder("cache"); }
		}

		public static string dataPath
		{
			get { return Folder("data"); }
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception,
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Host.Output(message?.ToString() ?? "Null");
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Host.Output("warning: " + (message?.ToString() ?? "Null"));
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Host.Output("error: " + (message?.ToString() ?? "Null"));
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Host.Output("exception: " + exception);
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	public static class LayerMask
	{
		static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		// the built-in layers, then the project's own from 8 on, in the order first asked
		static readonly System.Collections.Generic.List<string> s_userLayers = new System.Collections.Generic.List<string>();

		public static int NameToLayer(string layerName)
		{
			int i = Array.IndexOf(s_layers, layerName);
			if (i >= 0) return i;
			i = s_userLayers.IndexOf(layerName);
			if (i < 0)
			{
				s_userLayers.Add(layerName);
				i = s_userLayers.Count - 1;
			}
			return 8 + i;
		}
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider?.transform; } }
	}

	// rays against the colliders' boxes (their bounds, from their transforms); no bodies, no forces
	public static class Physics
	{
		// the nearest active, enabled collider on a layer of the mask that the ray enters within maxDistance
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			foreach (Object o in Engine.AllComponents(typeof(Collider), false))
			{
				Collider c = (Collider)o;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !Enters(ray, c.bounds, out float d) || d > maxDistance) continue;
				if (hitInfo.collider == null || d < hitInfo.distance) hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * d, distance = d };
			}
			return hitInfo.collider != null;
		}

		// the distance along the ray to where it enters the box (0 from inside)
		static bool Enters(Ray ray, Bounds b, out float near)
		{
			near = 0f;
			float far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
				if (d == 0f)
				{
					if (o < lo || o > hi) return false;
					continue;
				}
				float t0 = (lo - o) / d, t1 = (hi - o) / d;
				near = Math.Max(near, Math.Min(t0, t1));
				far = Math.Min(far, Math.Max(t0, t1));
			}
			return near <= far;
		}
	}

	// the Android Java bridge is not here: every call fails as it does off the device
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw new Exception("AndroidJavaObject: no Java VM here (" + className + ")");
		}

		public T Call<T>(string methodName, params object[] args)
		{
			throw new Exception("AndroidJavaObject: no Java VM here");
		}

		public T GetStatic<T>(string fieldName)
		{
			throw new Exception("AndroidJavaObject: no Java VM here");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
