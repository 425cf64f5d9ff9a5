/*
 * Fills the top-left panel of the merge screen for one unit. CreateWindow tells the HP and attack
 * widgets which stat they show and displays at most one running, non-Evolution campaign with its
 * rate text. RefreshHeroParam shows the unit's current level, happiness, exp, stats, job, image
 * and active skill, and when a confirm response is passed it also shows the predicted after-merge
 * values, with green marking a rise; without one the after fields are blanked.
 */
using UnityEngine;

// 強化画面の左上のデータを操作
public class UnitMergeBaseInfo : MonoBehaviour {

	public GameObject m_CharactorRoot;

	public HeroMergeSkillExplanation m_DetailSkillExplanation;

	[SerializeField]
	private HeroDetailArousal m_Arousal;

	// キャンペーン
	public GameObject m_goCampaign;

	public HeroMergeJob m_MergeJob;

	public HeroMergeLv m_DetailLv;
	public HeroMergeHappiness m_Happiness;
	public HeroDetailExp m_DetailExp;
	public HeroMergeParam m_DetailHp;
	public HeroMergeParam m_DetailAtk;

	public void CreateWindow () {
		// Each HeroMergeParam widget is told which stat it represents before any refresh.
		m_DetailHp.Init(HeroMergeParam.ParamType.HP);

		m_DetailAtk.Init(HeroMergeParam.ParamType.Atk);

		// UNIT キャンペーン
		InitCampaign();
		
	} // CreateWindow


	void InitCampaign()
	{
		if( Singleton<TutorialManager>.GetInstance().IsTutorial() )
		{
			m_goCampaign.SetActive(false);
			return;
		}

		DebugUtils.Assert( DataManager.home != null, "DataManager.home is null why?");
		if( DataManager.home == null )
		{
			m_goCampaign.SetActive(false);
			return;
		}

		UnitCampaignInfo[] campaign = DataManager.home.unit_campaign_list;
		
		//キャンペーン中じゃなければ非表示
		if (campaign == null) {
			m_goCampaign.SetActive (false);
			return;
		}
		
		//現在時刻を確認
		long now_unixtime = 0;
		System.DateTime nowTime = TimeUtil.Now;
		now_unixtime = TimeUtil.GetUnixtime(nowTime);
		
		//一応ループのbreakかどうかをわけておく
		bool is_breakloop = false;
		// Same choice as the menu screen: the first campaign whose window contains the current
		// time and whose type is not Evolution.
		foreach (UnitCampaignInfo camp in campaign) {
			//範囲チェック
			if (camp.start_time <= now_unixtime && now_unixtime <= camp.end_time) {
				//進化合成ダンジョンは表示しない
				if (camp.type != eUnitCampaignType.Evolution) {
					string text = null;

					string rateStr = daHome.GetCamaignRateStr( camp.rate_type );
					// Merge and Skillup campaigns get a message with the rate multiplier from
					// daHome.GetCamaignRateStr; any other type logs a warning and passes null as
					// the label text, and the badge is still made visible.
					switch( camp.type )
					{
						case eUnitCampaignType.Merge:
							text = string.Format( "強化大成功確率\n{0}倍中！！", rateStr );
							break;
						case eUnitCampaignType.Skillup:
							text = string.Format( "スキルレベルアップ確率\n{0}倍中！！",rateStr );
							break;
						default:
							Debug.LogWarning( string.Format( "invalid CampaignTYpe={0}", camp.type ) );
							text = null;
							break;
					}
					WidgetUtil.FindChildSet.Label(m_goCampaign, "Label", text);
					
					is_breakloop = true;
					
					//到達するのはただのbreakではなくbreak:foreachなので注意
					break;
				}
				
			}
		}

		
		//キャンペーンがあったか無かったかでSetActive
		m_goCampaign.SetActive(is_breakloop);
	
	}

	/// <summary>
	/// confirmResponce is optional; null means no merge is being previewed, so only the current
	/// values are shown.
	/// </summary>
	public void RefreshHeroParam(UnitDataInfo dataInfo ,HttpUnitMergeConfirmRes confirmResponce = null)
	{
		if (dataInfo == null) {
			Debug.LogWarning ("UnitDataInfo is null ");
			return;
		}

		int unit_player_mst_id = 0;
		int exp = 0;
		int levelup_exp = 0;
		
		unit_player_mst_id = dataInfo.unit_player_mst_id;
		exp = dataInfo.exp;
		levelup_exp = dataInfo.levelup_exp;
		

		//UNIT パラメーター表示
		m_DetailAtk.Refresh(dataInfo, false);
		
		//HP表示
		m_DetailHp.Refresh(dataInfo, false);
		
		// 強化前レベル
		m_DetailLv.Init(HeroMergeLv.ParamType.Merge);
		m_DetailLv.RefreshBefore(dataInfo);
	
		// 幸福度
		m_Happiness.Init();//普通のMergeWindow と　SelectWindowで変わるから
		m_Happiness.RefreshBefore(dataInfo);
		
		//経験値
		m_DetailExp.Refresh(dataInfo);

		m_Arousal.Refresh(dataInfo);


		// The unit master entry comes from unit_player_mst_id; its max level labels the level
		// display and its unit_info supplies the active skill set.
		PlayerMstUnit playerUnit = DataManager.unit.GetPlayerUnit(unit_player_mst_id);
		UnitMstInfo unitMstInfo = playerUnit.unit_info;

		m_DetailLv.SetMaxLvText( playerUnit.GetMaxLv() );
		
		m_MergeJob.Refresh(playerUnit);

		UnitSceneUtil.setCharacterAllImagePositionMerge(m_CharactorRoot,playerUnit);
		
		//アクティブスキルのレベル表示
		ActiveSkillInfo activeInfo = DataManager.skill.GetActiveSkillBySetID( unitMstInfo.activeskill_set_id, dataInfo.skill_level);
		
		// The skill text is left unchanged when no active skill matches the set ID and the current
		// skill level.
		if( activeInfo != null )
		{
			m_DetailSkillExplanation.Refresh(activeInfo);
		}
		if (confirmResponce != null)
		{
			m_DetailAtk.SetAfterPlus(confirmResponce.merg_unit.plus_attack,confirmResponce.merg_unit.attack,confirmResponce.merg_unit.plused_attack, playerUnit.is_ex, false);
			m_DetailHp.SetAfterPlus(confirmResponce.merg_unit.plus_hp,confirmResponce.merg_unit.hp,confirmResponce.merg_unit.plused_hp, playerUnit.is_ex , false);
			m_DetailAtk.SetAfterValue(confirmResponce.merg_unit.plused_attack);
			m_DetailHp.SetAfterValue(confirmResponce.merg_unit.plused_hp);

			// レベル
			m_DetailLv.RefreshAfter(confirmResponce.merg_unit);
			// Green marks a predicted level gain and white no change; happiness below uses the
			// same rule.
			if (dataInfo.level < confirmResponce.merg_unit.level) {
				m_DetailLv.SetAfterLvColor(Color.green);
			} else {
				m_DetailLv.SetAfterLvColor(Color.white);
			}

			// 幸福度

			m_Happiness.RefreshAfter(confirmResponce.merg_unit);
			if(dataInfo.happiness < confirmResponce.merg_unit.happiness)
			{
				m_Happiness.SetAfterColor(Color.green);
			}
			else
			{
				m_Happiness.SetAfterColor(Color.white);
			}

			//経験値
			float afterRate = ((float)(confirmResponce.up_exp+exp) / (float)levelup_exp);
			m_DetailExp.SetBarAfter(afterRate);
		}
		else
		{
			// With no preview, the stat, level and happiness after fields are cleared; SetBarAfter
			// is not called on this path.
			m_DetailAtk.SetAfterBlank();
			m_DetailHp.SetAfterBlank();
			m_DetailLv.SetAfterLvBlank();
			m_Happiness.SetAfterBlank();
		}
	}
	
	
	
	
}
