using MiniJSON;

/// <summary>ドラマ取得API</summary>
public class HttpDramaReq : WebAPIRequestBase 
{
	/// <summary>ドラマID</summary>
	public int drama_id = int.MinValue;

}


/// <summary>ドラマ取得API</summary>
public class HttpDramaResponse : WebAPIResponseBase 
{
	/// <summary>ドラマのコマンド一覧</summary>
	public DramaCommand[] drama_cmd_list;

}
