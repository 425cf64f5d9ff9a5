/// <summary>
/// DataCache の読み込み結果
/// </summary>
public class LoadCache
{
	public bool		m_error	= false;	// 読み込めなかった
	public object	m_data	= null;		// 復元したデータ
}
