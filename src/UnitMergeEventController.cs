/*
 * Plays the merge result animation as a small state machine. Init stores the before and after unit
 * data and registers the states, Play starts them, and Skip or animation events move them along.
 * The main animation plays until an event sets m_bOnPlayExpAnim, then pauses while ExpAnime counts
 * up experience, with each level-up raising the shown level; afterwards it resumes until
 * OnCutSceneStop pauses it and the controller reaches End, which IsEnd reports. Skipping from any
 * of these states seeks the animation, shows the final level and fires each result effect not yet
 * shown.
 */
using UnityEngine;
using System;

public class UnitMergeEventController : MonoBehaviour
{
	/// <summary>
	/// Indexed by merge result id, 0 to 2, when the success effect is shown.
	/// </summary>
	public GameObject[] m_SuccessArr;
	/// <summary>
	/// Indexed by the new skill level minus 2: reaching skill level 2 lights entry 0.
	/// </summary>
	public GameObject[] m_SkillLvUpArr;

	/// <summary>
	/// Indexed by skill level minus 1, one emblem per level passed.
	/// </summary>
	public EventSkillAwakeEmblem[] m_SkillAwakeEmblemArr;

	public HeroMergeLv m_DetailLv;
	
	public HeroMergeHappiness m_Happiness;

	
	private ExpAnime m_ExpAnime;
	private EventAnimationWrapper m_EventAnim;

	
	/// <summary>
	/// Level shown during the count-up; it starts at the before level and rises once per level-up
	/// callback.
	/// </summary>
	private int	m_iDispLv;
	
	/// <summary>
	/// These flags make each effect fire once, whether reached through an animation event or
	/// through skipping.
	/// </summary>
	private bool m_bDoneResultEffect;
	private bool m_bDoneSkillLvUp;
	private bool m_bDoneSkillEmblem;
	
	private UnitDataInfo m_BeforeGameHero;
	private UnitDataInfo m_AfterGameHero;
	
	private bool m_bOnPauseAnim;
	private bool m_bOnClickSkip;
	private bool m_bOnPlayExpAnim;
	
	private StateFuncs m_StateFuncs;

	const string ST_Idle = "idle";
	const string ST_0 = "ev0";
	const string ST_1ExpAnim = "ev1expanim";
	const string ST_2 = "ev2";
	const string ST_Skip = "skip";
	const string ST_End = "end"; 
	
	/// <summary>
	/// Callers poll this to learn when the animation, played through or skipped, has finished.
	/// </summary>
	public bool IsEnd(){ return m_StateFuncs.GetCurrentStateName() == ST_End;}
	
	const float kEmblemAnimInterval = 0.15f;
	//---------------------------
	
	static readonly eSound[] m_SuccessSEArr =
	{
		eSound.SUCCESS02_1,
		eSound.SUCCESS02_2,
		eSound.SUCCESS02_3,
	};
	
	//---------------------------
	
	public class InitDesc
	{
		public UnitDataInfo	_beforeGameHero;
		public UnitDataInfo	_afterGameHero;
	}
	
	
	//---------------------------
	
	public void Init(InitDesc desc)
	{
		m_BeforeGameHero = desc._beforeGameHero;
		m_AfterGameHero = desc._afterGameHero;

		m_iDispLv = m_BeforeGameHero.level;
		m_ExpAnime = this.GetComponent<ExpAnime>();
		m_EventAnim = this.GetComponent<EventAnimationWrapper>();
		
		m_StateFuncs = new StateFuncs();
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Idle, null, null, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_0, State_0, State_0_Enter, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_1ExpAnim, State_1ExpAnim, State_1ExpAnim_Enter, State_1ExpAnim_Leave ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_2, State_2, State_2_Enter, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Skip, State_Skip, State_Skip_Enter, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_End, null, null, null ) );
		
		// Idle has no callbacks, so nothing happens until Play is called.
		m_StateFuncs.SetState( ST_Idle );	
	}
	
	public void Play()
	{
		m_StateFuncs.SetState( ST_0 );	
	}
	
	public void Skip()
	{
		// Only sets a flag; states 0, 1ExpAnim and 2 act on it in their next update.
		m_bOnClickSkip = true;
	}
	
	void Update()
	{
		// Guards frames that run before Init has created the state machine.
		if( m_StateFuncs != null )
		{
			m_StateFuncs.Update();
		}
	}
	
	//------------------------------------------
	
	void ResetFlg()
	{
		m_bOnClickSkip = false;
		m_bOnPlayExpAnim = false;
		m_bOnPauseAnim = false;
	}
	
	void State_0_Enter()
	{
		ResetFlg();
		
		m_EventAnim.Play();
	}
	
	void State_0()
	{
		if( m_bOnClickSkip )
		{
			m_StateFuncs.SetState( ST_Skip );
		}
		else if( m_bOnPlayExpAnim )
		{
			// The main animation is paused while experience counts up and resumed in
			// State_2_Enter.
			m_EventAnim.Pause();
			m_StateFuncs.SetState( ST_1ExpAnim );
		}
	}
	
	void State_1ExpAnim_Enter()
	{
		ResetFlg();
		
		m_ExpAnime._LvupCallback = OnCountUpLevel;
		m_ExpAnime.PlayExpAnime();
	}
	
	void State_1ExpAnim()
	{
		if( m_bOnClickSkip )
		{
			m_StateFuncs.SetState( ST_Skip );
		}
		else if(m_ExpAnime.IsEnd())
		{
			m_StateFuncs.SetState( ST_2 );
		}
	}
	
	/// <summary>
	/// Replaces the yellow count-up level with the final level and its green or white colour.
	/// </summary>
	void State_1ExpAnim_Leave()
	{
		//アニメ終了時点でAfter情報のみで見た目を更新する
		RefreshAfterLv();
	}
	
	void State_2_Enter()
	{
		ResetFlg();
		
		//次の終了タイミングまで再開
		m_EventAnim.Resume();
	}
	
	void State_2()
	{
		if( m_bOnClickSkip )
		{
			m_StateFuncs.SetState( ST_Skip );
		}
		else if( m_bOnPauseAnim )
		{
			m_EventAnim.Pause();
			
			m_StateFuncs.SetState( ST_End );
		}
	}
	
	
	void State_Skip_Enter()
	{
		m_ExpAnime.SkipExpAnime();
		
		//最大まで進めて擬似的に演出スキップ。
		m_EventAnim.Seek(4);
		// Pausing right after the seek leaves the animation resting at the sought point.
		m_EventAnim.Pause();
		
		RefreshAfterLv();
		
		// Effects that animation events have already triggered are not repeated.
		if( m_bDoneResultEffect == false )
		{
			OnActiveResultEffect();
		}
		
		if( m_bDoneSkillLvUp == false )
		{
			OnActiveSkillLvUp();
		}
		if( m_bDoneSkillEmblem == false )
		{
			OnActiveSkillEmblem();
		}

	}
	
	void State_Skip()
	{
		// A skip always finishes: the next update after entering moves on to End.
		m_StateFuncs.SetState( ST_End );
	}
	
	
	void RefreshAfterLv()
	{
		if( m_BeforeGameHero == null ) return;
		if( m_AfterGameHero == null ) return;

		//選択キャラのみ前情報と後情報両方を取る
		int tmp_afterLv = m_AfterGameHero.level;
		m_DetailLv.SetAfterLv(tmp_afterLv);

		// Green marks a level gain, white no change.
		if( m_BeforeGameHero.level < m_AfterGameHero.level )
		{
			m_DetailLv.SetAfterLvColor(Color.green);
		}
		else
		{
			m_DetailLv.SetAfterLvColor(Color.white);
		}

	}
	
	/// <summary>
	/// Called by ExpAnime for each level gained: from level 10, three level-ups show 11, 12 and 13
	/// in yellow. Past the unit's max level, m_iDispLv still rises but the display stays unchanged.
	/// </summary>
	void OnCountUpLevel()
	{
		//レベルアップ音はここで鳴らす
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.UNIT_LV_UP);

		m_iDispLv++;
		
		PlayerMstUnit playerUnit = DataManager.unit.GetPlayerUnit( m_AfterGameHero.unit_player_mst_id );
		
		//最大値以上は表示しない
		if( m_iDispLv <= playerUnit.GetMaxLv() )
		{
			m_DetailLv.SetAfterLv(m_iDispLv);
			m_DetailLv.SetAfterLvColor(Color.yellow);
		}
	}
	
	void OnActiveResultEffect()
	{
		m_bDoneResultEffect = true;
		
		DebugUtils.Assert( UnitMergeSceneController.s_MergeResultInfo != null, "UnitMergeSceneController.s_MergeResultInfo is null" );
		int				mergeResult = UnitMergeSceneController.s_MergeResultInfo.merg_result_id;
		
		// The result id must stay within 0 to 2, since it indexes both m_SuccessArr and the three
		// success sounds.
		DebugUtils.Assert( (0 <= mergeResult) && (mergeResult <= 2 ), string.Format( "invalid mergeResult={0}",mergeResult) );
		// 機能的にConfirmで決定した結果とサーバーから送られてくる結果は一致している前提なのでここは必ず同じ
		int tmpMergeResult = mergeResult;
		
		/// ログ用
		if(  DLEF.Unit )
		{
			UnityEngine.Debug.Log( string.Format("MergeResult={0}",tmpMergeResult) );
		}
		
		m_SuccessArr[tmpMergeResult].SetActive(true);
	}
	
	void OnPlayExpAnim()
	{
		// Sets the flag that makes State_0 pause the animation and start the experience count-up.
		m_bOnPlayExpAnim = true;
	}
	
	void OnPlaySuccessSE()
	{
		int				mergeResult = UnitMergeSceneController.s_MergeResultInfo.merg_result_id;
		// Uses the same merge result id as an index into the three success sounds.
		Singleton<SoundManager>.GetInstance().PlaySE(m_SuccessSEArr[mergeResult]);
	}
	
	void OnActiveSkillLvUp()
	{
		if( m_bDoneSkillLvUp ) return;

		m_bDoneSkillLvUp = true;

		// When the skill level did not rise, nothing is shown, but the done flag is still set.
		bool isSkillLevelUp = m_AfterGameHero.skill_level > m_BeforeGameHero.skill_level;

		//演出表示
		if( isSkillLevelUp )
		{
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.KYOUKA_3);

			//skill_levelは2以上が前提
			DebugUtils.Assert( (m_AfterGameHero.skill_level >=2 ), string.Format("invalid skill lv={0}",m_AfterGameHero.skill_level) );
			//SkillLv2なら、Arr[0]を点灯。
			int skillLvUpArrIndex = m_AfterGameHero.skill_level - 2;
			m_SkillLvUpArr[ skillLvUpArrIndex ].SetActive(true);
		}

	}
	
	void OnActiveSkillEmblem()
	{
		if( m_bDoneSkillEmblem ) return;
		
		m_bDoneSkillEmblem = true;
		
		//before以上、after未満が点灯対象
		for(int slv = m_BeforeGameHero.skill_level;( slv < m_AfterGameHero.skill_level) ; slv++ )
		{
			//skill_levelは1が基準。配列アクセスは0が基準。
			int arrIndex = slv - 1;
			DebugUtils.Assert( (0<=arrIndex)&&(arrIndex < m_SkillAwakeEmblemArr.Length ), string.Format("Out Of Range={0}", arrIndex ) );
			if( (0<=arrIndex)&&(arrIndex < m_SkillAwakeEmblemArr.Length ) )
			{
				m_SkillAwakeEmblemArr[arrIndex].PlayAnim( slv * kEmblemAnimInterval );
			}
		}
	}
	
	void OnCutSceneStop()
	{
		// Sets the flag that makes State_2 pause the animation and move to End.
		m_bOnPauseAnim = true;
	}
	
	//---------------------------
	
}
