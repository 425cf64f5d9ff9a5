/// <summary>
/// ダイアログの状態. None: 要求済み未表示, Open: 表示中, ReqClose: 閉じる要求, Close: 閉じた.
/// </summary>
public enum eDialogState
{
	None = 0,
	Open,
	ReqClose,
	Close,
}
