/*
 * Static helpers for gacha screens: one turns a unit rarity into an orb type number, and three
 * build two-digit category image paths and load them. GachaTutorial builds the fixed three-entry
 * gacha list that the controller uses in place of a server response while the tutorial runs.
 */
using UnityEngine;

public class GachaSceneUtil
{
	public GachaSceneUtil()
	{
	}

	/// <summary>
	/// Rarities are paired (N/HN, R/HR, SR/SSR), while GOD and LGOD each get their own type. Any
	/// rarity not listed returns 1.
	/// </summary>
	public static int getGetEventRarityText(UnitRarity rarity)
	{
		int result = 0;

		switch (rarity)
		{
		case UnitRarity.N:
		case UnitRarity.HN:
			result = (int)eOrbType.N;
			break;
		case UnitRarity.R:
		case UnitRarity.HR:
			result = (int)eOrbType.R;
			break;
		case UnitRarity.SR:
		case UnitRarity.SSR:
			result = (int)eOrbType.SR;
			break;
		case UnitRarity.GOD:
			result = (int)eOrbType.UR;
			break;
		case UnitRarity.LGOD:
			result = (int)eOrbType.LUR;
			break;
		default:
			result = 1;
			break;
		}

		return result;
	}

    public static ResourceData loadBannerTexture(int categoryId)
    {
        // A zero or negative id loads nothing and returns null, so callers must check. An id of 7
        // gives "Image/gh07_banner"; D2 only pads, so 123 gives "gh123_banner".
        if (0 < categoryId)
        {
            string path = string.Format("Image/gh{0:D2}_banner", categoryId);
            ResourceData resourceData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(path);
            return resourceData;
        }
        return null;
    }

    public static ResourceData loadStandTexture(int categoryId)
    {
        // Same null rule and path pattern as the banner, with the "_stand" suffix.
        if( 0 < categoryId) {
			string path = string.Format("Image/gh{0:D2}_stand", categoryId);
			ResourceData resourceData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(path);
			return resourceData;
        }
		return null;
    }

	public static ResourceData loadStandNormalTexture(int categoryId)
	{
		if( 0 < categoryId) {
			string path = string.Format("Image/gh{0:D2}_stand_normal", categoryId);
			ResourceData resourceData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(path);
			return resourceData;
		}
		return null;
	}

}

public static class GachaTutorial
{
	/// <summary>
	/// Each call builds new objects, so callers may change them freely. The entries are, in order,
	/// the rare, kizuna and orb gachas; all have a ten-draw maximum and zero start and end times.
	/// </summary>
	public static GachaInfo[] GetTutorialGachaInfo()
	{
		GachaInfo[] gachaInfo = new GachaInfo[3];
		gachaInfo[0] = new GachaInfo();
		gachaInfo[1] = new GachaInfo();
		gachaInfo[2] = new GachaInfo();
		
		// さくらガチャ
		gachaInfo[0].gacha_mst_id = 2;
		ItemInfo sakura_buy_item = new ItemInfo();
		sakura_buy_item.type = 3;
		sakura_buy_item.value = 0;
		sakura_buy_item.num = 5;
		gachaInfo[0].purchase_item = sakura_buy_item;
		gachaInfo[0].adver_text = "強力なヒーローをゲットしよう！";
		gachaInfo[0].resource_name = "gacha_normal";
		gachaInfo[0].successive_gacha_max = 10;
		gachaInfo[0].rare_miss_count = 9;
		gachaInfo[0].start_time = 0;
		gachaInfo[0].end_time = 0;
		gachaInfo[0].tab_category_id = eGachaCategoryType.Rare;
		
		// 絆ガチャ
		gachaInfo[1].gacha_mst_id = 1;
		ItemInfo buy_item = new ItemInfo();
		buy_item.type = 2;
		buy_item.value = 0;
		buy_item.num = 100;
		gachaInfo[1].purchase_item = buy_item;
		gachaInfo[1].adver_text = "絆ガチャ";
		gachaInfo[1].resource_name = "kizuna";
		gachaInfo[1].successive_gacha_max = 10;
		gachaInfo[1].rare_miss_count = 0;
		gachaInfo[1].start_time = 0;
		gachaInfo[1].end_time = 0;
		gachaInfo[1].tab_category_id = eGachaCategoryType.Kizuna;

		// オーブガチャ
		gachaInfo[2].gacha_mst_id = 99;
		ItemInfo orb_buy_item = new ItemInfo();
		orb_buy_item.type = 6;
		orb_buy_item.value = 4;
		orb_buy_item.num = 10;
		gachaInfo[2].purchase_item = orb_buy_item;
		gachaInfo[2].adver_text = "オーブガチャ";
		gachaInfo[2].resource_name = "orb";
		gachaInfo[2].successive_gacha_max = 10;
		gachaInfo[2].rare_miss_count = 0;
		gachaInfo[2].start_time = 0;
		gachaInfo[2].end_time = 0;
		gachaInfo[2].tab_category_id = eGachaCategoryType.Orb;
		
		return gachaInfo;
	}
}
