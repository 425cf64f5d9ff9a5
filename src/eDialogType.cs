/// <summary>
/// ダイアログの種類. Normal は画面のダイアログ親の下に自分で立ち上げる物.
/// </summary>
public enum eDialogType
{
	Normal = 0,
	System,
	CommonDialog,
}
