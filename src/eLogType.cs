/// <summary>
/// ログの種類. LogManager のロガー配列(7個)の添字.
/// </summary>
public enum eLogType
{
	Http = 0,
	Socket,
	Scene,
	ResourceDL,
	ResourceLoad,
	Error,
	Device,
}
