/*
 * A dialog created under a parent with a close callback. Setup fills in the share count and the
 * point gain with a plus sign, and OK runs the callback and then destroys the dialog.
 */
using UnityEngine;

/// <summary>
/// 支援ヒーローが使われた回数ともらったガチャポイントを知らせるダイアログ. OK で閉じて呼び出し元へ戻る.
/// </summary>
public class GachaPointDialog : MonoBehaviour
{
	public UILabel m_labelShareCount;
	public UILabel m_labelGachaPoint;

	private System.Action m_CloseCallback;

	public static GachaPointDialog Create( GameObject parent, System.Action closeCallback )
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Home/GachaPointDialog" );
		WidgetUtil.Set.Parent( obj, parent );
		GachaPointDialog dlg = obj.GetComponent<GachaPointDialog>();
		dlg.m_CloseCallback = closeCallback;
		return dlg;
	}

	public void Setup( int shareCount, int addGachaPoint )
	{
		m_labelShareCount.text = shareCount.ToString();
		m_labelGachaPoint.text = "+" + addGachaPoint.ToString();
	}

	void OnClickOk()
	{
		if( m_CloseCallback != null ) {
			// The callback runs before Destroy, while the dialog object still exists.
			m_CloseCallback();
		}
		Destroy( gameObject );
	}
}
