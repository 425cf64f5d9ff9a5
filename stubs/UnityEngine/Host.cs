// Stand-in for the Unity engine: Host, the stand-in's own entry points for the program that plays the engine's part (not a Unity class).
using System;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		// where Debug.Log lines and "scene: NAME" lines go
		public static Action<string> Output = Console.WriteLine;

		// the scene table: a scene name and the script that is the scene's root
		// the scene's root script, and the scripts of the scene's other objects that no field of it holds;
		// the root object is named after the scene
		public static void RegisterScene(string sceneName, Type rootScript, params Type[] sceneObjects)
		{
			RegisterScene(sceneName, sceneName, rootScript, sceneObjects);
		}

		// the same, with the root object's name
		public static void RegisterScene(string sceneName, string rootName, Type rootScript, params Type[] sceneObjects)
		{
			Engine.s_scenes[sceneName] = new[] { rootScript }.Concat(sceneObjects).ToArray();
			Engine.s_sceneRootNames[sceneName] = rootName;
		}

		// the script a prefab holds, where the code instantiates the prefab and counts on its script without asking for it
		public static void RegisterPrefab(string path, Type script)
		{
			Engine.s_prefabs[path] = script;
		}

		// a script's serialized field that its prefab leaves empty: the code sets it at run time
		public static void RegisterUnsetField(Type script, string field)
		{
			Engine.s_unset.Add((script, field));
		}

		// the size of a script's serialized array (or list) field, where the code counts on the size that its prefab gives it
		public static void RegisterArraySize(Type script, string field, int size)
		{
			Engine.s_arraySizes[(script, field)] = size;
		}

		// the elements' names of a script's serialized array (or list) field, where the code reads them
		public static void RegisterArrayNames(Type script, string field, params string[] names)
		{
			Engine.s_arraySizes[(script, field)] = names.Length;
			Engine.s_arrayNames[(script, field)] = names;
		}

		// one frame: time, pending scene loads, Start, Update, Invoke, coroutines, animation, LateUpdate, end-of-frame coroutines, destroys
		public static void Frame()
		{
			Engine.Frame();
		}

		// forget every object, the coroutines, PlayerPrefs, time and input; the scene table too unless kept
		public static void Reset(bool keepScenes = true)
		{
			Engine.Reset(keepScenes);
		}

		// mouse button state as of the next frame (GetMouseButtonDown/Up fire in that frame)
		public static void SetMouseButton(int button, bool down)
		{
			Input.s_next[button] = down;
		}

		public static Vector3 mousePosition
		{
			set { Input.s_mousePosition = value; }
		}
	}
}
