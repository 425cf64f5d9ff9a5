/*
 * Shows an active skill's name and level-up comment, with a lock mark while that level is not
 * unlocked. A click runs the close callback and destroys the popup.
 */
using UnityEngine;

/// <summary>
/// 覚醒の説明ポップアップ. 押すと閉じる.
/// </summary>
public class HeroDetailArousalExplanation : MonoBehaviour
{
	public UILabel m_labelName;
	public UILabel m_labelNote;
	public GameObject m_goLock;

	private System.Action m_OnClose;

	public static HeroDetailArousalExplanation Create()
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Unit/HeroDetailArousalExplanation" );
		return obj.GetComponent<HeroDetailArousalExplanation>();
	}

	// bUnlocked: そのレベルまで覚醒済み
	public void Refresh( ActiveSkillInfo info, bool bUnlocked, System.Action onClose )
	{
		m_OnClose = onClose;
		if( info != null ) {
			m_labelName.text = info.name;
			m_labelNote.text = info.lv_up_comment;
		}
		// The lock is updated even when info is null.
		m_goLock.SetActive( !bUnlocked );
	}

	void OnClick()
	{
		if( m_OnClose != null ) {
			m_OnClose();
		}
		Destroy( gameObject );
	}
}
