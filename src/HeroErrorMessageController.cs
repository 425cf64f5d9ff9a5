/*
 * Both public setters go through Show and differ only in color: red for errors, yellow for
 * warnings.
 */
using UnityEngine;

/// <summary>
/// ユニット画面のエラー・警告メッセージ. 空のメッセージなら隠す.
/// </summary>
public class HeroErrorMessageController : MonoBehaviour
{
	public UILabel m_labelMessage;

	public void SetErrorMessage( string msg )
	{
		Show( msg, UnitDefine.kColorRed );
	}

	public void SetWarningMessage( string msg )
	{
		Show( msg, UnitDefine.kColorYellow );
	}

	public void Hide()
	{
		gameObject.SetActive( false );
	}

	private void Show( string msg, Color c )
	{
		// Null or empty text hides the whole object rather than showing an empty label.
		if( string.IsNullOrEmpty( msg ) ) {
			Hide();
			return;
		}
		gameObject.SetActive( true );
		m_labelMessage.text = msg;
		m_labelMessage.color = c;
	}
}
