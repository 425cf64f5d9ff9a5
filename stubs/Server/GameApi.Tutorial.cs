// Stand-in game server: the tutorial's battles. tutorial/battle1_result (and battle2_result, battle3_result) close the
// tutorial battle's room (battle/solo_battle opened it), give what the step gives (Data/tutorial.json: the
// first battle three more heroes and crystals) and keep the next step; tutorial/unit_merg is the hero step's
// merge (as unit_merg/merg) and tutorial/gacha the gacha step's draw (one draw of the data set's crystal
// gacha, as gacha/process) and tutorial/update_deck the deck step's (as deck/update), which keep the next
// step too; tutorial/set_player_name names the user at the field step, the tutorial's last, and ends it.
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
			return NoRoom(res);
		}
		if (step == TutorialManager.eStep.S001_Intro)
		{
			// 最初のバトルでヒーローが仲間になる
			TutorialData data = m_data.LoadData<TutorialData>("tutorial.json");
			user.unit_info = user.unit_info.Concat(data.battle1_unit_info).ToArray();
			user.crystal += data.battle1_crystal;
		}
		user.tutorial_step = (int)TutorialManager.step_info.First(i => i.curStep == step).nextStep;
		res.unit_info = user.unit_info;
		res.crystal = user.crystal;
		return res;
	}

	// チュートリアルの合成: ふつうの合成をして次のステップへ
	WebAPIResponseBase TutorialUnitMerge(Account account, HttpUnitMergeReq req)
	{
		HttpTutorialUnitMergeResultRes res = new HttpTutorialUnitMergeResultRes();
		if (account.user.tutorial_step != (int)TutorialManager.eStep.S400_Hero)
		{
			res.result = BattleRefused;
			res.err_msg = "合成できません。";
			return res;
		}
		HttpUnitMergeResultRes merged = (HttpUnitMergeResultRes)Merge(account, req);
		account.user.tutorial_step = (int)TutorialManager.eStep.S500_Hermes;
		res.merg_info = merged.merg_info;
		res.unit_info = merged.unit_info;
		res.virtual_money = merged.virtual_money;
		return res;
	}

	// チュートリアルのガチャ: 魔石のガチャを1回引いて次のステップへ
	WebAPIResponseBase TutorialGacha(Account account)
	{
		if (account.user.tutorial_step != (int)TutorialManager.eStep.S700_Gacha)
		{
			WebAPIResponseBase fail = new HttpGachaProcessRes();
			fail.result = GachaShortage;
			fail.err_msg = "ガチャを引けませんでした";
			return fail;
		}
		HttpGachaProcessReq req = new HttpGachaProcessReq();
		req.gacha_mst_id = m_data.LoadData<GachaMstList>("gacha.json").gacha_list.First(g => g.gacha_info.purchase_item.type == (int)eItemType.Crystal).gacha_info.gacha_mst_id;
		req.num = 1;
		WebAPIResponseBase res = GachaProcess(account, req);
		if (res.result != GachaShortage)
		{
			account.user.tutorial_step = (int)TutorialManager.eStep.S800_Hero;
		}
		return res;
	}

	// チュートリアルの編成: ふつうの編成をして次のステップへ
	WebAPIResponseBase TutorialUpdateDeck(Account account, HttpUpdateDeckReq req)
	{
		if (account.user.tutorial_step != (int)TutorialManager.eStep.S800_Hero)
		{
			HttpUpdateDeckRes fail = new HttpUpdateDeckRes();
			fail.result = BattleRefused;
			fail.err_msg = "編成できません。";
			return fail;
		}
		WebAPIResponseBase res = UpdateDeck(account, req);
		account.user.tutorial_step = (int)TutorialManager.eStep.S900_Field;
		return res;
	}

	// チュートリアルの名前登録: 名前を持ってチュートリアルを終える
	WebAPIResponseBase TutorialNameEntry(Account account, HttpTutorialNameEntryReq req)
	{
		daUser user = account.user;
		HttpTutorialNameEntryRes res = new HttpTutorialNameEntryRes();
		if (user.tutorial_step != (int)TutorialManager.eStep.S900_Field || string.IsNullOrEmpty(req.name))
		{
			res.result = BattleRefused;
			res.err_msg = "名前を登録できません。";
			return res;
		}
		user.name = req.name;
		user.tutorial_step = (int)TutorialManager.eStep.None;
		res.name = user.name;
		res.play_time_1 = user.play_time_1;
		res.play_time_2 = user.play_time_2;
		res.play_time_3 = user.play_time_3;
		res.comment = user.comment;
		return res;
	}
}
