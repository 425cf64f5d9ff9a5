/*
 * Shows a speaker name and message with a typewriter effect. With _EnableFade set, Open and Close
 * play a UITweener forward or backward and wait for its OnTweenEnd callback; otherwise they jump
 * straight to open-idle or closed. ShowMessage resets the buffers, expands colour, line-break and
 * user-name tags, and enters Show, where Update reveals text by elapsed real time, treating each
 * bracketed tag as a single step. A click in Show reveals the rest, and a click in WaitInput moves
 * to WaitNext, which callers poll through _IsWaitNext. OnClick and OnTweenEnd only raise flags
 * that the state handlers consume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class MessageWindowController : MonoBehaviour
{
	const string ST_Close		= "close";
	const string ST_ToOpen		= "toOpen";
	const string ST_OpenIdle		= "openIdle";
	const string ST_ToClose		= "toClose";
	const string ST_Show		= "show";
	const string ST_WaitInput	= "waitinput";
	const string ST_WaitTimer	= "waitTimer";
	const string ST_WaitNext	= "waitNext";

	#region Uguis objects

	public GameObject	m_spriteNext;
	
	public UISprite m_spriteBg;

	public UILabel	m_labelName;
	public UILabel	m_labelMessage;

	public UITweener	m_uiTweener;

	// object to move
	public Transform m_trWindow;

	public GameObject m_nullName;

	#endregion

	/// <summary>
	/// Initial capacity for the processed message; ShowMessage enlarges the display buffer for
	/// longer text.
	/// </summary>
	const int MESSAGE_CAPACITY = 256;

	#region Private objects

	/// <summary>
	/// Holds the tag-expanded text. State_Show copies from it into m_DisplayMessageArr at the same
	/// index, so it must match m_szTrimMessage character for character.
	/// </summary>
	private StringBuilder	m_CurMessage = new StringBuilder(MESSAGE_CAPACITY);

	private string	m_szOrigMessage;
	private string	m_szTrimMessage;
	/// <summary>
	/// Cleared to '\0' on each ShowMessage; unrevealed positions stay '\0' in the string built for
	/// the label.
	/// </summary>
	private char[]	m_DisplayMessageArr = new char[MESSAGE_CAPACITY];

	/// <summary>
	/// Seconds per revealed step: 0.05 gives 20 steps a second.
	/// </summary>
	private float	m_fSpeed = 0.05f;

	private SoundSE	m_SoundSE;

	private int	m_CurIdx;
	private float	m_fStartTime;

	private bool	m_bOnClick;
	private bool	m_bOnTweenEnd;

	// ステートマネージャー
	private StateFuncs m_StateFuncs;


	#endregion	// Private_Objects


	#region Create & Initialize functions

	/// 生成
	public static MessageWindowController Create()
	{
		var psb = WidgetUtil.Res.Instantiate("2D/Prefab/Drama/DramaMessageWindow") as GameObject;
		var mc = psb.GetComponent<MessageWindowController>();
		return mc;
	}

	#endregion	// Create & Initialize functions


	#region Accessor

	public bool _EnableFade
	{
		private get; set;
	}
	public DramaCommand.WindowMode _Mode
	{
		set
		{
			var height = 0f;
			var y = 0f;
			// Large and System use a background of 630 by 242 with the next marker at y -120;
			// every other mode uses 630 by 180 with the marker at y -55. Only System hides the
			// name plate.
			if(value == DramaCommand.WindowMode.Large || value == DramaCommand.WindowMode.System)
			{
				height = 242;
				y = -120;
			}
			else
			{
				height = 180;
				y = -55;
			}
			m_spriteBg.cachedTransform.localScale = new Vector3(630, height, 1);
			m_spriteNext.transform.localPosition = new Vector3(270f, y, 0f);

			var enableName = value != DramaCommand.WindowMode.System;
			m_nullName.SetActive(enableName);
		}
	}

	/// jump function to m_cachedTransform set/get
	public Transform _cachedTransform
	{
		get
		{
			return m_trWindow;
		}
	}
	public bool _IsOpen
	{
		get
		{
			var st = m_StateFuncs.GetCurrentStateName();
			// Show, WaitInput and WaitTimer count as open along with OpenIdle; WaitNext and the
			// two tween states are neither open nor closed.
			if(st == ST_OpenIdle || st == ST_Show || st == ST_WaitInput || st == ST_WaitTimer)
			{
				return true;
			}
			return false;
		}
	}
	public bool _IsClose
	{
		get
		{
			return (m_StateFuncs.GetCurrentStateName() == ST_Close);
		}
	}
	public bool _IsWaitNext
	{
		get
		{
			return (m_StateFuncs.GetCurrentStateName() == ST_WaitNext);
		}
	}

	#endregion	// Accessor

	/// <summary>
	/// Offsets add to the current position, so repeated calls accumulate.
	/// </summary>
	public void Offset(int offset_x, int offset_y)
	{
		var pos = m_trWindow.localPosition;
		pos.x += offset_x;
		pos.y += offset_y;
		m_trWindow.localPosition = pos;
	}

	/// open
	public void Open()
	{
		if(_EnableFade)
		{
			m_StateFuncs.SetState(ST_ToOpen);
		}
		else
		{
			m_StateFuncs.SetState(ST_OpenIdle);
		}
	}
	
	/// close
	public void Close()
	{
		if(_EnableFade)
		{
			m_StateFuncs.SetState(ST_ToClose);
		}
		else
		{
			m_StateFuncs.SetState(ST_Close);
		}
	}

	/// <summary>
	/// 表記置換
	/// </summary>
	/// <param name="sb">Message.</param>
	public static void ReplaceTag(StringBuilder sb)
	{
		// The replacements run in sequence with the user name inserted last, so tag text inside
		// the name is not expanded.
		sb.Replace("<red>", "[FF0000]");
		sb.Replace("<black>", "[000000]");
		sb.Replace("<white>", "[FFFFFF]");
		sb.Replace("<yellow>", "[FFFF00]");
		
		// 改行
		sb.Replace("<br>", "\n");
		
		// 置換表記
		string user_name = DataManager.user.name;
		sb.Replace("<user>", user_name);
	}
	
	/// 表示開始
	public void ShowMessage(string szName, string szContent)
	{
		m_labelName.text = szName;
		m_labelMessage.text = null;
		m_CurIdx = 0;
		m_spriteNext.SetActive(false);
		m_fStartTime = Time.realtimeSinceStartup;
		// Clears the whole array, including leftovers from a longer previous message.
		for(int i = 0; i < m_DisplayMessageArr.Length; i++)
		{
			m_DisplayMessageArr[i] = '\0';
		}
		m_szOrigMessage = szContent;
		m_CurMessage.Remove(0, m_CurMessage.Length);
		m_CurMessage.Append(szContent);
		
		ReplaceTag(m_CurMessage);
		
		// temporary
		m_szTrimMessage = m_CurMessage.ToString();
		// The array only grows to fit the expanded text; a shorter message reuses the larger
		// array.
		if(m_DisplayMessageArr.Length < m_szTrimMessage.Length)
		{
			m_DisplayMessageArr = new char[m_szTrimMessage.Length];
		}
		
		// 速度は固定
		
		m_StateFuncs.SetState(ST_Show);
	}

	#region MonoBehavior functions
	
	/// 生成
	private void Awake()
	{
		// 初期化
		m_labelMessage.text = null;
		m_labelName.text = null;

		// 初期設定
		m_StateFuncs = new StateFuncs();
		
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Close, 		null,			State_Close_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_ToOpen, 		State_ToOpen,	State_ToOpen_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_OpenIdle, 		null,	State_OpenIdle_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_ToClose, 		State_ToClose,	State_ToClose_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Show, 			State_Show,		State_Show_Init, State_Show_End));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitInput, 		State_WiatInput,State_WaitInput_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitTimer, 		null,			null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitNext, 		null,			null, null));

		m_StateFuncs.SetState(ST_Close);
	}
	
	/// mono beh
	private void Update()
	{
		m_StateFuncs.Update();
	}

	/// フラグのリセット
	private void ResetFlg()
	{
		m_bOnClick = false;
		m_bOnTweenEnd = false;
	}
	
	/// クローズ
	private void State_Close_Init()
	{
		m_labelName.text = null;
		m_labelMessage.text = null;
		ResetFlg();
		this.gameObject.SetActive(false);
		
		m_spriteNext.SetActive(false);
	}

	/// 開く中
	private void State_ToOpen_Init()
	{
		ResetFlg();
		this.gameObject.SetActive(true);
		
		m_uiTweener.Play(true);
	}

	/// 開く中
	private void State_ToOpen()
	{
		if(m_bOnTweenEnd)
		{
			m_StateFuncs.SetState(ST_OpenIdle);
		}
	}

	/// 開いたあと、待機
	private void State_OpenIdle_Init()
	{
		ResetFlg();
		this.gameObject.SetActive(true);
	}

	/// 閉じる中
	private void State_ToClose_Init()
	{
		ResetFlg();
		this.gameObject.SetActive(true);
		
		// OnFinished -> OnTweenEnd
		m_uiTweener.Play(false);
	}

	/// 閉じる中
	private void State_ToClose()
	{
		if(m_bOnTweenEnd)
		{
			m_StateFuncs.SetState(ST_Close);
		}
	}
	
	/// メッセージ表示
	private void State_Show_Init()
	{
		ResetFlg();
		
		m_SoundSE = Singleton<SoundManager>.GetInstance().PlaySELoop(eSound.CUTIN_WORD_IN);
	}

	/// メッセージ表示
	private void State_Show()
	{
		//############### キー入力 ###############
		// 文章送り
		if(m_bOnClick)
		{
			// 終端まで表示
			m_labelMessage.text = m_szTrimMessage;
			
			// A click skips the effect: the full expanded text goes to the label directly and the
			// window waits for the next click.
			m_StateFuncs.SetState(ST_WaitInput);
			
			return;
		}
		
		//############### 前処理 ###############
		// 一フレームごとに _fSpeedの倍数表示
		float diff = Time.realtimeSinceStartup - m_fStartTime;
		// For example, diff 0.13 gives cnt 2, so two steps are revealed. The start time is then
		// reset to now, so the 0.03 remainder is not carried over.
		if(diff < m_fSpeed)
		{
			return;
		}
		
		//############### 終了判定 ###############
		bool bIsEnd = false;
		//############### 表示更新 ###############
		int cnt = (int)(diff / m_fSpeed);
		m_fStartTime = Time.realtimeSinceStartup;
		for(int i = 0; i < cnt; i++)
		{
			if(m_CurIdx >= m_szTrimMessage.Length)
			{
				bIsEnd = true;
				break;
			}

			//############### 文字数  ###############
			// キャラデータ
			char c = m_szTrimMessage[m_CurIdx];
			// 解析用
			if(c == '[')
			{
				// A '[' copies everything through the next ']' in one step, so an 8-character tag
				// such as "[FF0000]" costs one step, like a single character.
				int nEnd = m_szTrimMessage.IndexOf(']', m_CurIdx);
				int len = (nEnd + 1) - m_CurIdx;
				m_CurMessage.CopyTo(m_CurIdx, m_DisplayMessageArr, m_CurIdx, len);
				m_CurIdx = nEnd + 1;
			}
			else
			{
				m_CurMessage.CopyTo(m_CurIdx, m_DisplayMessageArr, m_CurIdx, 1);
				m_CurIdx++;
			}
			
			//############### 終了判定 ###############
			if(m_CurIdx >= m_szTrimMessage.Length)
			{
				bIsEnd = true;
				break;
			}
		}
		
		//############### 表示更新 ###############
		m_labelMessage.text = new string(m_DisplayMessageArr);
		
		//############### 終了判定 ###############
		if(bIsEnd)
		{
			m_StateFuncs.SetState(ST_WaitInput);
		}
		}

	private void State_Show_End()
	{
		// The exit handler stops the looping sound that State_Show_Init started, so the sound ends
		// whether Show finishes or is skipped.
		DebugUtils.Assert(m_SoundSE != null, "SoundSE is null why?");
		if (m_SoundSE != null)
		{
			m_SoundSE.StopAndDestroy();
		}
	}

	/// メッセージ表示
	private void State_WaitInput_Init()
	{
		// Shows the next marker, then clears flags so the click that ended Show does not also
		// count as this state's click.
		m_spriteNext.SetActive(true);
		ResetFlg();
	}

	/// メッセージ表示
	private void State_WiatInput()
	{
		if(m_bOnClick)
		{
			m_StateFuncs.SetState(ST_WaitNext);
		}
	}

		#endregion	// MonoBehavior functions

#region uguis on func

		/// <summary>
		/// Set by the UI click event. Only Show and WaitInput read it, and the ResetFlg call in
		/// each state's init drops stale clicks.
		/// </summary>
		private void OnClick()
		{
			m_bOnClick = true;
		}

		/// <summary>
		/// Set by the tweener's finish event; ToOpen and ToClose wait on it.
		/// </summary>
		private void OnTweenEnd()
		{
			m_bOnTweenEnd = true;
		}

#endregion	// uguis on func
}
