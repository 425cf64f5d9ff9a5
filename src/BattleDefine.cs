/*
 * Battle-wide constants and small helpers: bit tests on attack hit and status flags, a percent
 * roll, the dead-time lookup from the unit dead config, and per-player colours. The helpers keep
 * no state, and the flag helpers return a new int rather than changing the one passed in.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BattleDefine
{
	public const float PingTime = 1.0f;

	public const int ManaMax = 8;

	public const int AddLifeMana = 1;

	public const int EnemyMax = 20;

	public const int SkillComboMax = 5;

	public const float SkillComboTime = 3.0f;

	public const float WaitPinchRate = 0.3f;

	public const float WaveUpMaxRate = 0.5f;

	public const float MovSpeedMin = 0.1f;

	public const float MovSpeedMax = 3.0f;

	public const int ActionStatusEndSignal = int.MinValue;

	public const string WaitScreenMsgStageInfo = "ステージ情報を読み込んでいます";

	public const string WaitScreenMsgResource = "リソースを読み込んでいます";

	public const string WaitScreenMsgMulti = "他のプレイヤーを待っています";

	public const string WaitScreenMsgEtc = "準備中です";

	/// <summary>
	/// MIN and MAX pairs per stat for the SINGLE, PASSIVE and FINAL stages; the fENEMY_ block
	/// repeats each number, so editing one set leaves the other unchanged.
	/// </summary>
	public const float fLIMIT_ATKSINGLE_MIN = -0.5f;
	public const float fLIMIT_ATKSINGLE_MAX = 1.0f;
	public const float fLIMIT_ATKPASSIVE_MIN = -0.5f;
	public const float fLIMIT_ATKPASSIVE_MAX = 1.0f;
	public const float fLIMIT_ATKFINAL_MIN = 0.1f;
	public const float fLIMIT_ATKFINAL_MAX = 3.0f;
	public const float fLIMIT_DEFSINGLE_MIN = -0.5f;
	public const float fLIMIT_DEFSINGLE_MAX = 0.5f;
	public const float fLIMIT_DEFPASSIVE_MIN = -0.5f;
	public const float fLIMIT_DEFPASSIVE_MAX = 0.5f;
	public const float fLIMIT_DEFFINAL_MIN = 0.1f;
	public const float fLIMIT_DEFFINAL_MAX = 2.0f;
	public const float fLIMIT_ATKSPDSINGLE_MIN = 0.5f;
	public const float fLIMIT_ATKSPDSINGLE_MAX = 2.0f;
	public const float fLIMIT_ATKSPDPASSIVE_MIN = 0.5f;
	public const float fLIMIT_ATKSPDPASSIVE_MAX = 2.0f;
	public const float fLIMIT_ATKSPDFINAL_MIN = 0.5f;
	public const float fLIMIT_ATKSPDFINAL_MAX = 2.0f;

	public const float fENEMY_ATKSINGLE_MIN = -0.5f;
	public const float fENEMY_ATKSINGLE_MAX = 1.0f;
	public const float fENEMY_ATKPASSIVE_MIN = -0.5f;
	public const float fENEMY_ATKPASSIVE_MAX = 1.0f;
	public const float fENEMY_ATKFINAL_MIN = 0.1f;
	public const float fENEMY_ATKFINAL_MAX = 3.0f;
	public const float fENEMY_DEFSINGLE_MIN = -0.5f;
	public const float fENEMY_DEFSINGLE_MAX = 0.5f;
	public const float fENEMY_DEFPASSIVE_MIN = -0.5f;
	public const float fENEMY_DEFPASSIVE_MAX = 0.5f;
	public const float fENEMY_DEFFINAL_MIN = 0.1f;
	public const float fENEMY_DEFFINAL_MAX = 2.0f;
	public const float fENEMY_ATKSPDSINGLE_MIN = 0.5f;
	public const float fENEMY_ATKSPDSINGLE_MAX = 2.0f;
	public const float fENEMY_ATKSPDPASSIVE_MIN = 0.5f;
	public const float fENEMY_ATKSPDPASSIVE_MAX = 2.0f;
	public const float fENEMY_ATKSPDFINAL_MIN = 0.5f;
	public const float fENEMY_ATKSPDFINAL_MAX = 2.0f;

	// ルーム内のユーザー番号(1P～4P)ごとの色. [種類][番号-1]
	private static readonly Color[][] s_UserColorArr = new Color[][]
	{
		new Color[] { new Color(1.0f, 0.35f, 0.35f), new Color(0.35f, 0.55f, 1.0f), new Color(1.0f, 0.9f, 0.3f), new Color(0.4f, 1.0f, 0.4f) },
		new Color[] { new Color(0.8f, 0.1f, 0.1f), new Color(0.1f, 0.25f, 0.8f), new Color(0.8f, 0.65f, 0.0f), new Color(0.1f, 0.7f, 0.1f) },
		new Color[] { new Color(1.0f, 0.7f, 0.7f), new Color(0.7f, 0.8f, 1.0f), new Color(1.0f, 1.0f, 0.7f), new Color(0.7f, 1.0f, 0.7f) },
	};

	public static bool IsAttackHitFlag( int flag, eAttackHitFlag hitFlag )
	{
		// True when any bit of hitFlag is set: flag 6 (binary 110) with hitFlag 2 gives true, with
		// hitFlag 1 false.
		return ( flag & (int)hitFlag ) != 0;
	}

	public static int AddAttackHitFlag( int flag, eAttackHitFlag hitFlag )
	{
		// Setting an already set bit leaves the value unchanged.
		return flag | (int)hitFlag;
	}

	public static bool IsAttackStatusFlag( int flag, eAttackStatusFlag statFlag )
	{
		return ( flag & (int)statFlag ) != 0;
	}

	public static int AddAttackStatusFlag( int flag, eAttackStatusFlag statFlag )
	{
		return flag | (int)statFlag;
	}

	public static int DelAttackStatusFlag( int flag, eAttackStatusFlag statFlag )
	{
		// Clears the bits; clearing an unset bit is a no-op.
		return flag & ~(int)statFlag;
	}

	// 確率(%)で当たり判定
	public static bool CheckHitChance( float chance )
	{
		// Uses UnityEngine.Random, not a unit's GetOmniRandom stream; chance 0 or less never hits,
		// and 30 hits about three times in ten.
		return Random.Range( 0.0f, 100.0f ) < chance;
	}

	// 設置不可時間の基本値(死亡数0のときの設定)
	public static float GetDeadTime( UnitDataInfo info )
	{
		List<UnitDeadConfig> list = GetDeadTimeConfig( info );
		// The entry with dead count 0 wins; otherwise the first entry; with no entries 0. E.g.
		// (count 1, 5s) and (count 0, 3s) give 3s.
		foreach( UnitDeadConfig conf in list ) {
			if( conf.unit_dead_count == 0 ) {
				return conf.unit_dead_time;
			}
		}
		return list.Count > 0 ? list[0].unit_dead_time : 0.0f;
	}

	// 死亡数ごとの設置不可時間(設定の写し)
	public static List<UnitDeadConfig> GetDeadTimeConfig( UnitDataInfo info )
	{
		// Each entry goes through Clone; with no config or no unit_dead_conf the list is empty
		// rather than null.
		List<UnitDeadConfig> list = new List<UnitDeadConfig>();
		if( DataManager.config != null && DataManager.config.unit_dead_conf != null ) {
			foreach( UnitDeadConfig conf in DataManager.config.unit_dead_conf ) {
				list.Add( conf.Clone() );
			}
		}
		return list;
	}

	public static Color GetUserColor( eUserColorType type, int user_no )
	{
		// type picks the row (0 to 2 for the three rows shown) and user_no 1 to 4 the column, so
		// user 2 reads index 1; other user numbers give white.
		Color[] arr = s_UserColorArr[(int)type];
		if( user_no < 1 || arr.Length < user_no ) {
			return Color.white;
		}
		return arr[user_no - 1];
	}
}
