/// <summary>
/// DataLoader のロード結果. m_is_ready / m_is_error をポーリングして待つ.
/// </summary>
public class LoadData
{
	public bool		m_is_ready	= false;		// ロード完了
	public bool		m_is_error	= false;		// エラー発生
	public object	m_data		= null;			// データ
	public string	m_err_msg	= string.Empty;	// エラーメッセージ
	public int		m_result	= 0;			// サーバ応答の result
}
