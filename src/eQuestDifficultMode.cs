/// <summary>
/// Difficulties 1 to 3, with None at 0 for an unset value.
/// </summary>
public enum eQuestDifficultMode
{
	None = 0,
	Normal = 1,
	Hard = 2,
	Hell = 3,
}
