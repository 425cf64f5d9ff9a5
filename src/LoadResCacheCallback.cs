/// <summary>
/// リソースキャッシュ読み込み完了通知
/// </summary>
public delegate void LoadResCacheCallback( LoadResCache cache );
