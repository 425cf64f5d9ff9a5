/*
 * Holds the emblem master list and the default emblem id, and looks up an emblem by its id.
 */
using UnityEngine;

public class EmblemMstInfo
{
	public int emblem_mst_id = System.Int32.MinValue;
	public string emblem_name;
	public int emblem_grade = System.Int32.MinValue;
}

public class daEmblem : WebAPIResponseBase
{
	public EmblemMstInfo[] emblem_mst_info;
	public int default_emblem_mst_id = System.Int32.MinValue;

	public EmblemMstInfo GetEmblemInfo(int emblem_mst_id)
	{
		// A null or empty list is logged and returns null before any search. Otherwise the first
		// entry with a matching id is returned, or null with a log line when none matches.
		if (this.emblem_mst_info == null || this.emblem_mst_info.Length <= 0)
		{
			Debug.Log("PlayerEmblemInfo is not have.");
			return null;
		}

		EmblemMstInfo find_emblem_info = null;
		foreach (EmblemMstInfo info in this.emblem_mst_info)
		{
			if (emblem_mst_id == info.emblem_mst_id)
			{
				find_emblem_info = info;
				break;
			}
		}

		if (find_emblem_info == null)
		{
			Debug.Log("EmblemMstInfo(emblem_mst_id =" + emblem_mst_id + ") is not have.");
		}
		
		return find_emblem_info;
	}
}
