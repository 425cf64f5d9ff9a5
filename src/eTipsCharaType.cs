/// <summary>
/// Three characters, 0 to 2; Hermes is 1 here, as in eCharactorType.
/// </summary>
public enum eTipsCharaType
{
	Areece = 0,
	Hermes = 1,
	Ruck = 2,
}
