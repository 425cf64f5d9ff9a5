/*
 * Lets keyboard presses during a battle give a player unit a skill built from this component's
 * inspector fields, as a debug tool. Update polls the keyboard each frame. P builds an
 * ActiveSkillInfo, starting from a copy of the chosen unit's own active skill, and then puts that
 * unit into the Special state. O builds a PassiveSkillInfo and swaps it into the unit's passive
 * skill array. X logs a random integer from the instance's OmniRandom. Awake sets the static
 * s_Instance and OnDestroy clears it, and GetActiveSkillInfo hands out the last active skill
 * built.
 */
using System.Collections.Generic;
using UnityEngine;

public class OmniDebugMaster : MonoBehaviour
{
	public static bool FLAG_MISSION = false;
	public static float fFREETIMECOUNT = 0.0f;

	public static OmniDebugMaster s_Instance = null;

	public void Awake()
	{
		s_Instance = this;
		// Seeded with a constant before any X press draws from it.
		m_pRandom.InitSeed(123);
	}

	public void OnDestroy()
	{
		s_Instance = null;
	}

	public void Update()
	{
		if(Input.GetKeyDown(KeyCode.P))
		{
			// Set on every P press before the skill is built, whether or not a unit is found, and
			// nothing in this class clears it.
			bExecActive = true;
			
			ProcessActiveSkill();
		}
		if(Input.GetKeyDown(KeyCode.O))
		{
			ProcessPassiveSkill();
		}
		if(Input.GetKeyDown(KeyCode.X))
		{
			Debug.Log("OMNIRANDOM : " + m_pRandom.RangeInt(10, 20).ToString());
		}
	}

	/// <summary>
	/// These values act as labels in the inspector, so the ACTIVE_SKILL and PASSIVE_SKILL fields
	/// show which key uses each group of parameters below them.
	/// </summary>
	public enum eDUMMY
	{
		________PRESS_KEY_P__________	,
		________PRESS_KEY_O__________	,
		MAX
	}

	public int			sUnitListId;	//<! 어떤 유닛인지와, 몇 번인지를 파악하자. 참조하는 리스트의 번호는 소속하는 BlockController에서 획득가능
	public eDUMMY		ACTIVE_SKILL			= eDUMMY.________PRESS_KEY_P__________;
	public eUnitAtvSkill	eActiveSkill;
	public int			sTarget				= 12;
	public float		fParam_f1			= 1.0f;
	public float		fParam_f2			= 0.0f;
	public float		fParam_f3			= 0.0f;
	public float		fParam_f4			= 0.0f;
	public float		fParam_f5			= 0.0f;
	public float		fParam_f6			= 0.0f;
	public float		fParam_f7			= 0.0f;
	public int			sParam_i1			= 0;
	public string		sParam_s1			= string.Empty;

	public eDUMMY			PASSIVE_SKILL		= eDUMMY.________PRESS_KEY_O__________;
	public eUnitPsvSkill	ePassiveSkill;
	public float		fpParam_f1			= 0.0f;
	public float		fpParam_f2			= 0.0f;
	public float		fpParam_f3			= 0.0f;
	public float		fpParam_atk			= 0.0f;
	public float		fpParam_def			= 0.0f;
	public float		fpParam_atime		= 0.0f;
	public int			spParam_i1			= 0;
	public int			spParam_i2			= 0;
	public int			spParam_i3			= 0;

	public bool			bExecActive			= false;
	public bool			bExecPassive		= false;

	UnitController		m_pActiveUnit		= null;
	ActiveSkillInfo		m_pActiveSkillInfo	= null;
	PassiveSkillInfo	m_pPassiveSkillInfo	= null;
	OmniRandom			m_pRandom			= new OmniRandom();

	//	Externals.
	void ProcessActiveSkill()
	{
		if(BattleManager.Get() == null)
			return;

		var pList			= BattleManager.Get().GetUnitList(eUnitType.Player, true, true);
		if(pList.Count > 0)
		{
			// An index past the end is clamped to the last unit: sUnitListId 5 with 3 units
			// selects index 2.
			int sActiveIndex	= Mathf.Min(sUnitListId, pList.Count-1);
			m_pActiveUnit		= pList[sActiveIndex];
		}
		else
		{
			m_pActiveUnit		= null;
		}

		if(m_pActiveUnit != null)
		{
			m_pActiveSkillInfo	= new ActiveSkillInfo();
			// Starts from the unit's own active skill, so any field not overwritten below keeps
			// the unit's value.
			m_pActiveSkillInfo.Clone(m_pActiveUnit.parameter.atvSkillInfo);
			m_pActiveSkillInfo.action			= (int)eActiveSkill;
			m_pActiveSkillInfo.target			= sTarget;
			m_pActiveSkillInfo.act_param_f1		= fParam_f1;
			m_pActiveSkillInfo.act_param_f2		= fParam_f2;
			m_pActiveSkillInfo.act_param_f3		= fParam_f3;
			m_pActiveSkillInfo.act_param_f4		= fParam_f4;
			m_pActiveSkillInfo.act_param_f5		= fParam_f5;
			m_pActiveSkillInfo.act_param_f6		= fParam_f6;
			m_pActiveSkillInfo.act_param_f7		= fParam_f7;
			m_pActiveSkillInfo.act_param_i1		= sParam_i1;
			m_pActiveSkillInfo.act_param_s1		= sParam_s1;

			Debug.Log("[OMNIDEBUG] created Active: " + eActiveSkill.ToString());


			// Only the unit's state is changed here; the built skill info is kept in
			// m_pActiveSkillInfo and read back through GetActiveSkillInfo.
			m_pActiveUnit.SetState(eUnitState.Special, new object[]{ StateSpecial.eSpecialType.Normal, m_pActiveUnit.transform.position, m_pActiveUnit.model.transform.lossyScale.x, 0 });
		}
	}

	void ProcessPassiveSkill()
	{
		if(BattleManager.Get() == null)
			return;
		
		var pList			= BattleManager.Get().GetUnitList(eUnitType.Player, true, true);
		if(pList.Count > 0)
		{
			int sActiveIndex	= Mathf.Min(sUnitListId, pList.Count-1);
			m_pActiveUnit		= pList[sActiveIndex];
		}
		else
		{
			m_pActiveUnit		= null;
		}

		if(m_pActiveUnit != null)
		{
			// Keeps the passive added by the previous O press so it can be taken out of the list
			// before the new one goes in.
			var pOldPassive		= null as PassiveSkillInfo;
			if(m_pPassiveSkillInfo != null)
			{
				pOldPassive		=  m_pPassiveSkillInfo;	//<! 이전 패서브 리스트 정보
			}

			m_pPassiveSkillInfo					 = new PassiveSkillInfo();
			m_pPassiveSkillInfo.psvskill_mst_id  = 9999;
			m_pPassiveSkillInfo.category		 = 0;
			m_pPassiveSkillInfo.name		     = "OmniDebug Passive";
			m_pPassiveSkillInfo.note		     = string.Empty;
			m_pPassiveSkillInfo.type             = (int)ePassiveSkill;
			m_pPassiveSkillInfo.param_f1         = fpParam_f1;
			m_pPassiveSkillInfo.param_f2         = fpParam_f2;
			m_pPassiveSkillInfo.param_f3         = fpParam_f3;
			m_pPassiveSkillInfo.param_atk        = fpParam_atk;
			m_pPassiveSkillInfo.param_def        = fpParam_def;
			m_pPassiveSkillInfo.param_atime      = fpParam_atime;
			m_pPassiveSkillInfo.param_i1         = spParam_i1;
			m_pPassiveSkillInfo.param_i2         = spParam_i2;
			m_pPassiveSkillInfo.param_i3         = spParam_i3;
			
			Debug.Log("[OMNIDEBUG] created Passive: " + ePassiveSkill.ToString());

			// The passive skills are an array, so they are copied into a list to allow the remove
			// and the add, and a new array is assigned at the end.
			List<PassiveSkillInfo> pSkillList	= new List<PassiveSkillInfo>();
			for(int sI=0; sI<m_pActiveUnit.parameter.psvSkillList.Length; ++sI)
			{
				pSkillList.Add(m_pActiveUnit.parameter.psvSkillList[sI]);
			}

			//위에서 생성한 오래된 패시브 정보를 제거해준다.
			if(pOldPassive != null)
			{
				// Without this removal, each O press would leave another debug passive in the
				// unit's list.
				pSkillList.Remove(pOldPassive);
			}

			pSkillList.Add(m_pPassiveSkillInfo);
			m_pActiveUnit.parameter.psvSkillList = pSkillList.ToArray();
		}
	}

	/// <summary>
	/// Returns null until a P press has found a unit and built a skill.
	/// </summary>
	public ActiveSkillInfo GetActiveSkillInfo() { return m_pActiveSkillInfo; }

}
