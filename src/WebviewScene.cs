/*
 * Opens a web view under m_WebViewRoot at start. It picks the credit or support page by the
 * current scene, and the help page for any other scene.
 */
using UnityEngine;

/// <summary>
/// ユーザーメニューのヘルプ・クレジット・お問い合わせ画面: シーンのページをWEBビューで出す
/// </summary>
public class WebviewScene : MonoBehaviour
{
	public GameObject m_WebViewRoot;

	void Start()
	{
		string url = GlobalDefine.WebviewHelpURL;
		switch( Singleton<SceneManager>.GetInstance().getCurrentScene() ) {
		case SceneDefine.SceneCredit:	url = GlobalDefine.WebviewCreditURL;	break;
		case SceneDefine.SceneSupport:	url = GlobalDefine.WebviewSupportURL;	break;
		}
		WebviewDialog.CreateWebviewWindow( url, null, m_WebViewRoot );
	}
}
