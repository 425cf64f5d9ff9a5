// Stand-in game server: using an item (user/use_item), from the item list, or crystals or a stamina item from the
// stamina recovery dialog. The item's effect comes from the item master (Data/item.json): a stamina item adds a
// full bar of stamina, crystals fill it, an EX ticket item adds its effect_value of EX tickets (up to their max,
// from the count after the day's reset), an item with an effect time starts its effect; the user's count of the
// item (or of crystals) falls by what was used. A locked area's key (user/use_open_area_item) opens the area for
// the key's effect time, and its first quest gets its record with no clears.
public partial class GameApi
{
	WebAPIResponseBase UseItem(Account account, HttpUseItemReq req)
	{
		daUser user = account.user;
		bool crystal = req.item_info.type == (int)eItemType.Crystal;
		daItem.UsedItemMstInfo mst = Array.Find(((daItem)m_data.GetMaster("item")).item_info, i => i.item_mst_id == req.item_info.value);
		ItemInfo have = user.used_item_info?.FirstOrDefault(i => i.type == req.item_info.type && i.value == req.item_info.value);
		eItemEffectType effect = crystal ? eItemEffectType.STAMINA : mst == null ? eItemEffectType.None : (eItemEffectType)mst.effect_type;
		int count = crystal ? user.crystal : have == null ? 0 : have.num;
		if (req.item_info.num <= 0 || count < req.item_info.num || (effect != eItemEffectType.STAMINA && effect != eItemEffectType.ExTicketRecovery && !daItem.IsShowEffectTimeItemType(effect)))
		{
			HttpUseItemRes fail = new HttpUseItemRes();
			fail.result = 1;
			fail.err_msg = crystal ? Message.GetMessageDesc(eMessageCode.LackOfCrystalError).message : "このアイテムは使用できません。";
			return fail;
		}

		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		if (crystal)
		{
			user.crystal -= req.item_info.num;
		}
		else
		{
			have.num -= req.item_info.num;
		}
		if (effect == eItemEffectType.STAMINA)
		{
			user.stamina = crystal ? user.stamina_max : user.GetStaminaInfo().m_stamina + user.stamina_max * req.item_info.num;
			user.stamina_updated = now;
		}
		else if (effect == eItemEffectType.ExTicketRecovery)
		{
			ExTicketInfo tickets = daUser.GetExTicketInfo(user.ex_ticket, user.ex_ticket_updated);
			user.ex_ticket = Math.Min(tickets.m_ex_ticket + mst.effect_value * req.item_info.num, tickets.ExTicketMax);
			user.ex_ticket_updated = now;
		}
		else
		{
			// 同じ種類の効果は新しい物に替わる
			List<ItemEffectInfo> effects = (user.used_item_effect_info ?? new ItemEffectInfo[0]).Where(e => e.effect_type != mst.effect_type).ToList();
			effects.Add(new ItemEffectInfo { effect_type = mst.effect_type, effect_value = mst.effect_value, target_id = mst.item_mst_id, start_time = now, end_time = now + mst.effect_time });
			user.used_item_effect_info = effects.ToArray();
		}

		HttpUseItemRes res = new HttpUseItemRes();
		res.used_item_info = user.used_item_info ?? new ItemInfo[0];
		res.used_item_effect_info = user.used_item_effect_info ?? new ItemEffectInfo[0];
		res.crystal = user.crystal;
		res.stamina = user.stamina;
		res.stamina_updated = user.stamina_updated;
		res.ex_ticket = user.ex_ticket;
		res.ex_ticket_updated = user.ex_ticket_updated;
		return res;
	}

	WebAPIResponseBase UseOpenAreaItem(Account account, HttpUseOpenAreaItemReq req)
	{
		daUser user = account.user;
		FieldAreaInfo area = Array.Find(((daField)m_data.GetMaster("field")).field_area_list, a => a.area_mst_id == req.area_mst_id);
		ItemInfo have = area == null || !area.is_lock ? null : user.used_item_info?.FirstOrDefault(i => i.type == (int)eItemType.UsedItem && i.value == area.open_item_id);
		HttpUseOpenAreaItemRes res = new HttpUseOpenAreaItemRes();
		if (have == null || have.num < area.open_item_use_num)
		{
			res.result = 1;
			res.err_msg = "開放アイテムが足りません。";
			return res;
		}
		daItem.UsedItemMstInfo key = Array.Find(((daItem)m_data.GetMaster("item")).item_info, i => i.item_mst_id == area.open_item_id);
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		have.num -= area.open_item_use_num;
		ItemEffectInfo effect = new ItemEffectInfo { effect_type = (int)eItemEffectType.AreaRelease, effect_value = key.effect_value, target_id = area.area_mst_id, start_time = now, end_time = now + key.effect_time };
		user.used_item_effect_info = (user.used_item_effect_info ?? new ItemEffectInfo[0]).Where(e => e.effect_type != effect.effect_type || e.target_id != effect.target_id).Append(effect).ToArray();
		// 開いたエリアの最初のクエスト (エリアのどのクエストの次でもないもの) の記録
		QuestInfo[] quests = ((daField)m_data.GetMaster("field")).field_quest_list.Where(q => q.area_mst_id == area.area_mst_id).ToArray();
		foreach (QuestInfo first in quests.Where(q => !quests.Any(p => p.next_quest_mst_id == q.quest_mst_id))) QuestClear(user, first);

		res.used_item_info = user.used_item_info;
		res.used_item_effect_info = user.used_item_effect_info;
		res.item_mst_id = have.value;
		res.num = have.num;
		res.end_time = effect.end_time;
		return res;
	}
}
