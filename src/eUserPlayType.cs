/// <summary>
/// Three play kinds, 0 to 2, Multi being the default 0.
/// </summary>
public enum eUserPlayType
{
	Multi = 0,
	RoomCreate = 1,
	ReEnter = 2,
}
