// Stand-in game server: user/use_item, the stamina recovery (item_effect_type Begin): the client's count of
// crystals or of the stamina item is spent and the stamina filled to its maximum.
public partial class GameApi
{
	// スタミナ回復: クリスタルか回復アイテムを num 個使い、スタミナを最大にする. 足りなければ使わない
	WebAPIResponseBase UseItem(Account account, HttpUseItemReq req)
	{
		daUser user = account.user;
		ItemInfo use = req.item_info;
		bool crystal = use.type == (int)eItemType.Crystal;
		int have = crystal ? user.crystal : user.GetItemNum(use.value);
		if (req.item_effect_type != eItemEffectType.Begin || use.num <= 0 || have < use.num)
		{
			WebAPIResponseBase fail = new HttpUseItemRes();
			fail.result = 1;
			fail.err_msg = crystal ? Message.GetMessageDesc(eMessageCode.LackOfCrystalError).message : "アイテムを使えません。";
			return fail;
		}

		if (crystal)
		{
			user.crystal -= use.num;
		}
		else
		{
			Give(user, new ItemInfo { type = use.type, value = use.value, num = -use.num });
		}
		user.stamina = user.stamina_max;
		user.stamina_updated = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		HttpUseItemRes res = new HttpUseItemRes();
		res.crystal = user.crystal;
		res.stamina = user.stamina;
		res.stamina_updated = user.stamina_updated;
		res.ex_ticket = user.ex_ticket;
		res.ex_ticket_updated = user.ex_ticket_updated;
		res.used_item_info = user.used_item_info ?? new ItemInfo[0];
		res.used_item_effect_info = user.used_item_effect_info ?? new ItemEffectInfo[0];
		return res;
	}
}
