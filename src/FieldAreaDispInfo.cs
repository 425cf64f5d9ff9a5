using UnityEngine;

/// <summary>
/// フィールドのエリア画面の表示情報.
/// </summary>
public class FieldAreaDispInfo : MonoBehaviour
{
	/// @details スペシャルエリアボタン
	public GameObject BtnSpecialArea;

	/// @details チュートリアル終了のお知らせPopUp
	public GameObject TutorialEndPop;

	/// @details チュートリアルPopUpの置き場
	public GameObject PanelTutorial;
}
