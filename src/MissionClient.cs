/// <summary>
/// バトル中にクライアント側で進捗を数えるミッション
/// バトル結果APIで MissionReportSingle として報告する
/// </summary>
public class MissionClient
{
	/// <summary>ユーザーミッションデータID</summary>
	public int sUserMissionDataId = int.MinValue;

	/// <summary>ミッションパターン(daMission.ePattern)</summary>
	public int sMissionPatternId = int.MinValue;

	/// <summary>クリア値(職業・種族・回数などパターンごと)</summary>
	public int sClearValue = int.MinValue;

	/// <summary>このバトルでの進捗</summary>
	public int sProgressCount = 0;

	/// <summary>バトル開始時の条件(編成など)を満たしているか</summary>
	public bool bOK_beforeClear = false;

	/// <summary>
	/// バトル中に数えるパターンか
	/// </summary>
	public static bool isMissionShouldBeClient(daMission.ePattern pattern)
	{
		// The listed patterns are counted on the client during battle; any pattern not listed
		// falls through to false.
		switch (pattern)
		{
		case daMission.ePattern.JobTypes:
		case daMission.ePattern.JobOnly:
		case daMission.ePattern.UnitCount:
		case daMission.ePattern.Rarity:
		case daMission.ePattern.Level:
		case daMission.ePattern.UnitGeneration:
		case daMission.ePattern.PoittoVoice:
		case daMission.ePattern.SkillRound:
		case daMission.ePattern.HighlightUsage:
		case daMission.ePattern.AttributeKill:
		case daMission.ePattern.Damage:
		case daMission.ePattern.DestroyParts:
		case daMission.ePattern.Combo:
		case daMission.ePattern.ManaCost:
			return true;
		}
		return false;
	}

	/// <summary>
	/// サーバーから受け取ったミッションから作る(進捗は0から数える)
	/// </summary>
	public void CreateFromDaMission(daMission mission)
	{
		// Overwrites all five fields, so calling this again on the same object discards earlier
		// progress.
		sUserMissionDataId = mission.sUser_mission_data_id;
		sMissionPatternId = mission.sMission_pattern_mst_id;
		sClearValue = mission.sClear_value;
		sProgressCount = 0;
		// The pre-battle condition starts unmet and must be set separately before battle counting
		// relies on it.
		bOK_beforeClear = false;
	}
}
