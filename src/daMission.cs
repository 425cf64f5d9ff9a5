using UnityEngine;


/// <summary>
/// ミッションデータ
/// Mypage フッター赤点灯など、ミッションをClient側で独自に持つ必要ある処理はこれを使う。
/// </summary>
[System.Serializable]
public class daMission
{
	/// <summary>
	/// 報酬
	/// </summary>
	public ItemInfo item_info;
	/// <summary>
	/// ミッションタイプ
	/// </summary>
	public enum eType
	{
		/// <summary>
		/// デイリーミッション
		/// </summary>
		DailyMission = 1,
		/// <summary>
		/// ウィークリーミッション
		/// </summary>
		WeeklyMission = 2,
		/// <summary>
		/// 通常ミッション
		/// </summary>
		NormalMission = 3,
		/// <summary>
		/// イベントミッション
		/// </summary>
		EventMission = 4,
		/// <summary>
		/// MAX
		/// </summary>
		MAX = 5
	}
	
	/// <summary>
	/// ミッションパターン
	/// </summary>
	public enum ePattern
	{
		/// <summary>
		/// 起動キャラ：属性、クエスト：属性不問
		/// </summary>
		ClearByLaunchUnitType = 1,
		/// <summary>
		/// 属性同パーティ
		/// </summary>
		ClearUnitTypeInPt = 2,
		/// <summary>
		/// クエスト：属性のみ、パーティ：属性不問
		/// </summary>
		ClearQuestUnitTypeOnly = 3,
		/// <summary>
		/// N人でクリア
		/// </summary>
		ClearByPtMembersNum = 4,
		/// <summary>
		/// ☆N以下ユニットのみでクリア
		/// </summary>
		ClearByRareOrLess = 5,
		/// <summary>
		/// ☆N Lvil以下ユニットのみでクリア
		/// </summary>
		ClearByLevelOrLess = 6,
		/// <summary>
		/// 合計Nコンボで達成
		/// </summary>
		CountMaxCombo = 7,
		/// <summary>
		/// クリアバトルボーナスで勝利達成
		/// </summary>
		ClearBattleBonus = 8,
		/// <summary>
		/// 合計Nスキル使用で達成
		/// </summary>
		CountSkillUse = 9,
		/// <summary>
		/// 合計N消費マナ達成
		/// </summary>
		CountSkillManaNum = 10,
		/// <summary>
		/// 合計Nダメージを与える
		/// </summary>
		CountDamage = 11,
		/// <summary>
		/// 合計N敵キルで達成
		/// </summary>
		CountKillEnemy = 12,
		/// <summary>
		/// 合計Nボススキルダメージ
		/// </summary>
		CountBossSkillDamage = 13,
		/// <summary>
		/// 合計Nキャラ進化で達成
		/// </summary>
		UnitMergeCount = 14,
		/// <summary>
		/// 合計N大成功
		/// </summary>
		UnitMergeBigSuccess = 15,
		/// <summary>
		/// 合計N特大成功
		/// </summary>
		UnitMergeSuperSuccess = 16,
		/// <summary>
		/// 合計N加算
		/// </summary>
		UnitMergePlusUnit = 17,
		/// <summary>
		/// 合計N特殊進化
		/// </summary>
		UnitEvolCount = 18,
		/// <summary>
		/// 合計Nスキル獲得で達成
		/// </summary>
		UnitMergeSkill = 19,
		/// <summary>
		/// 合計Nバトルプレイで達成
		/// </summary>
		CountBattleCount = 20,
		/// <summary>
		/// 指定メンバー（キャラ ・カードを指定）でクリア
		/// </summary>
		ClearByMembers = 21,
		/// <summary>
		/// 難易度Nにて
		/// </summary>
		ClearByDifficulty = 22,
		/// <summary>
		/// ノーマル/レアでNステージクリアで達成
		/// </summary>
		ClearStage = 23,
		/// <summary>
		/// お助けキャラ蘇生で達成
		/// </summary>
		ClearByShareHero = 24,
		/// <summary>
		/// 合計Nレアドロップで達成
		/// </summary>
		CountGetReward = 25,
		/// <summary>
		/// 合計Nコンプガチャゲットで達成
		/// </summary>
		CountGetCompReward = 26,
		/// <summary>
		/// 合計N通常召喚回数で達成
		/// </summary>
		GachaNormal = 27,
		/// <summary>
		/// N以下ユニットのみでクリアで達成
		/// </summary>
		ClearByManaOrLess = 28,
		/// <summary>
		/// 合計Nボイスで達成
		/// </summary>
		CountUseVoice = 29,
		/// <summary>
		/// 合計N時間以内でノーコンティニュークリアで達成
		/// </summary>
		ClearByClearTime = 31,
		/// <summary>
		/// N時間以内でノーコンティニュークリアで達成
		/// </summary>
		ClearByNoContinue = 32,
		/// <summary>
		/// ユーザレベルN以下で達成
		/// </summary>
		ClearByMinimumUserLevel = 33,
		/// <summary>
		/// ストア評価を達成
		/// </summary>
		ApplicationReview = 34,
		Invite = 35,
		/// <summary>
		/// 超え値
		/// </summary>
		MAX = 36,
		// Names used by BattleManager / MissionCatalogInfo for the patterns above.
		UnitGeneration = ClearByLaunchUnitType, JobTypes = ClearUnitTypeInPt, JobOnly = ClearQuestUnitTypeOnly, UnitCount = ClearByPtMembersNum,
		Rarity = ClearByRareOrLess, Level = ClearByLevelOrLess, Combo = CountMaxCombo, HighlightUsage = CountSkillUse, Damage = CountDamage,
		AttributeKill = CountKillEnemy, PoittoVoice = CountUseVoice, ManaCost = ClearByManaOrLess, CHARACTORS_COMPLETE = ApplicationReview,
		SkillRound = 37, DestroyParts = 38
	}
	
	/// <summary>
	/// ユーザミッションデータID
	/// </summary>
	public int	sUser_mission_data_id = int.MinValue;
	
	/// <summary>
	/// ミッションマスタID
	/// </summary>
	public int	sMission_mst_id = int.MinValue;
	
	/// <summary>
	/// ミッション名
	/// </summary>
	public string	pMission_name;
	
	/// <summary>
	/// ミッションアドバイス
	/// </summary>
	public string	pAdvice_message;
	
	/// <summary>
	/// ミッションタイプマスタ
	/// </summary>
	public int	sMission_type_mst_id = int.MinValue;
	
	/// <summary>
	/// ミッションパターンマスタ
	/// </summary>
	public int	sMission_pattern_mst_id = int.MinValue;
	
	/// <summary>
	/// クエストマスタ
	/// </summary>
	public int	sQuest_mst_id = int.MinValue;
	
	/// <summary>
	/// ミッション開始日
	/// </summary>
	public long	sStart_date = long.MinValue;
	
	/// <summary>
	/// ミッション終了日
	/// </summary>
	public long	sEnd_date = long.MinValue;
	
	/// <summary>
	/// ミッション終了日
	/// </summary>
	public long	sLimit_date = long.MinValue;
	
	/// <summary>
	/// 進捗
	/// </summary>
	public int	sProgress = int.MinValue;
	
	/// <summary>
	/// クリア値
	/// </summary>
	public int	sClear_value = int.MinValue;
	
	/// <summary>
	/// クリア回数
	/// </summary>
	public int	sClear_count = int.MinValue;
	
	public bool	bIs_complete = false;
	
	public bool	bIs_reward_received = false;
	
	/// <summary>
	/// Defaults to true, so a mission built without a response is treated as already read.
	/// </summary>
	public bool	bIs_read = true;
	
	public int	sRender_priority = int.MinValue;

	/// <summary>
	/// データを取得するデフォルト値。
	/// </summary>
	public daMission()
	{ }

	/// <summary>
	/// Shared label prefixes for the mission UI, used in front of remaining-time and reward text.
	/// </summary>
	public static readonly string m_mission_text = "ミッション終了まで ";
	public static readonly string m_receive_text = "受け取り終了まで ";
	public static readonly string m_reward_text = "報酬：";
	public static readonly string m_progress_text = "達成度：";
	
	/// <summary>
	/// Copies every field from one server response. item_info gets a new ItemInfo each time, so the
	/// copy is not shared with pRes.
	/// </summary>
	public void CopyFromResponse(MissionResponseSingle pRes )
	{
		sUser_mission_data_id = pRes.user_mission_data_id;
		sMission_mst_id = pRes.mission_mst_id;
		pMission_name = pRes.mission_name;
		pAdvice_message = pRes.advice_message;
		sMission_type_mst_id = pRes.mission_type_mst_id;
		sMission_pattern_mst_id = pRes.mission_pattern_mst_id;
		
		// A fresh instance, so later changes to pRes.item_info do not reach this mission.
		item_info = new ItemInfo();
		item_info.Copy(pRes.item_info);
		
		sQuest_mst_id = pRes.quest_mst_id;
		sStart_date = pRes.start_date;
		sEnd_date = pRes.end_date;
		sLimit_date = pRes.limit_date;
		sProgress = pRes.progress;
		sClear_value = pRes.clear_value;
		sClear_count = pRes.clear_count;
		bIs_complete = pRes.is_complete;
		bIs_reward_received = pRes.is_reward_received;
		bIs_read = pRes.is_read;
		sRender_priority = pRes.render_priority;
	}
	
	/// <summary>
	/// Builds a multi-line dump of all fields. It calls ToString on pMission_name, pAdvice_message
	/// and item_info, so call it only after CopyFromResponse has filled them.
	/// </summary>
	public string Debug()
	{
		string buf = string.Empty;
		
		buf += "sUser_mission_data_id :  " + sUser_mission_data_id.ToString() + "\n";
		buf += "sMission_mst_id :  " + sMission_mst_id.ToString() + "\n";
		buf += "pMission_name :  " + pMission_name.ToString() + "\n";
		buf += "pAdvice_message :  " + pAdvice_message.ToString() + "\n";
		buf += "sMission_type_mst_id :  " + sMission_type_mst_id.ToString() + "\n";
		buf += "sMission_pattern_mst_id :  " + sMission_pattern_mst_id.ToString() + "\n";

		buf += "item_info.type : " + item_info.type.ToString() + "\n";
		buf += "item_info.value : " + item_info.value.ToString() + "\n";
		buf += "item_info.num : " + item_info.num.ToString() + "\n";
		buf += "item_info.comp_plus : " + item_info.comp_plus.ToString() + "\n";
		buf += "item_info.plus_attack : " + item_info.plus_attack.ToString() + "\n";
		buf += "item_info.plus_hp : " + item_info.plus_hp.ToString() + "\n";
		
		buf += "sQuest_mst_id  :  " + sQuest_mst_id.ToString() + "\n";
		buf += "sStart_date :  " + sStart_date.ToString() + "\n";
		buf += "sEnd_date :  " + sEnd_date.ToString() + "\n";
		buf += "sLimit_date :  " + sLimit_date.ToString() + "\n";
		buf += "sProgress :  " + sProgress.ToString() + "\n";
		buf += "sClear_value :  " + sClear_value.ToString() + "\n";
		buf += "sClear_count :  " + sClear_count.ToString() + "\n";
		buf += "bIs_complete :  " + bIs_complete.ToString() + "\n";
		buf += "bIs_reward_recieved :  " + bIs_reward_received.ToString() + "\n";
		buf += "bIs_read :  " + bIs_read.ToString() + "\n";
		buf += "sRender_priority :  " + sRender_priority.ToString() + "\n";
		
		return buf;
	}

	/// <summary>
	/// Compares the raw master id with the eType values. An id outside 1 to 4 makes all four IsX
	/// checks return false.
	/// </summary>
	public bool IsEvent()
	{
		return ( sMission_type_mst_id == (int)eType.EventMission );
	}
	
	public bool IsDaily()
	{
		return ( sMission_type_mst_id == (int)eType.DailyMission );
	}
	
	public bool IsWeekly()
	{
		return ( sMission_type_mst_id == (int)eType.WeeklyMission );
	}
	
	public bool IsNormal()
	{
		return ( sMission_type_mst_id == (int)eType.NormalMission );
	}
	
	public bool IsClear()
	{
		return bIs_complete;
	}
	
	public bool IsOpen()
	{
		long now_time = TimeUtil.GetUnixtime( TimeUtil.Now );
		if( sStart_date > now_time || now_time > sEnd_date )
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Formats progress against clear count. For example, progress 3 with clear count 5 gives
	/// "達成度：3/5".
	/// </summary>
	public string GetProgressText()
	{
		return m_progress_text + sProgress + "/" + sClear_count;
	}
}
