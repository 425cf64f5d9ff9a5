/*
 * A name entry popup created from its prefab. Set stores the callback that OK passes the typed
 * name to. CloseTutorialNameEntry destroys the popup and then runs the closed action.
 */
using UnityEngine;

/// <summary>
/// チュートリアルの名前入力ポップアップ. OK で入力した名前を知らせ, 閉じる時は閉じ終わりを知らせて消える.
/// </summary>
public class TutorialNameEntryPopUpInfo : MonoBehaviour
{
	public UIInput m_input;
	public GameObject m_ok_btn;

	private System.Action<string> m_callback;

	public static TutorialNameEntryPopUpInfo Create()
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Tutorial/TutorialNameEntryPopUp" );
		return obj.GetComponent<TutorialNameEntryPopUpInfo>();
	}

	public void Set( System.Action<string> callback )
	{
		m_callback = callback;
	}

	public void CloseTutorialNameEntry( System.Action closed )
	{
		// Unity defers Destroy to the end of the frame, so the closed action runs while the object
		// still exists.
		Destroy( gameObject );
		if( closed != null ) {
			closed();
		}
	}

	void OnClickOk()
	{
		// 空の名前は送らない
		if( string.IsNullOrEmpty( m_input.text ) ) {
			return;
		}
		if( m_callback != null ) {
			m_callback( m_input.text );
		}
	}
}
