/*
 * A tutorial button created from its prefab. Set stores the click callback, which receives the
 * button's GameObject. SetTexture loads the entrance image asynchronously through
 * TutorialButtonUtil, using this component's coroutine.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// チュートリアルでフィールドトップのノーマルエリア入口の上に重ねるボタン.
/// </summary>
public class TutorialAreaEnterButtonInfo : MonoBehaviour
{
	public UITexture m_texture;

	private System.Action<GameObject> m_callback;

	public static TutorialAreaEnterButtonInfo Create()
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Tutorial/TutorialAreaEnterButton" );
		return obj.GetComponent<TutorialAreaEnterButtonInfo>();
	}

	public void Set( System.Action<GameObject> callback )
	{
		m_callback = callback;
	}

	// 入口の絵 (フィールドトップと同じもの)
	public void SetTexture()
	{
		StartCoroutine( TutorialButtonUtil.LoadTexture( m_texture, "Image/area_top_normal3" ) );
	}

	void OnClick()
	{
		if( m_callback != null ) {
			m_callback( gameObject );
		}
	}
}
