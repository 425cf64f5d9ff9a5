/// <summary>
/// Holds one received socket message: its command, decoded body and raw text, plus delay and timer
/// values.
/// </summary>
public class SocketResponse
{
    public float m_delay = 0.0f;
    public float m_timer = 0.0f;

    public object m_data = null;             // パースしたデータ
    public string m_original_data = string.Empty;       // 受信した生データ
    public string m_cmd = string.Empty;                 // コマンド
}
