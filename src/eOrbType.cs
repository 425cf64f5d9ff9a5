/// <summary>
/// Orb ranks 1 to 5; each underscore name is an alias of the member just before it.
/// </summary>
public enum eOrbType
{
	N = 1,
	N_HN = N,
	R = 2,
	R_HR = R,
	SR = 3,
	SR_SSR = SR,
	UR = 4,
	LUR = 5,
}
