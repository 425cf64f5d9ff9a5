/// <summary>
/// Its fields carry a load's error flag, ready flag and data.
/// </summary>
public class LoadResCache
{
    /// <summary>
    /// エラー発生時.
    /// </summary>
    public bool m_error = false;
    
    /// <summary>
    /// データの読み込み終了.
    /// </summary>
    public bool m_is_ready = false;
    
    /// <summary>
    /// データ.
    /// </summary>
    public object m_data = null;
}
