namespace RENLELIA.System.Data.Structure.Skill
{
	/// <summary>
	/// 覚醒効果タイプ(SkillInfo.arousal_type)
	/// </summary>
	public enum ArousalType
	{
		/// <summary>スキル</summary>
		ActiveSkill = 1,
		/// <summary>ステータス</summary>
		Status = 2,
	}
}
