// Stand-in game server: the user's own settings from the user menu: the profile (user/set_profile) with the
// emblems that the user has (emblem/get: the first emblem and those of Data/emblem.json's user_emblem, by uid) and the
// push notification settings (setting/update_push), kept on the user.
public partial class GameApi
{
	// ユーザー(uid) → 持っている称号
	readonly Dictionary<int, List<EmblemMstInfo>> m_emblems = new Dictionary<int, List<EmblemMstInfo>>();

	List<EmblemMstInfo> Emblems(daUser user)
	{
		return PerUser(m_emblems, user, "emblem.json", "user_emblem", "emblem");
	}

	// 持っている称号: 初めの称号と、得た物 (マスタの名前・グレード付き)
	daEmblem UserEmblems(daUser user)
	{
		daEmblem mst = (daEmblem)m_data.GetMaster("emblem");
		daEmblem res = new daEmblem();
		res.emblem_mst_info = Emblems(user).Select(e => e.emblem_mst_id)
			.Prepend(mst.default_emblem_mst_id).Distinct().Select(mst.GetEmblemInfo).ToArray();
		res.default_emblem_mst_id = mst.default_emblem_mst_id;
		return res;
	}

	// プロフィールを保存する (名前は空にできず、称号は持っている物だけ)
	WebAPIResponseBase SetProfile(Account account, HttpUserProfileRequest req)
	{
		daUser user = account.user;
		HttpUserProfileRes res = new HttpUserProfileRes();
		if (string.IsNullOrWhiteSpace(req.name) || !UserEmblems(user).emblem_mst_info.Any(e => e.emblem_mst_id == req.emblem_mst_id))
		{
			res.result = 1;
			res.err_msg = "プロフィールを保存できませんでした。";
			return res;
		}
		res.name = user.name = req.name;
		res.comment = user.comment = req.comment ?? string.Empty;
		res.play_time_1 = user.play_time_1 = req.play_time_1;
		res.play_time_2 = user.play_time_2 = req.play_time_2;
		res.play_time_3 = user.play_time_3 = req.play_time_3;
		res.emblem_mst_id = user.current_emblem_mst_id = req.emblem_mst_id;
		return res;
	}

	// プッシュ通知の設定
	WebAPIResponseBase UpdatePush(Account account, HttpUserSettingRequest req)
	{
		UserSettingInfo setting = account.user.user_setting ??= new UserSettingInfo();
		HttpUserSettingRes res = new HttpUserSettingRes();
		res.is_push_chat = setting.is_push_chat = req.is_push_chat;
		res.is_push_stamina = setting.is_push_stamina = req.is_push_stamina;
		res.is_push_info = setting.is_push_info = req.is_push_info;
		return res;
	}
}
