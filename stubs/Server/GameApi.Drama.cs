// Stand-in game server: the guides. A first look at a screen sets its bit of the user's first_tutorial_bits;
// a drama's script is its commands in Data/drama.json.
using MiniJSON;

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

	// ドラマのスクリプト: そのドラマIDのコマンド (無いIDは空のスクリプト)
	WebAPIResponseBase Drama(HttpDramaReq req)
	{
		Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "drama.json")));
		List<DramaCommand> commands = new List<DramaCommand>();
		foreach (object o in (List<object>)data["drama_cmd_list"])
		{
			DramaCommand command = new DramaCommand();
			Json.ToObject(command, o);
			if (command.drama_id == req.drama_id)
			{
				commands.Add(command);
			}
		}
		HttpDramaResponse res = new HttpDramaResponse();
		res.drama_cmd_list = commands.ToArray();
		return res;
	}
}
