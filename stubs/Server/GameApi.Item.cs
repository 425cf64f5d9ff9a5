// Stand-in game server: using an item (user/use_item), from the item list or the stamina shortage dialog. The
// item's effect comes from the item master (Data/item.json): a stamina item adds a full bar of stamina, an
// item with an effect time starts its effect; one item of the user's count is used up. The stamina shortage
// dialog also spends crystals (as many as it asks) for the same full bar.
public partial class GameApi
{
	WebAPIResponseBase UseItem(Account account, HttpUseItemReq req)
	{
		daUser user = account.user;
		daItem.UsedItemMstInfo mst = Array.Find(((daItem)m_data.GetMaster("item")).item_info, i => i.item_mst_id == req.item_info.value);
		bool crystal = req.item_info.type == (int)eItemType.Crystal;
		ItemInfo have = crystal ? new ItemInfo { num = user.crystal } : user.used_item_info?.FirstOrDefault(i => i.type == req.item_info.type && i.value == req.item_info.value);
		eItemEffectType effect = crystal ? req.item_effect_type : mst == null ? eItemEffectType.None : (eItemEffectType)mst.effect_type;
		if (have == null || req.item_info.num <= 0 || have.num < req.item_info.num || (effect != eItemEffectType.STAMINA && (crystal || !daItem.IsShowEffectTimeItemType(effect))))
		{
			HttpUseItemRes fail = new HttpUseItemRes();
			fail.result = 1;
			fail.err_msg = crystal ? Message.GetMessageDesc(eMessageCode.LackOfCrystalError).message : "このアイテムは使用できません。";
			return fail;
		}

		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		have.num -= req.item_info.num;
		if (crystal)
		{
			user.crystal = have.num;
		}
		if (effect == eItemEffectType.STAMINA)
		{
			user.stamina = user.GetStaminaInfo().m_stamina + user.stamina_max * req.item_info.num;
			user.stamina_updated = now;
		}
		else
		{
			// 同じ種類の効果は新しい物に替わる
			List<ItemEffectInfo> effects = (user.used_item_effect_info ?? new ItemEffectInfo[0]).Where(e => e.effect_type != mst.effect_type).ToList();
			effects.Add(new ItemEffectInfo { effect_type = mst.effect_type, effect_value = mst.effect_value, target_id = mst.item_mst_id, start_time = now, end_time = now + mst.effect_time });
			user.used_item_effect_info = effects.ToArray();
		}

		HttpUseItemRes res = new HttpUseItemRes();
		res.used_item_info = user.used_item_info;
		res.used_item_effect_info = user.used_item_effect_info ?? new ItemEffectInfo[0];
		res.crystal = user.crystal;
		res.stamina = user.stamina;
		res.stamina_updated = user.stamina_updated;
		res.ex_ticket = user.ex_ticket;
		res.ex_ticket_updated = user.ex_ticket_updated;
		return res;
	}
}
