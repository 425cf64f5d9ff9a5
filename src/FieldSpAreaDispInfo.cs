/*
 * Holds the special-area screen's serialized UI references and forwards its button events to the
 * FieldSpArea that created it. Create instantiates the prefab under the controller's AreaRoot and
 * stores that controller, which every callback uses.
 */
using UnityEngine;

public class FieldSpAreaDispInfo : MonoBehaviour
{
	/* ================================================
	 * serialize variables
	 * ================================================ */
	/// @details ステージ一覧
	public GameObject m_stage_detail_node;

	/// @details 通常エリアボタン
	public GameObject m_btn_normal_area;

	/// @details 期間限定エリアチュートリアルPopUp
	public GameObject PanelTutorial;

	/// @details 宝クエストPopUp
	public GameObject PanelTreasureQuest;

	/// @details 背景
	public UITexture m_bg;

	/// @details 背景にかけるボカしマテリアル
	public Material m_mat_blur;

	/// @details エリア一覧スクロール
	public GameObject m_scroll;


	/// @details スペシャルエリア画面制御
	private FieldSpArea			m_field_sp_area;

	/// @details ページ切り替えを共通化させるためのコンポーネント
	public Pager				m_Pager;

	#region pubic_method

	/// <summary>
	/// Loads the prefab from Resources, adds it as an NGUI child of AreaRoot, and returns its
	/// component linked back to the controller.
	/// </summary>
	public static FieldSpAreaDispInfo Create( FieldSpArea spfield_controller )
	{
		GameObject parent	 = spfield_controller.AreaRoot;
		GameObject prefab	 = Resources.Load( "2D/Prefab/FieldSpArea/FieldSpAreaDispInfo" ) as GameObject;
		GameObject gameObject= NGUITools.AddChild( parent, prefab );

		// script設定
		FieldSpAreaDispInfo	 script	 = gameObject.GetComponent< FieldSpAreaDispInfo >();
		script.m_field_sp_area		 = spfield_controller;

		return	script;
	}
	#endregion
	#region ui_callback

	/// <summary>
	/// 通常エリアへ遷移
	/// </summary>
	private void OnClickNormalArea()
	{
		// Ignores the tap when no controller was linked through Create.
		if( this.m_field_sp_area == null )
		{
			return;
		}

		this.m_field_sp_area.OnClickNormalArea();
	}

	private void OnClickReturn()
	{
		if( this.m_field_sp_area == null )
		{
			return;
		}

		this.m_field_sp_area.OnClickReturn();
	}

	/// <summary>
	/// Page buttons rebuild the banner list without resetting the pager.
	/// </summary>
	public void NextPage()
	{
		this.m_field_sp_area.NextPage();
	}

	public void PrevPage()
	{
		this.m_field_sp_area.PrevPage();
	}

	#endregion
}
