/*
 * Drives the guild screen. Start waits until any scene change is over, then calls InitSetting.
 * InitSetting creates the top display and shows either the member profile or, when the player has
 * no guild, the initial menu, querying the server for a joined guild when no guild data is cached.
 * Start then loads two backgrounds. The public popup fields record which pages exist, and the
 * coroutines use them to sequence transitions. They close the current page with its tween, wait
 * until the tweener disables itself or the reference becomes null (destroyed Unity objects compare
 * equal to null), and only then create or reactivate the next page.
 */
using UnityEngine;
using System.Collections;

public class GuildTop : MonoBehaviour
{
	//----------------------------------------------
	// アクセス・更新.
	//----------------------------------------------
	public GuildTopDispInfo     m_guild_top_disp;		// トップ画面.
	/// <summary>
	/// Parent object under which GuildTopDispInfo.Create adds the display prefab.
	/// </summary>
	public GameObject           DispRoot;				// UI親.

	//----------------------------------------------
	// ギルドトップ画面ポップ.
	//----------------------------------------------
	public GuildProfileInfo 		m_profile;				// 所属時プロフィールポップ.
	public GuildInitialMenuInfo		m_initial_menu;			// 所属していない時のメニューポップ.
	public GuildCreatePopUpInfo     m_create_pop;           // ギルド作成.
	public GuildEditInfo            m_edit;                 // ギルド管理.
    public GuildMasterChangeInfo    m_master_change;        // 代表職譲渡画面.
    public GuildMemberManageInfo    m_member_manage;        // メンバー管理画面.

	//----------------------------------------------
	// トップから開く共通ポップ.
	//----------------------------------------------
	public GuildMenuPopUpInfo	m_guild_menu;		    // ギルドメニューポップ.
	public GuildMemberListInfo	m_member_list;		    // ギルドメンバーリスト.
	public GuildScoutInfo		m_scout;	            // ギルドメンバー検索.
	public GuildCommonPopUpInfo m_confirm_pop;          // 確認画面.
	public GuildJoinedEditPopUpInfo m_join_invitaion_edit; // 受けた勧誘リストポップ. 
	public GuildMemberJoinedEditPopUpInfo m_member_join_invitaion_edit; // 送った勧誘リストポップ.
	public GuildSearchInfo      m_search;               // ギルド検索.
	public GuildSearchResultInfo      m_search_result;  // ギルド検索.
	public ProfileInfo          m_friend_profile;  // プロフィール.
    
	/// <summary>
	/// Blocks a second message for the "BtnLobi" menu choice while the first is pending; the
	/// message's callback clears it.
	/// </summary>
	bool m_is_open_lobi = false;

	public void UpdateBadgeIcon()
	{
		// Each popup that currently exists refreshes its own badge; the null checks skip pages
		// that are not open.
		FooterController f_controller = FooterController.GetInstance();
		// フッターメニューのアイコン.
		f_controller.RefreshBadgeGuild();
		// OKアイコンを取る画面にするか確認する.
		if (m_initial_menu != null)
		{
			m_initial_menu.UpdateBadgeIcon();
		}

		// Uses UnityEngine.Object's implicit bool conversion, which is false for both null and
		// destroyed objects.
		if(m_member_join_invitaion_edit)
		{
			m_member_join_invitaion_edit.UpdateBadgeIcon();
		}

		if (m_guild_top_disp != null)
		{
			m_guild_top_disp.UpdateBadgeIcon();
		}

		if (m_guild_menu != null)
		{
			m_guild_menu.UpdateBadgeIcon();
		}

		if (m_join_invitaion_edit != null)
		{
			m_join_invitaion_edit.UpdateBadgeIcon();
		}
	}

	//----------------------------------------------
	// 初期化処理.
	//----------------------------------------------
	IEnumerator Start()
	{
		while (Singleton<SceneManager>.GetInstance().isChangeScene) yield return 0;

		InitSetting();

		UpdateBadgeIcon();

		// The background textures are written into the display's fields, so the display has to
		// exist first.
		while (m_guild_top_disp == null)
		{
			yield return 0;
		}

		ResourceManager res_mgr = Singleton<ResourceManager>.GetInstance();
		ResourceData res_bg = res_mgr.LoadAssetbundle(CommonUtil.GetBgTextureName(eBgType.Guild), null, eResourceTag.None, true);
		ResourceData res_bg_title = res_mgr.LoadAssetbundle(CommonUtil.GetBgTextureName(eBgType.GuildTitle), null, eResourceTag.None, true);
		// Both bundles load together; the loop polls once per frame until both are ready.
		while (!res_bg.m_is_ready || !res_bg_title.m_is_ready)
		{
			yield return 0;
		}
		m_guild_top_disp.m_bg.mainTexture = res_bg.m_data as Texture;
		m_guild_top_disp.m_bg_title.mainTexture = res_bg_title.m_data as Texture;
	}

	/// <summary>
	/// ギルドを取得する.
	/// </summary>
	private void InitSetting()
	{
		// On the first call the display is created, and Create links it back into m_guild_top_disp
		// and runs Setting. Later calls only re-run Setting.
		if (m_guild_top_disp == null)
		{
			// 表示を作成.
			GuildTopDispInfo.Create(this);
		}
		else
		{
			m_guild_top_disp.Setting();
		}

		// ギルドデータを持っていなかったらギルドが無い状態なのでギルドID取得をかけてギルドを取得する.
		if (DataManager.user.guild_info == null)
		{
			// 所属ギルドのデータIDを取得.
			GuildComm.GetJoinedGuildId(DataManager.user.uid, (guild_id_cb) =>
			{
				// An id greater than 0 means the player belongs to a guild; 0 or less leads to the
				// initial menu.
				if (guild_id_cb.guild_data_id > 0)
				{
					GuildComm.GetGuildData( guild_id_cb.guild_data_id, (guild_data_cb) =>
					{
                        CreateGuildTop();
					});
				}
				else
				{
					// なし.
					GuildInitialMenuInfo.Create(m_guild_top_disp);
				}
			});
		}
		else
		{
			CreateGuildTop();
		}
	}

    /// <summary>
    /// ギルドデータの取得が終わったらプロフィール、ギルドメニューの表示を行う.
    /// </summary>
    private void CreateGuildTop()
    {
		// Setting runs after the profile exists, so the buttons reflect the current guild data.
		if (m_guild_top_disp != null)
		{
			GuildProfileInfo.Create(m_guild_top_disp);
			m_guild_top_disp.Setting();
		}
    }

	// ギルド加入後の画面設定.
	public void GuildJoin(bool b_create)
	{
		StartCoroutine(JoinMenuSetting(b_create));
	}

	/// <summary>
	/// ギルドが無い状態にから表示を変える.
	/// </summary>
	IEnumerator JoinMenuSetting(bool b_create)
	{
		// Waits for the sent-invitation popup's tween to finish, then slides the initial menu out
		// and destroys it once its tweens stop.
		while( m_member_join_invitaion_edit != null && m_member_join_invitaion_edit.m_tw.enabled == true)
		{
			yield return 0;
		}
		// 最初のメニューを消す.
		m_initial_menu.MoveMenu(false);
		// TweenPositionが終わるまで待つ.
		while(m_initial_menu.m_search_tw.enabled == true || m_initial_menu.m_create_tw.enabled == true || m_initial_menu.m_create_tw.enabled == true)
		{
			yield return 0;
		}
		Destroy(m_initial_menu.gameObject);

		if(b_create)
		{
        	// ギルド作成の場合は作成画面が消えるまで待つ.
	        while (m_create_pop != null)
	        {
	            yield return 0;
	        }
		}
        // ギルドに加入したのでプロフィールとメニューのオブジェクトを生成する.
        GuildProfileInfo.Create(m_guild_top_disp);

		if (m_guild_top_disp != null)
		{
			m_guild_top_disp.Setting();
		}
    }

	// ギルド編集画面を開く.
	public IEnumerator OpenGuildEdit()
    {
        //----------------------------------------------
        // プロフィールを閉じる.
        //----------------------------------------------
        if (m_profile != null)
        {
            // The profile is only deactivated, not destroyed, so CloseGuildEdit can show it again.
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);

            m_profile.m_tw.Play(false);
            while (m_profile.m_tw.enabled)
            {
                yield return 0;
            }

            m_profile.gameObject.SetActive(false);
        }

		// ギルド編集ポップを開く.
        GuildEditInfo.Create(m_guild_top_disp);
    }
	
	/// <summary>
	/// プロフィールをギルド編集から閉じる.
	/// </summary>
	/// <param name="b_profile_update">プロフィール更新.</param>
	public void OnClickCloseGuildEdit(bool b_profile_update)
	{
		StartCoroutine(CloseGuildEdit(b_profile_update));
	}

    /// <summary>
    /// ギルド管理ポップを閉じる.
    /// </summary>
    IEnumerator CloseGuildEdit(bool b_profile_update)
	{
		// Settingで画面を切り替えていなかったら表示されているギルドトップ画面のプロフィールを更新する.
        if (m_profile != null && b_profile_update)
        {
            m_profile.Setting();
        }

        // ギルド管理を閉じる.
        while (m_edit != null)
        {
            yield return 0;
        }

		// ギルド編集を閉じて、プロフィールを開く.
        if (m_profile != null)
        {
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);

            m_profile.gameObject.SetActive(true);
			m_profile.DispPopup(true);
        }
	}

	/// <summary>
	/// ギルド管理ポップからそれぞれの詳細ページを開く.
	/// </summary>
	/// <param name="sender">画面から判定の為渡す.</param>
	public IEnumerator OnClickManage(GameObject sender)
    {
        //----------------------------------------------
        // 各メニューを閉じる.
        //----------------------------------------------
        // ギルド管理を閉じる.
        if (m_edit != null)
        {
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);

            m_edit.m_tw.Play(false);
            while (m_edit.m_tw.enabled)
            {
                yield return 0;
            }

            // The edit popup is deactivated rather than destroyed, so OnClickCloseMasterChange and
            // OnClickCloseMemberManage can bring it back through MoveObject.
            m_edit.gameObject.SetActive(false);
        }

        // Dispatches on the clicked button's GameObject name. Any other name just leaves the edit
        // popup hidden.
        switch (sender.name)
        {
            case "BtnMasterChange":
                // 代表譲渡を開く.
                GuildMasterChangeInfo.Create(m_guild_top_disp);
                break;
            case "BtnMemberManage":
                // メンバー管理を開く.
                GuildMemberManageInfo.Create(m_guild_top_disp);
                break;
        }
        yield break;
	}

    /// <summary>
    /// 代表職譲渡から編集画面に戻る.
    /// </summary>
    public void OnClickCloseMasterChange()
    {
        StartCoroutine(MoveObject(m_master_change.gameObject, m_edit.gameObject));
    }

    /// <summary>
    /// メンバー管理から編集画面に戻る.
    /// </summary>
    public void OnClickCloseMemberManage()
    {
        StartCoroutine(MoveObject(m_member_manage.gameObject, m_edit.gameObject));
    }

    /// <summary>
    /// 代表職譲渡完了.
    /// </summary>
    public void MasterChangeComplate()
    {
        // 譲渡を完了したら全て削除して最初に戻る.
        if (m_master_change != null)
        {
            Destroy(m_master_change.gameObject);
        }
        // 管理画面も削除.
        if (m_edit != null)
        {
            Destroy(m_edit.gameObject);
        }
        // ギルドの情報を取り直して画面を更新する.
        InitSetting();
    }

	/// <summary>
	/// ギルド検索画面からギルド検索結果を開く.
	/// </summary>
	public IEnumerator OpenGuildSearchResult(GuildInfo[] guild_list)
	{
		// ギルド検索を閉じる.
        if (m_search != null)
        {
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);

            m_search.m_tw.Play(false);
            while (m_search.m_tw.enabled)
            {
                yield return 0;
            }
			// Deactivated rather than destroyed, so OnClickCloseGuildSearchResult can reopen it.
			m_search.gameObject.SetActive(false);
		}
		GuildSearchResultInfo.Create(m_guild_top_disp, guild_list);
	}

	/// <summary>
	/// ギルド検索結果からギルド検索に戻る.
	/// </summary>
  	public void OnClickCloseGuildSearchResult()
    {
        StartCoroutine(MoveObject(m_search_result.gameObject, m_search.gameObject));
    }

	/// <summary>
	/// 勧誘リストから未所属時のメニューに戻る.
	/// </summary>
  	public void OnClickCloseInitialInvitationAccept()
    {
        StartCoroutine(MoveObject(m_member_join_invitaion_edit.gameObject, m_initial_menu.gameObject));
    }

	// メニュー選択.
	public void OnClickGuildMenu(string menu_name)
	{
		StartCoroutine(MoveMenu(menu_name));
	}

	// メニュー移動.
	IEnumerator MoveMenu(string menu_name)
	{
		// ギルドメニューが消えるまで待つ.
		while(m_guild_menu != null)
		{
			yield return 0;
		}
		switch(menu_name)
		{
			case "BtnProfile":
				// プロフィール選択時.
				if(m_profile == null || m_profile.gameObject.activeSelf == false)
				{
					if(m_profile != null)
					{
						DestroyProfileGroup();
					}
					DestroyAllGroup();
					// プロフィール.
					GuildProfileInfo.Create(m_guild_top_disp);
				}
				else
				{
					m_profile.b_open_guild_menu = false;
				}
				break;
			case "BtnMemberList":
				// メンバーリスト.
				if(m_member_list == null)
				{
					DestroyAllGroup();
					GuildMemberListInfo.Create(m_guild_top_disp);
				}
				break;
			case "BtnScout":
				// メンバー検索.
				if(m_scout == null)
				{
					DestroyAllGroup();
					GuildScoutInfo.Create(m_guild_top_disp);
				}
				break;
			case "BtnJoinInvitaionList":
				// 受けた勧誘リスト.
				if(m_join_invitaion_edit == null)
				{
					DestroyAllGroup();
					GuildJoinedEditPopUpInfo.Create(m_guild_top_disp);
				}
				break;
			case "BtnScoutAcceptList":
				// 送った勧誘リスト.
				if(m_member_join_invitaion_edit == null)
				{
					DestroyAllGroup();
					GuildMemberJoinedEditPopUpInfo.Create(m_guild_top_disp);
				}
				break;
            case "BtnLobi":
                // LobiのギルドURLを開く.
                if (m_is_open_lobi == false)
                {
                    m_is_open_lobi = true;
                    MessageHandle.Handle(eMessageCode.GuildOfficialLobi, (bool result) =>
                        {
                            m_is_open_lobi = false;
                            CommunityBridge.officialCommunityHandler();
                        });
                }
                break;
		}
	}

    /// <summary>
    /// ギルド脱退(無かったら情報を取ってメニューを作る)
    /// </summary>
    public void LeaveGuild()
    {
		StartCoroutine(LeaveGuildProcess());
	}

	IEnumerator LeaveGuildProcess()
	{
        // メンバーリストを消してから他のページを消す
        DestroyMemberListGroup();
        // Destroy takes effect at the end of the frame, so this loop waits at least one frame
        // before the other pages are removed and the screen is rebuilt.
        while (m_member_list != null)
        {
            yield return 0;
        }
        DestroyAllGroup();
        InitSetting();
    }

    /// <summary>
    /// ギルド未加入時コールバック.
    /// </summary>
    public void GuildNotJoined()
    {
        StartCoroutine(GuildNotJoinedProcess());
    }

    IEnumerator GuildNotJoinedProcess()
    {
        // プロフィールを消してから他のページを消す
        DestroyProfileGroup();
        while (m_profile != null)
        {
            yield return 0;
        }
        DestroyAllGroup();
        InitSetting();
    }

	// 画面遷移用.
	IEnumerator MoveObject(GameObject out_obj, GameObject in_obj)
	{
		// out_objが消えるまで待つ.
        while (out_obj != null)
        {
            yield return 0;
        }

        // in_objのTweenを動かす.
        if (in_obj != null)
        {
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);

            in_obj.gameObject.SetActive(true);
            in_obj.GetComponent<UITweener>().Play(true);
        }
	}

	// 開いてるページを全て消す.
	void DestroyAllGroup()
	{
		DestroyProfileGroup();
		DestroyMemberListGroup();
		DestroyMenberScout();
		DestroyInitioalGroup();
		DestroyJoinInvitationEditGroup();
		DestroyMemberJoinInvitationEditGroup();
	}

	// プロフィールグループ.
	void DestroyProfileGroup()
	{
		if(m_profile != null)
		{
			Destroy(m_profile.gameObject);
		}
        if (m_create_pop != null)
        {
            Destroy(m_create_pop.gameObject);
        }
        if (m_edit != null)
        {
            Destroy(m_edit.gameObject);
        }
        if (m_master_change != null)
        {
            Destroy(m_master_change.gameObject);
        }
        if (m_member_manage != null)
        {
            Destroy(m_member_manage.gameObject);
        }
	}

	// メンバーリストグループ.
	void DestroyMemberListGroup()
	{
		if(m_member_list != null)
		{
			Destroy(m_member_list.gameObject);
		}
	}

	// メンバー検索グループ.
	void DestroyMenberScout()
	{
		if(m_scout != null)
		{
			Destroy(m_scout.gameObject);
		}
	}
	
    // 未所属のギルドトップページ.
	void DestroyInitioalGroup()
	{
		if(m_initial_menu != null)
		{
			Destroy(m_initial_menu.gameObject);
		}
	}

	// ギルド加入の勧誘編集ページ.
	void DestroyJoinInvitationEditGroup()
	{
		if(m_join_invitaion_edit != null)
		{
			Destroy(m_join_invitaion_edit.gameObject);
		}
	}

	// ギルドメンバーの加入勧誘編集ページ.
	void DestroyMemberJoinInvitationEditGroup()
	{
		if(m_member_join_invitaion_edit != null)
		{
			Destroy(m_member_join_invitaion_edit.gameObject);
		}
	}
}
