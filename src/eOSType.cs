/// <summary>
/// 端末の OS 種別 (daLogin.os_type). LoginManager の ePlatformType と同じ値.
/// </summary>
public enum eOSType
{
	Editor = 0,
	iOS = 1,
	Android = 2,
}
