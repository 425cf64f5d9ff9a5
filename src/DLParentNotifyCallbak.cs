/// <summary>
/// DLキューから ResourceDownloader への完了通知
/// </summary>
public delegate void DLParentNotifyCallbak( ResourceDownloadQueue sender, bool b_error );
