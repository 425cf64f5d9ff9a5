/*
 * A popup with a passive skill's name and note. Refresh stores the close callback, and a click
 * runs the callback and destroys the popup.
 */
using UnityEngine;

/// <summary>
/// パッシブアビリティの説明ポップアップ. 押すと閉じる.
/// </summary>
public class HeroDetailAbilityExplanation : MonoBehaviour
{
	public UILabel m_labelName;
	public UILabel m_labelNote;

	private System.Action m_OnClose;

	public static HeroDetailAbilityExplanation Create()
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Unit/HeroDetailAbilityExplanation" );
		return obj.GetComponent<HeroDetailAbilityExplanation>();
	}

	public void Refresh( PassiveSkillInfo info, System.Action onClose )
	{
		m_OnClose = onClose;
		// A null info still stores the callback but leaves the labels as they were.
		if( info != null ) {
			m_labelName.text = info.name;
			m_labelNote.text = info.note;
		}
	}

	void OnClick()
	{
		if( m_OnClose != null ) {
			m_OnClose();
		}
		Destroy( gameObject );
	}
}
