/*
 * Runs the present box screen. SetupProcess masks input, clears the list, waits for the scene
 * change and return-button animation, then fetches unclaimed presents from the server and builds
 * the first page. Tabs switch between unclaimed presents in m_PresentList and the claim history in
 * DataManager.user. Each rebuild goes through ReloadSettingList, which resets scrolling and uses
 * m_Pager to pick the index range. Claims post to the server; on success, the response replaces
 * user data and the list, a result dialog opens, and the list is rebuilt.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using ApePlugin;

public class PresentController : MonoBehaviour
{
	/// <summary>
	/// Keeps dialog_root so that item rows and the hero-limit dialog open their popups there.
	/// </summary>
	public static PresentController Create(GameObject root, GameObject dialog_root)
	{
		GameObject go = Resources.Load("2D/Prefab/PresentRoot") as GameObject;
		go = NGUITools.AddChild(root, go);
		WidgetUtil.Set.Layer(go.transform, root.layer);

		PresentController mini = go.GetComponent<PresentController>();
		mini.m_DialogRoot = dialog_root;
		return mini;
	}

	public Transform m_ScrollRoot;
	public UILabel m_recieve_num;
	public GameObject m_TreasureRoot;
	public GameObject RecieveEmptyLb;
	public GameObject HistoryEmptyLb;
	public GameObject LoadingLb;
	public GameObject BtnProcessAll;
	public CommonReturn m_Return;
	public UITexture m_Bg;
	public UICheckbox[] m_PresentTabList;
	public GameObject m_Window;

	/// <summary>
	/// Clip center Y that ReloadSettingList restores on every rebuild.
	/// </summary>
	static readonly float m_ClipY = 40f;

	public Pager m_Pager;
	/// <summary>
	/// Unclaimed presents. The fetch and every successful claim replace them; the history tab reads
	/// DataManager.user.present_history instead.
	/// </summary>
	PresentInfo[] m_PresentList;
	GameObject m_DialogRoot;

	/// <summary>
	/// False for the present tab, true for history. SetupProcess resets it, and
	/// OnClickActivateBonusTab changes it.
	/// </summary>
	bool m_IsPresentHistoryTab;

	UIWindowAnimation m_Anim;
	public UIWindowAnimation windowAnime { get { return m_Anim; } }

	HttpPresentProcessRes m_present_res;

	#region 全体制御

	//--------------------------------------------------------------------------
	// 初期化


	System.Action m_save_backkey_func;
	System.Action m_callback;

	// 初期化
	public void Setup(HomeController parent_controller, System.Action callback)
	{
		gameObject.SetActive(true);
		StartCoroutine(SetupProcess(parent_controller, callback));
	}

	/// <summary>
	/// Order matters here. The list is fetched only after any scene change and the return animation
	/// finish, and the back key stays disabled until the list is built.
	/// </summary>
	IEnumerator SetupProcess(HomeController parent_controller, Action callback)
	{
		Menu.ReqSetEnableMask(true, gameObject);

		// 背景

		CommonUtil.SetCommonBg(m_Bg);
		this.m_Bg.transform.localPosition = new Vector3(0, 0, 50);

		m_recieve_num.text = string.Empty;

		m_callback = callback;
		m_save_backkey_func = ButtonInterface.GetBackBtnCallback();
		// Clearing the back callback blocks the back key while loading; OnClickBack is installed
		// only at the end.
		ButtonInterface.SetBackBtnCallback(null);

		// スクロールをトップまで戻す。
		UIGrid grid = m_ScrollRoot.GetComponentInChildren<UIGrid>();
		grid.transform.localPosition = new Vector3(0, 230, 0);

		WidgetUtil.Destroy.Children(grid.gameObject);

		// ヘッダーをフェードアウト
		HeaderController.GetInstance().FadeOut();

		// シーン遷移中だったら待つ
		while(Singleton<SceneManager>.GetInstance().isChangeScene) yield return 0;

		// ウィンドウアニメーション
		m_Anim = m_Window.GetComponent<UIWindowAnimation>();
		if(m_Anim) {
			// OnFinishTweenScale acts only on the reverse direction. The open animation therefore
			// triggers nothing, while the reverse play from SetDispOff hides the screen.
			m_Anim.setOnFinished(gameObject, "OnFinishTweenScale");
			m_Anim.Play(true);
		}

		//戻るボタン
		m_Return.SetText(SceneDefine.GetSceneTitle("Home", ((int)ePresentTab.PresentBonus) + 1), 1.0f);
		m_Return.SetAnimation(true);
		m_Return.setCallback(m_callback);

		ObjOnOff(BtnProcessAll, false);

		m_ScrollRoot.transform.localPosition = Vector3.zero;
		m_IsPresentHistoryTab = false;
		// Checking the first tab matches m_IsPresentHistoryTab being false.
		UICheckbox cb = m_PresentTabList[0];
		cb.isChecked = true;


		//アニメーションが終わってから通信をする
		while(m_Return.IsPlaying())
		{
			yield return 0;
		}

		// The fetch coroutine returns only once m_present_res is set. An error response goes to
		// WebAPIResultHandle, and setup stops with the mask removed.
		yield return StartCoroutine(StartPresentProcessResponce());
		//エラーだったら戻る
		if (m_present_res != null && !m_present_res.IsOk())
		{
			Menu.ReqSetEnableMask(false, null);
			WebAPIResultHandle.Handle(m_present_res, null);

			yield break;
		}



		yield return StartCoroutine(ReloadSettingList());

		Menu.ReqSetEnableMask(false, null);
		// 通常の戻るボタン処理
		ButtonInterface.SetBackBtnCallback(OnClickBack);
	}

	void OnClickBack()
	{
		// Restores the back callback saved in SetupProcess, then runs the same callback the return
		// button uses.
		ButtonInterface.SetBackBtnCallback(m_save_backkey_func);
		if(m_callback != null)
		{
			m_callback();
		}

	}

	void OnClickHistoryBtn()
	{
		SoundManager sm = Singleton<SoundManager>.GetInstance();
		sm.PlaySE(eSound.BUTTON_1);

		SettingPresentHistoryList();
	}

	// プレゼント受取
	void OnClickProcessAll()
	{
		//アニメーション中は呼ばない
		if (m_Anim.IsPlaying())
		{
			return;
		}
		SoundManager sm = Singleton<SoundManager>.GetInstance();
		sm.PlaySE(eSound.BUTTON_1);

		// When CheckUnitNum refuses, the limit dialog opens instead of sending the claim.
		if (CheckUnitNum())
		{
			StartPresentProcessRequest("present/process_all", -1);	 
		}
		else
		{
			PresentHeroLimit.DispDialog(m_DialogRoot);
		}
	}

	//--------------------------------------------------------------------------
	// 読み込み

	void SettingAllDispDisable()
	{
		RecieveEmptyLb.SetActive(false);
		HistoryEmptyLb.SetActive(false);

		ObjOnOff(BtnProcessAll, false);
	}

	// プレゼント一覧
	public void SettingPresentList()
	{
		SettingAllDispDisable();

		// The pager's start and end values are used as indices into m_PresentList, with the end
		// excluded.
		m_Pager.Initialize(gameObject, m_PresentList.Length);

		UIGrid grid = m_ScrollRoot.GetComponentInChildren<UIGrid>();

		int index = 0;
		int start_page = m_Pager.getStartPage();
		int end_page = m_Pager.getEndPage();
		for (int i = start_page; i < end_page; ++i)
		{
			PresentDetailInfo present_info = PresentDetailInfo.CreateForPresent(grid.gameObject);
			// `present` is declared inside the loop, so each row's delegate captures its own
			// present and sends that present's id.
			PresentInfo present = m_PresentList[i];

			present_info.SetDialogRoot(m_DialogRoot);
			// index counts rows on this page from 0. PresentDetailInfo turns it into a staggered
			// pop-in delay.
			present_info.SetPresentDetailInfo(index, present, false, delegate(int present_data_id)
				{
	                SoundManager sm = Singleton<SoundManager>.GetInstance();
	                sm.PlaySE(eSound.BUTTON_1);
                    StartPresentProcessRequest("present/process", present.present_data_id);
				}
			);
			index++;
		}
		grid.Reposition();

		if (0 >= m_PresentList.Length)
		{
			RecieveEmptyLb.SetActive(true);
		}

		// Claim-all is enabled only when at least one present is listed.
		ObjOnOff(BtnProcessAll, m_PresentList.Length > 0);
		m_recieve_num.text = m_PresentList.Length.ToString()+"/200";

		// ドラッグできるようにする
		UIDraggablePanel dragPanel = m_ScrollRoot.GetComponent<UIDraggablePanel>();
		if (dragPanel)
		{
			dragPanel.enabled = true;
		}
	}

	// プレゼント受取履歴
	void SettingPresentHistoryList()
	{
		SettingAllDispDisable();

		PresentInfo[] present_history = DataManager.user.present_history;

		m_Pager.Initialize(gameObject, present_history.Length);

		UIGrid grid = m_ScrollRoot.GetComponentInChildren<UIGrid>();

		int index = 0;
		int start_page = m_Pager.getStartPage();
		int end_page = m_Pager.getEndPage();
		for (int i = start_page; i < end_page; ++i)
		{
			PresentDetailInfo present_info = PresentDetailInfo.CreateForPresent(grid.gameObject);
			PresentInfo present = present_history[i];

			present_info.SetDialogRoot(m_DialogRoot);
			// A null callback makes PresentDetailInfo hide the OK button, so history rows can't be
			// claimed.
			present_info.SetPresentDetailInfo(index, present, true, null);

			index++;
		}
		grid.Reposition();

		if (0 >= present_history.Length)
		{
			HistoryEmptyLb.SetActive(true);
		}
	}


	//--------------------------------------------------------------------------
	// 通信


	// プレゼント情報取得
	IEnumerator StartPresentProcessResponce()
	{
		// Resetting to null first makes the loop below wait for this request's response.
		m_present_res = null;
		WebAPIRequest.Request<HttpPresentProcessRes>("game_data/present", null, delegate(WebAPIResponseBase response)
			{
				m_present_res = response as HttpPresentProcessRes;

				// Only a successful response updates the list and the stored count; SetupProcess
				// deals with failures.
				if(m_present_res.IsOk())
				{
					m_PresentList = m_present_res.present_info;
					DataManager.user.present_num = m_present_res.present_info.Length;
				}
			}
		);

		while (m_present_res == null)
		{
			yield return 0;
		}

	}

	// プレゼントを受け取る
	void StartPresentProcessRequest(string url, int present_data_id)
	{
		HttpPresentAcceptProcessReq req = null;
		// -1 means claim-all, which sends no request body.
		if (present_data_id != -1)
		{
			req = new HttpPresentAcceptProcessReq();
			req.present_data_id = present_data_id;
		}

		WebAPIRequest.Request<HttpPresentAcceptProcessRes>(url, req, delegate(WebAPIResponseBase response)
			{
				HttpPresentAcceptProcessRes hres = response as HttpPresentAcceptProcessRes;
				if (hres.IsOk())
				{
					// The user data and m_PresentList are replaced first, so the reload rebuilds
					// from the post-claim list.
					SetCatalogResponse(hres);
					StartCoroutine(ReloadSettingList());
				}
				else
				{
					WebAPIResultHandle.Handle(hres, null);
				}
			}
		);
	}

	void SetCatalogResponse(HttpPresentAcceptProcessRes response)
	{
		DataManager.user.crystal = response.crystal;
		DataManager.user.virtual_money = response.virtual_money;
		DataManager.user.gacha_point = response.gacha_point;

		DataManager.user.unit_info = response.unit_info;
		DataManager.user.used_item_info = response.used_item_info;
		DataManager.user.present_history = response.present_history;
		// The stored count is the length of the unclaimed list returned after the claim.
		DataManager.user.present_num = response.present_info.Length;
		DataManager.user.catalog_info = response.catalog_info;
		DataManager.user.catalog_bonus_info = response.catalog_bonus_info;

		m_PresentList = response.present_info;

		string desc = "プレゼントを" + response.receive_info.receive_num.ToString() + "件受け取りました!!";
		Singleton<SceneManager>.GetInstance().RequestSystemDialog(null, "プレゼント受け取り", desc, "OK", null);
	}

	#endregion

	#region  プレゼント取得用処理

	private enum ePresentTab
	{
		PresentBonus,
		PresentHistory,
	}

	void OnClickActivateBonusTab()
	{
		// Remembers the previous tab so a reload happens only on an actual change.
		bool presentTab = m_IsPresentHistoryTab;
		int count = 0;

		//チェックボックスのIscheckで判定のタブを変える
		foreach (UICheckbox cb in m_PresentTabList)
		{
			if (cb.isChecked)
			{
				// The first checked box decides the tab: index 1 is history. If no box is checked,
				// the loop ends without changing the tab.
				m_IsPresentHistoryTab = (count == (int)ePresentTab.PresentHistory);

				break;
			}

			count++;
		}
		//タブが変わったら更新する
		if (m_IsPresentHistoryTab != presentTab)
		{
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_5);

			// Scene descriptions are numbered from 1, so tab index 1 reads description 2.
			string desc = SceneDefine.GetSceneDesc("Home", count + 1);
			FooterController controller = FooterController.GetInstance();
			if (controller != null)
				controller.SetTextToMaquee(desc);

			// Switching tabs starts paging over, since the two lists have different lengths.
			m_Pager.Reset();
			StartCoroutine(ReloadSettingList());
		}
	}
	#endregion
	// ボタンのオンオフ用
	void ObjOnOff(GameObject obj, bool is_enable)
	{
		// Both the button state and its BoxCollider are toggled, so a disabled button also stops
		// receiving clicks.
		UIButton btn = obj.GetComponent<UIButton>();
		Collider c = btn.GetComponent<BoxCollider>();

		btn.isEnabled = is_enable;
		c.enabled = is_enable;
	}

	#region ページ処理

	// 次ページ
	void NextPage()
	{
		StartCoroutine(ReloadSettingList());
	}

	// 前ページ
	void PrevPage()
	{
		StartCoroutine(ReloadSettingList());
	}

	/// <summary>
	/// Rebuilds the visible page for the current tab. The tab colliders are disabled for the whole
	/// rebuild, so no tab change can start mid-rebuild.
	/// </summary>
	IEnumerator ReloadSettingList()
	{
		// 入力を切る
		foreach (UICheckbox cb in m_PresentTabList)
		{
			cb.GetComponent<Collider>().enabled = false;
		}

		//タブ変更時のバグチェック用に0.1秒待ちく
		yield return new WaitForSeconds(0.1f);

		// 初期位置に戻す
		UIDraggablePanel dgPanel = m_ScrollRoot.GetComponent<UIDraggablePanel>();
		dgPanel.currentMomentum = Vector3.zero;

		dgPanel.DisableSpring();

		// Moving by the negated offset returns the draggable panel to its origin, with momentum
		// and spring already stopped.
		Vector3 pos = dgPanel.transform.localPosition;
		pos *= -1;
		dgPanel.MoveRelative(pos);

		UIGrid grid = m_ScrollRoot.GetComponentInChildren<UIGrid>();
		if (grid)
		{
			WidgetUtil.Destroy.Children(grid.gameObject);
		}

		LoadingLb.SetActive(true);

		m_ScrollRoot.transform.localPosition = Vector3.zero;

		UIPanel panel = m_ScrollRoot.GetComponent<UIPanel>();
		if (panel)
		{
			Vector4 clip = panel.clipRange;
			// Keeps the clip size but recenters it at x 0 and y m_ClipY.
			panel.clipRange = new Vector4(0, m_ClipY, clip.z, clip.w);
		}

		LoadingLb.SetActive(false);

		yield return new WaitForSeconds(0.1f);
		// The rows are created only after the clear and the scroll reset above.
		SettingList();

		// 入力を戻す
		foreach (UICheckbox cb in m_PresentTabList)
		{
			cb.GetComponent<Collider>().enabled = true;
		}
		yield break;
	}


	void SettingList()
	{
		if (m_IsPresentHistoryTab)
		{
			if (DLEF.Present) Debug.Log("History");
			SettingPresentHistoryList();
		}
		else
		{
			if (DLEF.Present) Debug.Log("Bonus");
			SettingPresentList();
		}
	}

	#endregion

	// アイテムの上限チェック
	bool CheckUnitNum()
	{
		bool flg = PresentHeroLimit.IsOverUnit();
		bool Unit = false;
		// Only the first 20 presents, or fewer if the list is shorter, are checked. With 35
		// presents, indices 0 to 19 are checked.
		int end_page = 20 <= m_PresentList.Length ? 20 : m_PresentList.Length;

		for (int i = 0; i < end_page; ++i)
		{
			if (m_PresentList[i].item_info.type == (int)eItemType.Unit)
			{
				Unit = true;
				break;
			}
		}

		// Refuses only when one of those presents is a hero and the hero box is already full.
		if (Unit && flg)
			return false;

		return true;
	}

	public void SetDispOff()
	{
		// Needs Setup to have run; the reverse play ends in OnFinishTweenScale, which hides the
		// screen.
		m_Anim.Play(false);
	}

	void OnFinishTweenScale(UITweener sender)
	{
		// Only a closing (reverse) finish resets the scroll root and deactivates the screen.
		if (sender.direction == AnimationOrTween.Direction.Reverse)
		{
			m_ScrollRoot.transform.localPosition = Vector3.zero;
			gameObject.SetActive(false);
		}
	}
}
