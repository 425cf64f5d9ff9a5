/*
 * Fills the name label from the unit's nickname field, not its name, and the comment label from
 * its comment.
 */
using UnityEngine;

/// <summary>
/// キャラの名前と説明文.
/// </summary>
public class HeroDetailCharExplanation : MonoBehaviour
{
	public UILabel m_labelName;
	public UILabel m_labelComment;

	public void Refresh( PlayerMstUnit p )
	{
		m_labelName.text = p.unit_info.nickname;
		m_labelComment.text = p.unit_info.comment;
	}
}
