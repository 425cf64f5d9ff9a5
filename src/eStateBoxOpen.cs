/// <summary>
/// Three stages, 0 to 2; isNull is 0 and so the default.
/// </summary>
public enum eStateBoxOpen
{
	isNull = 0,
	isPlaying = 1,
	isFinished = 2,
}
