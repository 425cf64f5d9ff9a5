/*
 * Drives playback of a scripted drama. Create instantiates the prefab, and Init builds the design
 * pattern, resource, picture, message window, scroll window, title and interpreter objects under
 * SubUIRoot and gives the interpreter references to them. Play or Load stores the drama ID and
 * enters the HTTP wait state, whose init sends a "game_data/drama" request; the callback sorts the
 * returned commands by cmd_index and raises a flag that the per-frame handler turns into running
 * the interpreter or idling after load. PlayLoadedDrama starts a loaded drama later, and when the
 * interpreter reports its end, the stored coroutine is started on the play scene object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class DramaManager : MonoBehaviour
{
	#region Enum/Const

	/// <summary>
	/// Number of PictureController slots that Init creates, indexes from 0 and registers with the
	/// PictureManager.
	/// </summary>
	public const int PICTURE_TOTAL = 1;

	private const string ST_Idle = "idle";

	// ADV再生中
	private const string ST_EventRun = "run";

	// エラー
	private const string ST_Error = "error";

	/// ドラマスクリプトのHTTP通信中
	private const string ST_WaitHttpScriptFile = "waitHttpScrptFile";

	/// ドラマロード終了
	private const string ST_IdleAfterLoad = "idleAfterLoad";

	#endregion // Enum_Const

	#region Uguis objects

	public GameObject m_goMask;

	public UISprite m_spriteMask;

	#endregion

	#region Private objects

	private DesignPatternController m_DesignPatternCtr;
	private DramaInterpreter m_DramaInterpreter;
	private PictureManager m_PictureMgr;
	private MessageWindowController m_MesWindowCtr;
	private ScrollMessageWindowController m_ScrollMesWindowCtr;
	private DramaTitleController m_TitleCtr;

	private int m_iDramaID;

	private bool m_bOnEndHttp;
	private bool m_bOnError;

	// ステートマネージャー
	private StateFuncs m_StateFuncs;

	private bool m_bAutoPlayDrama;

	private bool m_bInited;

	private DramaCommand[] m_ReceivedDramaCmdArr;

	private IEnumerator m_end_callback;
	private MonoBehaviour m_PlaySceneObj;

	#endregion // Private_Objects

	#region Accessor

	/// <summary>
	/// Set by Awake on the first instance. Create returns it instead of building a second manager,
	/// and Delete destroys its GameObject and clears it.
	/// </summary>
	private static DramaManager s_instance = null;
	public static DramaManager instance
	{
		get
		{
			return s_instance;
		}
	}

	/// 生成
	public static DramaManager Create()
	{
		// Awake runs when the active prefab is instantiated below, so s_instance is already the
		// new component before Init is called; a repeat call returns the existing one and skips
		// Init.
		if(s_instance != null)
		{
			Debug.LogWarning("DramaManager has already created, return existed one");
			return s_instance;
		}

		GameObject psb = WidgetUtil.Res.Instantiate("2D/Prefab/Drama/DramaManager");
		DramaManager dm = psb.GetComponent<DramaManager>();

		dm.Init();

		return dm;
	}

	/// <summary>
	/// State_EventRun starts this coroutine on playScene, not on this object, when the interpreter
	/// ends; if either argument is null, the drama ends straight into Idle with no callback.
	/// </summary>
	public void SetEndCallback(MonoBehaviour playScene, IEnumerator end_callback)
	{
		m_PlaySceneObj = playScene;
		m_end_callback = end_callback;
	}

	/// 破棄
	public static void Delete()
	{
		if(s_instance != null)
		{
			GameObject.Destroy(s_instance.gameObject);
			s_instance = null;
		}
	}

	/// マスクの有効化
	public bool _EnableMask
	{
		set
		{
			m_goMask.SetActive(value);
		}
	}
	/// マスクの有効化
	public bool _EnableMaskSprite
	{
		set
		{
			m_spriteMask.enabled = value;
		}
	}
	/// デバッグ描画の有効化
	public bool _EnableDebugCmdArr
	{
		private get;
		set;
	}
	/// メッセージコールバック
	public Action<int, string> _MessageCallback
	{
		set
		{
			// These forwarders read m_DramaInterpreter, which only Init assigns, so they work only
			// on an instance made through Create.
			m_DramaInterpreter._MessageCallback = value;
		}
	}
	/// インタプリタ実行終了フラグ
	public bool _IsEnd
	{
		get
		{
			return m_DramaInterpreter._IsEnd;
		}
	}
	/// トリガ待ちフラグ
	public bool _IsWaitTrigger
	{
		get
		{
			return m_DramaInterpreter._IsWaitTrigger;
		}
	}
	/// エラーフラグ
	public bool _IsError
	{
		get
		{
			// Error and load-end are read from the current state name, so they stay true only
			// until another state is set.
			return (m_StateFuncs.GetCurrentStateName() == ST_Error);
		}
	}
	/// ロード終了
	public bool _IsLoadEnd
	{
		get
		{
			return (m_StateFuncs.GetCurrentStateName() == ST_IdleAfterLoad);
		}
	}
	/// 待機しているトリガのID
	public int _WaitTriggerID
	{
		get
		{
			return m_DramaInterpreter._WaitTriggerID;
		}
	}
	/// トリガ文字列
	public string _WaitTriggerStr
	{
		get
		{
			return m_DramaInterpreter._WaitTriggerStr;
		}
	}
	#endregion // Accessor

	#region Util

	/// <summary>
	/// Puts the object on the "Front2D" layer and sets its local z to -100, keeping x and y.
	/// </summary>
	public void SetLayerAndZ(GameObject go)
	{
		Transform tr = go.transform;
		WidgetUtil.Set.Layer(tr, "Front2D");
		Vector3 pos = tr.localPosition;
		pos.z = -100.0f;
		tr.localPosition = pos;
	}

	#endregion // Util

	#region Public Func

	/// トリガ発動
	public void InvokeTrigger(int id)
	{
		m_DramaInterpreter.SetTrigger(id);
	}

	#endregion // PublicFunc

	#region Private Func

	/// 初期化
	private void Init()
	{
		// Guards against building the child objects twice, which would create a second set under
		// SubUIRoot.
		if(m_bInited)
		{
			Debug.LogWarning("wrong use! Already inited!!");
			return;
		}

		m_PlaySceneObj = null;
		m_end_callback = null;

		Vector3 scale = new Vector3(1.0f / 568.0f, 1.0f / 568.0f, 1.0f / 568.0f);
		base.gameObject.transform.localScale = scale;

		// ドラマのフロントy座標修正
		GameObject subUIRoot = WidgetUtil.FindChild.GameObject("SubUIRoot", base.gameObject);
		Transform subUIRootTransform = subUIRoot.transform;
		// SubUIRoot sits at z -90, and each child below gets a fixed z offset from it: -20 for the
		// design pattern and -1 for both message windows.
		subUIRootTransform.localPosition = new Vector3(0.0f, 0.0f, -90.0f);

		// デザインパターン
		m_DesignPatternCtr = DesignPatternController.Create();
		WidgetUtil.Set.Parent(m_DesignPatternCtr.gameObject, subUIRoot, new Vector3(0.0f, 0.0f, -20.0f));
		m_DesignPatternCtr.Hide();

		// ドラマで使用するリソースの管理
		DramaResourceManager resMgr = DramaResourceManager.Create();
		WidgetUtil.Set.Parent(
			resMgr.gameObject, 
			subUIRoot, 
			Vector3.zero);

		// 画像管理
		m_PictureMgr = PictureManager.Create();
		WidgetUtil.Set.Parent(
			m_PictureMgr.gameObject, 
			subUIRoot, 
			Vector3.zero);
		// Init receives the slot count before the loop adds one hidden controller per slot, with
		// _Index running from 0 to PICTURE_TOTAL-1.
		m_PictureMgr.Init(PICTURE_TOTAL);
		m_PictureMgr._ResMgr = resMgr;
		for(int i = 0; i < PICTURE_TOTAL; i++)
		{
			PictureController pc = PictureController.Create();
			WidgetUtil.Set.Parent(
				pc.gameObject, 
				m_PictureMgr.gameObject, 
				Vector3.zero);
			pc._Index = i;
			pc.Hide();
			m_PictureMgr.Add(pc);
		}

		// メッセージウィンドウ
		m_MesWindowCtr = MessageWindowController.Create();
		WidgetUtil.Set.Parent(
			m_MesWindowCtr.gameObject, 
			subUIRoot, 
			new Vector3(0.0f, 0.0f, -1.0f));
		// Fade is switched off for this first Close, so the window goes straight to its closed,
		// inactive state instead of playing the close tween; it is switched back on for later
		// opens and closes.
		m_MesWindowCtr._EnableFade = false;
		m_MesWindowCtr.Close();
		m_MesWindowCtr._EnableFade = true;

		// スクロールメッセージウィンドウ
		m_ScrollMesWindowCtr = ScrollMessageWindowController.Create();
		WidgetUtil.Set.Parent(
			m_ScrollMesWindowCtr.gameObject, 
			subUIRoot, 
			new Vector3(0.0f, 0.0f, -1.0f));
		m_ScrollMesWindowCtr.Close();

		// ドラマタイトル
		m_TitleCtr = DramaTitleController.Create();
		WidgetUtil.Set.Parent(m_TitleCtr.gameObject, subUIRoot, Vector3.zero);
		m_TitleCtr._EnableFade = false;
		m_TitleCtr.Close();
		m_TitleCtr._EnableFade = true;

		// インタプリタ
		m_DramaInterpreter = DramaInterpreter.Create();
		WidgetUtil.Set.Parent(m_DramaInterpreter.gameObject, subUIRoot, Vector3.zero);
		// The resource manager is shared by the PictureManager and the interpreter, so textures
		// loaded through one are visible to the other.
		m_DramaInterpreter._DesignPatternCtr = m_DesignPatternCtr;
		m_DramaInterpreter._ResMgr = resMgr;
		m_DramaInterpreter._PictureMgr = m_PictureMgr;
		m_DramaInterpreter._MesWindowCtr = m_MesWindowCtr;
		m_DramaInterpreter._ScrollMesWindowCtr = m_ScrollMesWindowCtr;
		m_DramaInterpreter._goDesignPatternRoot = subUIRoot;
		m_DramaInterpreter._SpriteMask = m_spriteMask;
		m_DramaInterpreter._TitleCtr = m_TitleCtr;

		m_bInited = true;
	}

	/// ドラマを再生
	public void Play(int dramaID)
	{
		// Play and Load differ only in m_bAutoPlayDrama, which decides whether a successful
		// download goes straight to EventRun or waits in IdleAfterLoad.
		m_iDramaID = dramaID;

		Clear();

		m_bAutoPlayDrama = true;
		m_StateFuncs.SetState(ST_WaitHttpScriptFile);
	}

	private void Clear()
	{
	}

	/// ドラマをロード
	public void Load(int dramaID)
	{
		m_iDramaID = dramaID;

		Clear();

		m_bAutoPlayDrama = false;
		m_StateFuncs.SetState(ST_WaitHttpScriptFile);
	}

	public void PlayLoadedDrama()
	{
		// Only an ID of zero or below is rejected here; _IsLoadEnd is how a caller sees that the
		// script has arrived.
		if(m_iDramaID <= 0)
		{
			Debug.LogWarning("invalid dramaid=" + m_iDramaID);
			return;
		}
		m_StateFuncs.SetState(ST_EventRun);
	}

	#endregion // Private_Func

	#region MonoBehavior functions

	/// 生成
	private void Awake()
	{
		// A second instance logs an error but still builds its own state machine; the static
		// instance keeps pointing at the first.
		if(s_instance == null)
		{
			s_instance = this;
		}
		else
		{
			Debug.LogError("DramaManager has already created!");
		}

		// 初期設定
		m_StateFuncs = new StateFuncs();

		// Idle, Error and IdleAfterLoad have no handlers; they are end points that the accessors
		// inspect by name.
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Idle, null, null, null));

		m_StateFuncs.Add(new StateFuncs.Elem(ST_Error, null, null, null));

		m_StateFuncs.Add(new StateFuncs.Elem(
			ST_WaitHttpScriptFile, State_WaitHttpScriptFile, State_WaitHttpScriptFile_Init, null));

		m_StateFuncs.Add(new StateFuncs.Elem(ST_IdleAfterLoad, null, null, null));

		m_StateFuncs.Add(new StateFuncs.Elem(ST_EventRun, State_EventRun, State_EventRun_Init, null));

		m_StateFuncs.SetState(ST_Idle);
	}

	private void Update()
	{
		m_StateFuncs.Update();
	}

	private void ResetFlg()
	{
		m_bOnEndHttp = false;
		m_bOnError = false;
	}

	private void State_WaitHttpScriptFile_Init()
	{
		ResetFlg();

		// Blocks scene input for the duration of the request; both branches of the callback
		// release it.
		Singleton<SceneManager>.GetInstance().SetBlock(true);

		HttpDramaReq req = new HttpDramaReq();
		req.drama_id = m_iDramaID;

		// The callback sets only flags and the command array; the state change happens on the next
		// State_WaitHttpScriptFile call from Update.
		WebAPIRequest.Request<HttpDramaResponse>("game_data/drama", req,
			delegate(WebAPIResponseBase response) 
			{
				Singleton<SceneManager>.GetInstance().SetBlock(false);

				HttpDramaResponse httpResponse = response as HttpDramaResponse;

				// ロードしたデータが正常かどうか判定
				if(httpResponse.IsOk())
				{
					Debug.Log("ドラマデータ取得成功 dramaID=" + m_iDramaID);

					// 場合によってドラマスクリプトの各行番号が期待しないものになる
					// ので、ソートする
					m_ReceivedDramaCmdArr = httpResponse.drama_cmd_list;
					// Sorts ascending by cmd_index, for example 3, 1, 2 becomes 1, 2, 3.
					// Array.Sort is not stable, so commands with equal indices may swap order.
					Array.Sort(m_ReceivedDramaCmdArr, (p0, p1) =>
					{
						if (p0.cmd_index > p1.cmd_index)
						{
							return 1;
						}
						else if (p0.cmd_index < p1.cmd_index)
						{
							return -1;
						}
						else
						{
							return 0;
						}
					});
					m_bOnEndHttp = true;
				}
				else
				{
					Debug.LogWarning("ドラマデータ取得失敗！！！ dramaID=" + m_iDramaID);
					// Hands the failed response to the shared result handler, then flags the error
					// for the state handler.
					WebAPIResultHandle.Handle(httpResponse, null);
					m_bOnError = true;
				}
			});
	}

	/// ドラマデータのロード中/リスポンスがエラー
	private void State_WaitHttpScriptFile()
	{
		// Error is checked before success, so a failed request always ends in the Error state.
		if(m_bOnError)
		{
			m_StateFuncs.SetState(ST_Error);
			return;
		}
		if(m_bOnEndHttp)
		{
			if(m_bAutoPlayDrama)
			{
				m_StateFuncs.SetState(ST_EventRun);
			}
			else
			{
				m_StateFuncs.SetState(ST_IdleAfterLoad);
			}
			return;
		}
	}

	/// <summary>
	/// Runs on every entry to EventRun, both from Play and from PlayLoadedDrama, passing the array
	/// stored by the last successful download.
	/// </summary>
	private void State_EventRun_Init()
	{
		// start
		m_DramaInterpreter.SetDramaCommand(m_ReceivedDramaCmdArr);
		m_DramaInterpreter.Play();
	}

	private void State_EventRun()
	{
		// Polled every frame. Once the interpreter ends, the manager returns to Idle, so
		// _IsLoadEnd and _IsError read false afterwards.
		if(m_DramaInterpreter._IsEnd)
		{
			if(m_end_callback != null && m_PlaySceneObj != null)
			{
				m_PlaySceneObj.StartCoroutine(m_end_callback);
			}
			m_StateFuncs.SetState(ST_Idle);
		}
	}

	#endregion // MonoBehavior functions
}
