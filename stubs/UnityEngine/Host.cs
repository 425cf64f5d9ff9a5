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

		// the size of a script's serialized array (or list) field, where the code counts on the size that its prefab gives it
		// (on the object at "Parent/Name" only, where a path is given)
		public static void RegisterArraySize(Type script, string field, int size, string path = null)
		{
			Engine.s_arraySizes[(script, field, path)] = size;
		}

		// the elements' names of a script's serialized array (or list) field (or the name of a single object's field), where the code reads them
		public static void RegisterArrayNames(Type script, string field, params string[] names)
		{
			Engine.s_arraySizes[(script, field, null)] = names.Length;
			Engine.s_arrayNames[(script, field)] = names;
		}

		// an object that a script's prefab holds inside it (a path below the script's object) with its script, where
		// the code counts on it without a field naming it: a placeholder that gets the script gets it too
		public static void RegisterPart(Type script, string child, Type part)
		{
			if (!Engine.s_parts.TryGetValue(script, out var parts)) Engine.s_parts[script] = parts = new System.Collections.Generic.List<(string, Type)>();
			parts.Add((child, part));
		}

		// a script's serialized fields that its scene or prefab leaves unset, where the code sets them at run time or counts on their being unset
		// (a value given for the field on an object, RegisterFieldValue, is set there)
		public static void RegisterUnsetFields(Type script, params string[] fields)
		{
			foreach (string field in fields) Engine.s_unsetFields.Add((script, field));
		}

		// a script that the prefab object of a script does not hold, where the code probes for it with GetComponent and counts on finding none
		public static void RegisterAbsent(Type script, Type absent)
		{
			Engine.s_absent.Add((script, absent));
		}

		// the value of a script's serialized field on the object at "Parent/Name", where the code counts on the value its prefab gives it
		// (a Func<Component, object> gives it from the script, for a reference to an object around it)
		public static void RegisterFieldValue(Type script, string field, string path, object value)
		{
			Engine.s_fieldValues[(script, field, path)] = value;
		}

		// the member of the object in a script's serialized field that its prefab points at another field's object (an input
		// that shows its text on another label), set when the script's fields are filled
		public static void RegisterLink(Type script, string field, string member, string source)
		{
			Engine.s_links.Add((script, field, member, source));
		}

		// a prefab's collider and layer, where the code casts rays for it: the prefab holds its script (Host.RegisterPrefab)
		// and a box collider of that size on that layer, and nothing else on its top object
		public static void RegisterCollider(string path, string layer, Vector3 size)
		{
			Engine.s_colliders[path] = (layer, size);
		}

		// a script's serialized field whose object its scene or prefab holds inactive, where the code shows it itself
		public static void RegisterInactive(Type script, string field)
		{
			Engine.s_inactive.Add((script, field));
		}

		// the layer of a scene script's object, and so of the placeholders it holds, where the code casts rays on it
		public static void RegisterLayer(Type script, string layer)
		{
			Engine.s_layers[script] = layer;
		}

		// a script's camera field: the camera on the object of another field (null: an object of its own), its
		// orthographic size (0: the code's) and the layers it shows, where the code counts on them
		public static void RegisterCamera(Type script, string field, string onField, float size, params string[] layers)
		{
			Engine.s_cameras[(script, field)] = (onField, size, layers);
		}

		// whether a WWW is on its way: frames run faster than real time, the network does not
		public static bool Loading
		{
			get { return WWW.s_loading > 0; }
		}

		// the length of an animation clip of that name (a state's clip, or a bundle's clip of that name), where the code waits for an animation
		public static void RegisterClipLength(string clip, float seconds)
		{
			Engine.s_clipLengths[clip] = seconds;
		}

		// the animation events (seconds into the clip, method, string argument) of the clip that an Animator's trigger
		// starts, where the code waits for them
		public static void RegisterAnimatorEvents(string trigger, params (float time, string method, string arg)[] events)
		{
			Engine.s_animatorEvents[trigger] = events;
		}

		// one frame: time, pending scene loads, Start, FixedUpdate, Update, Invoke, coroutines, animation, LateUpdate, end-of-frame coroutines, destroys
		public static void Frame()
		{
			Engine.Frame();
		}

		// the app goes to the background (true) or comes back (false): OnApplicationPause to every script, as the device sends it
		public static void Pause(bool paused)
		{
			foreach (Object mb in Engine.AllComponents(typeof(MonoBehaviour), false)) Engine.Call((MonoBehaviour)mb, "OnApplicationPause", paused);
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
