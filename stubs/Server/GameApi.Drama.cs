// Stand-in game server: the drama scripts (game_data/drama) from Data/drama.json.
using System.Linq;

public partial class GameApi
{
	// 指定ドラマのコマンド一覧 (並びはクライアントが cmd_index で整える)
	WebAPIResponseBase Drama(HttpDramaReq req)
	{
		HttpDramaResponse res = m_data.LoadData<HttpDramaResponse>("drama.json");
		res.drama_cmd_list = res.drama_cmd_list.Where(c => c.drama_id == req.drama_id).ToArray();
		return res;
	}
}
