// Stand-in for the Unity engine: the in-memory runtime behind the public classes (objects, components, messages, destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static partial class Engine
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		// while > 0, AddComponent leaves Awake/OnEnable for later (a scene or placeholder being filled)
		internal static int s_holdAwake;

		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// --- hierarchy ---

		// the object and all its descendants, parents first
		internal static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddTree(root.transform, list);
			return list;
		}

		static void AddTree(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform c in t.m_children) AddTree(c, list);
		}

		internal static bool[] ActiveStates(List<GameObject> tree)
		{
			bool[] states = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++) states[i] = tree[i].activeInHierarchy;
			return states;
		}

		// after an active flag or a parent changed: Awake/OnEnable for what became active, OnDisable for what went inactive
		internal static void ApplyActiveChanges(List<GameObject> tree, bool[] before)
		{
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now == before[i]) continue;
				foreach (Component c in tree[i].m_components.ToArray())
				{
					if (c is MonoBehaviour mb && !mb.m_destroyed)
					{
						if (now) Wake(mb);
						else Disable(mb);
					}
				}
			}
		}

		// Awake once, then OnEnable if enabled; for a behaviour whose object is active
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Call(mb, "Awake", null);
			}
			if (mb.m_enabled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb.m_awoken && mb.m_enabled) Call(mb, "OnDisable", null);
			StopCoroutines(mb, c => true);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.m_awoken || !mb.m_gameObject.activeInHierarchy) return;
			Call(mb, mb.m_enabled ? "OnEnable" : "OnDisable", null);
		}

		// --- components ---

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_components.Add(c);
			if (c is MonoBehaviour mb && s_holdAwake == 0 && go.activeInHierarchy) Wake(mb);
			return c;
		}

		internal static T[] Cast<T>(Component[] components)
		{
			T[] result = new T[components.Length];
			for (int i = 0; i < components.Length; i++) result[i] = (T)(object)components[i];
			return result;
		}

		// every live component of the type (or GameObject), for FindObjectsOfType
		internal static IEnumerable<Object> AllComponents(Type type, bool includeInactive)
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.m_components.ToArray())
				{
					if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
				}
			}
		}

		// --- placeholders: blank objects standing in for the scene's and the prefabs' missing contents ---

		const int FillDepth = 6;

		// GetComponent on a placeholder: add the asked script, its serialized fields filled with placeholders
		internal static Component AddPlaceholderComponent(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
			// a script that the prefab of a script on the object does not hold (Host.RegisterAbsent)
			foreach (Component held in go.m_components) if (s_absent.Contains((held.GetType(), type))) return null;
			s_holdAwake++;
			Component c;
			try
			{
				c = AddComponent(go, type);
				Fill(c, 1);
			}
			finally
			{
				s_holdAwake--;
			}
			WakeTree(go);
			return c;
		}

		// the root object holds scripts[0]; each further script has an object of its own. They stand for a
		// scene that is not here, so they are placeholders too
		internal static void CreateScene(string rootName, Type[] scripts)
		{
			s_holdAwake++;
			var roots = new List<GameObject>();
			try
			{
				for (int i = 0; i < scripts.Length; i++)
				{
					GameObject go = new GameObject(i == 0 ? rootName : scripts[i].Name);
					go.m_placeholder = true;
					if (s_layers.TryGetValue(scripts[i], out string layer)) go.layer = LayerMask.NameToLayer(layer);
					Fill(go.AddComponent(scripts[i]), 1);
					roots.Add(go);
				}
			}
			finally
			{
				s_holdAwake--;
			}
			foreach (GameObject go in roots) WakeTree(go);
		}

		// Awake/OnEnable for behaviours left asleep while a tree was being filled
		internal static void WakeTree(GameObject root)
		{
			foreach (GameObject go in Tree(root))
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_components.ToArray())
				{
					if (c is MonoBehaviour mb && !mb.m_awoken && !mb.m_destroyed) Wake(mb);
				}
			}
		}

		// "Parent/Name": where the host's tables name an object
		static string PathOf(GameObject go)
		{
			Transform parent = go.transform.m_parent;
			return (parent != null ? parent.m_gameObject.name + "/" : "") + go.name;
		}

		// the size of a script's array field that its prefab gives it: the one registered for the object at path, else the script's
		static int ArraySize(Type t, string field, string path)
		{
			return s_arraySizes.TryGetValue((t, field, path), out int n) || s_arraySizes.TryGetValue((t, field, null), out n) ? n : 1;
		}

		// fill the unset serialized fields that hold a GameObject or a Component with blank children named
		// after the field, themselves filled, down to FillDepth levels; an unset array or list gets one
		// element (or its registered size and names), the empty slots of a sized one ("name[i]") are filled, an empty one is left empty
		internal static void Fill(Component owner, int depth)
		{
			// the objects inside the missing prefab that the host registered for this script (Host.RegisterPart)
			if (owner.gameObject.m_placeholder && s_parts.TryGetValue(owner.GetType(), out var registered))
			{
				foreach (var (child, part) in registered) owner.transform.Find(child).gameObject.GetComponent(part);
			}
			// past FillDepth no more parts are made, but strings are still empty as the serializer gives them
			bool parts = depth <= FillDepth;
			string path = PathOf(owner.gameObject);
			for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f)) continue;
					// (a function gives a value from the owner: an object of the prefab that it refers to)
					if (s_fieldValues.TryGetValue((t, f.Name, path), out object given)) { f.SetValue(owner, given is Func<Component, object> of ? of(owner) : given); continue; }
					// a field left unset, but where a value is given for the object (a checkbox's radio group)
					if (s_unsetFields.Contains((t, f.Name))) continue;
					if (parts && s_cameras.TryGetValue((t, f.Name), out var camera) && f.GetValue(owner) == null) { f.SetValue(owner, MakeCamera(owner, t, f.Name, camera, depth)); continue; }
					Type ft = f.FieldType;
					object value = f.GetValue(owner);
					// below FillDepth only the strings (the serializer's "", at any depth)
					if (depth > FillDepth)
					{
						if (value == null && ft == typeof(string)) f.SetValue(owner, "");
						continue;
					}
					Type element = ft.IsArray && ft.GetArrayRank() == 1 ? ft.GetElementType()
						: ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
					if (parts && element != null && Fillable(element) && !SceneScript(element))
					{
						if (value == null)
						{
							int size = ArraySize(t, f.Name, path);
							value = ft.IsArray ? Array.CreateInstance(element, size) : Activator.CreateInstance(ft);
							for (int i = 0; !ft.IsArray && i < size; i++) ((IList)value).Add(null);
							f.SetValue(owner, value);
						}
						IList list = (IList)value;
						s_arrayNames.TryGetValue((t, f.Name), out string[] names);
						for (int i = 0; i < list.Count; i++)
						{
							string name = names != null && i < names.Length ? names[i] : list.Count == 1 ? f.Name : f.Name + "[" + i + "]";
							if (list[i] == null) list[i] = MakePart(owner, name, element, depth);
						}
					}
					else if (parts && value == null && Fillable(ft))
					{
						// a scene's own script lives only in its scene: a field of that type refers to the one above, or stays unset
						// (named as its prefab names it, where the host gives the name: Host.RegisterArrayNames)
						string name = s_arrayNames.TryGetValue((t, f.Name), out string[] named) ? named[0] : f.Name;
						f.SetValue(owner, Ancestor(owner, ft) ?? (SceneScript(ft) ? null : MakePart(owner, name, ft, depth)));
						if (s_inactive.Contains((t, f.Name)) && f.GetValue(owner) is Object part) (part as GameObject ?? ((Component)part).gameObject).m_activeSelf = false;
					}
					else if (value == null && ft.IsArray && ft.GetArrayRank() == 1 && (element.IsPrimitive || element.IsEnum || element == typeof(string)))
					{
						// an array of plain values is an empty array, never null
						f.SetValue(owner, Array.CreateInstance(element, 0));
					}
					else if (value == null && ft == typeof(string))
					{
						// the engine's serializer gives a string field an empty string, never null
						f.SetValue(owner, "");
					}
					else if (parts && value == null && Plain(ft))
					{
						// and a field of a serializable plain class an instance, its fields filled as the owner's
						f.SetValue(owner, MakePlain(owner, f.Name, ft, depth));
					}
					else if (parts && value == null && element != null && Plain(element))
					{
						// an array or list of them its elements (one, or the registered size)
						int size = ArraySize(t, f.Name, path);
						IList list = ft.IsArray ? Array.CreateInstance(element, size) : (IList)Activator.CreateInstance(ft);
						for (int i = 0; i < size; i++)
						{
							string name = size == 1 ? f.Name : f.Name + "[" + i + "]";
							if (ft.IsArray) list[i] = MakePlain(owner, name, element, depth);
							else list.Add(MakePlain(owner, name, element, depth));
						}
						f.SetValue(owner, list);
					}
				}
			}
			// the prefab's links between the objects it holds (Host.RegisterLink), once they are all there
			foreach (var (script, field, member, source) in s_links)
			{
				if (!parts || script != owner.GetType()) continue;
				object part = script.GetField(field, Members).GetValue(owner);
				part.GetType().GetField(member, Members).SetValue(part, script.GetField(source, Members).GetValue(owner));
			}
		}

		static bool Plain(Type type)
		{
			return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
		}

		// a serializable plain class's instance: its GameObject and Component fields blanks under a child of the
		// owner named after the field that holds it, its strings empty
		static object MakePlain(Component owner, string name, Type type, int depth)
		{
			object obj = Activator.CreateInstance(type);
			GameObject holder = null;
			foreach (FieldInfo f in type.GetFields(Members))
			{
				if (!IsSerialized(f) || f.GetValue(obj) != null) continue;
				if (Fillable(f.FieldType) && !SceneScript(f.FieldType))
				{
					Object above = Ancestor(owner, f.FieldType);
					if (above == null) holder ??= (GameObject)MakePart(owner, name, typeof(GameObject), depth);
					f.SetValue(obj, above ?? MakePart(holder.transform, f.Name, f.FieldType, depth + 1));
				}
				else if (f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1 && Fillable(f.FieldType.GetElementType()))
				{
					// an array of them one blank (the stage clear's ranking entries' colour sprites)
					holder ??= (GameObject)MakePart(owner, name, typeof(GameObject), depth);
					Array blanks = Array.CreateInstance(f.FieldType.GetElementType(), 1);
					blanks.SetValue(MakePart(holder.transform, f.Name, f.FieldType.GetElementType(), depth + 1), 0);
					f.SetValue(obj, blanks);
				}
				else if (f.FieldType == typeof(string)) f.SetValue(obj, "");
			}
			return obj;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static bool Fillable(Type type)
		{
			if (type == typeof(GameObject)) return true;
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters;
		}

		// a script field of the very type of a script that an ancestor of its owner holds refers back to it,
		// as such a field does in the scene
		static Object Ancestor(Component owner, Type type)
		{
			if (!typeof(MonoBehaviour).IsAssignableFrom(type) || owner.gameObject.m_cloneRoot) return null;
			for (Transform t = owner.transform.m_parent; t != null; t = t.m_parent)
			{
				foreach (Component c in t.m_gameObject.m_components)
				{
					if (c.GetType() == type) return c;
				}
				// a copy's fields refer to what lies inside it
				if (t.m_gameObject.m_cloneRoot) break;
			}
			return null;
		}

		static bool SceneScript(Type type)
		{
			foreach (Type[] scripts in s_scenes.Values)
			{
				if (Array.IndexOf(scripts, type) >= 0) return true;
			}
			return false;
		}

		// a camera that the host registered (Host.RegisterCamera): on another field's object or its own, its size and layers
		static Camera MakeCamera(Component owner, Type t, string fieldName, (string on, float size, string[] layers) camera, int depth)
		{
			object on = camera.on != null ? t.GetField(camera.on, Members).GetValue(owner) : null;
			Camera c = on != null ? ((on as GameObject) ?? ((Component)on).gameObject).GetComponent<Camera>() : (Camera)MakePart(owner, fieldName, typeof(Camera), depth);
			if (camera.size > 0f) c.orthographicSize = camera.size;
			c.cullingMask = 0;
			foreach (string layer in camera.layers) c.cullingMask |= 1 << LayerMask.NameToLayer(layer);
			return c;
		}

		static Object MakePart(Component owner, string fieldName, Type type, int depth)
		{
			// a part that the host registered under the field's name (Fill makes those first), here or deeper inside, is the field's own object
			Transform registered = owner.transform.m_children.Find(c => c.name == fieldName);
			if (registered == null && s_parts.TryGetValue(owner.GetType(), out var parts) && parts.Find(p => p.Item1.EndsWith("/" + fieldName)).Item1 is string inside)
			{
				registered = owner.transform.Find(inside);
			}
			GameObject go = registered != null ? registered.gameObject : new GameObject(fieldName, owner.gameObject.m_asset);
			go.m_placeholder = true;
			// on its owner's layer, as a prefab's or a screen's objects are
			go.layer = owner.gameObject.layer;
			if (registered == null) go.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject)) return go;
			if (type == typeof(Transform)) return go.transform;
			Component c = go.AddComponent(type);
			Fill(c, depth + 1);
			return c;
		}

		// --- calling scripts by name ---

		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Members | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				}
			}
			return s_methods[(type, name)] = list.ToArray();
		}

		// call a method with no or one parameter by name; a thrown exception is logged, as the engine does;
		// a method that gives an IEnumerator (an IEnumerator Start, a message) runs as a coroutine
		internal static void Call(MonoBehaviour target, string name, object value)
		{
			if (Invoke(target, name, value, out object result) && result is IEnumerator routine) StartCoroutine(target, routine, name);
		}

		// the same, giving back what the method returned
		internal static bool Invoke(object target, string name, object value, out object result)
		{
			result = null;
			MethodInfo[] methods = Methods(target.GetType(), name);
			if (methods.Length == 0) return false;
			MethodInfo best = methods[0];
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				bool fits = value == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value);
				if (fits)
				{
					best = m;
					break;
				}
			}
			object[] args = best.GetParameters().Length == 0 ? null : new object[] { value };
			try
			{
				result = best.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException)
			{
				// a value that the method's parameter does not take: reported, and the game goes on
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the value does not fit its parameter");
			}
			return true;
		}

		internal static bool SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.m_components.ToArray())
				{
					if (c is MonoBehaviour mb && !c.m_destroyed && Methods(c.GetType(), name).Length > 0)
					{
						Call(mb, name, value);
						received = true;
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
			return received;
		}

		// --- destruction ---

		struct PendingDestroy
		{
			public Object m_obj;
			public float m_time;
		}

		static readonly List<PendingDestroy> s_pendingDestroy = new List<PendingDestroy>();

		internal static void DestroyLater(Object obj, float delay)
		{
			if (obj == null) return;
			s_pendingDestroy.Add(new PendingDestroy { m_obj = obj, m_time = Time.time + delay });
		}

		// at the end of a frame: the destroys that are due
		internal static void RunPendingDestroys()
		{
			PendingDestroy[] all = s_pendingDestroy.ToArray();
			s_pendingDestroy.Clear();
			foreach (PendingDestroy p in all)
			{
				if (p.m_time <= Time.time) DestroyNow(p.m_obj);
				else s_pendingDestroy.Add(p);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = Tree(go);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_components.ToArray()) DestroyComponent(c, g.activeInHierarchy);
				}
				// a placeholder parent no longer makes up the scripts that the code put under it and took away
				GameObject parent = go.transform.m_parent?.m_gameObject;
				if (parent != null && parent.m_placeholder) foreach (Component c in go.m_components) parent.m_takenAway.Add(c.GetType());
				go.transform.m_parent?.m_children.Remove(go.transform);
				go.transform.m_parent = null;
				foreach (GameObject g in tree)
				{
					g.m_destroyed = true;
					s_objects.Remove(g);
				}
			}
			else if (obj is Component c)
			{
				if (c is Transform) return;
				DestroyComponent(c, c.m_gameObject.activeInHierarchy);
				c.m_gameObject.m_components.Remove(c);
			}
			else
			{
				obj.m_destroyed = true;
			}
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.m_destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (active) Disable(mb);
				if (mb.m_awoken) Call(mb, "OnDestroy", null);
				s_invokes.RemoveAll(i => i.m_owner == mb);
			}
			c.m_destroyed = true;
		}
	}
}
