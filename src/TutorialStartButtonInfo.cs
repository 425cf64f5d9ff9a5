/*
 * Tutorial overlay button made from a prefab. Its click finds StageDetailInfo on the parent
 * transform and sends that component OnClickStart with its Single button. If the parent has no
 * StageDetailInfo, the click does nothing.
 */
using UnityEngine;

/// <summary>
/// チュートリアルでステージ詳細のソロ開始ボタンの上に重ねるボタン. 押すと親のステージ詳細でソロ開始を押したことにする.
/// </summary>
public class TutorialStartButtonInfo : MonoBehaviour
{
	public static TutorialStartButtonInfo Create()
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Tutorial/TutorialStartButton" );
		return obj.GetComponent<TutorialStartButtonInfo>();
	}

	void OnClick()
	{
		StageDetailInfo detail = transform.parent.GetComponent<StageDetailInfo>();
		if( detail != null ) {
			detail.SendMessage( "OnClickStart", detail.m_buttons[(int)StageDetailInfo.eButtonType.Single] );
		}
	}
}
