/// <summary>
/// Two banner kinds starting at 1, so the default 0 names neither.
/// </summary>
public enum eBannerType
{
	Battle = 1,
	Mission = 2,
}
