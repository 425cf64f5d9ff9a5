/// <summary>
/// Links an ex-quest campaign to one area, the quest ids listed in quests, and a unit id.
/// </summary>
public class QuestExCampaignInfo
{
	// エクスクエストキャンペーンマスタ.
	public int quest_ex_campaign_mst_id = int.MinValue;
	// エクスクエスト名.
	public string ex_campaign_name = string.Empty;
	//エリアID.
	public int area_mst_id = int.MinValue;
	// quests.
	public int[] quests = null;
	// 機能解放ユニット.
	public int feature_unit_mst_id = int.MinValue;
}
