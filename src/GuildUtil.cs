/*
 * Static helpers for the guild screens. The constants are part keys for the marquee text, numbered
 * 0 to 10. The methods map a policy to its label, find the checked radio button, look up the guild
 * master, classify friend-list types, total unit happiness, and decide whether guild data or
 * activity history is old enough to fetch again.
 */
using UnityEngine;

public static class GuildUtil
{
	// マルキーのパーツキー値.
	public const int init_guild_top_maquee_id		= 0;	// 初期画面.
	public const int search_guild_maquee_id			= 1;	// ギルド検索.
	public const int create_guild_maquee_id			= 2;	// ギルド作成.
	public const int join_invitation_maquee_id		= 3;	// 加入勧誘一覧.
	public const int guild_profile_maquee_id		= 4;	// ギルドプロフィール一覧.
	public const int member_search_maquee_id		= 5;	// メニュー検索.
	public const int join_manage_maquee_id			= 6;	// 加入管理編集.
	public const int guild_edit_maquee_id			= 7;	// ギルド編集.
	public const int master_change_maquee_id		= 8;	// 代表類譲渡.
	public const int member_manage_maquee_id		= 9;	// メンバー管理.
	public const int member_list_maquee_id			= 10;	// メンバーリスト.

	/// <summary>
    /// ギルドポリシーを取得.
    /// </summary>
	public static string GetPolicyString( eGuildPolicy policy )
	{
		// Any policy outside the three cases returns null.
		string str_policy = null;
		switch( policy )
		{
		case eGuildPolicy.Policy_1:
			str_policy = "まったり";
			break;
		case eGuildPolicy.Policy_2:
			str_policy = "ぼちぼち";
			break;
		case eGuildPolicy.Policy_3:
			str_policy = "がっつり";
			break;
		}
		return str_policy;
	}

	/// <summary>
	/// ラジオボタンの情報.
	/// </summary>
	public static int GetCheckRadioBtn(UICheckbox[] check_boxs)
	{
		// Returns the index of the first checked box, or -1 when none is checked. Example: [off,
		// on, on] gives 1.
		int index = 0;
        foreach (UICheckbox check_box in check_boxs)
        {
            if (check_box.isChecked)
            {
                return index;
            }
            ++index;
        }
		return -1;
	}

	// 指定したギルド情報の代表者を返す.
	public static FriendInfo GetMasterInfo(GuildInfo guild_info)
	{
		// Returns null when the guild or its member list is null or no member matches; if several
		// match, the last one wins.
		FriendInfo master_info = null;
		if(guild_info != null && guild_info.guild_member_list != null)
		{
			foreach(FriendInfo member in guild_info.guild_member_list)
			{
				if(guild_info.IsMaster(member.uid))
				{
					master_info = member;
				}
			}
		}
		return master_info;
	}

	// 自分がギルドマスターならtrue.
	public static bool IsMaster()
	{
		if(DataManager.user.guild_info != null && DataManager.user.guild_info.master_uid == DataManager.user.uid)
		{
			return true;
		}
		return false;
	}

	// ギルドフレンドリストかどうか.
	public static bool IsGuildFriendListType(eFriendListType type)
	{
		if( type == eFriendListType.GuildMasterChange
			|| type == eFriendListType.GuildMemberList
			|| type == eFriendListType.GuildMemberListSelf
			|| type == eFriendListType.GuildMemberManage
			|| type == eFriendListType.GuildPopUpConfirm
			|| type == eFriendListType.GuildRecieveInvitation
			|| type == eFriendListType.GuildRecieveJoinRequest
			|| type == eFriendListType.GuildSendInvitation
			|| type == eFriendListType.GuildSendJoinRequest
		    || type == eFriendListType.Search )
		{
			return true;
		}
		return false;
	}
	
    // 指定した位置以外のユニットの幸福度の合計を取得する.
	public static int GetOtherDeckHappiness(UnitDataInfo[] unit_list, int skip = -1)
	{
		// count advances for every slot, null ones included, so skip is a position in the array.
		// Example: happiness [10, null, 5, 7] with skip 2 gives 17; the default -1 sums all units.
		int count = 0;
		int result = 0;
		foreach(UnitDataInfo unit in unit_list)
		{
			if(unit != null && skip != count)
			{
				result += unit.happiness;
			}
			count++;
		}
		
		return result;
	}

	//リロードが必要な場合
	public static bool IsReloadGuildInfo( bool b_init )
	{
		// Without guild config this always returns false. b_init switches to the scene-entry
		// interval. A last_gained_date of 0 never triggers a reload. Example: interval 300, last
		// fetch 1000, now 1300 gives 1300 - 1000 = 300 >= 300, so it returns true.
		if (DataManager.config.guild_conf != null)
		{
			int time = DataManager.config.guild_conf.guild_info_interval;
			if (b_init == true) time = DataManager.config.guild_conf.guild_info_scene_interval;

			if (DataManager.user.guild_info != null 
				&& DataManager.user.guild_info.last_gained_date > 0
				&& (TimeUtil.GetUnixtime(TimeUtil.Now) - DataManager.user.guild_info.last_gained_date) >= time)
			{
				return true;
			}
		}
		return false;
	}


	//リロードが必要な場合
	public static bool IsReloadActivityHistory( bool b_init )
	{
		if (DataManager.config.guild_conf != null)
		{
			int time = DataManager.config.guild_conf.guild_activity_history_interval;
			if ( b_init == true) time = DataManager.config.guild_conf.guild_info_scene_interval;

			// Unlike guild info, missing activity history counts as needing a reload, as long as
			// the config exists.
			if (DataManager.user.activity_history_info == null 
				|| ( DataManager.user.activity_history_info != null 
				    && DataManager.user.activity_history_info.last_gained_date > 0 
				    && (TimeUtil.GetUnixtime(TimeUtil.Now) - DataManager.user.activity_history_info.last_gained_date) >= time))
			{
				return true;
			}
		}
		return false;
	}
}
