/*
 * Maps the job number to its icon sprite name and resizes the sprite to its pixel size.
 */
using UnityEngine;

/// <summary>
/// ジョブのアイコン.
/// </summary>
public class HeroDetailJobIcon : MonoBehaviour
{
	public UISprite m_spriteJob;

	public void Refresh( int job )
	{
		m_spriteJob.spriteName = UnitSceneUtil.GetUnitJobIconName( (eUnitJob)job );
		m_spriteJob.MakePixelPerfect();
	}
}
