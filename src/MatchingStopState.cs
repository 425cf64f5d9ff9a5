/// <summary>
/// Matching stop states with explicit values; Open is 3, not 1.
/// </summary>
public enum MatchingStopState
{
	FullOpen = 0,
	Close = 1,
	FullClose = 2,
	Open = 3,
}
