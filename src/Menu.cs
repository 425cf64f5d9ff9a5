/*
 * Holds the scene's Menu singleton, which toggles an input mask, creates the header prefab under
 * m_Header in Awake, and opens a web view under m_WebView. A mask turned on with a watch object is
 * released by Update once that object is gone.
 */
using System.Collections;
using UnityEngine;

public class Menu : MonoBehaviour 
{
	// Mask -------------------------------------------------
	public GameObject	m_Mask;
	// フェード専用
	public UISprite		m_Fade;
	// ヘッダー
	public GameObject	m_Header;
	
	public GameObject m_nullTutorial;

	[SerializeField]
	private GameObject m_WebView;

	private static Menu m_Instance = null;
	private IEnumerator m_ChangeCoroutine = null;

	private GameObject checkGo;
	private bool isCheckObject;

	public static Menu GetInstance()
	{
		return m_Instance;
	}

	private void Awake()
	{
		m_Instance = this;
		SetEnableMask(false);
		HeaderController.createInstance(m_Header);
	}

	/*
	 * フラグが無いのにSetEnableMask呼んじゃうとやだ
	 */
	static public void ReqSetEnableMask(bool b_flag, GameObject go=null){
		if(Menu.GetInstance() != null){
			Menu.GetInstance().SetEnableMask(b_flag, go);
		}
	}

	// マスクの有効かと、次画面への遷移を担当していたが遷移はMenuの役割ではないので
	// 遷移はSceneManagerに委譲する。
	public void SetEnableMask(bool isEnable, GameObject go=null)
	{
		if (isEnable) {
			if( isEnableMask()) {
				Debug.LogWarning("SetEnableMask:すでにEnable状態だけど大丈夫？");
			}
			
			checkGo = go;
			if(checkGo != null){isCheckObject = true;}
		} else {
			if(go != null){
				Debug.LogWarning("SetEnableMask:falseの時にgoいれても意味ないよ");
			}
			
			checkGo = null;
			isCheckObject = false;
		}

		// The mask object's activeSelf is the only mask state; isEnableMask reads it back.
		m_Mask.SetActive(isEnable);
	}
	
	void Update () {
		// checkGo == null is also true for a destroyed Unity object, because UnityEngine.Object
		// overrides ==. The mask therefore lifts on the first frame after the watched object is
		// destroyed.
		if(isCheckObject && checkGo == null){
			Debug.LogWarning("Checkオブジェクトによるマスク解除");
			SetEnableMask(false);
		}
	}
	
	public bool isEnableMask() {
		return m_Mask.activeSelf;
	}

	public void CreateWebView(string url, System.Action<string> callback){
		WebviewDialog.CreateWebviewWindow (url, null, m_WebView);
	}
}
