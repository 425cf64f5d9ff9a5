/// <summary>
/// None is -1 and Begin is 0; STAMINA equals Begin, and SPECIAL_PASS equals ExTicketRecovery (8).
/// </summary>
public enum eItemEffectType
{
	None = -1,
	Begin = 0,
	StaminaReductionRate = 1,
	DropRate = 2,
	HeroExpRate = 3,
	PlayerExpRate = 4,
	BattleContinue = 5,
	GachaTicket = 6,
	AreaRelease = 7,
	ExTicketRecovery = 8,
	MemoryStone = 9,
	STAMINA = Begin,
	SPECIAL_PASS = ExTicketRecovery,
}
