/// <summary>
/// eMaterialType_Hero equals None (0); the value 2, between Merg and Evol, has no name.
/// </summary>
public enum eUnitMaterialType
{
	None = 0,
	eMaterialType_Hero = None,
	Merg = 1,
	Evol = 3,
}
