/*
 * Tutorial overlay button made from its prefab by Create. Set stores a callback, and each OnClick
 * passes this button's own GameObject to it. While no callback is set, a click does nothing.
 */
using UnityEngine;

/// <summary>
/// チュートリアルのスペシャルエリア画面で通常(ソロ)エリアへ入るボタン.
/// </summary>
public class TutorialSoloAreaEnterButtonInfo : MonoBehaviour
{
	private System.Action<GameObject> m_callback;

	public static TutorialSoloAreaEnterButtonInfo Create()
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Tutorial/TutorialSoloAreaEnterButton" );
		return obj.GetComponent<TutorialSoloAreaEnterButtonInfo>();
	}

	public void Set( System.Action<GameObject> callback )
	{
		m_callback = callback;
	}

	void OnClick()
	{
		if( m_callback != null ) {
			m_callback( gameObject );
		}
	}
}
