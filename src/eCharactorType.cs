/// <summary>
/// Three characters, 1 to 3; the upper-case names are aliases of the same values.
/// </summary>
public enum eCharactorType
{
	Hermes = 1,
	Sophy = 2,
	Rick = 3,
	HERO = Hermes,
	BABY = Sophy,
	DADA = Rick,
}
