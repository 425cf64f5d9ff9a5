/// <summary>
/// Three colour kinds, 0 to 2, with Default at 0.
/// </summary>
public enum eUserColorType
{
	Default = 0,
	Damage = 1,
	Heal = 2,
}
