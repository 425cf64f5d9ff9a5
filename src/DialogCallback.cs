/// <summary>
/// ダイアログを閉じた時の通知. OK で閉じたら true.
/// </summary>
public delegate void DialogCallback( bool result );
