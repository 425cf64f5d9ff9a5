using UnityEngine;

/// <summary>
/// Classifies API paths by exact membership in three fixed lists. One list marks paths that set
/// authentication info, and the other two exempt paths from the app-version and master-data-version
/// checks. Matching uses Array.IndexOf, so it is whole-string and case-sensitive, and a trailing
/// slash or query string leaves a path unmatched.
/// </summary>
public class WebAPIFilter
{
	/// <summary>認証情報設定URL</summary>
	private static string[] m_auth_set_urls = 
	{
		"login/register",
	};

	/// <summary>アプリバージョンチェック無効化</summary>
	private static string[] m_app_version_filter_ulrs = 
	{
		"data_shift/do_data_shift",
		"game_mst/conf",
		"game_mst/unit",
		"game_mst/skill",
		"game_mst/reaction",
		"game_mst/field",
		"game_mst/catalog_bonus",
		"game_mst/item",
		"game_mst/interstitial_ad",
		"game_mst/friend_point_campaign_mst",
		"game_mst/summoners_ranking",
		"game_mst/guild_activity_history",
		"game_mst/emblem",
		"battle/quest_unit",
		"battle/battle_continue",
		"battle/draw_eneset",
		"battle_result/execute",
		"battle/eneset",
		"battle/battle_map",
		"debug/battleviewer_map",
		"debug/battleviewer_eneset",
		"gacha/process",
		"unit/sell",
		"unit_evol/evol",
		"unit_merg/merg",
	};

	/// <summary>マスタデータチェック無効化</summary>
	private static string[] m_data_version_filter_urls = 
	{
		"data_shift/do_data_shift",
		"login/register",
		"game_mst/conf",
		"game_mst/unit",
		"game_mst/skill",
		"game_mst/reaction",
		"game_mst/field",
		"game_mst/catalog_bonus",
		"game_mst/interstitial_ad",
		"game_mst/item",
		"game_mst/friend_point_campaign_mst",
		"game_mst/summoners_ranking",
		"game_mst/guild_activity_history",
		"game_mst/emblem",
		"battle/quest_unit",
		"battle/make_id_lobby",
		"battle/join_by_lobby_id",
		"battle/random_matching",
		"battle/battle_continue",
		"battle/draw_eneset",
		"battle_result/execute",
		"battle/eneset",
		"battle/battle_map",
		"mission/mission_list",
	};

	/// <summary>
	/// 引数のURLが認証用URLかを判別する
	/// </summary>
	/// <returns>認証用URLならTRUE、そうでなければFALSE</returns>
	/// <param name="url">チェック対象のURL</param>
	public bool IsSetOAuth(string url)
	{
		// Only the registration path is listed, so any other string returns false.
		if(System.Array.IndexOf(m_auth_set_urls, url) >= 0)
		{
			// Logging happens only when DLEF.WebAPIFilter is set; the return value does not depend
			// on it.
			if(DLEF.WebAPIFilter)
			{
				Debug.Log("-----------------OAuth info set url:" + url);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 引数のURLがアプリバージョンチェック非対象かを判別する
	/// </summary>
	/// <returns>チェック非対象ならFALSE、そうでなければTRUE</returns>
	/// <param name="url">チェック対象のURL</param>
	public bool IsAppVersionCheckOk(string url)
	{
		// The sense is inverted: a listed path returns false, meaning the check is skipped. For
		// example, game_mst/unit returns false and an unlisted path returns true.
		if(System.Array.IndexOf(m_app_version_filter_ulrs, url) >= 0)
		{
			if(DLEF.WebAPIFilter)
			{
				Debug.Log("-----------------Disable check app version url:" + url);
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// 引数のURLがデータバージョンチェック非対象かを判別する
	/// </summary>
	/// <returns>チェック非対象ならFALSE、そうでなければTRUE</returns>
	/// <param name="url">チェック対象のURL</param>
	public bool IsDataVersionCheckOk(string url)
	{
		// Uses its own list, which overlaps the app-version list but also holds registration,
		// lobby, matching and mission paths, so the two checks can disagree for the same path.
		if(System.Array.IndexOf(m_data_version_filter_urls, url) >= 0)
		{
			if(DLEF.WebAPIFilter)
			{
				Debug.Log("-----------------Disable update mst data url:" + url);
			}
			return false;
		}
		return true;
	}
}
