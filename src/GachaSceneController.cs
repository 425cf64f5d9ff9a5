/*
 * Runs the gacha screen as a singleton. Start loads the background and title textures, fetches the
 * gacha list (or a fixed tutorial list), fades in, and then hands control to a tutorial player or
 * to the campaign state. Update drives two machines side by side: the string states in StateFuncs,
 * and the eState flow. In the eState flow, a detected draw queues textures, loads LotGachaEvent
 * additively, follows the event scenes by finding their objects by name, and spawns
 * OrbResultScene. When that closes, the hidden header, footer and root come back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaSceneController : MonoBehaviour
{
	#region state
	/// <summary>
	/// Init and Select do nothing in Update; every later state polls for a named scene object to
	/// learn when an additive scene has appeared and then gone.
	/// </summary>
	public enum eState
	{
		Init,
		Select,
		WaitGachaEvent,
		LoadingResource,
		LotGachaEvent,
		GachaEvent,
		GetEvent,
		Result,
		Next
	};

	/// <summary>
	/// Awake registers the end, error, campaign and idle names with StateFuncs, and only the
	/// campaign entry carries a callback, InitCampaign.
	/// </summary>
	const string ST_GachaTutorial	= "gachaTutorial";
	const string ST_WaitTap			= "waitTap";
	const string ST_End				= "end";
	const string ST_Error			= "error";
	const string ST_Campaign		= "campaign";
	const string ST_Idle			= "idle";
	#endregion

	#region public

	[SerializeField] Transform m_Root;
	[SerializeField] UITexture m_Bg;

	public GameObject		m_WebViewRoot;
	public GameObject		m_Dialog;
	public GameObject		m_PurchaseDialog;
	public GameObject		m_nullTutorial;
	public UITexture        titleTexture;

	public GachaUIMain		gachaUIMain;

	#endregion

	#region property

	public eState State { get { return state; } set { state = value; } }

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no controller is alive.
	/// </summary>
	public static GachaSceneController Instance { get { return ms_instance; } }

	#endregion

	#region private

	private GameObject m_GachaEvent;
	/// <summary>
	/// Becomes true once the awaited event object has been found, so that the object's later
	/// disappearance (and not its absence before the scene finishes loading) advances the state; it
	/// is reset on each advance.
	/// </summary>
	private bool m_IsGachaEvent = false;
	private HttpGachaTopRes	m_gachatop_response;
	private CampaignDialog	m_CampaignDialog;
	/// <summary>
	/// Gacha list from the last draw response, handed to the UI only when the result scene has
	/// closed.
	/// </summary>
	private GachaInfo[]		gachaAfterGachaInfos;
	private eState state = eState.Init;

	/// 状態管理
	StateFuncs m_StateFuncs;

	#endregion

	#region singleton

	private static GachaSceneController ms_instance = null;

	#endregion

	#region method

	void Awake()
	{
		ms_instance = this;
		state = eState.Init;

		SceneManager scene = Singleton<SceneManager>.GetInstance();

		// Fade-in stays off until Start has loaded both textures and the gacha list.
		scene.EnableFadeIn( false );

		// 状態管理初期化
		m_StateFuncs = new StateFuncs();
		m_StateFuncs.Add(new StateFuncs.Elem(ST_End, null, null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Error, null, null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Campaign, null, InitCampaign, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Idle, null, null, null));

		// The same callback is registered again when the result scene closes.
		ApePlugin.ButtonInterface.SetBackBtnCallback( OnClickBack);
	}

	void OnDestroy()
	{
		ms_instance = null;
	}

	IEnumerator Start()
	{
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
		ResourceManager resMgr = Singleton<ResourceManager>.GetInstance();

		//共通

		ResourceData res = resMgr.LoadAssetbundle(CommonUtil.GetBgTextureName(eBgType.Gacha));
		while (res.m_is_ready == false) { yield return 0; }
		m_Bg.mainTexture = res.m_data as Texture;

		string path = "Image/GachaTitGacha";
		ResourceData data = resMgr.LoadAssetbundle(path);
		while (data.m_is_ready == false) { yield return null; }
		titleTexture.mainTexture = data.m_data as Texture;

		// Waiting here fills the gacha UI before the screen fades in.
		yield return StartCoroutine(UpdateGacha());

		// fadein
		scene_mgr.EnableFadeIn( true );

		// With a tutorial running, the tutorial player is given this controller; otherwise the
		// campaign state starts.
		TutorialGachaPlayer tutorail = Singleton<TutorialManager>.GetInstance().PlayTutorial() as TutorialGachaPlayer;
		if(tutorail != null)
		{
			tutorail.Set(this);
		}
		else
		{
			m_StateFuncs.SetState(ST_Campaign);
		}
	}

	void InitCampaign()
	{
		// The dialog needs all three conditions; Random.Range(0, 3) on ints yields 0, 1 or 2, so
		// the roll passes one time in three. The idle state follows whether or not a dialog was
		// shown.
		if (DataManager.home.IsBeginnerPurchaseCampaign() &&
		    UnityEngine.Random.Range(0, 3) == 0 &&
		    CampaignDialog.isCampaignEnable())
		{
			m_CampaignDialog = CampaignDialog.Create(m_Dialog, () =>
                {
                    Destroy(m_CampaignDialog.gameObject);
                });
		}
		
		m_StateFuncs.SetState(ST_Idle);
	}

	/// <summary>
	/// Advances the box-open state one step, isPlaying to isFinished to isNull; isNull stays as it
	/// is.
	/// </summary>
	public static void UpdateBoxOpenState() {
		switch (DataManager.stateBoxOpen) {
		case eStateBoxOpen.isNull:
			break;
		case eStateBoxOpen.isFinished:
			DataManager.stateBoxOpen = eStateBoxOpen.isNull;
			break;
		case eStateBoxOpen.isPlaying:
			DataManager.stateBoxOpen = eStateBoxOpen.isFinished;
			break;
		}
	}

	/// <summary>
	/// ガチャの情報をガチャトップAPIから取得して、ガチャ画面を更新する。
	/// </summary>
	IEnumerator UpdateGacha()
	{
		ResourceManager resMgr = Singleton<ResourceManager>.GetInstance();

		// The tutorial uses the local fixed list and makes no server call.
		if(Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			m_gachatop_response = new HttpGachaTopRes();
			m_gachatop_response.gacha_info = GachaTutorial.GetTutorialGachaInfo();
		}
		else
		{
			// The callback stores the response, and the loop yields until it does, so fade-in
			// waits on the server.
			GachaComm.GetGachaData((HttpGachaTopRes response) =>
			                       {
				m_gachatop_response = response;
			});
			while (m_gachatop_response == null)
			{
				yield return 0;
			}
		}

		if (m_gachatop_response.gacha_info != null) {
			SetGachaInfo(m_gachatop_response.gacha_info);
		}

		Menu.GetInstance().SetEnableMask(false);
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		// StateFuncs is updated first each frame, then the eState switch; the two machines do not
		// read each other.
		m_StateFuncs.Update();
		switch (state) {
		case eState.Init:
			break;
		case eState.Select:
			break;
		case eState.WaitGachaEvent:
			WaitGachaEvent();
			break;
		case eState.LoadingResource:
			WaitLoadResource();
			break;
		case eState.LotGachaEvent:
			UpdateLotGachaEvent();
			break;
		case eState.GachaEvent:
			UpdateGachaEvent();
			break;
		case eState.GetEvent:
			UpdateGetEvent();
			break;
		case eState.Result:
			// The name is the one Instantiate gives the OrbResultScene prefab in initResult, so
			// this branch waits until the result scene destroys itself.
			m_GachaEvent = GameObject.Find("OrbResultScene(Clone)");
			if (m_GachaEvent == null) {
				state = eState.Select;
				m_Root.gameObject.SetActive(true);
				FooterController footerController = FooterController.GetInstance();
				footerController.gameObject.SetActive(true);

				HeaderController headerController = HeaderController.GetInstance();
				headerController.gameObject.SetActive(true);

				if (AppEventDispatcher.GetInstance().GachaResultViewComplete != null) {
					AppEventDispatcher.GetInstance().GachaResultViewComplete.Invoke();
				}
				gachaUIMain.SetGachaInfos(gachaAfterGachaInfos);

				ApePlugin.ButtonInterface.SetBackBtnCallback( OnClickBack);

				GachaUIMain.GetInstance().SetUIDisableCollider(false);
			}
			break;
		}
	}

	/// <summary>
	/// バックボタンタップ
	/// </summary>
	void OnClickBack()
	{
		// During the tutorial the back button does nothing; otherwise it plays a sound and, if a
		// Menu exists, goes Home.
		if(Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			return;
		}

		SoundManager sndmgr = Singleton<SoundManager>.GetInstance();
		sndmgr.PlaySE(eSound.BUTTON_6, null);

		Menu menu = Menu.GetInstance();
		if(menu != null)
		{	
			Singleton<SceneManager>.GetInstance().ChangeScene("Home", null);
		}
	}

	public void CreateWebView( string url )
	{
		WebviewDialog.CreateWebviewWindow(url, null, m_WebViewRoot);
    }

	private void SetGachaInfo(GachaInfo[] gachaInfo) {
		gachaUIMain.SetGachaInfos(gachaInfo);
	}

	void RequsetGachaEvent()
	{
		// Switching state first stops WaitGachaEvent from firing again on the next frame while the
		// textures load.
		state = eState.LoadingResource;

		Menu menu = Menu.GetInstance();
		if(menu)
		{
			menu.SetEnableMask(true, gameObject);
		}

		ResourceManager resMgr = Singleton<ResourceManager>.GetInstance();

		//共通だがシーン変更したら消えるのでロードし直す
		resMgr.ReqLoadAssetbundle(CommonUtil.GetBgTextureName(eBgType.Gacha));

		//シーン依存
		resMgr.ReqLoadAssetbundle(CommonUtil.GetBgTextureName(eBgType.EventLotGacha));
	}

	void WaitGachaEvent()
	{
		// A draw only starts once GachaComm reports one and no dialog is open; in the tutorial it
		// also moves the tutorial one step on.
		if (GachaComm.IsGacha()) {
			if (Singleton<SceneManager>.GetInstance().IsOpenDialog()) {
				return;
			}

			TutorialManager tutorialManager = Singleton<TutorialManager>.GetInstance();
			if(tutorialManager.IsTutorial())
			{
				tutorialManager.NextStep();
			}

			Singleton<SoundManager>.GetInstance().StopBGM(0.04f);
			RequsetGachaEvent();
		}
	}

	void WaitLoadResource()
	{
		ResourceManager resMgr = Singleton<ResourceManager>.GetInstance();
		// Once nothing is still requested, the lot scene loads additively, the screen UI is
		// hidden, and the input mask set when loading began is lifted.
		if (!resMgr.IsDataRequest()) {
			Application.LoadLevelAdditive("LotGachaEvent");
			state = eState.LotGachaEvent;
			m_Root.gameObject.SetActive(false);

			FooterController footerController = FooterController.GetInstance();
			footerController.gameObject.SetActive(false);

			HeaderController headerController = HeaderController.GetInstance();
			headerController.gameObject.SetActive(false);

			Menu menu = Menu.GetInstance();
			if(menu)
			{
				menu.SetEnableMask(false);
			}
		}
	}

	void UpdateLotGachaEvent()
	{
		// For example: the first frames find nothing while the scene loads; a later frame finds
		// the object and sets the flag; when the object is destroyed, the state becomes GachaEvent
		// and the flag clears.
		m_GachaEvent = GameObject.Find("LotGachaEvent");
		if (!m_IsGachaEvent) {
			if (m_GachaEvent != null) {
				m_IsGachaEvent = true;
			}
		} else {
			if (m_GachaEvent == null) {
				state = eState.GachaEvent;
				m_IsGachaEvent = false;
			}
		}
	}

	void UpdateGachaEvent()
	{
		m_GachaEvent = GameObject.Find("GachaEvent2");
		// Unlike the lot step, not finding GachaEvent2 before it was ever seen goes straight to
		// the result.
		if (!m_IsGachaEvent) {
			if (m_GachaEvent != null) {
				m_IsGachaEvent = true;
			} else {
				initResult();
			}
		} else {
			if (m_GachaEvent == null) {
				state = eState.GetEvent;
				m_IsGachaEvent = false;
			}
		}
	}

	void UpdateGetEvent()
	{
		// When GetEvent2 is gone, a fresh GachaEvent2 means another unit event follows, so the
		// flow loops back; with neither present, the result is shown.
		m_GachaEvent = GameObject.Find("GetEvent2");
		if (m_GachaEvent == null) {
			m_GachaEvent = GameObject.Find("GachaEvent2");
			if (m_GachaEvent) {
				state = eState.GachaEvent;
			} else {
				initResult();
				m_IsGachaEvent = false;
			}
		}
	}

	void initResult() {
		// Stores the post-draw gacha list, spawns the result prefab with the shared background and
		// the response's orb info, sets Result so Update waits for it to close, and switches the
		// BGM.
		gachaAfterGachaInfos = DataManager.gachaProcessResponse.gacha_info;

		GameObject go = Instantiate(Resources.Load("2D/Prefab/OrbResultScene")) as GameObject;
        OrbSceneController orbscene = go.GetComponent<OrbSceneController>();
        orbscene.SetBgTexture(m_Bg);
		orbscene.initialize(DataManager.gachaProcessResponse.result_orb_info);
		state = eState.Result;
		Singleton<SoundManager>.GetInstance().PlayBGM("bgm_07", 0.02f);
	}
	#endregion
}
