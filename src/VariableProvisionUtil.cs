/// <summary>
/// 変数の値の用意. null を空文字にそろえる.
/// </summary>
public static class VariableProvisionUtil
{
	public static string StringProvision( string value )
	{
		return value != null ? value : string.Empty;
	}
}
