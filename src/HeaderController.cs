/*
 * Shows the player header: name, rank digits, EXP bar, stamina count, stamina bar, recovery timer
 * and crystal count. All of these are rewritten from DataManager.user every frame. One
 * TweenPosition slides the header between three x positions, Out, SmallIn and In; each fade method
 * and the arrow toggle rewrite its endpoints, and m_State records the target. The stamina count
 * normally moves one step per frame toward the real value. ReqUpdateProcess hands that counting to
 * a timed coroutine, and m_bPlayAnimation blocks the per-frame step while the coroutine runs.
 */
using System;
using System.Collections;
using UnityEngine;

public class HeaderController : MonoBehaviour
{
	public UISlider m_ExpSlider;
	public UISlider m_StpSlider;
	public TweenPosition m_tweener;
	
	public UILabel m_NameText;
	public UILabel m_StpText;
	public UILabel m_StpMaxText;
	public UILabel m_StpTimeText;
	
	public UISprite[] m_Rank;
	
	public UILabel m_CrystalText;
	
	public Collider m_ColliArrow;
	
	public StatusController m_Status;
	
	/// <summary>
	/// The Animation on m_StpText. Start turns off autoplay so it runs only when a count-up passes
	/// the maximum.
	/// </summary>
	private Animation anim;
	/// <summary>
	/// The stamina value currently shown, which moves by one toward the real value.
	/// UpdateStaminaInfo and UpdateProcess both change it.
	/// </summary>
	private int m_DispStamina;
	private int m_ReqStamina;
	private int m_MaxStamina;
	private float m_Count;
	
	/// <summary>
	/// FadeInSmall tweens Out to SmallIn, FadeIn tweens SmallIn to In, FadeOut returns toward Out,
	/// and the arrow toggles between SmallIn and In.
	/// </summary>
	private float m_fOut = -500.0f;
	private float m_fSmallIn = -425.0f;
	private float m_fIn = -145.0f;
	
	private eState m_State;
	private bool m_bPlayAnimation;
	
	enum eState
	{
		Out = 0,
		SmallIn,
		In
	}
	
	[Header("Debug")]
	public bool m_bDebugPlay = false;
	public bool m_bDebugReset = false;
	public int m_DebugDispStamina = 0;
	
	static HeaderController m_instance = null;

	/// <summary>
	/// Loads the PlayerStatusInfo prefab and parents it under root. The new instance registers
	/// itself only in Start, so GetInstance returns null until then.
	/// </summary>
	public static GameObject createInstance( GameObject root )
	{
		GameObject gameObject = NGUITools.AddChild( root, Resources.Load( "2D/Prefab/PlayerStatusInfo" ) as GameObject );
		
		return gameObject;
	}

	private void Start()
	{
		m_instance = this;
		m_tweener.enabled = false;
		m_Count = 0.0f;
		
		if (DataManager.user != null)
 		{
			StaminaInfo st_info = DataManager.user.GetStaminaInfo();
			m_DispStamina = st_info.m_stamina;
		}
		
		anim = m_StpText.GetComponent<Animation>();
		anim.playAutomatically = false;
		
		m_Status.gameObject.SetActive(false);
	}

	private void Update()
	{
		UpdateHeaderInfo();
	}
	
	public static HeaderController GetInstance()
	{
		return m_instance;
	}
	
	public void UpdateHeaderInfo()
	{
		if (DataManager.user == null) { return; }
		
		m_NameText.text = DataManager.user.name;
		setPlayerRank(DataManager.user.level);

		if( DataManager.user.levelup_exp != 0 )
		{
			// For example, exp 30 with levelup_exp 120 gives 0.25. A zero levelup_exp shows a full
			// bar instead of dividing by zero.
			m_ExpSlider.sliderValue = (float)DataManager.user.exp / (float)DataManager.user.levelup_exp;
		}
		else
		{
			m_ExpSlider.sliderValue = 1;
		}
		
		UpdateStaminaInfo();
		UpdateCrystalInfo();
	}
	
	private void UpdateStaminaInfo()
	{
		StaminaInfo st_info = DataManager.user.GetStaminaInfo();
		
		// Skipped while UpdateProcess runs or after StopStaminaUpdate, so in those cases the
		// per-frame step leaves m_DispStamina alone.
		if (m_bPlayAnimation == false)
		{
			if (m_DispStamina > st_info.m_stamina)
			{
				m_DispStamina--;
			}
			else if (m_DispStamina < st_info.m_stamina)
			{
				m_DispStamina++;
			}
			
			ChangeOverColor(m_DispStamina, st_info.m_stamina_max);
			
			m_StpSlider.sliderValue = (float)(m_DispStamina) / (float)st_info.m_stamina_max;
		}
		
		// The timer shows the time until the next single recovery: the time remaining until full,
		// modulo the interval. For example, 725 s with a 300 s interval gives 125, shown as
		// "02:05".
		int mod = st_info.m_remain_time_until_full % StaminaInfo.GetIntervalTime();
		int minute = mod / 60;
		int second = mod - minute * 60;
		
		m_StpTimeText.text = minute.ToString("D2") + ":" + second.ToString("D2");
	}
	
	private void UpdateCrystalInfo()
	{
		m_CrystalText.text = DataManager.user.crystal.ToString();
	}
	
	private void setPlayerRank( int value )
	{
		// Math.Abs(int.MinValue) throws OverflowException, so that value is turned into 0 first.
		if( value == int.MinValue ) {
			Debug.LogWarning("value is int.MinValue:" + value );
			value = 0;
		}
		string str = Math.Abs(value).ToString();

		// A number with more digits than there are sprites is shown as 999; with three sprites,
		// 1234 becomes 999.
		if (str.Length > m_Rank.Length) {
			str = "999";
		}

		// Sprites fill from the lowest digit. With three sprites and level 42, m_Rank[0] shows 2,
		// m_Rank[1] shows 4, and m_Rank[2] is hidden.
		for (int i = 0; i < m_Rank.Length; i++) {
			string strRank = null;

			if (str.Length > i) {
				int numberPosition = str.Length - 1 - i;
				
				if ('0' <= str[numberPosition] && str[numberPosition] <= '9') {
					strRank = "state_num_" + (str[numberPosition] - '0');
				}
			}

			if (strRank != null) {
				m_Rank[i].gameObject.SetActive(true);
				m_Rank [i].spriteName = strRank;
				m_Rank [i].MakePixelPerfect ();
			} else {
				m_Rank[i].gameObject.SetActive(false);
			}
		}
	}
	
	// reset
	public void ResetPosition()
	{
		m_tweener.Reset();
	}
	
	// change
	public void FadeIn()
	{
		if (Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			return;
		}
		m_State = eState.In;
		
		gameObject.SetActive(true);
		m_tweener.eventReceiver = gameObject;
		m_tweener.callWhenFinished = string.Empty;
		m_tweener.from.x = m_fSmallIn;
		m_tweener.to.x = m_fIn;
		m_tweener.Play(true);
		
		SetActiveArrowCollider(true);
	}

	// change
	public void FadeInSmall()
	{
		if (Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			return;
		}
		m_State = eState.SmallIn;
		
		gameObject.SetActive(true);
		m_tweener.eventReceiver = gameObject;
		// On arrival, OnTweenReset sets both endpoints to SmallIn and plays again, leaving the
		// tweener at SmallIn with no finish callback.
		m_tweener.callWhenFinished = "OnTweenReset";
		m_tweener.from.x = m_fOut;
		m_tweener.to.x = m_fSmallIn;
		m_tweener.Play(true);
		
		SetActiveArrowCollider(true);
	}
	
	// change
	public void FadeOut()
	{
		if (Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			return;
		}
		m_State = eState.Out;
		
		m_tweener.eventReceiver = gameObject;
		m_tweener.callWhenFinished = "OnTweenEnd";
		// Only from changes. Playing in reverse moves the header from its current spot toward Out,
		// and then OnTweenEnd deactivates the header.
		m_tweener.from.x = m_fOut;
		m_tweener.Play(false);
		
		SetActiveArrowCollider(false);
	}

	private void OnTweenEnd()
	{
		gameObject.SetActive(false);
	}
	
	private void OnTweenReset()
	{
		m_tweener.callWhenFinished = string.Empty;
		m_tweener.from.x = m_fSmallIn;
		m_tweener.to.x = m_fSmallIn;
		m_tweener.Play(false);
	}
	
	private void OnClickArrow()
	{
		if (MIDANEX.HeaderController)
		{
			Debug.Log("OnClickArrow");
		}
		bool bForward = false;

		// From In, the tween plays in reverse to SmallIn. From SmallIn, it plays forward to In.
		// From Out, the state stays the same and bForward stays false, so the tween still plays in
		// reverse with the close sound.
		switch(m_State)
		{
			case eState.In:
				bForward = false;
				m_State = eState.SmallIn;
				break;
				
			case eState.SmallIn:
				bForward = true;
				m_State = eState.In;
				break;
				
			case eState.Out:
			default:
				break;
		}
		m_tweener.eventReceiver = gameObject;
		m_tweener.callWhenFinished = string.Empty;
		m_tweener.from.x = m_fSmallIn;
		m_tweener.to.x = m_fIn;
		m_tweener.Play(bForward);
		
		eSound seType = eSound.WINDOW_OPEN01;
		if (!bForward)
		{
			seType = eSound.WINDOW_CLOSE;
		}
		
		Singleton<SoundManager>.GetInstance().PlaySE(seType);
	}
	
	public void SetHide()
	{
		// Collapses the header only when it is fully In; SmallIn and Out are left as they are.
		if (m_State == eState.In)
		{
			OnClickArrow();
		}
	}

	private void OnClickCloseStatus()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_6);
		
		m_Status.OnClickClose();
		
		if (MIDANEX.HeaderController)
		{
			Debug.Log("OnClickCloseStatus");
		}
	}

	private void OnClickStatus()
	{
		// The status panel opens only when the tween is idle and the header is fully In.
		if (m_tweener.enabled == true) { return; }
		if (m_State!= eState.In)       { return; }
		
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		
		m_Status.gameObject.SetActive(true);
		
		m_Status.OnClickOpen();
		
		if (MIDANEX.HeaderController)
		{
			Debug.Log("OnClickStatus");
		}
	}
	
	private void OnClickGuild()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		Singleton<SceneManager>.GetInstance().ChangeScene( "GuildTop", null );
	}
	
	/// <summary>
	/// The target and maximum are captured at call time, so the running coroutine ignores later
	/// stamina changes.
	/// </summary>
	public void ReqUpdateProcess()
	{
		m_bPlayAnimation = true;
		StaminaInfo st_info = DataManager.user.GetStaminaInfo();
		m_ReqStamina = st_info.m_stamina;
		m_MaxStamina = st_info.m_stamina_max;
		StartCoroutine(UpdateProcess());
	}
	
	private IEnumerator UpdateProcess()
	{
		yield return new WaitForSeconds(0.5f);
		
		while(m_DispStamina != m_ReqStamina)
		{
			// Steps by one only after more than 0.05 s has built up. At 60 fps that is every
			// fourth frame, so counting from 10 to 15 takes about 0.33 s plus the two 0.5 s waits.
			m_Count += Time.deltaTime;
			
			if (m_Count > 0.05f)
			{
				if (m_DispStamina > m_ReqStamina)
				{
					m_DispStamina--;
				}
				else if(m_DispStamina < m_ReqStamina)
				{
					m_DispStamina++;
				}
				
				m_Count = 0.0f;
			}
			
			// Triggers the number animation on the frame where a count-up reaches max + 1 with
			// further steps still to go.
			if (m_DispStamina == m_MaxStamina + 1 && m_DispStamina < m_ReqStamina)
			{
				anim.enabled = true;
				anim.Play("StatusStaminaNum");
			}

			ChangeOverColor(m_DispStamina, m_MaxStamina);
			
			m_StpSlider.sliderValue = (float)(m_DispStamina) / (float)m_MaxStamina;
			
			yield return 0;
		}
		
		yield return new WaitForSeconds(0.5f);

		m_bPlayAnimation = false;
	}
	
	private void ChangeOverColor(int stamina, int stamina_max)
	{
 		// Above the maximum the text is yellow at scale 44; otherwise it is white at 29. The
 		// format {0,4} right-aligns the count and {0,-5} left-aligns the maximum, so 52 of 60
 		// reads "  52" and "/60   ".
 		if (stamina > stamina_max)
		{
			m_StpText.color = new Color(255f/255f, 255f/255f, 0/255f);

			m_StpText.transform.localScale = new Vector3(44,44,0);
		}
		else
		{
			m_StpText.color = new Color(255f/255f, 255f/255f, 255f/255f);

			m_StpText.transform.localScale = new Vector3(29,29,0);
		}
		
		m_StpMaxText.text = "/" + string.Format ("{0,-5}",stamina_max);
		
		m_StpText.text = string.Format ("{0,4}",stamina);
	}
	
	public bool IsUpdate()
	{
		return m_bPlayAnimation;
	}
	
	/// <summary>
	/// Sets the same flag the coroutine uses. The per-frame step stays off until UpdateProcess next
	/// finishes and clears it.
	/// </summary>
	public void StopStaminaUpdate()
	{
		m_bPlayAnimation = true;
	}
	
	public void SetActiveArrowCollider(bool bEnable)
	{
		m_ColliArrow.gameObject.SetActive(bEnable);
	}

	public void SetActiveHeader( bool bEnable )
	{
		gameObject.SetActive( bEnable );
	}
}
