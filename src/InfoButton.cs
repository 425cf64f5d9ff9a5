/*
 * Opens a help page in a web view dialog under m_WebviewRoot, choosing the page path from the
 * InfoType set in the inspector.
 */
using UnityEngine;

//製品毎の内容をここに記載する
public class InfoButton : MonoBehaviour {

	[SerializeField]
	private GameObject m_WebviewRoot;

	[SerializeField]
	private InfoType m_infoType;

	/// <summary>
	/// 種類によってURLを変える
	/// </summary>
	private enum InfoType
	{
		None,

		UnitTop,		//パーティメニュー
	}

	//InfoTypeの並びと同じ
	private string[] s_InfoTypeArr = new string[]
	{
		string.Empty,
		"help/about_hero",	//パーティメニュー
	};

	// Use this for initialization
	void Start () {
		m_WebviewRoot.transform.localPosition = new Vector3(0, 0, -100);
	}

	void OnClickHelp()
	{
		// The enum value indexes s_InfoTypeArr, so the array must keep the enum's order. None maps
		// to an empty path.
		string url = s_InfoTypeArr[(int)m_infoType];
		WebviewDialog.CreateWebviewWindow(url, null, m_WebviewRoot);
	}
}
