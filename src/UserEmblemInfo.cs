/*
 * Builds an emblem widget under a parent. Create returns null when the emblem master is not loaded
 * or has no entry for the ID. Otherwise it loads the prefab from Resources, adds it as a child,
 * copies the parent's layer onto it and fills the name label. SetDepth puts the name one step
 * above the frame.
 */
using UnityEngine;
using RENLELIA.Sequence.Common;

/// <summary>
/// ユーザーの称号(エンブレム)表示
/// </summary>
public class UserEmblemInfo : MonoBehaviour
{
	public UILabel m_emblem_name;
	public UISprite m_emblem_frame;

	/// <summary>
	/// 称号を parent の下に作る。称号マスタに無いIDなら作らずに null を返す。
	/// </summary>
	public static UserEmblemInfo Create(GameObject parent, int emblem_mst_id)
	{
		if (DataManager.emblem == null)
		{
			return null;
		}
		EmblemMstInfo emblem = DataManager.emblem.GetEmblemInfo(emblem_mst_id);
		if (emblem == null)
		{
			return null;
		}

		GameObject prefab = Resources.Load(PrefabPath.Emblem.UserEmblem) as GameObject;
		prefab = NGUITools.AddChild(parent, prefab);
		// Putting the widget on the parent's layer lets the same cameras that draw the parent draw
		// it too.
		WidgetUtil.Set.Layer(prefab.transform, parent.layer);

		UserEmblemInfo script = prefab.GetComponent<UserEmblemInfo>();
		script.m_emblem_name.text = emblem.emblem_name;
		return script;
	}

	/// <summary>
	/// 称号のウィジェットを指定の深度にそろえる
	/// </summary>
	public void SetDepth(int depth)
	{
		m_emblem_frame.depth = depth;
		m_emblem_name.depth = depth + 1;
	}
}
