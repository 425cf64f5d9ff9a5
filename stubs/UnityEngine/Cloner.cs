// Stand-in for the Unity engine: Instantiate's copy of a GameObject hierarchy, its components and their serialized fields, references inside the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original)
		{
			if (original is GameObject go) return CloneTree(go, go);
			if (original is Component c) return CloneTree(c.gameObject, c);
			return original.CopyShallow();
		}

		// copy the whole tree of root; give back the copy of want (the root or one of its components)
		static Object CloneTree(GameObject root, Object want)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyObjects(root.transform, null, map);
			copy.name = root.name + "(Clone)";
			copy.m_cloneRoot = true;
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
			{
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
			}
			Engine.WakeTree(copy);
			return map[want];
		}

		static GameObject CopyObjects(Transform src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject s = src.gameObject;
			GameObject d = new GameObject(s.name);
			d.m_activeSelf = s.m_activeSelf;
			d.m_placeholder = s.m_placeholder;
			d.layer = s.layer;
			d.tag = s.tag;
			d.isStatic = s.isStatic;
			Transform t = d.transform;
			t.localPosition = src.localPosition;
			t.localRotation = src.localRotation;
			t.localScale = src.localScale;
			if (parent != null)
			{
				t.m_parent = parent;
				parent.m_children.Add(t);
			}
			map[s] = d;
			map[src] = t;
			foreach (Component c in s.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = d;
				if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
				d.m_components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.m_children) CopyObjects(child, t, map);
			return d;
		}

		// a script's serialized fields, as the engine's serializer would; the engine's own components keep all their state
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Animation a)
			{
				((Animation)dst).CopyFrom(a);
				return;
			}
			bool engine = src.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (engine ? f.IsStatic : !Engine.IsSerialized(f) || !Serializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
		}

		// what the engine's serializer keeps: plain values, engine structs, object references, arrays and lists of them, [Serializable] classes
		static bool Serializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(type)) return true;
			// Nested collections such as int[][] or List<List<int>> pass here and get copied,
			// unlike Unity, whose serializer skips them.
			if (type.IsArray) return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
			if (type.Assembly == typeof(Object).Assembly) return true;
			return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericType;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			switch (value)
			{
				// Null is kept as null, while Unity's serializer gives a field of a [Serializable]
				// class type a new instance in the copy.
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _:
					return value;
				case Array array:
					Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map, depth), i);
					return newArray;
				case IList list when value.GetType().IsGenericType:
					IList newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) newList.Add(CopyValue(item, map, depth));
					return newList;
			}
			Type type = value.GetType();
			if (type.IsValueType || type.Assembly == typeof(Object).Assembly || depth >= 7) return value;
			// a [Serializable] class: a new one with its serialized fields copied
			object copy = Activator.CreateInstance(type, true);
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (Engine.IsSerialized(f) && Serializable(f.FieldType)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				}
			}
			return copy;
		}
	}
}
