// Stand-in for the Unity engine: Resources, TextAsset and AssetBundle; the art is missing, so every path gives a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();

		// without a type: a texture under a Texture or Bg folder, a text for a file at the top, else a prefab
		public static Object Load(string path)
		{
			string[] parts = path.Split('/');
			Type type = typeof(GameObject);
			if (parts.Length == 1) type = typeof(TextAsset);
			else if (Array.Exists(parts, p => p == "Texture" || p == "Bg")) type = typeof(Texture2D);
			return Load(path, type);
		}

		// the same placeholder for the same path and type, as the engine gives the same asset
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
			if (s_loaded.TryGetValue((path, type), out Object found) && found) return found;
			Object asset = Placeholder(path.Substring(path.LastIndexOf('/') + 1), type);
			if (asset is GameObject prefab && Engine.s_prefabs.TryGetValue(path, out Type script)) prefab.GetComponent(script);
			if (asset is GameObject solid && Engine.s_colliders.TryGetValue(path, out var collider))
			{
				solid.layer = LayerMask.NameToLayer(collider.Item1);
				solid.AddComponent<BoxCollider>().size = collider.Item2;
				solid.m_placeholder = false;
			}
			s_loaded[(path, type)] = asset;
			return asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		internal static Object Placeholder(string name, Type type)
		{
			Object asset;
			if (type == typeof(GameObject))
			{
				GameObject go = new GameObject(name, true);
				go.m_placeholder = true;
				asset = go;
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name, true);
				go.m_placeholder = true;
				return go.GetComponent(type);
			}
			else if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				asset = new Texture2D(0, 0);
			}
			else if (type == typeof(Material))
			{
				asset = new Material((Shader)null);
			}
			else if (type == typeof(AnimationClip))
			{
				// a clip: the length that the host gives its name (Host.RegisterClipLength), else none
				asset = new AnimationClip { length = Engine.s_clipLengths.GetValueOrDefault(name) };
			}
			else
			{
				asset = (Object)Activator.CreateInstance(type, true);
			}
			asset.name = name;
			return asset;
		}

		// loaded at once: done when asked
		public static ResourceRequest LoadAsync(string path)
		{
			return new ResourceRequest { asset = Load(path), isDone = true, progress = 1f };
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> list = new List<Object>(Engine.AllComponents(type, true));
			foreach (Object o in s_loaded.Values)
			{
				if (o && type.IsInstanceOfType(o)) list.Add(o);
			}
			return list.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		internal static void Reset()
		{
			s_loaded.Clear();
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
		public byte[] bytes { get; internal set; } = new byte[0];
	}

	// the bundles' contents cannot be read here: a stand-in bundle (the stand-in server's) is the text
	// "Type name" of its one blank asset; any other bundle holds no assets
	public class AssetBundle : Object
	{
		Object m_asset;

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			return new AssetBundleCreateRequest { assetBundle = CreateFromMemoryImmediate(binary), isDone = true, progress = 1f };
		}

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			AssetBundle bundle = new AssetBundle();
			string[] words = System.Text.Encoding.UTF8.GetString(binary).Split(' ');
			Type type = words.Length == 2 ? Type.GetType("UnityEngine." + words[0]) : null;
			if (type != null) bundle.m_asset = Resources.Placeholder(words[1], type);
			return bundle;
		}

		public Object[] LoadAllAssets()
		{
			return m_asset != null ? new[] { m_asset } : new Object[0];
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}
}
