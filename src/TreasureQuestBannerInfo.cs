/*
 * Builds the featured-hero banner for an EX campaign. Create places it at a fixed position and
 * fills the name, job and rarity sprites from the unit found by feature_unit_mst_id. It also
 * starts a coroutine that loads the hero image asset bundle and applies it as the texture once
 * ready. The help button opens a web view on the field stage's dialog panel, so Create must have
 * stored the field stage first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreasureQuestBannerInfo : MonoBehaviour
{
    public UILabel HeroName;
    public UITexture HeroTexture;
    public UISprite Job;
    public UISprite Rarerity;
    private FieldStage m_field_stage;

    private ResourceData m_resource_dara;
    
    public static TreasureQuestBannerInfo Create(GameObject parent, QuestExCampaignInfo ex_info, FieldStage field_stage)
    {
        GameObject prefab = Resources.Load("2D/Prefab/FieldStage/TreasureQuestBannerInfo") as GameObject;
        int layer = parent.layer;
        GameObject obj = NGUITools.AddChild(parent, prefab);
        WidgetUtil.Set.Layer(obj.transform, layer);
        TreasureQuestBannerInfo result = obj.GetComponent<TreasureQuestBannerInfo>();
        result.SetTreasureQuestBanner(ex_info, field_stage);
        return result;
        
    }

    public bool IsResourceLoading()
    {
        // Returns true only after the handle exists and reports ready, that is, once loading has
        // finished.
        if(m_resource_dara!= null && m_resource_dara.m_is_ready)
        {
            return true;
        }

        return false;
    }

    private void SetTreasureQuestBanner(QuestExCampaignInfo ex_info, FieldStage field_stage)
    {
        m_field_stage = field_stage;
        transform.localPosition = new Vector3(-145f, 340f, 0f);
        PlayerMstUnit player_mst_unit = DataManager.unit.GetPlayerUnit(ex_info.feature_unit_mst_id);
        StartCoroutine(LoadResourceData(player_mst_unit));
        HeroName.text = player_mst_unit.unit_info.name;
        Job.spriteName = UnitSceneUtil.GetUnitJobIconName((eUnitJob)player_mst_unit.unit_info.job);
        // The sprite name is built from the UnitRarity enum member name; MakePixelPerfect then
        // sizes the sprite to its source.
        string rarerity_string = "unit_reaicon_" + ((UnitRarity)player_mst_unit.rarity).ToString();
        Rarerity.spriteName = rarerity_string;
        Rarerity.MakePixelPerfect();
    }

    private IEnumerator LoadResourceData(PlayerMstUnit mstUnit)
    {
        m_resource_dara = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(mstUnit.GetImageDeckName(), null, eResourceTag.None, true);

        // Polls once per frame; the texture is assigned only after the handle reports ready.
        while (m_resource_dara.m_is_ready == false)
        {
            yield return 0;
        }

        Texture tex = m_resource_dara.m_data as Texture;
        HeroTexture.mainTexture = tex;

    }

    public void OnClickHelp()
    {
        string url = "help/about_ex_reward";
        // webビュー
        WebviewDialog.CreateWebviewWindow(url, ((string cb) =>
        {
            // The result string is compared but no action is taken for it.
            if (cb == "close")
            {
            }
        })
        , m_field_stage.m_panel_dialog);
    }

}
