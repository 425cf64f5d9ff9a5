/*
 * Adds the skill note to the name and level display from the base class; the note label is
 * optional.
 */
using UnityEngine;

/// <summary>
/// ヒーロー詳細のアクティブスキル: 名前とレベルに加えて説明文.
/// </summary>
public class HeroDetailSkillExplanation : BaseHeroSkillExplanation
{
	public UILabel m_labelNote;

	public override void Refresh( ActiveSkillInfo info )
	{
		base.Refresh( info );
		if( info != null && m_labelNote != null ) {
			m_labelNote.text = info.note;
		}
	}
}
