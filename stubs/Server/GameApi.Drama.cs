// Stand-in game server: the guides. A first look at a screen sets its bit of the user's first_tutorial_bits;
// the drama scripts (game_data/drama) are from Data/drama.json.
using System.Linq;

public partial class GameApi
{
	// 初回ガイドを見た: ビットの何番目か (1から) が来るので、そのビットを立てる
	WebAPIResponseBase UpdateFirstTutorial(Account account, HttpUpdateFirstTutorialReq req)
	{
		account.user.first_tutorial_bits |= 1L << (int)(req.first_tutorial_bit_num - 1);
		HttpUpdateFirstTutorialRes res = new HttpUpdateFirstTutorialRes();
		res.first_tutorial_bits = account.user.first_tutorial_bits;
		return res;
	}

	// 指定ドラマのコマンド一覧 (並びはクライアントが cmd_index で整える)
	WebAPIResponseBase Drama(HttpDramaReq req)
	{
		HttpDramaResponse res = m_data.LoadData<HttpDramaResponse>("drama.json");
		res.drama_cmd_list = res.drama_cmd_list.Where(c => c.drama_id == req.drama_id).ToArray();
		return res;
	}
}
