/*
 * Static helpers for Unity objects used with NGUI, grouped by job: layers, parents, positions and
 * scales; loading prefabs; destroying children; and finding descendants by name. The layer setters
 * and the name search recurse through Transform's child enumeration. The typed finders all go
 * through one private Find, which searches descendants before falling back to Transform.Find.
 */
using UnityEngine;

/// <summary>
/// NGUI ウィジェット操作の補助.
/// </summary>
public static class WidgetUtil
{
	/// <summary>
	/// 設定
	/// </summary>
	public static class Set
	{
		// 子も含めてレイヤーを設定
		public static void Layer( Transform t, int layer )
		{
			t.gameObject.layer = layer;
			foreach( Transform child in t )
			{
				Layer( child, layer );
			}
		}

		public static void Layer( Transform t, string layer_name )
		{
			// LayerMask.NameToLayer returns -1 for a name that is not defined, and that -1 is
			// passed on unchanged.
			Layer( t, LayerMask.NameToLayer( layer_name ) );
		}

		// 子も含めて from_layer のものを to_layer にする
		public static void Layer( Transform t, int from_layer, int to_layer )
		{
			if( t.gameObject.layer == from_layer )
			{
				t.gameObject.layer = to_layer;
			}
			// Recursion continues whatever this object's layer was, so a matching grandchild under
			// a non-matching child is still changed.
			foreach( Transform child in t )
			{
				Layer( child, from_layer, to_layer );
			}
		}

		// 親を設定してローカル座標を置く
		public static void Parent( UnityEngine.GameObject child, UnityEngine.GameObject parent, Vector3 local_pos )
		{
			Transform t = child.transform;
			t.parent = parent.transform;
			t.localPosition = local_pos;
			// Assigning parent keeps the world pose by adjusting local values, so rotation and
			// scale are reset here to identity and one.
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}

		public static void Parent( UnityEngine.GameObject child, UnityEngine.GameObject parent )
		{
			Parent( child, parent, Vector3.zero );
		}

		public static void Parent( Transform child, Transform parent, Vector3 local_pos )
		{
			Parent( child.gameObject, parent.gameObject, local_pos );
		}

		public static void PosY( UnityEngine.GameObject obj, float y )
		{
			PosY( obj.transform, y );
		}

		public static void PosY( Transform t, float y )
		{
			// Vector3 is a struct, so the position is copied, changed and assigned back; setting a
			// component on localPosition directly does not compile.
			Vector3 pos = t.localPosition;
			pos.y = y;
			t.localPosition = pos;
		}

		public static void ScaleX( Transform t, float x )
		{
			Vector3 scale = t.localScale;
			scale.x = x;
			t.localScale = scale;
		}

		public static void ScaleY( Transform t, float y )
		{
			Vector3 scale = t.localScale;
			scale.y = y;
			t.localScale = scale;
		}
	}

	/// <summary>
	/// リソース
	/// </summary>
	public static class Res
	{
		public static Object Load( string path )
		{
			return Resources.Load( path );
		}

		// プレハブを読み込んで生成
		public static UnityEngine.GameObject Instantiate( string path )
		{
			UnityEngine.GameObject prefab = Resources.Load( path ) as UnityEngine.GameObject;
			if( prefab == null )
			{
				Debug.LogWarning( "prefab not found:" + path );
				return null;
			}
			return Object.Instantiate( prefab ) as UnityEngine.GameObject;
		}
	}

	/// <summary>
	/// 破棄
	/// </summary>
	public static class Destroy
	{
		// 子を全て破棄
		public static void Children( UnityEngine.GameObject parent )
		{
			foreach( Transform child in parent.transform )
			{
				// Object.Destroy takes effect at the end of the frame, so the children stay in the
				// hierarchy and this loop is not disturbed.
				Object.Destroy( child.gameObject );
			}
		}
	}

	/// <summary>
	/// 子(孫以下も含む)を名前で探す
	/// </summary>
	public static class FindChild
	{
		public static UnityEngine.Transform Transform( string name, UnityEngine.GameObject parent )
		{
			return Find( name, parent.transform );
		}

		public static UnityEngine.GameObject GameObject( string name, UnityEngine.GameObject parent )
		{
			UnityEngine.Transform t = Find( name, parent.transform );
			return t != null ? t.gameObject : null;
		}

		public static UISprite Sprite( string name, UnityEngine.GameObject parent )
		{
			return Get<UISprite>( name, parent );
		}

		public static UILabel Label( string name, UnityEngine.GameObject parent )
		{
			return Get<UILabel>( name, parent );
		}

		public static UIApeCheckbox ApeCheckbox( string name, UnityEngine.GameObject parent )
		{
			return Get<UIApeCheckbox>( name, parent );
		}

		// 子の全ての T (非アクティブも含む)
		public static T[] GetAll<T>( UnityEngine.Transform parent ) where T : Component
		{
			// GetComponentsInChildren also returns the parent's own component, and the true
			// argument includes inactive objects.
			return parent.GetComponentsInChildren<T>( true );
		}

		private static T Get<T>( string name, UnityEngine.GameObject parent ) where T : Component
		{
			UnityEngine.Transform t = Find( name, parent.transform );
			return t != null ? t.GetComponent<T>() : null;
		}

		// 子孫から探す. 無ければ直下から (プレハブの無い仮オブジェクトは空の子を返す)
		private static UnityEngine.Transform Find( string name, UnityEngine.Transform parent )
		{
			// Transform.Find also takes a slash-separated path such as a/b, which Search never
			// matches, so the fallback is what resolves paths.
			return Search( name, parent ) ?? parent.Find( name );
		}

		private static UnityEngine.Transform Search( string name, UnityEngine.Transform parent )
		{
			// Pre-order: a child's whole subtree is searched before its next sibling, so a deep
			// match under an earlier child beats a shallow one under a later sibling.
			foreach( UnityEngine.Transform child in parent )
			{
				if( child.name == name )
				{
					return child;
				}
				UnityEngine.Transform found = Search( name, child );
				if( found != null )
				{
					return found;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// 子を探して値を設定
	/// </summary>
	public static class FindChildSet
	{
		public static void Label( UnityEngine.GameObject parent, string name, string text )
		{
			UILabel label = FindChild.Label( name, parent );
			// A missing child, or one without a UILabel, leaves nothing changed and raises no
			// error.
			if( label != null )
			{
				label.text = text;
			}
		}
	}
}
