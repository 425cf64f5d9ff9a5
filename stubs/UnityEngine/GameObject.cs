// Stand-in for the Unity engine: GameObject, a named node holding components, with its active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_keepOnLoad;
		// a blank stand-in for missing art or an unset scene field: GetComponent adds what is asked of it
		internal bool m_placeholder;
		// the scripts of children destroyed under this placeholder: GetComponentInChildren makes them up no more
		internal readonly HashSet<Type> m_takenAway = new HashSet<Type>();
		internal bool m_asset;
		// the top of an Instantiate copy: what the copy's serialized fields refer to lies inside it
		internal bool m_cloneRoot;

		/// <summary>
		/// Any int is kept in this stub, whereas Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken as a tag in this stub, while Unity throws when the tag is not
		/// defined in the Tag Manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool isStatic { get; set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		// an asset (a prefab) lies outside the scene: never active, never found, never updated
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_asset = asset;
			Transform t = new Transform();
			t.m_gameObject = this;
			m_components.Add(t);
			if (!asset) Engine.s_objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components) AddComponent(type);
		}

		public Transform transform
		{
			get { return (Transform)m_components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_parent)
				{
					if (!t.m_gameObject.m_activeSelf || t.m_gameObject.m_asset) return false;
				}
				return !m_destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			List<GameObject> tree = Engine.Tree(this);
			bool[] before = Engine.ActiveStates(tree);
			m_activeSelf = value;
			Engine.ApplyActiveChanges(tree, before);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		// --- components ---

		public Component AddComponent(Type type)
		{
			return Engine.AddComponent(this, type);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.AddComponent(this, typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			}
			return m_placeholder ? Engine.AddPlaceholderComponent(this, type) : null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
			{
				if (c.GetType().Name == type && !c.m_destroyed) return c;
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed) list.Add(c);
			}
			return list.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return Engine.Cast<T>(GetComponents(typeof(T)));
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (GameObject go in Engine.Tree(this))
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
				}
			}
			return m_placeholder && !m_takenAway.Contains(type) ? Engine.AddPlaceholderComponent(this, type) : null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in Engine.Tree(this))
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c) && !c.m_destroyed) list.Add(c);
				}
			}
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Engine.Cast<T>(GetComponentsInChildren(typeof(T), false));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Engine.Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.m_parent)
			{
				if (!t.m_gameObject.activeInHierarchy) continue;
				foreach (Component c in t.m_gameObject.m_components)
				{
					if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
				}
			}
			return m_placeholder ? Engine.AddPlaceholderComponent(this, type) : null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		// --- messages ---

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.SendMessage(this, methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.m_parent)
			{
				received |= Engine.SendMessage(t.m_gameObject, methodName, value, SendMessageOptions.DontRequireReceiver);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (GameObject go in Engine.Tree(this))
			{
				received |= Engine.SendMessage(go, methodName, parameter, SendMessageOptions.DontRequireReceiver);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		// --- finding ---

		// by name, or by a path "Parent/Child" (a leading "/" asks for a root); only active objects
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			bool fromRoot = name.StartsWith("/");
			foreach (GameObject go in Engine.s_objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.m_parent;
					match = t != null && t.name == parts[i];
				}
				if (match && fromRoot) match = t.m_parent == null;
				if (match) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub (so FindWithTag gives
			// null), unlike Unity, which throws for a tag not defined in the Tag Manager.
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.s_objects)
			{
				if (!go.m_destroyed && go.activeInHierarchy && go.tag == tag) list.Add(go);
			}
			return list.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}
}
