/// <summary>
/// リソース読み込み完了通知
/// </summary>
public delegate void LoadResourceCallback( ResourceData data );
