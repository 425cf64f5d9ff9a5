// Stand-in game server: the tutorial's battles. tutorial/battle1_result (and battle2_result) close the
// tutorial battle's room (battle/solo_battle opened it), give what the step gives (Data/tutorial.json: the
// first battle the heroes the later steps use, in the deck, and crystals) and keep the next step.
using System.Linq;

public partial class GameApi
{
	// Data/tutorial.json
	class TutorialData
	{
		public UnitDataInfo[] battle1_unit_info;
		public int battle1_crystal;
	}

	// チュートリアルバトルの結果: 部屋を閉じて次のステップへ
	WebAPIResponseBase TutorialBattleResult(Account account, TutorialManager.eStep step)
	{
		daUser user = account.user;
		HttpTutorialBattleRes res = new HttpTutorialBattleRes();
		if (user.tutorial_step != (int)step || !m_rooms.Remove(account))
		{
			res.result = BattleRefused;
			res.err_msg = "バトルの情報がありません。";
			return res;
		}
		if (step == TutorialManager.eStep.S001_Intro)
		{
			// 最初のバトルでヒーローを仲間にする (デッキにも入れる)
			TutorialData data = m_data.LoadData<TutorialData>("tutorial.json");
			user.unit_info = user.unit_info.Concat(data.battle1_unit_info).ToArray();
			user.crystal += data.battle1_crystal;
			DeckDataInfo deck = user.deck_info.First(d => d.deck_data_id == user.last_deck_data_id);
			deck.deck_unit_list = data.battle1_unit_info.Select((u, i) => new DeckUnitInfo { deck_unit_data_id = i + 1, unit_player_data_id = u.unit_player_data_id }).ToArray();
			user.main_unit_player_data_id = data.battle1_unit_info[0].unit_player_data_id;
		}
		user.tutorial_step = (int)TutorialManager.step_info.First(i => i.curStep == step).nextStep;
		res.unit_info = user.unit_info;
		res.crystal = user.crystal;
		return res;
	}
}
