/*
 * Draws an immediate-mode drop-down list: a title button toggles a scrollable one-column selection
 * grid below it, and a change of selection is reported through a callback. Create builds the
 * GameObject and styles. OnGUI draws the list and records the chosen index in m_select_id, and
 * Update compares that index with the last reported one to fire the callback and close the list.
 */
using UnityEngine;
using System.Collections.Generic;

internal class GUIComboBox : MonoBehaviour
{
	private bool							mb_show			= false;
	private string							m_title			= string.Empty;
	private Rect							m_view_rect;					
	private ComboBoxClickCallback			m_callback		= null;
	private List<GUIContent>				m_content_list	= new List<GUIContent>();
	private GUIStyle						m_content_style = new GUIStyle();
	private GUIStyle						m_content_list_style = new GUIStyle();
	private Rect							m_title_button_rect = new Rect( 0, 0, 0, 0 );
	private Rect							m_box_rect		= new Rect( 50,70,100,20 );
	/// <summary>
	/// -1 means nothing is chosen, so no callback fires until a row is picked; m_temp_select_id
	/// holds the last index reported.
	/// </summary>
	private int								m_select_id		= -1;
	private int								m_temp_select_id= -1;
	private Vector2							m_scroll_pos	= new Vector2( 0, 0 );
	private bool							m_visible		= true;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	private GUIComboBox(){}

	/// <summary>
	/// GUIComboBox作成
	/// </summary>
	static public GUIComboBox Create( string[] content_list, string title, Rect title_button_rect, ComboBoxClickCallback callback = null, float list_height = 100.0f ){
		GameObject new_object = new GameObject();
		GUIComboBox combo_box = new_object.AddComponent<GUIComboBox>();
		new_object.name = combo_box.GetType().ToString();

		if( content_list != null ){
			for( int i = 0; i < content_list.Length; i++ ){
				GUIContent content = new GUIContent( content_list[i] );
				combo_box.m_content_list.Add( content );
			}
		}
		combo_box.m_content_style.normal.textColor = Color.white;

		// 背景色の設定
		Texture2D hover_tex = new Texture2D( 2, 2 );
		Color[] pixColorList = new Color[4];
		for( int i = 0; i < pixColorList.Length; i++ ){
			pixColorList[i] = Color.red;
		}
		hover_tex.SetPixels( pixColorList );
		hover_tex.Apply();
		combo_box.m_content_style.hover.background = hover_tex;
		combo_box.m_content_style.onHover.background = hover_tex;

		// paddingの設定
		combo_box.m_content_style.padding.left = 4;
		combo_box.m_content_style.padding.right = 4;
		combo_box.m_content_style.padding.top = 4;
		combo_box.m_content_style.padding.bottom = 4;

		// 背景色の設定
		Texture2D normal_tex = new Texture2D( 2, 2 );
		pixColorList = new Color[4];
		for( int i = 0; i < pixColorList.Length; i++ ){
			pixColorList[i] = Color.blue;
		}
		normal_tex.SetPixels( pixColorList );
		normal_tex.Apply();
		combo_box.m_content_list_style.hover.background = normal_tex;
		combo_box.m_content_list_style.normal.background = normal_tex;

		combo_box.m_callback = callback;
		combo_box.m_title = title;
		combo_box.m_title_button_rect = title_button_rect;
		combo_box.m_box_rect = new Rect( title_button_rect.x, title_button_rect.y + title_button_rect.height, title_button_rect.width, 0);
		// The view extends 20 pixels past the button's width and is list_height tall, while the
		// content keeps the button's width.
		combo_box.m_view_rect = new Rect( title_button_rect.x, title_button_rect.y + title_button_rect.height, title_button_rect.width + 20, list_height );
		// The scroll position starts at the content rect's own origin, so the first row appears at
		// the top of the view.
		combo_box.m_scroll_pos = ( Vector2 )new Vector3( title_button_rect.x, title_button_rect.y + title_button_rect.height, 0 );
		return combo_box;
	}

	/// <summary>
	/// アイテム全体のRecr
	/// </summary>
	private Rect GetContentRect(){
		// The height is row height times row count, so 5 items of height 20 give 100. It reads
		// item 0, which requires a non-empty list; OnGUI ensures this because the list only opens
		// when items exist.
		Rect rect = new Rect( m_view_rect.x, m_box_rect.y, m_box_rect.width, m_content_style.CalcHeight( m_content_list[0], 1.0f ) * m_content_list.Count );
		return rect;
	}

	/// <summary>
	/// タイトルを変更する
	/// </summary>
	public void SetTitle( string title ){
		m_title = title;
	}

	/// <summary>
	/// 表示切り替え
	/// </summary>
	public void SetVisible( bool visible ){
		m_visible = visible;
	}

	private void OnGUI(){
		if( !m_visible ){
			return;
		}
		// A lower depth draws on top of other OnGUI scripts, keeping the open list above them.
		GUI.depth = -1000;
		if( GUI.Button( m_title_button_rect, m_title ) ){
			if( m_content_list.Count > 0 ){
				mb_show = mb_show ? false : true;
			}
		}
		if( mb_show ){
			string[] string_list = new string[m_content_list.Count];
			for( int i = 0; i < string_list.Length; i++ ){
				string_list[i] = m_content_list[i].text; 
			}
			Rect text_rect = GetContentRect();
			Rect rect = new Rect( text_rect.x, text_rect.y, text_rect.width, text_rect.height );
			m_scroll_pos = GUI.BeginScrollView( m_view_rect, m_scroll_pos, rect );
			GUI.Box( rect, string.Empty, m_content_list_style );
			m_select_id = GUI.SelectionGrid( rect, m_select_id, m_content_list.ToArray(), 1, m_content_style );
			GUI.EndScrollView();
		}

	}
	void Update () {
		// Fires once per change, so picking the already selected row again does not call back; the
		// list closes after each reported change.
		if( m_temp_select_id != m_select_id ){
			if( m_callback != null ){
				m_callback( m_select_id );
			}
			m_temp_select_id = m_select_id;
			mb_show = false;
		}
	}
}
