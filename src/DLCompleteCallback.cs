/// <summary>
/// リソースDL完了通知
/// </summary>
public delegate void DLCompleteCallback( DLData data );
