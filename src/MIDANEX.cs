/// <summary>
/// 機能単位のデバッグ表示フラグ. 既定で全て無効.
/// </summary>
public static class MIDANEX
{
	public static bool HeaderController = false;
}
