/*
 * Runs a Unity screen with three checkbox tabs: the player's friends, incoming friend requests,
 * and a search by friend ID. Start prepares the widgets and launches UpdateFriendList, which
 * fetches "game_data/friend", stores the response in DataManager.friend and then awaits
 * ReloadSetting. ReloadSetting clears the grid, waits until the old rows are gone, and rebuilds
 * the page of whichever tab m_tab_type holds, using Pager for the index range. Row callbacks open
 * confirm dialogs and call FriendComm; on success an OnClickBtn handler runs ReloadSetting again,
 * so m_tab_type is the shared state every rebuild reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Friend : MonoBehaviour {
	/// <summary>
	/// OnClickActivateTab turns a checkbox index into a value by adding it to Min, so m_tab_list
	/// must be ordered list, accept, search.
	/// </summary>
	private enum eTabType {
		Min			= 0,
		ListTab		= Min,
		AcceptTab,
		SearchTab,
		Max,
	};

	public UICheckbox[]			m_tab_list;
	public Transform			m_ScrollRoot;
	public UIGrid				m_Grid;
	public UITexture			m_bg;
	/// <summary>
	/// Read by ReloadSetting to pick which list to build; UpdateTab compares it with the new tab
	/// before overwriting it, to decide whether to replay the button tweens.
	/// </summary>
	eTabType					m_tab_type = eTabType.Min;
	public GameObject			m_NodeSearch;
	public GameObject			m_NodeInfoSearch;
	public GameObject			BtnSearchExecute;
	public GameObject			SearchInput;
	public PlayerIDinfo			plIDinfo;
	public UILabel				m_SearchText;
	public GameObject BtnReload;
	public GameObject m_btnFriendPointReward;
	public GameObject			m_popup_parent;
	public GameObject			m_webview_parent;
	public GameObject			m_friendNum;
	public CommonReturn			m_ReturnObj;
	public UISprite				m_list_exclamation_mark;
	public UISprite				m_exclamation_mark;
	public UILabel				m_BgText;
	public GameObject			m_panel_ranking;
	public Pager				m_Pager;
	/// <summary>
	/// Captured in Start and restored by DestroyGridChild, so every rebuild starts scrolled back to
	/// the top.
	/// </summary>
	Vector3						m_v3ResetPosition = Vector3.zero;

	/// <summary>
	/// Set at the end of Start's setup; until then Update and OnClickActivateTab return at once.
	/// </summary>
	bool m_Init = false;
	UITweener m_twReloadBtn = null;
	UITweener m_twFriendPointRewardBtn = null;

	private IEnumerator Start() {
		CommonUtil.SetCommonBg( m_bg );
		m_BgText.text = string.Empty;

		// Must be captured before DestroyGridChild runs below, which moves the scroll root back to
		// this position.
		m_v3ResetPosition = this.m_ScrollRoot.transform.localPosition;

		m_twReloadBtn = BtnReload.GetComponent<UITweener>();
		// The screen opens on the list tab, where UpdateTab's rules show both the reload and the
		// reward button, so both tweens play forward.
		m_twReloadBtn.Play(true);

		m_twFriendPointRewardBtn = m_btnFriendPointReward.GetComponent<UITweener>();
		m_twFriendPointRewardBtn.Play(true);

		setFriendListNum();
		setEnableExclamationMark(DataManager.friend.IsCommingFriendRequest());
		UpdateListExclamationMark();

		UIButton btn = this.BtnSearchExecute.GetComponent<UIButton>();
		btn.UpdateColor(false, true);

		SettingDispType(eTabType.Min);

		DestroyGridChild();
		StartCoroutine(UpdateFriendList());

		this.m_Init = true;

		this.m_ReturnObj.SetText( SceneDefine.GetSceneTitle( "FriendList" ), 1.0f );
		this.m_ReturnObj.SetAnimation( true );
		this.m_ReturnObj.setCallback( delegate() { this.OnClickReturn(); } );
		yield break;
	}

	private void Update()
	{
		if( false == m_Init ) return;

		// Re-checks the search input every frame so the search button follows the text as it is
		// typed.
		checkNumber();
	}

	/// <summary>
	/// Destroys the rows in the grid and any search result; ReloadSetting waits afterwards because
	/// the grid's children are only gone at the end of the frame.
	/// </summary>
	private void DestroyGridChild() {
		WidgetUtil.Destroy.Children(this.m_Grid.gameObject);
		WidgetUtil.Destroy.Children(this.m_NodeInfoSearch);
		this.m_ScrollRoot.transform.localPosition = this.m_v3ResetPosition;
		UIPanel panel = this.m_ScrollRoot.GetComponent<UIPanel>();
		if (panel) {
			var vector4 = panel.clipRange;
			// Keeps the clip area's x, width and height and sets only y to 0, matching the
			// restored scroll position.
			panel.clipRange = new Vector4(vector4.x, 0f, vector4.z, vector4.w);
		}
	}

	/// <summary>
	/// Only shows or hides the search widgets; it does not change m_tab_type, which is what
	/// ReloadSetting reads.
	/// </summary>
	private void SettingDispType(eTabType type) {
		this.m_NodeSearch.SetActive(type == eTabType.SearchTab);
		this.m_SearchText.gameObject.SetActive(type == eTabType.SearchTab);
	}

	void OnClickReturn()
	{
		SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
		sound_manager.PlaySE( eSound.BUTTON_6 );

		SceneManager scene_manager = Singleton<SceneManager>.GetInstance();
		scene_manager.ChangeScene( "UserMenu" );
	}

	/// <summary>
	/// Called after a friend is released; it hides the search widgets and rebuilds whichever tab
	/// m_tab_type holds.
	/// </summary>
	void OnClickBtnRessolve()
	{
		SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
		sound_manager.PlaySE( eSound.BUTTON_1 );

		SettingDispType(eTabType.Min);
		StartCoroutine(ReloadSetting());
	}

	void OnClickBtnReject()
	{
		SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
		sound_manager.PlaySE( eSound.BUTTON_1 );

		SettingDispType(eTabType.AcceptTab);
		StartCoroutine(ReloadSetting());
	}

	void OnClickBtnAccept()
	{
		SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
		sound_manager.PlaySE( eSound.BUTTON_1 );

		SettingDispType(eTabType.AcceptTab);
		StartCoroutine(ReloadSetting());
	}

	void OnClickBtnRequest()
	{
		SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
		sound_manager.PlaySE( eSound.BUTTON_1 );

		SettingDispType(eTabType.SearchTab);
		StartCoroutine(ReloadSetting());
	}

	void OnClickReload()
	{
		SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
		sound_manager.PlaySE( eSound.BUTTON_1 );

		DestroyGridChild();
		StartCoroutine(UpdateFriendList());
	}

	private void OnClickSearchExecute()
	{
		SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
		sound_manager.PlaySE( eSound.BUTTON_1 );

		StartCoroutine(SearchExecute());
	}

	void OnClickBtnFriendPointReward() {
		// ユーザ情報はWebview上で取得するのでここではなにもしない
		WebviewDialog.CreateWebviewWindow( "friend/detail_friendpt", null, this.m_webview_parent );
	}

	private void OnClickActivateTab()
	{
		if( false == m_Init ) return;

		eTabType type = m_tab_type;

		// The first checked box wins; if none is checked, type keeps the current tab. Example:
		// index 2 checked gives Min + 2, which is SearchTab.
		for (int idx = 0; idx < this.m_tab_list.Length; idx++) {
			UICheckbox tab = this.m_tab_list[idx];

			if (tab.isChecked) {
				type = eTabType.Min + idx;
				break;
			}
		}

		// Only a real change plays the sound and rebuilds, so re-clicking the current tab does
		// nothing.
		if (this.m_tab_type != type) {
			SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
			sound_manager.PlaySE( eSound.BUTTON_5 );

			UpdateTab(type);
		}
	}

	private void UpdateTab(eTabType tab_type) {
		string desc = SceneDefine.GetSceneDesc("FriendList", (int)tab_type);
		FooterController.GetInstance().SetTextToMaquee(desc);

		if (this.m_tab_type != tab_type) {
			// The reload button plays forward on the list and request tabs and in reverse on
			// search; the reward button plays forward only on the list tab.
			this.m_twReloadBtn.Play(tab_type != eTabType.SearchTab);
			this.m_twFriendPointRewardBtn.Play(eTabType.Min == tab_type);
		}

		this.m_tab_type = tab_type;
		// Pager starts from a count of 0; the Setting methods re-initialize it with the real count
		// during ReloadSetting.
		this.m_Pager.Reset();
		this.m_Pager.Initialize(this.gameObject, 0);

		SettingDispType( tab_type );
		StartCoroutine( ReloadSetting() );
	}

	private IEnumerator ReloadSetting() {
		// Tab colliders stay off during the rebuild so the tab cannot change halfway; they are
		// re-enabled below.
		setEnableTabButton(false);

		DestroyGridChild();

		// Destroyはフレームの終了を意味する
		while (this.m_Grid.transform.childCount != 0) {
			yield return 0;
		}

		setFriendListNum();
		this.m_BgText.text = string.Empty;

		switch (this.m_tab_type) {
		case eTabType.Min:
			SettingFriendList(eFriendSortType.None);
			break;
		case eTabType.AcceptTab:
			SettingFriendAccept(eFriendSortType.None);
			break;
		// The search tab builds no rows here; results appear only after SearchExecute.
		case eTabType.SearchTab:
			m_SearchText.gameObject.SetActive(true);
			break;
		}

		setEnableTabButton(true);

		BoxCollider col = BtnReload.GetComponent<BoxCollider>();
		// Re-enables the reload button that UpdateFriendList switched off before its request.
		col.enabled = true;
		yield break;
	}

	/// <summary>
	/// Both paging methods simply rebuild the current tab; the row range comes from Pager's
	/// getStartPage and getEndPage.
	/// </summary>
	private void NextPage() {
		StartCoroutine(ReloadSetting());
	}

	private void PrevPage() {
		StartCoroutine(ReloadSetting());
	}

	public void SettingFriendList(eFriendSortType sort_type = eFriendSortType.None) {
		FriendInfo[] friends = DataManager.friend.GetFriendList(sort_type);

		if (friends.Length == 0) {
			m_BgText.text = "フレンドがいません。";
		}
		if (0 <= friends.Length) {
			this.m_Pager.Initialize(this.gameObject, friends.Length);

			GameObject parent = this.m_Grid.transform.parent.gameObject;
			int pos = 0;
			int start = this.m_Pager.getStartPage();
			int end = this.m_Pager.getEndPage();
			// Only the current page is built, and pos restarts at 0. Example: start 10 and end 20
			// create friends[10] to friends[19] as rows 0 to 9.
			for (int loop = start; loop < end; loop++) {
				FriendInfo data = friends[loop];

				FriendListInfo info = FriendListInfo.Create(pos
						, data
						, eFriendListType.Friend
						, this.m_Grid.gameObject
						, delegate(FriendInfo friend_data) {
					this.StartFriendRelease(friend_data.uid);
				}
				);
				info.SetPopupParent(this.m_popup_parent);
				info.m_friend = this;

				FriendPointInfo obj = info.GetFriendPointInfo();
				if (null != obj) {
					obj.SetPopupParent(this.m_popup_parent);
					// A reward taken only refreshes the list mark; an error fetches the whole list
					// from the server again.
					obj.SetCallback(delegate(int status, FriendInfo friend_info) {
						if ((int)FriendPointRewardDialog.eStatus.GetReward == status) { UpdateListExclamationMark(); }
						else if ((int)FriendPointRewardDialog.eStatus.Error == status) {
							DestroyGridChild();
							StartCoroutine(UpdateFriendList());
						}
					});
				}

				pos++;
			}
			this.m_Grid.Reposition();
		}

		UpdateListExclamationMark();
	}

	public void SettingFriendAccept(eFriendSortType sort_type = eFriendSortType.None) {
		FriendInfo[] friends = DataManager.friend.GetFriendAppliedList(sort_type);
		setEnableExclamationMark(DataManager.friend.IsCommingFriendRequest());

		if (friends.Length == 0) {
			m_BgText.text = "申請はありません。";
		}
		if (0 <= friends.Length) {
			m_Pager.Initialize(this.gameObject, friends.Length);

			GameObject parent = this.m_Grid.transform.parent.gameObject;
			int pos = 0;
			int start = this.m_Pager.getStartPage();
			int end = this.m_Pager.getEndPage();
			for (int loop = start; loop < end; loop++) {
				// Declared inside the loop, so each row's callback captures its own info and asks
				// that row whether accept or reject was pressed.
				FriendListInfo info = null;
				FriendInfo data = friends[loop];

				info = FriendListInfo.Create(pos
						, data
						, eFriendListType.Accept
						, this.m_Grid.gameObject
						, delegate(FriendInfo friend_data) {
					if (info.isAccept()) {
						this.StartFriendAccept(friend_data.uid);
					} else {
						this.StartFriendReject(friend_data.uid);
					}
				}
				);
				info.m_friend = this;

				pos++;
			}
			this.m_Grid.Reposition();
		}
		setEnableExclamationMark(DataManager.friend.IsCommingFriendRequest());
	}

	private IEnumerator SearchExecute() {
		DestroyGridChild();

		UIInput search_input = this.SearchInput.GetComponent<UIInput>();

		// 自分と比較
		if (IsMyUserID(search_input.text)) {
			MessageHandle.Handle(eMessageCode.InputMyIDError, null, null, null);
			yield break;
		}

		HttpFriendDataRes res_user = null;

		FriendComm.SearchById( search_input.text, delegate(HttpFriendDataRes user) {
			res_user = user;
		});

		// Polls each frame until the search callback stores the response.
		while (res_user == null) {
			yield return 0;
		}

		if (res_user.search_result == null || res_user.search_result.Length == 0) {
			bool error_process = true;

			MessageHandle.Handle(eMessageCode.FriendFailToSearch, delegate (bool result) {
				error_process = false;
			}, null, null);

			while (error_process) {
				yield return 0;
			}
			// Once the error dialog is closed, this stops every coroutine on this behaviour, not
			// only the search.
			StopAllCoroutines();
			yield break;
		}

		if (0 < res_user.search_result.Length) {
			this.m_SearchText.gameObject.SetActive(false);

			// Only the first search result is shown, in m_NodeInfoSearch rather than the grid.
			FriendInfo friend = res_user.search_result[0];
			FriendListInfo info = FriendListInfo.Create(0
					, friend
					, eFriendListType.Search
					, this.m_NodeInfoSearch
					, delegate(FriendInfo res) {
				this.StartFriendRequest(res.uid);
			}
			);
			info.m_friend = this;
		}
	}

	/// <summary>
	/// Confirm, then dissolve, then a success message whose close rebuilds the tab. A failed
	/// dissolve response shows nothing here; of the four flows, only StartFriendAccept passes
	/// failures to WebAPIResultHandle.
	/// </summary>
	private void StartFriendRelease(int friend_uid) {
		MessageHandle.Handle(eMessageCode.FriendReleaseConfirm, delegate(bool confirm_result) {
			if (confirm_result) {
				FriendComm.FriendDissolve(friend_uid, delegate(daFriend res) {
					if (res.IsOk()) {
						MessageHandle.Handle(eMessageCode.FriendRelease, delegate(bool result) {
							this.OnClickBtnRessolve();
						}, null, null);
					}
				});
			}
		}, null, null);
	}

	private void StartFriendReject(int friend_uid) {
		MessageHandle.Handle(eMessageCode.FriendRejectConfirm, delegate(bool confirm_result) {
			if (confirm_result) {
				FriendComm.FriendReject(friend_uid, delegate(daFriend res) {
					if (res.IsOk()) {
						MessageHandle.Handle(eMessageCode.FriendReject, delegate(bool result) {
							this.OnClickBtnReject();
						}, null, null);
					}
				});
			}
		}, null, null);
	}

	private void StartFriendAccept(int friend_uid) {
		MessageHandle.Handle(eMessageCode.FriendAcceptConfirm, delegate(bool confirm_result) {
			if (confirm_result) {
				FriendComm.FriendAccept(friend_uid, delegate(daFriend res) {
					// As with release, reject and request, the success message is shown here
					// only when res.IsOk() is true; otherwise the server's error is shown.
					if (res.IsOk()) {
						MessageHandle.Handle(eMessageCode.FriendAccept, delegate(bool result) {
							this.OnClickBtnAccept();
						}, null, null);
					} else {
						WebAPIResultHandle.Handle(res);
					}
				});
			}
		}, null, null);
	}

	private void StartFriendRequest(int friend_uid) {
		MessageHandle.Handle(eMessageCode.FriendRequestConfirm, delegate(bool confirm_result) {
			if (confirm_result) {
				FriendComm.FriendRequest(friend_uid, delegate(daFriend res) {
					if (res.IsOk()) {
						MessageHandle.Handle(eMessageCode.FriendRequest, delegate(bool result) {
							this.OnClickBtnRequest();
						}, null, null);
					}
				});
			}
		}, null, null);
	}

	private bool IsMyUserID(string input) {
		string my_id = DataManager.user.my_id.ToString();
		// CompareTo returning 0 means the strings are equal as text, so "0123" does not match an
		// ID of 123.
		return (my_id.CompareTo(input) == 0) ? true : false;
	}

	/// <summary>
	/// フレンドIDの文字数チェック
	/// </summary>
	bool checkNumber()
	{
		UIInput input = this.SearchInput.GetComponent<UIInput>();
		UIButton push_button = this.BtnSearchExecute.GetComponent<UIButton>();

		bool disable = false;
		string label_text = input.text;
		// input.maxChars is passed for both length arguments; only an OK status enables the
		// button, and any other status disables it.
		eInputStatus result = InputUtil.CheckNumberCode(label_text, input.maxChars, input.maxChars);
		switch (result) {
		case eInputStatus.OK:
			disable = true;
			break;
		}
		push_button.isEnabled = disable;
		return disable;
	}

	private IEnumerator UpdateFriendList() {
		BoxCollider col = BtnReload.GetComponent<BoxCollider>();
		// Disabled until ReloadSetting finishes, so the reload button cannot start a second
		// request meanwhile.
		col.enabled = false;

		m_Pager.Initialize(this.gameObject, 0);

		// 人数リスト
		this.m_friendNum.SetActive(false);

		this.m_BgText.text = "更新中…";

		daFriend res = null;
		WebAPIRequest.Request<daFriend>("game_data/friend", null, delegate(WebAPIResponseBase response) {
			res = response as daFriend;
		});

		while (res == null) {
			yield return 0;
		}

		// Only a successful response replaces DataManager.friend; on failure the result goes to
		// WebAPIResultHandle and no rebuild follows.
		if (res.IsOk()) {
			DataManager.friend = res;
		} else {
			WebAPIResultHandle.Handle(res);
			yield break;
		}

		this.m_BgText.text = string.Empty;

		// 更新したデータが取れているので、再設定してリロードコルーチンへ
		setFriendListNum();
		setEnableExclamationMark(DataManager.friend.IsCommingFriendRequest());
		UpdateListExclamationMark();
		// Waits for ReloadSetting to finish before this coroutine ends.
		yield return StartCoroutine(ReloadSetting());
	}

	private void setFriendListNum() {
		this.m_friendNum.SetActive(true);

		// Example: 12 friends with a limit of 50 gives "12/50".
		var text = string.Format("{0:D}/{1:D}", DataManager.friend.friend_list.Length, DataManager.user.max_friend_num);
		UILabel num_text = this.m_friendNum.GetComponentInChildren<UILabel>();
		num_text.text = text;
	}

	/// <summary>
	/// Null-checks the mark, but refreshes the footer friend badge either way.
	/// </summary>
	private void setEnableExclamationMark(bool bEnable) {
		if(this.m_exclamation_mark) {
			this.m_exclamation_mark.enabled = bEnable;
		}

		FooterController.GetInstance().RefreshBadgeFriend();
	}

	private void UpdateListExclamationMark() {
		if (null == this.m_list_exclamation_mark) { return; }
		// The mark shows when IsExistFriendPointMaxFriend is true; if the mark is missing, the
		// method returns before the footer badge is refreshed.
		this.m_list_exclamation_mark.enabled = DataManager.friend.IsExistFriendPointMaxFriend();

		FooterController.GetInstance().RefreshBadgeFriend();
	}

	void setEnableTabButton(bool bEnable)
	{
		// Switches the collider on each tab, which turns its clicks off or back on.
		foreach (UICheckbox tab in this.m_tab_list) {
			BoxCollider col = tab.GetComponent<BoxCollider>();
			col.enabled = bEnable;
		}
	}
}
