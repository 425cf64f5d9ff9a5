// Stand-in for NGUI: NGUITools, helpers to create children from prefabs, find components up the hierarchy and destroy objects.
using UnityEngine;

static public class NGUITools
{
	/// <summary>
	/// Instantiates prefab as a child of parent, at the parent's origin with unit scale and the
	/// parent's layer.
	/// </summary>
	static public GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;

		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// Destroys obj at the end of the frame; a GameObject leaves its parent at once, so the parent
	/// no longer counts it.
	/// </summary>
	static public void Destroy(Object obj)
	{
		if (obj != null)
		{
			GameObject go = obj as GameObject;
			if (go != null) go.transform.parent = null;
			Object.Destroy(obj);
		}
	}

	/// <summary>
	/// The first T on go or on one of its parents.
	/// </summary>
	static public T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T[] comps = t.gameObject.GetComponents<T>();
			if (comps.Length > 0) return comps[0];
		}
		return null;
	}
}
