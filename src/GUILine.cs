/*
 * Draws a straight GUI line by stretching a one-pixel texture from the start point to the length
 * of the segment and rotating it about the start point.
 */
using UnityEngine;

public class GUILine : MonoBehaviour {

	private Texture2D m_texture;			// 描画に使用するテクスチャ
	private float     m_angle = 0;			// 描画するのに回転する角度
	private Color	  m_color = Color.white;// 描画に使用する色
	private Vector2   m_s_pos = new Vector2( 0,0 );						// ラインの始点
	private Vector2   m_e_pos = new Vector2( 0,0 );						// ラインの終点
	private int	  	  m_width = 10;											// ラインの太さ

	public GUILine(){}
	void Awake() {
		gameObject.name = "GUILine";
	}
	/// <summary>
	/// ラインを作る
	/// </summary>
	public static GUILine CreateLine( Vector2 s_pos, Vector2 e_pos, Color color = new Color(), int width = 5 ){
		GameObject new_object = new GameObject();
		var line = new_object.AddComponent<GUILine>();
		line.m_color = color;
		line.m_s_pos = s_pos;
		line.m_e_pos = e_pos;
		line.m_width = width;

		Texture2D tex = new Texture2D(1, 1);
		tex.SetPixel(0, 0, line.m_color);
		tex.Apply();
		line.m_texture = tex;

		// 回転する角度を求める
		line.m_angle = Vector3.Angle( e_pos - s_pos, Vector2.right );
		// Vector3.Angle is unsigned, and GUI y grows downward, so an end point above the start
		// needs a negative angle: (0,10) to (10,0) gives -45, while (0,0) to (10,10) gives 45.
		if( s_pos.y > e_pos.y ){
			line.m_angle *= -1.0f;
		}
		return line;
	}
	
	void OnGUI() {
	    var savedColor  = GUI.color;
	    var savedMatrix = GUI.matrix;

	    GUI.color = m_color;
		GUIUtility.RotateAroundPivot( m_angle, new Vector2( m_s_pos.x,m_s_pos.y ) );

	    GUI.DrawTexture( new Rect( m_s_pos.x, m_s_pos.y, (m_e_pos - m_s_pos).magnitude, m_width ), m_texture );

	    // Restoring color and matrix keeps the tint and rotation from affecting later GUI drawing.
	    GUI.color  = savedColor;
	    GUI.matrix = savedMatrix;
	}
}
