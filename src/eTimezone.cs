/// <summary>
/// サーバ時刻のタイムゾーン (TimeUtil).
/// </summary>
public enum eTimezone
{
	e_timezone_jst = 0,
	e_timezone_pst = 1,
}
