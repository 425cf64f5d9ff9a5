/*
 * A tutorial area button that stores a callback and shows the first area name of the given world.
 * When clicked, it passes its own GameObject to the callback.
 */
using UnityEngine;

/// <summary>
/// チュートリアルのエリア選択ボタン: チュートリアルのワールドの最初のエリア名を出し, 押されたら知らせる.
/// </summary>
public class TutorialAreaButtonInfo : MonoBehaviour
{
	public UILabel m_labelAreaName;

	private System.Action<GameObject> m_callback;

	public static TutorialAreaButtonInfo Create()
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Tutorial/TutorialAreaButton" );
		return obj.GetComponent<TutorialAreaButtonInfo>();
	}

	public void SetAreaName( BattleWorldInfo world_info, System.Action<GameObject> callback )
	{
		m_callback = callback;
		// A null or empty area list leaves the prefab label text unchanged.
		if( world_info.area_list != null && world_info.area_list.Length > 0 ) {
			m_labelAreaName.text = world_info.area_list[0].area_name;
		}
	}

	void OnClick()
	{
		if( m_callback != null ) {
			m_callback( gameObject );
		}
	}
}
