/*
 * Shows a dialog for an eMessageCode. ExHandle looks the code up in the system table first and, on
 * a hit, requests a system dialog. Otherwise it builds a common dialog from the common table,
 * filled with MessageExDesc values and extra flags. Both paths copy text and layout through
 * SetDesc, and the description returned is the same object handed to SceneManager.
 */
using UnityEngine;

/// <summary>
/// メッセージ表示. eMessageCode から Message の表を引いてダイアログをリクエストし、閉じたら callback で結果を返す.
/// システムの表にあるメッセージはシステムダイアログ、それ以外は共通ダイアログ(MessageExDesc の値を埋めた物).
/// </summary>
public static class MessageHandle
{
	/// <summary>
	/// メッセージを表示する. 返したダイアログ情報で ReqClose できる.
	/// </summary>
	public static DialogDesc Handle( eMessageCode code, DialogCallback callback = null, MessageExDesc ex_desc = null, GameObject parent = null )
	{
		// A null message means the table text is used.
		return ExHandle( code, null, callback, ex_desc, parent );
	}

	/// <summary>
	/// メッセージを表示する. message が空でなければ表の本文の代わりに使う.
	/// </summary>
	public static DialogDesc ExHandle( eMessageCode code, string message, DialogCallback callback = null, MessageExDesc ex_desc = null, GameObject parent = null )
	{
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();

		Message.MessageDesc msg = Message.GetMessageDesc( code );
		if( msg != null )
		{
			// システムメッセージ
			DialogDesc desc = new DialogDesc();
			SetDesc( desc, msg, message );
			// A system message returns here, so ex_desc and parent are not used on this path.
			scene_mgr.RequestSystemDialog( callback, desc );
			return desc;
		}

		// 共通メッセージ
		if( ex_desc == null )
		{
			// A default MessageExDesc lets the common lookup and the flag copies below run when
			// the caller passes none.
			ex_desc = new MessageExDesc();
		}
		msg = Message.GetCommonMessageDesc( code, ex_desc );
		CommonDialogDesc common = new CommonDialogDesc();
		SetDesc( common, msg, message );
		common.m_param_data1	= msg.param1;
		common.m_param_data2	= msg.param2;
		common.m_bUseCancel		= ex_desc.useClose;
		common.m_CloseCallback	= ex_desc.closeCallback;
		common.m_bUseLawLink	= ex_desc.useLawLink;
		common.m_parent			= parent;
		scene_mgr.RequestCommonDialog( callback, common );
		return common;
	}

	// 表の内容をダイアログ情報に写す
	private static void SetDesc( DialogDesc desc, Message.MessageDesc msg, string message )
	{
		desc.m_title			= msg.title;
		// An empty override keeps the table text; a null result is turned into an empty string
		// just below.
		desc.m_message			= string.IsNullOrEmpty( message ) ? msg.message : message;
		desc.m_ok				= msg.ok;
		desc.m_cancel			= msg.no;
		desc.m_panel_scale		= msg.panel_relative_scale;
		desc.m_panel_position	= msg.panel_relative_pos;
		desc.m_ok_position		= msg.ok_relative_pos;
		desc.m_cancel_position	= msg.cancel_relative_pos;
		desc.m_title_position	= msg.title_relative_pos;
		desc.m_message_position	= msg.message_relative_pos;
		desc.m_pivot			= msg.pivot;
		if( desc.m_message == null )
		{
			desc.m_message = string.Empty;
		}
	}
}
