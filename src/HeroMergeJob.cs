/*
 * Sets a unit's job icon and rarity background sprites from its master data, resizing each sprite
 * to its native pixel size after the swap.
 */
using UnityEngine;

public class HeroMergeJob : MonoBehaviour
{
    public UISprite m_spriteJob;
    public UISprite m_spriteBg;

    public void Refresh(PlayerMstUnit p)
    {
        eUnitJob job = (eUnitJob)p.unit_info.job;
        m_spriteJob.spriteName = UnitSceneUtil.GetUnitJobBigIconName(job);
        m_spriteJob.MakePixelPerfect();

        // Jobに依存しない、レアリティBG差し替え
        string bgKey = UnitSceneUtil.GetRarityBgName((UnitRarity)p.rarity);
        m_spriteBg.spriteName = bgKey;
        m_spriteBg.MakePixelPerfect();
    }
}
