/*
 * Shows a window with an OK button. Creating a new popup destroys the previous one, which is
 * tracked in a static field. Pressing OK calls the callback with 0 and destroys the popup.
 */
using UnityEngine;

internal class GUIPopup : MonoBehaviour
{
	private PopupCallback	m_callback			= null;
	private string			m_title				= string.Empty;
	private Rect			m_popup_rect 		= new Rect();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	private GUIPopup(){}

	private static GUIPopup ms_instance = null;

	private void Awake() {
		gameObject.name = "GUIPopup";
	}

	/// <summary>
	/// GUIPopup作成
	/// </summary>
	static public GUIPopup Create( string title, Rect rect, PopupCallback callback = null ){
		GameObject new_object = new GameObject();
		GUIPopup popup = new_object.AddComponent<GUIPopup>();
		popup.m_popup_rect = rect;
		popup.m_title = title;
		popup.m_callback = callback;
		if( ms_instance != null ){
			Destroy( ms_instance.gameObject );
		}
		ms_instance = popup;

		return popup;
	}

	private void OnGUI(){
		m_popup_rect = GUI.Window( 0, m_popup_rect, Window, m_title );
	}

	private void Window(int window_id)
	{
		// The OK button spans the window width minus 20-pixel side margins and sits 20 pixels
		// above the window's bottom edge.
		if( GUI.Button( new Rect( 20, m_popup_rect.height - 20 - 50, m_popup_rect.width - 40, 50 ), "OK" ) ){
			if( m_callback != null ){
				m_callback( 0 );
			}
			GameObject.Destroy( gameObject );
		}
	}
}
