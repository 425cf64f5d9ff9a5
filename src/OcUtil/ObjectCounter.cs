/*
 * Builds a debug snapshot of the loaded UnityEngine.Object instances returned by
 * Resources.FindObjectsOfTypeAll, grouped by namespace, then type name, then object name. Each
 * leaf list holds the objects that share a type and a name. CreateotFilterTable takes a fresh
 * snapshot on each call, and OtTableToCsvTree turns such a table into CSV text with one count per
 * name. The two methods share no state.
 */
using System.Collections.Generic;
using System.Text;

namespace OcUtil
{
	/// <summary>
	/// 生きている UnityEngine.Object を数えるデバッグ用の集計.
	/// 表: 名前空間 → 型名 → オブジェクト名 → オブジェクト.
	/// </summary>
	public static class ObjectCounter
	{
		/// <summary>
		/// Chooses which objects CreateotFilterTable puts into the table.
		/// </summary>
		public enum Filter
		{
			All,		// 全て
			HideFlag,	// シーンに属さない(GameObject・Component 以外の)オブジェクト
		}

		/// <summary>
		/// Namespaces and type names are kept in plain Dictionaries, so their output order is not
		/// sorted; only object names, held in a SortedList, come out sorted.
		/// </summary>
		public static Dictionary<string, Dictionary<string, SortedList<string, List<UnityEngine.Object>>>> CreateotFilterTable( Filter filter )
		{
			var table = new Dictionary<string, Dictionary<string, SortedList<string, List<UnityEngine.Object>>>>();
			foreach( UnityEngine.Object obj in UnityEngine.Resources.FindObjectsOfTypeAll( typeof(UnityEngine.Object) ) )
			{
				// HideFlag drops GameObjects and Components, leaving assets and other objects that
				// are not part of a scene.
				if( filter == Filter.HideFlag && ( obj is UnityEngine.GameObject || obj is UnityEngine.Component ) )
				{
					continue;
				}
				System.Type type = obj.GetType();
				// Types in the global namespace have a null Namespace, and a null Dictionary key
				// would throw, so they are grouped under the empty string.
				string ns = type.Namespace != null ? type.Namespace : string.Empty;

				Dictionary<string, SortedList<string, List<UnityEngine.Object>>> type_table;
				if( !table.TryGetValue( ns, out type_table ) )
				{
					type_table = new Dictionary<string, SortedList<string, List<UnityEngine.Object>>>();
					table.Add( ns, type_table );
				}
				SortedList<string, List<UnityEngine.Object>> name_table;
				if( !type_table.TryGetValue( type.Name, out name_table ) )
				{
					name_table = new SortedList<string, List<UnityEngine.Object>>();
					type_table.Add( type.Name, name_table );
				}
				// Objects that share a type and a name go into one list, so three materials with
				// the same name become one row with a count of 3.
				string name = obj.name != null ? obj.name : string.Empty;
				List<UnityEngine.Object> list;
				if( !name_table.TryGetValue( name, out list ) )
				{
					list = new List<UnityEngine.Object>();
					name_table.Add( name, list );
				}
				list.Add( obj );
			}
			return table;
		}

		/// <summary>
		/// 表を CSV にする. b_tree なら上の階層の列を同じ値の間は空にする.
		/// </summary>
		public static string OtTableToCsvTree( string title, Dictionary<string, Dictionary<string, SortedList<string, List<UnityEngine.Object>>>> table, bool b_tree )
		{
			StringBuilder sb = new StringBuilder();
			// The title goes on the first line and is followed by a fixed four-column header.
			sb.Append( title ).Append( "\nnamespace,type,name,count\n" );
			foreach( var ns in table )
			{
				bool first_ns = true;
				foreach( var type in ns.Value )
				{
					bool first_type = true;
					foreach( var name in type.Value )
					{
						// For example, with namespace N, type A holding names a and b, and type B
						// holding c, tree mode writes "N,A,a,1", ",,b,1", ",B,c,1". first_ns is
						// cleared after the first row of a namespace, and first_type after the
						// first row of each type.
						sb.Append( !b_tree || first_ns ? ns.Key : string.Empty ).Append( ',' );
						sb.Append( !b_tree || first_type ? type.Key : string.Empty ).Append( ',' );
						sb.Append( name.Key ).Append( ',' ).Append( name.Value.Count ).Append( '\n' );
						first_ns = false;
						first_type = false;
					}
				}
			}
			return sb.ToString();
		}
	}
}
