/// <summary>
/// HTTPレスポンス基底クラス.
/// 公開フィールドが受信データなので、管理情報は非公開で持つ.
/// </summary>
public class HttpResponseBase
{
	// サーバのアクセス時刻 (UNIX時間秒, 応答ヘッダ LAST-ACCESSTIME)
	protected long	m_access_time	= 0;
	// サーバ時刻のタイムゾーン
	protected int	m_timezone		= (int)eTimezone.e_timezone_jst;

	/// <summary>
	/// Nothing in this class sets either value, so unless a derived class fills them they stay 0
	/// and JST.
	/// </summary>
	public long GetAccsessTime()
	{
		return m_access_time;
	}

	public int GetTimezone()
	{
		return m_timezone;
	}

	// レスポンス値チェック
	public virtual void CheckData()
	{
	}

	/// <summary>
	/// Serializes this object itself, so the derived response's fields are what go into the JSON.
	/// </summary>
	public string GetJson()
	{
		return MiniJSON.Json.Serialize( this );
	}

	// キャッシュ保存用のバイナリ (MessagePack)
	public byte[] GetByteData()
	{
		MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
		return packer.Pack( this );
	}
}
