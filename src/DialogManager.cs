/*
 * Builds modal dialogs from a DialogDesc. CreateDialog instantiates a prefab, and Initialize fills
 * its labels and shifts its widgets by the descriptor's offsets. OK, cancel, the back button or a
 * ReqClose request all end in a reverse tween, and when that tween completes the result is
 * reported and the dialog is destroyed. While a dialog is open, its OnClickCancel replaces the
 * back-button callback, and the previous callback is put back when the dialog closes. The
 * descriptor's m_state moves from Open, optionally to ReqClose, then to Close, and it is shared
 * between the caller and the dialog instance.
 */
using UnityEngine;

public class SystemConnect : MonoBehaviour
{
	public UITweener		m_tweener;

	public void SetDisplay( bool b_disp ) {
		gameObject.SetActive( b_disp );
	}
}


public class DialogDesc
{
	public DialogCallback	m_callback	= null;
	public eDialogType		m_type		= eDialogType.Normal;
	public string			m_title		= string.Empty;
	public string			m_message	= string.Empty;
	public string			m_ok		= string.Empty;
	public string			m_cancel	= null;
	public GameObject		m_parent	= null;
	public eDialogState		m_state		= eDialogState.None;
	public Vector3			m_panel_scale		= new Vector3( 0, 0, 0);
	public Vector3			m_panel_position	= new Vector3( 0, 0, 0);
	public Vector3			m_ok_position		= new Vector3( 0, 0, 0);
	public Vector3			m_cancel_position	= new Vector3( 0, 0, 0);
	public Vector3			m_title_position	= new Vector3( 0, 0, 0);
	public Vector3			m_message_position	= new Vector3( 0, 0, 0);
	public UIWidget.Pivot	m_pivot				= UIWidget.Pivot.Center;

	public void ReqClose()
	{
		// A request on a dialog that is already closed is ignored, so the state never leaves
		// Close.
		if( m_state != eDialogState.Close ) {
			m_state = eDialogState.ReqClose;
		}
	}
}



/// <summary>
/// ダイアログ生成クラス
/// </summary>
public class SystemDialog : MonoBehaviour
{
	protected		DialogDesc	m_desc			= null;
	public			UILabel		labelTitle		= null;
	public			UILabel		labelMessage	= null;
	public			UILabel		labelOk			= null;
	public			UILabel		labelCancel		= null;
	public			GameObject	objOk			= null;
	public			GameObject	objCancel		= null;
	public			GameObject	objPanel		= null;
	public			UITweener	tweener			= null;

	/// <summary>
	/// This is the result handed to m_callback; both click handlers set it before the reverse tween
	/// starts.
	/// </summary>
	private			bool		m_bOK			= true;
	protected		System.Action	m_btn_callback	= null;

	/// <summary>
	/// ダイアログ作成
	/// </summary>
	public static SystemDialog CreateDialog( DialogDesc desc )
	{
		desc.m_state = eDialogState.Open;
		SystemDialog dlg = null;

		// Normal dialogs, and any dialog without a parent, use the SystemDialog prefab under the
		// system screen's dialog parent, and the descriptor's m_parent is overwritten with that
		// parent. Other types use the CommonDialog prefab under the given parent.
		if( desc.m_type == eDialogType.Normal || desc.m_parent == null ) {
			desc.m_parent = SceneManager.GetInstance().screen.m_dialog_parent;
			GameObject res = Resources.Load( "2D/Prefab/SystemDialog" ) as GameObject;
			GameObject obj = NGUITools.AddChild( desc.m_parent, res );
			dlg = obj.GetComponent<SystemDialog>();
			dlg.Initialize( desc );
		} else {
			GameObject res = Resources.Load( "2D/Prefab/CommonDialog" ) as GameObject;
			GameObject obj = NGUITools.AddChild( desc.m_parent, res );
			dlg = obj.GetComponent<CommonDialog>();
			dlg.Initialize( desc );
		}

		if( dlg != null && 
			desc.m_pivot != UIWidget.Pivot.Center && 
			dlg.labelMessage != null ) {
			dlg.labelMessage.pivot = desc.m_pivot;
		}

		// The back-button callback that was active before this dialog is saved here and restored
		// in TweenEventReceiver, so stacked dialogs hand the back button back in reverse order of
		// opening.
		dlg.m_btn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
		ApePlugin.ButtonInterface.SetBackBtnCallback(dlg.OnClickCancel);
		SoundManager.GetInstance().PlaySE( eSound.WINDOW_OPEN01 );

		return dlg;
	}

	// 独自タグの置き換え
	private string ReplaceTag(string str)
	{
		// Turns the custom tags into a newline and NGUI colour codes; for example
		// "<red>Error<br>Retry" becomes "[FF0000]Error", then a newline, then "Retry".
		str = str.Replace( "<br>", "\n" );
		
		str = str.Replace("<red>", "[FF0000]");
		str = str.Replace("<black>", "[000000]");
		str = str.Replace("<white>", "[FFFFFF]");
		str = str.Replace("<yellow>", "[FFFF00]");

		return str;
	}

	/// <summary>
	/// ダイアログ作成
	/// </summary>
	public virtual void Initialize( DialogDesc desc )
	{
		m_desc = desc;
		if( DLEF.Dialog ) {
			Debug.Log( "Dialog open:" + m_desc.m_type );
		}

		if( objPanel != null ) {
			// Offsets are added to the prefab's own values, so the all-zero defaults in DialogDesc
			// leave the layout unchanged; the scale is added, not multiplied.
			objPanel.transform.localScale += desc.m_panel_scale;
			objPanel.transform.localPosition += desc.m_panel_position;
		}

		if( labelTitle != null ) {
			labelTitle.text = m_desc.m_title;
			labelTitle.transform.localPosition += desc.m_title_position;
		}

		if( labelMessage != null ) {
			// The converted text is written back into the descriptor, so the caller's DialogDesc
			// is changed.
			m_desc.m_message = ReplaceTag(m_desc.m_message);
			labelMessage.text = m_desc.m_message;
			labelMessage.transform.localPosition += desc.m_message_position;
		}

		// With the defaults (m_ok empty but not null, m_cancel null), the second branch runs: only
		// the OK button shows, moved to x = 0. A null m_ok hides both buttons when both exist.
		if( desc.m_ok != null && desc.m_cancel != null ) {
			if( objOk != null && objCancel != null ) {
				labelOk.text = desc.m_ok;
				labelCancel.text = desc.m_cancel;
				labelOk.transform.localPosition += desc.m_ok_position;
				labelCancel.transform.localPosition += desc.m_cancel_position;
				objOk.transform.localPosition += desc.m_ok_position;
				objCancel.transform.localPosition += desc.m_cancel_position;
			}
		} else if( desc.m_ok != null && desc.m_cancel == null ) {
			if( objOk != null ) {
				labelOk.text = desc.m_ok;
				Transform tr = objOk.transform;
				Vector3 pos = tr.localPosition;
				tr.localPosition = new Vector3( 0, pos.y, pos.z );
				tr.localPosition += desc.m_ok_position;
			}
			if( objCancel != null ) {
				objCancel.SetActive( false );
			}
		} else {
			if( objOk != null && objCancel != null ) {
				objOk.SetActive( false );
				objCancel.SetActive( false );
			}
		}

		switch( desc.m_type ) {
		case eDialogType.Normal:	// 自分で立ち上げる物
			break;
		default:					// SetParentで指定したオブジェクトレイヤの下に作る
			// Puts the whole dialog on the parent object's layer.
			WidgetUtil.Set.Layer( this.gameObject.transform, m_desc.m_parent.layer );
			break;
		}
	}

	public void setPivot(UIWidget.Pivot pivot)
	{
		labelMessage.pivot = pivot;
	}

	void Update()
	{
		// The state goes back to Open and the tweener is disabled first, because OnClickCancel
		// returns early while the tweener is enabled. After that the cancel path runs as if the
		// user had pressed cancel.
		if( m_desc.m_state == eDialogState.ReqClose ) {
			m_desc.m_state = eDialogState.Open;
			tweener.enabled = false;
			OnClickCancel();
		}
	}

	/// <summary>
	/// Okボタンの処理
	/// </summary>
	private void OnClickOk()
	{
		// An enabled tweener means the open or close animation is still running, so clicks are
		// ignored until it finishes.
		if( tweener.enabled ) {
			return;
		}
		ApePlugin.ButtonInterface.SetBackBtnCallback(null);
		tweener.Play( false );
		m_bOK = true;
		if( m_desc.m_cancel == null ) {
			SoundManager.GetInstance().PlaySE( eSound.WINDOW_CLOSE );
		} else {
			SoundManager.GetInstance().PlaySE( eSound.BUTTON_1 );
		}
	}

	/// <summary>
	/// キャンセルボタンの処理
	/// </summary>
	private void OnClickCancel()
	{
		if( tweener.enabled ) {
			return;
		}
		SoundManager.GetInstance().PlaySE( eSound.BUTTON_4 );
		ApePlugin.ButtonInterface.SetBackBtnCallback(null);
		m_bOK = false;
		tweener.Play( false );
	}

	/// <summary>
	/// ダイアログのtweenが完了した時にコールされる
	/// </summary>
	private void TweenEventReceiver( UITweener sender )
	{
		// Only the end of the reverse (closing) tween finishes the dialog, and the end of the
		// opening tween does nothing. The order is: restore the saved back callback, report the
		// result, mark the state Close, then destroy the object.
		if( sender.direction == AnimationOrTween.Direction.Reverse ) {
			ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);
			if( m_desc.m_callback != null ) {
				m_desc.m_callback( m_bOK );
			}
			m_desc.m_state = eDialogState.Close;
			Object.Destroy( gameObject );
		}
	}

}
