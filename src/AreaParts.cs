using UnityEngine;

/// <summary>
/// エリアを構成するパーツ
/// </summary>
public class AreaParts
{
	// 拡大率
	public Vector3	m_texture_scale;
	// 座標
	public Vector3	m_texture_pos;
    // テクスチャ名
    public string m_texture_name = string.Empty;
    // ボタンの位置
    public Vector3 m_button_pos = Vector3.zero;
    // 霧エフェクトの位置
    public Vector3 m_mist_effect_pos = Vector3.zero;
    // 船の待機位置
    public Vector3 m_ship_wait_pos;
    // 船の拡縮率
    public Vector3 m_ship_scale;
    // クエストの色
    public Color m_stage_texture_color;
    // クエストの拡縮率
    public Vector3 m_stage_texture_scale;
    // クエストの座標
    public Vector3 m_stage_texture_pos;
    // 背景かどうか
    public bool m_is_bg = false;
}
