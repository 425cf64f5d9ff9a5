/// <summary>
/// Sortie stop data. MatchingStopInfo lists close terms, each with open terms whose start and end
/// are seconds from midnight. MatchingStop carries the state and the H:MM strings that
/// daField.GetMathingStop derives from them.
/// </summary>
public class MatchingStop
{
	public MatchingStopState state;

	//出撃可能の開始時間
	public string open_start = string.Empty;

	//出撃可能の終了時間
	public string open_end = string.Empty;


	public MatchingStop()
	{

	}

	public MatchingStop(MatchingStopState state, string open_start, string open_end)
	{
		this.state = state;
		this.open_start = open_start;
		this.open_end = open_end;
	}
}

public class MatchingOpenTerm
{
	//出撃可能の開始時間
	public long start = long.MinValue;

	//出撃可能の終了時間
	public long end = long.MinValue;
}

public class MatchingStopTerm
{
	//出撃禁止の開始時間
	public long start = long.MinValue;

	//出撃禁止の終了時間
	public long end = long.MinValue;

	//出撃可能時間
	public MatchingOpenTerm[] open_terms = null;
}

public class MatchingStopInfo
{
	//処理を有効にするかどうか
	public bool enable = false;

	//出撃禁止時間のリスト
	public MatchingStopTerm[] close_term_list = null;
}
