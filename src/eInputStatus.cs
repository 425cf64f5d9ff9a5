/// <summary>
/// Ok, OK, Normal and Used all equal 0; the error values are 1 to 3.
/// </summary>
public enum eInputStatus
{
	Ok = 0,
	OK = Ok,
	Normal = Ok,
	Used = Ok,
	InvalidChara = 1,
	InvalidLength = 2,
	WhiteSpace = 3,
}
