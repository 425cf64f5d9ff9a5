/*
 * A list of guild search results. Create opens it over the guild top screen and takes over the
 * platform back button until the list closes. Setting waits for the opening tween to finish and
 * then adds one grid entry per guild. Each entry's type depends on whether the player is already
 * in a guild and whether the guild auto-accepts. Clicking an entry opens a popup that either sends
 * a join request or joins at once. A successful join closes this list and tells the top screen.
 */
using UnityEngine;
using System.Collections;

public class GuildSearchResultInfo : MonoBehaviour
{
	private GuildTopDispInfo m_guild_top_disp_info;

	public UITweener m_tw;

	public UIGrid m_grid;

    /// <summary>
    /// The back-button callback in place before Create replaced it; it is restored on close.
    /// </summary>
    private System.Action m_btn_callback = null;

	//-----------------------------
	// 生成
	public static GuildSearchResultInfo Create(GuildTopDispInfo guild_disp_info, GuildInfo[] guild_list)
	{
		GameObject parent = guild_disp_info.PanelMain;
		GameObject pref = Resources.Load("2D/Prefab/guild/GuildSearchResultInfo") as GameObject;
		GameObject object_search = NGUITools.AddChild(parent, pref);
        GuildSearchResultInfo search_result = object_search.GetComponent<GuildSearchResultInfo>();

        search_result.m_btn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
		ApePlugin.ButtonInterface.SetBackBtnCallback(search_result.OnClickClose);

		search_result.m_guild_top_disp_info = guild_disp_info;
		search_result.m_guild_top_disp_info.m_guild_top.m_search_result = search_result;

		// SEの再生
		SoundManager sound_instance = Singleton<SoundManager>.GetInstance();
		sound_instance.PlaySE(eSound.WINDOW_OPEN01);

		// Started on the new instance, so the coroutine runs on the result list's own object.
		search_result.StartCoroutine(search_result.Setting(guild_list));

		return search_result;
	}

	//-----------------------------
	// 設定
	IEnumerator Setting(GuildInfo[] guild_list)
	{
		//アニメーションが終わるまで待つ
		while (m_tw.enabled)
		{
			yield return 0;
		}

		// 検索結果表示
		CreateSearchResult(guild_list);

		yield break;
	}

	//-----------------------------
	// 設定
	private void CreateSearchResult(GuildInfo[] guild_list)
	{
		// A null or empty list leaves the grid empty.
		if (guild_list != null && guild_list.Length > 0)
		{
			for (var i = 0; i < guild_list.Length; i++)
			{
				var type = eGuildListType.SearchResult; //自動承認OFF

				// 所属ギルドがある場合は所属済みリストタイプ
				if (DataManager.user.guild_info != null)
				{
					type = eGuildListType.SearchResultBelongGuild;
				}
				// ギルド加入が自動承認
				else if (guild_list[i].is_auto_accept)
				{
					type = eGuildListType.SearchResultAutoAccept; 
				}

				GuildListInfo.Create(i, guild_list[i], type, m_grid.gameObject,	
				(GuildInfo result) =>
				{
					var msg_desc = new MessageExDesc();
					// The guild name goes into the join-success message below.
					msg_desc.param_7 = result.guild_name;

					// 申請対象
					var kind = eGuildListType.SearchResult;

					// オートの場合
					if (result.is_auto_accept)
					{
						kind = eGuildListType.SearchResultAutoAccept;
					}

					switch(kind)
					{
						// 申請
						case eGuildListType.SearchResult:
							GuildCommonPopUpInfo.Create(m_guild_top_disp_info, null, result, eGuildPopUpType.GuildSearchResult,
							(GuildCommonPopUpInfo callback) =>
							{
								// Sends a join request. The popup closes only after the success
								// message, when the response is OK.
								GuildComm.GuildJoinRequest(result.guild_data_id, (HttpGuildJoinRequestRes join_req_callback) =>
								{
									if (join_req_callback.IsOk()) 
                                    {
										MessageHandle.Handle(eMessageCode.JoinRequestOkToGuild, (bool res) =>
										{
											callback.OnClickClose();
										});
									}
								});
							});
						break;
						// 自動承認
						case eGuildListType.SearchResultAutoAccept:
							GuildCommonPopUpInfo.Create(m_guild_top_disp_info, null, result, eGuildPopUpType.GuildToUserJoinAccept,
							(GuildCommonPopUpInfo callback) =>
							{
								// Joins immediately. After the success message, the popup and this
								// list close, and the top screen is told about the join.
								GuildComm.GuildJoin(result.guild_data_id, (HttpGuildJoinRes join_callback) =>
								{
									if (join_callback.IsOk()) 
                                    {
										MessageHandle.Handle(eMessageCode.GuildJoinOK, (bool join_ok_callback) =>
										{
											callback.OnClickClose();
											DispPopup(false);

                                            m_guild_top_disp_info.m_guild_top.GuildJoin(false);

										}, msg_desc, m_guild_top_disp_info.PanelOverFontPopUp);
									}
								});
							});
						break;
					}
				});
			} 

			// グリッド再描画
			m_grid.repositionNow = true;
		}
	}

	//-----------------------------
	// OnClick
	public void OnClickClose()
	{
		// SE再生
		SoundManager sound_instance = Singleton<SoundManager>.GetInstance();
		sound_instance.PlaySE(eSound.WINDOW_CLOSE);
        
		DispPopup(false);

		// Puts the saved back-button callback back immediately. DispPopup sets it again when the
		// hide finishes.
		ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);

		// ギルド検索画面を閉じる
		if (m_guild_top_disp_info.m_guild_top.m_search_result != null)
		{
			// Lets the top screen close the search result view.
			m_guild_top_disp_info.m_guild_top.OnClickCloseGuildSearchResult();
		}
	}

	//-----------------------------
	// ポップアップ表示
	private void DispPopup(bool b_disp)
	{
		if (m_tw != null)
		{
			m_tw.Play(b_disp);
            // After a hide finishes, the back-button callback is restored again and this object is
            // destroyed.
            m_tw.onFinished = (UITweener result) => {
                if (!b_disp)
                {
                    ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);
                    Destroy(this.gameObject);
                }
            };
		}
	}
}
