/// <summary>
/// Quest enums; eReward_Box currently defines only NO.
/// </summary>
public class QuestDefine
{
	// 報酬箱の種類(0は箱なし)
	public enum eReward_Box
	{
		NO = 0,
	}
}
