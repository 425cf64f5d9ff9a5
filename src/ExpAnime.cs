/*
 * Animates an experience slider from a unit's pre-merge fill to its post-merge fill, wrapping
 * through one full bar per level gained. Init must run first: it builds the idle, run and end
 * state machine, fills the labels, sets the start value and computes the total distance in bar
 * units. PlayExpAnime starts a looping sound and enters the run state, which Update advances each
 * frame until the distance is covered, unless SkipExpAnime jumps to the end state first. Entering
 * the end state stops the sound, snaps the slider to the final fill and shows the remaining-exp
 * label.
 */
using UnityEngine;
using System;

//-------------------------------------------------
public class ExpAnime : MonoBehaviour
{
	public class InitDesc
	{
		public UnitDataInfo _beforeGameHero;
		public UnitDataInfo _afterGameHero;
		public MergeResultInfo _mergeResultInfo;
	}
	
	private const string ST_Idle	= "idle";
	private const string ST_Run		= "run";
	private const string ST_End		= "end";
	private const float  kIntervalTime = 2.0f;

	/// <summary>
	/// State_Run calls this on every wrap without a null check, so it must be assigned before a
	/// level-up wrap can occur.
	/// </summary>
	public System.Action _LvupCallback
	{
		private get; set;
	}
	
	public UISlider		m_slider		= null;
	public UILabel		m_labelGetEXP	= null;
	public UILabel		m_labelNextEXP	= null;
	public GameObject[] LevelUpObj;
	
	/// <summary>
	/// Distance travelled in bar units since the run state was entered.
	/// </summary>
	float			m_ExpRateCounter			= 0.0f;
	/// <summary>
	/// Target distance in bar units: levels gained plus the change in fill.
	/// </summary>
	float			m_EndExpRateCriteria		= 0.0f;
	/// <summary>
	/// Current bar fill, which State_Run keeps in the range 0 to 1 by subtracting 1 on each wrap.
	/// </summary>
	float			m_fCurSliderValue			= 0.0f;
	
	UnitDataInfo	m_BeforeDataInfo;
	UnitDataInfo	m_AfterDataInfo;
	
	bool	m_bEnd	= false;
	
	SoundSE m_SndSELoop = null;

	StateFuncs		m_StateFuncs;

	/// <summary>
	/// Needs Init to have built m_StateFuncs.
	/// </summary>
	public bool IsEnd()
    {
        return m_StateFuncs.GetCurrentStateName() == ST_End;
    }

	// 初期化
	public void Init(ExpAnime.InitDesc desc)
	{
		m_StateFuncs = new StateFuncs();
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Idle, null, null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Run,  State_Run, State_Run_Enter, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_End,  null, 	 State_End_Enter, null));
		
		m_StateFuncs.SetState(ST_Idle);

		MergeResultInfo		mergeResultInfo = desc._mergeResultInfo;
		UnitDataInfo		beforeGameHero = desc._beforeGameHero;	// 変異前
		UnitDataInfo		afterGameHero  = desc._afterGameHero;	// 変異後(GameHeroであり、本来のUnitInfoではないので注意して参照)
		
		m_BeforeDataInfo = beforeGameHero;
		m_AfterDataInfo = afterGameHero;
		
		m_labelGetEXP.text = "+" + mergeResultInfo.up_exp.ToString();
		
		float beforeExpRate = 0.0f;
		// A zero levelup_exp leaves the start fill at 0 rather than dividing by zero.
		if (beforeGameHero.levelup_exp != 0) {
			beforeExpRate = (float)beforeGameHero.exp / (float)beforeGameHero.levelup_exp;
		}
        PlayerMstUnit mstUnit = DataManager.unit.GetPlayerUnit(m_BeforeDataInfo.unit_player_mst_id);
		if (beforeGameHero.level >= mstUnit.GetMaxLv())
		{
			//	MaxLvなら経験値はmaxで。前は先に使っておくと後で加算計算しやすい
			beforeExpRate = 1.0f;
		}
		m_slider.sliderValue = beforeExpRate;		//前の値を設定
		m_fCurSliderValue = beforeExpRate;
		
		// A zero levelup_exp counts as a full bar.
		float afterExpRate = 1.0f;
		if (m_AfterDataInfo.levelup_exp != 0) {
			afterExpRate = (float)m_AfterDataInfo.exp / (float)m_AfterDataInfo.levelup_exp;
		}
		// Example: with a start fill of 0.25, an end fill of 0.5 and up_level 2, the target is
		// 2.25, which is 0.75 to the first wrap, 1 to the second and 0.5 after. With a start of
		// 0.75, an end of 0.25 and up_level 1, expRate is -0.5, giving 0.5, since 0.75 plus 0.5
		// wraps once to 0.25.
		float expRate = afterExpRate - beforeExpRate;
		m_EndExpRateCriteria = mergeResultInfo.up_level + ((expRate >= 1.0f) ? 0.0f : expRate);
		
		int nextExp = afterGameHero.levelup_exp -  afterGameHero.exp;
		m_labelNextEXP.text = string.Format("あと{0}", nextExp);
		// Hidden until the end state shows it.
		m_labelNextEXP.cachedGameObject.SetActive(false);

		foreach(GameObject go in LevelUpObj)
		{
			go.SetActive(false);
		}
	}
	
	public void PlayExpAnime()
	{
		m_bEnd = false;
		// The loop handle is kept so that entering the end state can stop it.
		m_SndSELoop = Singleton<SoundManager>.GetInstance().PlaySELoop(eSound.KYOUKA_2);
		
		if (DLEF.Verbose)
		{
			Debug.Log("ExpAnime");
		}
		
		m_StateFuncs.SetState(ST_Run);
	}
	
	//	スキップ
	public void SkipExpAnime()
	{
		m_StateFuncs.SetState(ST_End);
	}
	
	void Update()
	{
		// Stays null until Init runs, so Update does nothing before then.
		if (m_StateFuncs != null) {
			m_StateFuncs.Update();
		}
	}

	void State_Run_Enter()
	{
		m_ExpRateCounter = 0.0f;
	}
	
	void State_Run()
	{
        // The check comes before the step, so the counter can overshoot by one frame's step, and
        // the end state then sets the exact final fill.
        if (m_ExpRateCounter >= m_EndExpRateCriteria) {
			//	経験値到達
			m_StateFuncs.SetState(ST_End);
			return;
		}
        				
		// That is half a bar per second, so a target of 2.25 takes 4.5 seconds.
		float speed = 0.5f * Time.deltaTime;	//分かりやすいので、一定に
		m_ExpRateCounter += speed;
		
		m_fCurSliderValue += speed;
		if (m_fCurSliderValue >= 1.0f) {
			// Subtracting 1 keeps the overshoot, so the fill does not lose progress on a wrap.
			m_fCurSliderValue = m_fCurSliderValue - 1.0f;
			if (DLEF.Verbose)
			{
				Debug.Log("ExpAnime : Level Up"); 
			}
			
			foreach(GameObject go in LevelUpObj)
			{
				// Turning each object off and back on restarts its effect on every level-up.
				go.SetActive(false);
				go.SetActive(true);
			}
			_LvupCallback();
		}
		
		m_slider.sliderValue = m_fCurSliderValue;
	}
	
	void State_End_Enter()
	{
		// The handle is null when the end state is entered without PlayExpAnime having run.
		if (m_SndSELoop != null) 
		{
			m_SndSELoop.StopAndDestroy();
		}
		
		//	スライダーを最終値に
		float endExpRate = 1.0f;
		if (m_AfterDataInfo.levelup_exp != 0) {
			endExpRate = (float)m_AfterDataInfo.exp / (float)m_AfterDataInfo.levelup_exp;
		}
		m_slider.sliderValue = endExpRate;
		m_labelNextEXP.cachedGameObject.SetActive(true);
		
	}
}
