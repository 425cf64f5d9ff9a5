/*
 * Runs a scripted scene one DramaCommand record at a time, driving the message window, scroll
 * window, character pictures, tutorial overlays, the title panel and timers. Collaborators are
 * injected through write-only properties, the script is handed over with SetDramaCommand, and Play
 * rewinds to the first record and enters the run state. Each Update advances a StateFuncs machine:
 * the run state executes records in a loop until a handler returns BREAK_LOOP after switching to a
 * wait state. That wait state polls its controller or timer each frame and switches back to run,
 * which resumes at the next record. External code resumes a trigger wait through SetTrigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class DramaInterpreter : MonoBehaviour
{
	/// <summary>
	/// Creates a fresh GameObject and attaches the component. Unity calls Awake during
	/// AddComponent, so the states and command table are already registered when this returns.
	/// </summary>
	public static DramaInterpreter Create()
	{
		var go = new GameObject("DramaInterpreter");
		var script = go.AddComponent<DramaInterpreter>();
		return script;
	}
	/// <summary>
	/// These collaborators can only be assigned from outside. Each must be set before any command
	/// that uses it runs.
	/// </summary>
	public DesignPatternController _DesignPatternCtr
	{ private get; set; }
	public PictureManager _PictureMgr
	{ private get; set; }
	public MessageWindowController _MesWindowCtr
	{ private get; set; }
	public ScrollMessageWindowController _ScrollMesWindowCtr
	{ private get; set; }
	public DramaResourceManager _ResMgr
	{ private get; set; }
	public UISprite _SpriteMask
	{ private get; set; }
	public DramaTitleController _TitleCtr
	{ private get; set; }
	public System.Action<int, string> _MessageCallback
	{ private get; set; }


	/// <summary>
	/// Lets the caller see which trigger ID and optional string the current Command_401 wait
	/// expects.
	/// </summary>
	public int _WaitTriggerID { get { return m_iNeedTriggerID; } }
	public string _WaitTriggerStr { get { return m_strNeedTriggerStr; } }
	public GameObject _goDesignPatternRoot
	{ private get; set; }
	/// <summary>
	/// Both flags come from the state machine's current state name, so they change only on
	/// SetState.
	/// </summary>
	public bool _IsWaitTrigger { get { return m_StateFuncs.GetCurrentStateName() == ST_WaitTrigger; } }
	public bool _IsEnd { get { return m_StateFuncs.GetCurrentStateName() == ST_End; } }
	public bool _IsError { get { return false; } }




	/// <summary>DramaCommand を、インタプリタの実行対象に設定する</summary>
	public void SetDramaCommand(DramaCommand[] arr)
	{
		// The array is read directly by index in the run loop. Set it before Play, because Play
		// returns early when it is null.
		m_DramaCmdArr = arr;
	}
	/// <summary>トリガーを指定して、インタプリタの停止中を解除する</summary>
	public void SetTrigger(int id)
	{
		// Only records the ID. State_WaitTrigger compares it on its next Update, so a call made
		// before the wait begins still counts if the IDs match.
		m_iInvokeTriggerID = id;
	}
	bool _IsLargeWindow
	{
		// System mode shares the large layout. It picks scale and target positions in Command_201,
		// ProcCharIN and ProcCharOut.
		get { return m_eWindowMode == DramaCommand.WindowMode.Large || m_eWindowMode == DramaCommand.WindowMode.System; }
	}

	/// <summary>先頭の DramaCommand から解釈を開始する</summary>
	public void Play()
	{
		// The index is rewound before the null check. With a null array the state is left as it
		// was, so nothing runs.
		m_iCurIdx = 0;
		if (m_DramaCmdArr == null)
		{
			// メモリ解放後の接続切断がらみのタイミングで、
			// ここに引っかかることがある。
			// 明確な対策が思いつかないので、エラー表示を出すだけに止めている。
			Debug.LogWarning("DramaCommandArr is null");
			return;
		}
		m_StateFuncs.SetState(ST_EventRun);
	}
#region PRIVATE_METHOD


	/// <summary>
	/// A handler returns this to stop the run loop for the current frame; 0 lets the next record
	/// run in the same frame.
	/// </summary>
	const int		BREAK_LOOP				= 1;	// command_turn_end

	const float		MOVE_DURATION	= 0.2f;	// 立ち絵の移動時間（秒）
	/// <summary>
	/// Characters enter from and exit to ±600 on X; the sign follows the side (0 = left, negative).
	/// </summary>
	const int		CHAR_POSX_OUT	= 600;	// 立ち絵の画面外の位置（X座標）
	const int		WIN_L_CHAR_POSX	= 145;	// 後付け計算済み：カリーシャ「自分のツバ」
	const int		WIN_L_CHAR_POSY	= 0;	// 後付け計算済み：カリーシャ「自分のツバ」
	const int		WIN_S_CHAR_POSX	= 175;	// 後付け計算済み：あっぱれ妖精「お父さん」
	const int		WIN_S_CHAR_POSY	= -35;	// 後付け計算済み：あっぱれ妖精「お父さん」

	const string	ST_Idle = "idle";
	const string	ST_EventRun = "run";
	const string	ST_Error = "error";
	const string	ST_End = "end";
	const string	ST_WaitResource = "waitRes";
	const string	ST_WaitTrigger = "waitTrigger";
	const string	ST_WaitPicMove = "waitPicMove";
	const string	ST_WaitWindowToggle = "waitWindowToggle";
	const string	ST_WaitMessageWindow = "waitMessageWindow";
	const string	ST_WaitScrollMesWindow = "waitScrollMesWindow";
	const string	ST_WaitTimer = "waitTimer";
	const string	ST_WaitTimerSec = "waitTimerSec";
	const string	ST_WaitTitleToggle = "waitTitleToggle";

	StateFuncs m_StateFuncs;

	/// <summary>
	/// Maps cmd_id to its handler. Dictionary.Add throws on a repeated key, so each ID may be
	/// registered only once.
	/// </summary>
	Dictionary<int, System.Func<int>> m_FuncHash;
	int				m_iCurIdx = 0;
	DramaCommand[]	m_DramaCmdArr;
	/// <summary>
	/// These hold the current record's parameters while its handler runs; handlers read them by
	/// position.
	/// </summary>
	string[]		m_strParamArr;
	int[]			m_intParamArr;
	int				m_iNeedTriggerID = 0;
	string			m_strNeedTriggerStr = null;
	/// <summary>
	/// Compared against m_iNeedTriggerID while waiting; State_WaitTrigger sets it to -1 on a match.
	/// </summary>
	int				m_iInvokeTriggerID = 0;

	/// <summary>シンプルなフレーム数による待ち時間トリガ</summary>
	class TimerFrame
	{
		int		_WaitFrame;
		int		_StartFrameCount;

		public bool IsEnd()
		{
			// Counts rendered frames since Start. Example: Start(30) at frame 100 ends once
			// frameCount reaches 130.
			int elapsFrame = Time.frameCount - _StartFrameCount;
			return elapsFrame >= _WaitFrame;
		}
		public void Start(int frame)
		{
			_WaitFrame = frame;
			_StartFrameCount = Time.frameCount;
		}
	}
	TimerFrame	m_Timer;

	/// <summary>簡易的な時間トリガ。float で待ち時間を指定する</summary>
	class TimerSec
	{
		float		_WaitTime;
		float		_StartTime;
		/// <summary>
		/// Chooses the clock. Set it before Start, because Start records the start time from
		/// whichever clock is selected then.
		/// </summary>
		public bool	_IgnoreTimeScale = true;

		public bool IsEnd()
		{
			// Both reads must use the same clock as Start, otherwise the elapsed value mixes real
			// and scaled time.
			float timeNow = _IgnoreTimeScale ? Time.realtimeSinceStartup : Time.time;
			float elapsTime = timeNow - _StartTime;
			return elapsTime >= _WaitTime;
		}
		public void Start(float waitTime)
		{
			_WaitTime = waitTime;
			if (_IgnoreTimeScale)
			{
				_StartTime = Time.realtimeSinceStartup;
			}
			else
			{
				_StartTime = Time.time;
			}
		}
	}
	TimerSec	m_TimerSec;
	DramaCommand.WindowMode m_eWindowMode;



	class DesignPatternInfo
	{
		public string		_Name;
		public GameObject	_cachedGameObject;
	}
	/// <summary>
	/// Overlays created by Command_225, keyed by prefab name. Entries with the same name may
	/// coexist and are removed together.
	/// </summary>
	List<DesignPatternInfo>	m_DesignPatternInfoList = new List<DesignPatternInfo>();
	/// <summary>
	/// Holds only the most recently created balloon, which is the one Command_242 destroys.
	/// </summary>
	DesignPatternBalloon	m_DesignPatternBalloon;



	void Awake()
	{
		m_Timer = new TimerFrame();
		m_TimerSec = new TimerSec();
		m_StateFuncs = new StateFuncs();
		// Each entry pairs a state name with a per-frame callback, then optional callbacks in the
		// second and third slots: run clears its fields and wait-trigger hides the overlay.
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Idle,				null,				null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_EventRun,			State_EventRun,		State_EventRun_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Error,				null,				null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_End,				null,				null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitResource,		State_WaitLoadRes,	null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitTrigger,		State_WaitTrigger,	null, State_WaitTrigger_End));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitPicMove,		State_WaitMove,		null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitWindowToggle,	State_WaitWindowToggle,	null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitMessageWindow,	State_WaitMessage,	null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitScrollMesWindow,State_WaitScrollMessage, null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitTimer,			State_WaitTimer,	null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitTimerSec,		State_WaitTimerSec,	null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitTitleToggle,	State_WaitTitleToggle,	null, null));
		// Starts idle, so Update does nothing until Play is called.
		m_StateFuncs.SetState(ST_Idle);

		m_FuncHash = new Dictionary< int, System.Func<int> >();
		m_FuncHash.Add( 101, Command_101 );
		m_FuncHash.Add( 102, Command_102 );
		m_FuncHash.Add( 103, Command_103 );
		m_FuncHash.Add( 111, Command_111 );
		m_FuncHash.Add( 112, Command_112 );
		m_FuncHash.Add( 201, Command_201 );
		m_FuncHash.Add( 202, Command_202 );
		m_FuncHash.Add( 203, Command_203 );
		m_FuncHash.Add( 204, Command_204 );
		m_FuncHash.Add( 205, Command_205 );
		m_FuncHash.Add( 211, Command_211 );
		m_FuncHash.Add( 212, Command_212 );
		m_FuncHash.Add( 213, Command_213 );
		m_FuncHash.Add( 214, Command_214 );
		m_FuncHash.Add( 215, Command_215 );
		m_FuncHash.Add( 216, Command_216 );
		m_FuncHash.Add( 217, Command_217 );
		m_FuncHash.Add( 221, Command_221 );
		m_FuncHash.Add( 222, Command_222 );
		m_FuncHash.Add( 223, Command_223 );
		m_FuncHash.Add( 224, Command_224 );
		m_FuncHash.Add( 225, Command_225 );
		m_FuncHash.Add( 226, Command_226 );
		m_FuncHash.Add( 227, Command_227 );
		m_FuncHash.Add( 241, Command_241 );
		m_FuncHash.Add( 242, Command_242 );
		m_FuncHash.Add( 261, Command_261 );
		m_FuncHash.Add( 301, Command_301 );
		m_FuncHash.Add( 302, Command_302 );
		m_FuncHash.Add( 401, Command_401 );
		m_FuncHash.Add( 402, Command_402 );
		m_FuncHash.Add( 411, Command_411 );
		m_FuncHash.Add( 412, Command_412 );
		m_FuncHash.Add( 413, Command_413 );
		m_FuncHash.Add( 501, Command_501 );
		m_FuncHash.Add( 502, Command_502 );
		m_FuncHash.Add( 503, Command_503 );
	}
	void Update()
	{
		m_StateFuncs.Update();
	}
	void State_EventRun_Init()
	{
		// Clears trigger and parameter fields left from earlier commands, so no stale value
		// carries into the run state.
		m_iNeedTriggerID = 0;
		m_strNeedTriggerStr = null;
		m_iInvokeTriggerID = 0;
		m_strParamArr = null;
		m_intParamArr = null;
	}
	void State_EventRun()
	{
		int result = 0;
		while (true)
		{
			// An empty array reaches this on the first pass and ends at once.
			if (m_iCurIdx >= m_DramaCmdArr.Length)
			{
				m_StateFuncs.SetState(ST_End);
				break;
			}
			result = ExecuteCommand();
			// The index moves past the record even when it breaks. A finished wait therefore
			// resumes at the next record, and a handler that must retry first steps the index back
			// one.
			++m_iCurIdx;
			// Commands returning 0 chain within one frame, so consecutive instant commands all
			// apply before anything is drawn.
			if (result == BREAK_LOOP)	break;
		}
	}
	int ExecuteCommand()
	{
		int result = 0;
		// Parameters are copied to fields so the handlers, which take no arguments, can read them.
		DramaCommand command = m_DramaCmdArr[m_iCurIdx];
		int commandID = command.cmd_id;

		m_strParamArr = command.str_param;
		m_intParamArr = command.int_param;

		if (m_FuncHash.ContainsKey(commandID))
		{
			result = m_FuncHash[ commandID ]();
		}
		else
		{
			// Unknown IDs assert and return 0, so the loop goes on to the next record.
			DebugUtils.Assert(false,"invalid drama command id="+commandID);
		}

		return result;
	}

	void State_WaitTrigger()
	{
		// Any ID equal to the needed one resumes the script. Resetting to -1 stops the same value
		// from satisfying the next wait.
		if (m_iInvokeTriggerID == m_iNeedTriggerID)
		{
			m_iInvokeTriggerID = -1;
			m_StateFuncs.SetState(ST_EventRun);
		}
	}
	void State_WaitTrigger_End()
	{
		// ウインドウ透明化
		Command_222();
	}
	void State_WaitWindowToggle()
	{
		// Resumes once the window has settled in either the open or the closed state, so both Open
		// and Close can use this wait.
		if (_MesWindowCtr._IsClose || _MesWindowCtr._IsOpen)
		{
			m_StateFuncs.SetState(ST_EventRun);
		}
	}
	void State_WaitLoadRes()
	{
		if (_ResMgr.IsLoadingAny() == false)
		{
			m_StateFuncs.SetState(ST_EventRun);
		}
	}
	void State_WaitMove()
	{
		if (_PictureMgr.IsMovingAny() == false)
		{
			m_StateFuncs.SetState(ST_EventRun);
		}
	}
	void State_WaitMessage()
	{
		if (_MesWindowCtr._IsWaitNext)
		{
			m_StateFuncs.SetState(ST_EventRun);
		}
	}
	void State_WaitScrollMessage()
	{
		if (_ScrollMesWindowCtr._IsEnd)
		{
			m_StateFuncs.SetState(ST_EventRun);
		}
	}
	void State_WaitTimer()
	{
		if (m_Timer.IsEnd())
		{
			m_StateFuncs.SetState(ST_EventRun);
		}
	}
	void State_WaitTimerSec()
	{
		if (m_TimerSec.IsEnd())
		{
			m_StateFuncs.SetState(ST_EventRun);
		}
	}
	void State_WaitTitleToggle()
	{
		if (_TitleCtr._IsOpen || _TitleCtr._IsClose)
		{
			m_StateFuncs.SetState(ST_EventRun);
		}
	}

	//------------------------------------------------------
	//------------------------------------------------------
	// メッセージウィンドウ
	//------------------------------------------------------
	int Command_101()
	{
		// x, y	ウィンドウのオフセット座標
		int offsetX = m_intParamArr[0];
		int offsetY = m_intParamArr[1];

		// Uses the mode stored by Command_102, so a mode change must come before the window opens
		// to take effect.
		_MesWindowCtr._Mode = m_eWindowMode;
		_MesWindowCtr.Offset( offsetX, offsetY );

		_MesWindowCtr.Open();

		Singleton<SoundManager>.GetInstance().PlaySE(eSound.CUTIN_FRAME_IN);
		m_StateFuncs.SetState(ST_WaitWindowToggle);

		return BREAK_LOOP;
	}
	int Command_102()
	{
		int mode = m_intParamArr[0];	// 0:大きい、1:小さい

		m_eWindowMode = (DramaCommand.WindowMode)mode;

		return 0;
	}
	int Command_103()
	{
		_MesWindowCtr.Close();
		m_StateFuncs.SetState(ST_WaitWindowToggle);
		return BREAK_LOOP;
	}


	int Command_111()
	{
		// text	メッセージ
		string text = m_strParamArr[0];
		// who		発言者
		int who = m_intParamArr[0];

		// Speaker IDs 1 to 3 map to fixed names. Any other ID is looked up as a player unit, with
		// a placeholder name when no unit is found.
		string name = null;

		if (who == 1)
		{
			name = "ソフィー";
		}
		else if (who == 2)
		{
			name = "エルメス";
		}
		else if (who == 3)
		{
			name = "リック";
		}
		else
		{
			// プレイキャラの名前にする
			name = "？？？？";
			PlayerMstUnit player = DataManager.unit.GetPlayerUnit(who);
			if (player != null)
			{
				name = player.unit_info.name;
			}
		}

		_MesWindowCtr.ShowMessage( name, text );

		// Holds the script until the window reports it is waiting for the next message.
		m_StateFuncs.SetState(ST_WaitMessageWindow);
		return BREAK_LOOP;
	}
	int Command_112()
	{
		// text	メッセージ
		string text = m_strParamArr[0];

		_ScrollMesWindowCtr.ShowMessage( text );

		m_StateFuncs.SetState(ST_WaitScrollMesWindow);
		return BREAK_LOOP;
	}


	int Command_201()
	{
		int picID = m_intParamArr[0];
		int x = m_intParamArr[1];	// 立ち絵のX座標
		int y = m_intParamArr[2];	// 立ち絵のY座標
		int playerMstID = m_intParamArr[3];

		// Example: in small mode a cached picture appears at (x, y) with scale 0.6; in large or
		// System mode it uses scale 1.0.
		if (_ResMgr.IsCached(playerMstID))
		{
			float scale = _IsLargeWindow ? 1.0f : 0.6f;
			_PictureMgr.Show(picID, x, y, 0, playerMstID, scale);
			return 0;
		}
		else
		{
			// 必要な素材が無いので取りに行く
			_ResMgr.Load(playerMstID);
			m_StateFuncs.SetState( ST_WaitResource );

			// このコマンドを再実行するため、コマンド実行位置を進めない
			m_iCurIdx--;

			return BREAK_LOOP;
		}
	}
	int Command_202()
	{
		// 立ち絵を画面外へ移動させる

		int picID = m_intParamArr[0];
		// The picture always moves to Y 0 over MOVE_DURATION; dirID 0 sends it to X -600, any
		// other value to +600.
		int dirID = m_intParamArr[1];
		int speedID = m_intParamArr[2];

		float duration = MOVE_DURATION;
		_PictureMgr.Move( picID, (dirID == 0) ? -CHAR_POSX_OUT : CHAR_POSX_OUT, 0, 0, duration, UITweener.Method.EaseOut );
		m_StateFuncs.SetState( ST_WaitPicMove );

		return BREAK_LOOP;
	}
	int Command_203()
	{
		return 0;
	}
	int Command_204()
	{
		return 0;
	}
	int Command_205()
	{
		int picID = m_intParamArr[0];
		// Any nonzero value flips the picture.
		bool isReverse = (m_intParamArr[1] == 0) ? false : true;

		_PictureMgr.Flip( picID, isReverse );
		return 0;
	}
	//------------------------------------------------------
	//------------------------------------------------------
	// 立ち絵用
	//------------------------------------------------------
	int ProcCharIN( int playerMstID, int dirID )
	{
		// playerMstID	立ち絵のプレイヤID
		// dirID		0 : 左側、0以外 : 右側

		if (_ResMgr.IsCached(playerMstID))
		{
			// 立ち絵の表示、設定等
			int		picID	= 0;
			// Always uses picture slot 0. Example: left side, small window shows at (-600, -35)
			// and slides to (-175, -35); the large layout slides from (-600, 0) to (-145, 0).
			int		posX	= (dirID == 0) ? -CHAR_POSX_OUT : CHAR_POSX_OUT;
			int		posY	= 0;
			float	scale	= 0;
			int		finalPosX = 0;
			int		finalPosY = 0;

			if (_IsLargeWindow)
			{
				scale = 0.85f;
				posY = 0;
				finalPosX = (dirID == 0) ? -WIN_L_CHAR_POSX : WIN_L_CHAR_POSX;
				finalPosY = WIN_L_CHAR_POSY;
			}
			else
			{
				scale = 0.6f;
				posY = WIN_S_CHAR_POSY;
				finalPosX = (dirID == 0) ? -WIN_S_CHAR_POSX : WIN_S_CHAR_POSX;
				finalPosY = WIN_S_CHAR_POSY;
			}
			_PictureMgr.Show( picID, posX, posY, 0, playerMstID, scale );

			// Left-side characters are flipped so they face inward.
			bool isReverse = (dirID == 0);
			_PictureMgr.Flip( picID, isReverse );

			_PictureMgr.Move( picID, finalPosX, finalPosY, 0, MOVE_DURATION, UITweener.Method.EaseOut );

			Singleton<SoundManager>.GetInstance().PlaySE(eSound.CUTIN_CHARA_IN);

			m_StateFuncs.SetState( ST_WaitPicMove );
			return BREAK_LOOP;
		}
		else
		{
			// 必要な素材が無いので取りに行く
			_ResMgr.Load(playerMstID);
			m_StateFuncs.SetState( ST_WaitResource );

			// このコマンドを再実行するため、コマンド実行位置を進めない
			m_iCurIdx--;

			return BREAK_LOOP;
		}
	}
	/// <summary>
	/// Moves slot 0 offscreen to the chosen side. Y stays at the small window's offset, so the exit
	/// is purely horizontal.
	/// </summary>
	int ProcCharOut( int dirID )
	{
		// dirID		0 : 左側、0以外 : 右側

		// 立ち絵の表示、設定等
		int		finalPosX = (dirID == 0) ? -CHAR_POSX_OUT : CHAR_POSX_OUT;
		int		finalPosY = 0;

		if (_IsLargeWindow)
		{
			finalPosY = 0;
		}
		else
		{
			finalPosY = WIN_S_CHAR_POSY;
		}

		_PictureMgr.Move( 0, finalPosX, finalPosY, 0, MOVE_DURATION, UITweener.Method.EaseOut );

		Singleton<SoundManager>.GetInstance().PlaySE(eSound.CUTIN_CHARA_OUT);

		m_StateFuncs.SetState( ST_WaitPicMove );
		return BREAK_LOOP;
	}

	/// <summary>
	/// Player 1, entering on the right (dirID 1).
	/// </summary>
	int Command_211()
	{
		// 立ち絵プレイヤ１ 入場、右方向から
		return ProcCharIN(1, 1);
	}
	int Command_212()
	{
		// 立ち絵プレイヤ１ 退場、右方向へ
		ProcCharOut(1);
		return BREAK_LOOP;
	}
	int Command_213()
	{
		// 立ち絵プレイヤ２ 入場、左右方向選択
		int dirID = 0;
		// With no int parameters the entry defaults to the right side.
		if (m_intParamArr != null)
		{
			dirID = m_intParamArr[0];
		}
		else
		{
			Debug.LogWarning("HERMES_IN command213 needs 1 int param");
			dirID = 1;
		}
		return ProcCharIN(2, dirID);
	}
	int Command_214()
	{
		// 立ち絵プレイヤ２ 退場、左右方向選択
		int dirID = 0;
		if (m_intParamArr != null)
		{
			dirID = m_intParamArr[0];
		}
		else
		{
			Debug.LogWarning("HERMES_IN command213 needs 1 int param");
			dirID = 1;
		}
		return ProcCharOut(dirID);
	}
	int Command_215()
	{
		// キャラ立ち絵にアニメーションさせる

		string animName = m_strParamArr[0];
		// Targets slot 0, the slot ProcCharIN uses, and continues without waiting.
		int picID = 0;

		_PictureMgr.PlayAnim(picID, animName);
		return 0;	// BREAK しない
	}

	int Command_216()
	{
		// 全体の入場
		int dirID = m_intParamArr[0];
		// The direction comes first and the player ID second.
		int playerMstID = m_intParamArr[1];

		return ProcCharIN(playerMstID, dirID);
	}
	int Command_217()
	{
		// 全体の退場
		int dirID = m_intParamArr[0];

		return ProcCharOut(dirID);
	}

	//------------------------------------------------------
	//------------------------------------------------------
	// 操作デザインパターン用
	//------------------------------------------------------
	int Command_221()
	{
		// DesignPatternData のインデックスと、
		// どちらのデザインパターンを表示するかを指定する
		// 1または2を第２引数に指定する

		if (m_intParamArr.Length <= 1)
		{
			// A single int falls back to the plain Show call; two ints select index and arrow.
			Debug.LogWarning("古い仕様です、2つの int 値が必要です");
			_DesignPatternCtr.Show( m_intParamArr[0] );
			return 0;
		}

		int designPatternIndex = m_intParamArr[0];
		int whichPattern = m_intParamArr[1];	// 1 , 2

		_DesignPatternCtr.ShowArrow( designPatternIndex, whichPattern );

		return 0;
	}

	int Command_222()
	{
		_DesignPatternCtr.Hide();
		return 0;
	}
	int Command_223()
	{
		// プレイフィールドの箇所に指先を出す
		int xx = m_intParamArr[0];
		int yy = m_intParamArr[1];
		int xOffset = m_intParamArr[2];
		int yOffset = m_intParamArr[3];

		// Shows the finger without waiting.
		_DesignPatternCtr.ShowFinger( xx, yy, xOffset, yOffset );
		return 0;
	}
	int Command_224()
	{
		_DesignPatternCtr.Hide();
		return 0;
	}
	int Command_225()
	{
		// デザインパタン登録

		// prefab 名
		string prefabName = m_strParamArr[0];
		// anim 名
		string animName = (m_strParamArr.Length < 2) ? null : m_strParamArr[1];
		// XY座標
		int xx = m_intParamArr[0];
		int yy = m_intParamArr[1];
		// Overlays sit at Z -20 by default; the "EvoEvent" prefab alone goes to Z 5.
		int zz = -2 * 10;
		if (prefabName == "EvoEvent")
		{
			zz = 5;
		}

		GameObject go = WidgetUtil.Res.Instantiate("2D/Prefab/Drama/DesignPatEx"+prefabName);
		if (go != null)
		{
			WidgetUtil.Set.Parent(go, _goDesignPatternRoot, new Vector3( xx, yy, zz ));

			// The clip name is the prefab prefix plus the given name, so an empty or missing
			// second string skips animation.
			if (animName != null && animName != string.Empty)
			{
				Animation animation = go.GetComponent<Animation>();
				animation.Play("DesignPatEx"+animName);
			}

			DesignPatternInfo defPatInfo = new DesignPatternInfo();
			defPatInfo._Name = prefabName;
			defPatInfo._cachedGameObject = go;

			// Only successfully created objects are recorded, so a failed load leaves no entry for
			// Command_226.
			m_DesignPatternInfoList.Add(defPatInfo);
		}
		return 0;
	}
	int Command_226()
	{
		// デザインパタン消去

		string prefabName = m_strParamArr[0];

		// Destroys first, then removes all matching entries, so every overlay registered under
		// this name goes.
		m_DesignPatternInfoList.ForEach(
			p =>
			{
				if (p._Name == prefabName && p._cachedGameObject != null)
				{
					Destroy(p._cachedGameObject);
					p._cachedGameObject = null;
				}
			}
		);

		m_DesignPatternInfoList.RemoveAll( p => p._Name == prefabName );

		return 0;
	}
	int Command_227()
	{
		// 登録されているデザインパタンの、すべてを破棄する

		m_DesignPatternInfoList.ForEach(
			p =>
			{
				// Entries already destroyed by name are skipped before the list is emptied.
				if (p._cachedGameObject != null)
				{
					Destroy(p._cachedGameObject);
					p._cachedGameObject = null;
				}
			}
		);

		m_DesignPatternInfoList.Clear();

		return 0;
	}

	int Command_241()
	{
		// フキダシ表示

		string text = m_strParamArr[0];
		int xx = m_intParamArr[0];
		int yy = m_intParamArr[1];
		int zz = -2 * 10;

		// Shares the root and Z -20 with the overlays and passes the text to the balloon
		// component.
		GameObject go = WidgetUtil.Res.Instantiate("2D/Prefab/Drama/DesignPatBalloon");
		if (go != null)
		{
			WidgetUtil.Set.Parent(go, _goDesignPatternRoot, new Vector3( xx, yy, zz ));

			m_DesignPatternBalloon = go.GetComponent<DesignPatternBalloon>();
			m_DesignPatternBalloon.Initialize(text);
		}
		return 0;
	}
	int Command_242()
	{
		// フキダシ削除

		if (m_DesignPatternBalloon != null)
		{
			Destroy(m_DesignPatternBalloon.gameObject);
			m_DesignPatternBalloon = null;
		}
		return 0;
	}
	int Command_261()
	{
		// マスクスプライトの、ON/OFF
		int xx = m_intParamArr[0];
		// Only 1 turns the mask on; any other value turns it off.
		bool onOff = (xx == 1);

		_SpriteMask.enabled = onOff;

		return 0;
	}

	//------------------------------------------------------
	//------------------------------------------------------
	// スイッチ
	//------------------------------------------------------
	int Command_301()
	{
		//	当たり判定ONコマンド
		return 0;
	}
	int Command_302()
	{
		//	当たり判定OFFコマンド
		return 0;
	}

	//------------------------------------------------------
	//------------------------------------------------------
	// 同期
	//------------------------------------------------------
	int Command_401()
	{
		// 押下待ち
		m_iNeedTriggerID = m_intParamArr[0];
		// The string is optional and only exposed through _WaitTriggerStr.
		m_strNeedTriggerStr = (m_strParamArr != null) ? m_strParamArr[0] : null;
		m_StateFuncs.SetState( ST_WaitTrigger );

		return BREAK_LOOP;
	}
	int Command_402()
	{
		// スクリプトのコールバック関数を呼ぶ

		int intParam		= (m_intParamArr != null) ? m_intParamArr[0] : -1;
		string strParam		= (m_strParamArr != null) ? m_strParamArr[0] : null;

		if (_MessageCallback != null)
		{
			_MessageCallback( intParam, strParam );
		}
		else
		{
			Debug.LogWarning("Callback func is NOT setted!");
		}

		return 0;
	}

	int Command_411()
	{
		// 指定したフレームを待つ
		int frame = m_intParamArr[0];

		// The wait begins counting from the current frame.
		m_Timer.Start(frame);
		m_StateFuncs.SetState(ST_WaitTimer);

		return BREAK_LOOP;
	}
	int Command_412()
	{
		// 指定したミリ秒を待つ（内部処理用のリアルタイム）
		float wait_sec = m_intParamArr[0] / 1000.0f;
		// Milliseconds become seconds, e.g. 1500 gives 1.5. Real time keeps running when
		// Time.timeScale is 0.
		m_TimerSec._IgnoreTimeScale = true;
		m_TimerSec.Start(wait_sec);
		m_StateFuncs.SetState(ST_WaitTimerSec);

		return BREAK_LOOP;
	}
	int Command_413()
	{
		// 指定したミリ秒を待つ（ゲーム内時間での待機）
		float wait_sec = m_intParamArr[0] / 1000.0f;
		// Scaled game time, so the wait stalls while Time.timeScale is 0.
		m_TimerSec._IgnoreTimeScale = false;
		m_TimerSec.Start(wait_sec);
		m_StateFuncs.SetState(ST_WaitTimerSec);

		return BREAK_LOOP;
	}
	//------------------------------------------------------
	//------------------------------------------------------
	// タイトル
	//------------------------------------------------------
	int Command_501()
	{
		// タイトル表示
		int posX				= m_intParamArr[0];
		int posY				= m_intParamArr[1];
		string title			= m_strParamArr[0];
		string messageMain		= m_strParamArr[1];

		// Fixed-position Z 0 in the title's local space; both strings are required.
		_TitleCtr._cachedTransform.localPosition = new Vector3( posX, posY, 0 );
		_TitleCtr._Title = title;
		_TitleCtr._MessageMain = messageMain;
		_TitleCtr._EnableFade = true;	// True にしておかないと、すぐ消えるから固定。
		_TitleCtr.Open();
		m_StateFuncs.SetState(ST_WaitTitleToggle);

		return BREAK_LOOP;
	}
	int Command_502()
	{
		// タイトルメッセージ変更
		string messageMain	= m_strParamArr[0];

		// Waits on the same open-or-closed check as the other title commands.
		_TitleCtr.ChangeMessage( messageMain );
		m_StateFuncs.SetState(ST_WaitTitleToggle);

		return BREAK_LOOP;
	}
	int Command_503()
	{
		// タイトル非表示
		_TitleCtr.Close();
		// Resumes once the title reports open or closed.
		m_StateFuncs.SetState(ST_WaitTitleToggle);

		return BREAK_LOOP;
	}
#endregion

}
