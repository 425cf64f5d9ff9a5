/// <summary>
/// Bullet paths numbered 0 to 3; Normal, at 0, is the default.
/// </summary>
public enum eBulletType
{
	Normal = 0,
	Horming = 1,
	Arch = 2,
	Line = 3,
}
