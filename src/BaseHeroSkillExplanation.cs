/*
 * Shows a skill's name label and level badge, both found among this object's children. Init runs
 * once from Awake, guarded by m_bInited, so a repeated call does nothing.
 */
using UnityEngine;

public class BaseHeroSkillExplanation : MonoBehaviour
{
	//  定数.
	const int kDefalutFontSizePx = 26;
	const int kSmallFontSizePx = 24;
	const int kExplanationLimitPx = 490;


	UILabel m_labelName;
	UISprite m_spriteSkillLv;

	/// <summary>
	/// Indexed directly by skill level in SetLv; levels 0 and 1 have no badge.
	/// </summary>
	private static readonly string[] s_LvNameArr = { null, null, "awake", "Sper_awake", "God_awake" };

	protected bool m_bInited = false;

	void Awake()
	{
		Init();
	}

	public virtual void Init()
	{
		if( m_bInited ) {
			return;
		}
		m_bInited = true;

		GameObject ctrl = this.gameObject;
		m_labelName = WidgetUtil.FindChild.Label( "LabelName", ctrl );
		m_spriteSkillLv = WidgetUtil.FindChild.Sprite( "SpriteLv", ctrl );
	}

	public virtual void Refresh( ActiveSkillInfo info )
	{

		if( info == null ) {
			Debug.LogWarning( "ActiveSkillInfo is null why?" );
			return;
		}

		/* 左サイド */
		SetName( info.name );
		SetLv( info.level );
	}

	public virtual void RefreshEmpty()
	{
		m_labelName.cachedGameObject.SetActive( false );
		m_spriteSkillLv.cachedGameObject.SetActive( false );
	}

	/// <summary>
	/// A null name hides the label; any other string, including an empty one, shows it.
	/// </summary>
	public void SetName( string sz )
	{
		m_labelName.cachedGameObject.SetActive( sz != null );
		m_labelName.text = sz;
	}

	/// <summary>
	/// Levels of 2 or more show the badge named by the array slot, for example level 3 uses index
	/// 3; lower levels hide it.
	/// </summary>
	public virtual void SetLv( int n )
	{
		if( m_spriteSkillLv == null ) {
			return;
		}

		if( n >= 2 ) {
			m_spriteSkillLv.cachedGameObject.SetActive( true );
			m_spriteSkillLv.spriteName = s_LvNameArr[n];
			m_spriteSkillLv.MakePixelPerfect();

		} else {
			m_spriteSkillLv.cachedGameObject.SetActive( false );
		}
	}
}
