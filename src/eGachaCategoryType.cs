/// <summary>
/// Gacha categories 1 to 4; Invalid is 0, the value of an unset field.
/// </summary>
public enum eGachaCategoryType
{
	Invalid = 0,
	Rare = 1,
	Kizuna = 2,
	Orb = 3,
	Ticket = 4,
}
