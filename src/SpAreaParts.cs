/*
 * Plain data holder for a special field node's button and stage texture placement.
 */
using UnityEngine;

/// <summary>
/// フィールドに配置する特殊ノード
/// </summary>
public class SpAreaParts
{
	// ボタンの座標
	public Vector3	m_btn_pos;
    public Color    m_stage_texture_color;
    public Vector3  m_stage_texture_scale;
    public Vector3  m_stage_texture_pos;
    public Vector3  m_stage_ps_pos;
}
