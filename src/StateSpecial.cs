/*
 * Runs a unit's special-skill state from launch until it leaves the state. Initialize picks the
 * skill and either starts at once or, for a thrown combo skill, first sends the unit flying from
 * the source position. Execute waits ThrowTime in Throw mode. In Action mode it advances a timer
 * that fires the skill's timed effects and sounds, and when the motion ends it applies the hit if
 * not yet applied and leaves the state. ExecAttack aims at a goal, boss flags or units in a
 * circle, and CreateAttackDesc builds each hit.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// スキル発動.
/// 引数: ( eSpecialType, ActiveSkillInfo ) 敵のスキル(StatePreSpecial から)
///       ( eSpecialType, 投げ元の位置, 投げ元のスケール, コンボ数 ) プレイヤーの合体スキル
/// </summary>
public class StateSpecial :
	StateAbstract
{
	/// <summary>
	/// 発動の仕方.
	/// </summary>
	public enum eSpecialType
	{
		Normal,		// その場で発動
		ThrowFlag,	// 旗の上のユニットが合体先へ飛んで発動
		ThrowAway,	// 演出のためだけに作ったユニット。発動後に消える
	}

	private enum eMode
	{
		Throw,
		Action,
	}

	// 具体的な処理ID(ActiveSkillInfo.action)
	private const int ActionBossFlagMin = 50;	// 50-55: 旗への攻撃
	private const int ActionBossFlagMax = 55;
	private const int ActionGoal = 200;			// ゴールへの攻撃

	private const float ThrowTime = 0.5f;		// 投げられて着くまで

	private eSpecialType type;
	private eMode mode;
	private ActiveSkillInfo skill;
	private int comboNum = 1;
	/// <summary>
	/// Set when the hit is applied, so a skill hits once per action whether ExecAttack is called
	/// during the motion or by Execute when the motion ends.
	/// </summary>
	private bool isExec;
	/// <summary>
	/// Seconds since StartAction, compared with the times in the skill's effect and sound lists;
	/// effIndex and sndIndex point at the next entries not yet played.
	/// </summary>
	private float actionCnt;
	private int effIndex;
	private int sndIndex;

	//========================================
	// Public.
	//========================================
	public StateSpecial()
	{
	}

	public override void Initialize( UnitController unit, params object[] args )
	{
		//----------------------
		// Base.
		base.Initialize( unit );
		myState = eUnitState.Special;
		//----------------------

		DebugUtils.Assert( args.Length >= 2, "StateSpecial arg error!" );

		type = (eSpecialType)args[0];
		// The unit's own active skill is the default; an ActiveSkillInfo passed in args[1]
		// replaces it.
		skill = myUnit.parameter.atvSkillInfo;

		if( args[1] is ActiveSkillInfo )
		{
			skill = (ActiveSkillInfo)args[1];
		}
		else if( args.Length >= 4 )
		{
			// The combo count is raised to at least 1, so 0 or -2 becomes 1.
			comboNum = Mathf.Max( (int)args[3], 1 );
			// Only ThrowFlag and ThrowAway fly in; Normal given position arguments starts on the
			// spot.
			if( type != eSpecialType.Normal )
			{
				// 投げ元から飛んでくる
				mode = eMode.Throw;
				myUnit.model.SetThrowing( (Vector3)args[1], (float)args[2] );
				// Returning here skips StartAction; Execute starts the action once ThrowTime has
				// passed.
				return;
			}
		}

		StartAction();
	}

	public override void Execute()
	{
		base.Execute();

		switch( mode )
		{
		case eMode.Throw:
			// The unit counts as landed once stateCnt reaches 0.5, and the action begins.
			if( stateCnt >= ThrowTime )
			{
				StartAction();
			}
			break;

		case eMode.Action:
			actionCnt += BattleManager.Get().GetDeltaTime();
			UpdateEffectAndSound();

			// When the motion ends, a hit not yet applied is applied before the state is left.
			if( !myUnit.model.IsPlayMotion() )
			{
				if( !isExec )
				{
					ExecAttack();
				}
				EndAction();
			}
			break;
		}
	}

	public override void ExecAttack( float time = 0.0f )
	{
		// Nothing happens after the first hit or when there is no skill.
		if( isExec || skill == null )
		{
			return;
		}
		isExec = true;

		// ゴールへ
		if( skill.action == ActionGoal )
		{
			// For action 200 the goal nearest the unit gets a flag bullet carrying the unit's
			// current goal attack id; with no goal, nothing is fired.
			GoalController goal = BattleManager.Get().FindNearTargetGoal( myUnit.myTransform.position );
			if( goal != null )
			{
				CreateFlagBullet().InitializeForGoal( myUnit, goal, skill, myUnit.parameter.curGoalAttackId );
			}
			return;
		}

		// 旗へ
		if( skill.action >= ActionBossFlagMin && skill.action <= ActionBossFlagMax )
		{
			// Actions 50 to 55 fire a flag bullet at every flag whose point accepts a boss attack
			// for tgt_param_i1.
			foreach( FlagController flagCont in StageManager.Get().GetFlagControllerList() )
			{
				if( flagCont.point.CheckBossAttack( skill.tgt_param_i1 ) )
				{
					CreateFlagBullet().Initialize( myUnit, flagCont, skill );
				}
			}
			return;
		}

		// 範囲内のユニットへ
		eUnitType targetType = GetTargetType( myUnit, skill );
		// The circle centre is the unit offset by tgt_param_f3 and f4, which count as 0 when
		// unset. Example: a unit at (10, 2) with f3 = 1.5 and f4 unset gives a centre of (11.5,
		// 2).
		Vector2 center = new Vector2( myUnit.myTransform.position.x + Param( skill.tgt_param_f3, 0.0f ),
		                              myUnit.myTransform.position.y + Param( skill.tgt_param_f4, 0.0f ) );
		float range0 = Param( skill.tgt_param_f1, 0.0f );
		// When f2 is unset the outer range falls back to range0, so f1 = 3 alone gives both ranges
		// as 3.
		float range1 = Param( skill.tgt_param_f2, range0 );
		List<UnitSearch> targetList = BattleManager.Get().FindNearUnitList( myUnit.parameter.type, targetType, center, eAttackRangeType.Circle, range0, range1, false, false, true );

		foreach( UnitSearch target in targetList )
		{
			AttackDesc desc = CreateAttackDesc( myUnit, target.unit, skill, comboNum );
			desc.tgtCollision = target.collision;

			// A bullet skill with bullet info fires a projectile; other skills heal or attack at
			// once.
			if( skill.is_bullet && myUnit.parameter.bullet_info != null )
			{
				Bullet.CreateBullet( myUnit.parameter.bullet_info, myUnit, desc, target.unit, target.unit.myTransform.position, false, skill, comboNum );
			}
			else if( desc.attackType == eAttackType.SpHeal )
			{
				myUnit.Heal( desc, target.unit );
			}
			else
			{
				myUnit.Attack( desc, target.unit );
			}
		}
	}

	public override bool IsTargeted()
	{
		// 飛んでいる間は狙えない
		return mode != eMode.Throw;
	}

	public override bool IsOperated()
	{
		return false;
	}

	public override bool IsCanceled( bool bForceCancel = false )
	{
		// Only a forced cancel interrupts a special.
		return bForceCancel;
	}

	/// <summary>
	/// スキルの1ヒット分の内容.
	/// 味方側が対象なら回復、相手側なら攻撃. act_param_f1:威力倍率 act_param_f2:コンボ1つごとの加算率
	/// act_param_i1:与える状態フラグ act_param_f5:その秒数
	/// </summary>
	public static AttackDesc CreateAttackDesc( UnitController parent, UnitController target, ActiveSkillInfo skill, int comboNum )
	{
		// A skill counts as a heal when it targets the caster's own side.
		bool isHeal = ( GetTargetType( parent, skill ) == parent.parameter.type );

		// Example: f1 = 2.0, f2 = 0.1 and combo 3 give 2.0 × (1 + 0.1 × 2) = 2.4. An unset f1
		// counts as 1, and an unset f2 adds nothing.
		float power = Param( skill.act_param_f1, 1.0f ) * ( 1.0f + Param( skill.act_param_f2, 0.0f ) * ( Mathf.Max( comboNum, 1 ) - 1 ) );
		int damage = MathUtil.RoundToIntDigit3( parent.parameter.GetAttack( target ) * power );

		// Heal takes precedence: a healing bullet is still SpHeal, a damaging bullet is SpLong,
		// and anything else is Special.
		eAttackType attackType = eAttackType.Special;
		if( isHeal )
		{
			attackType = eAttackType.SpHeal;
		}
		else if( skill.is_bullet )
		{
			attackType = eAttackType.SpLong;
		}

		AttackDesc desc = new AttackDesc( damage, attackType );
		desc.param_list = UnitSkillEffect.CreateAttackStatusList( parent, target );
		// A status effect is added only with a concrete target and lasts act_param_f5 seconds, or
		// 0 when unset.
		if( skill.act_param_i1 > 0 && target != null )
		{
			AttackStatusTime time = new AttackStatusTime();
			time.type = eAttackStatusTime.Time;
			time.value = Param( skill.act_param_f5, 0.0f );
			int[] status = parent.CreateActionStatus( skill.act_param_i1, 0, true, time, 0, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, target );
			desc.param_list = parent.PackingActionStatus( desc.param_list, status );
		}
		desc = UnitSkillEffect.CreateAttackHitFlagList( parent, target, desc );
		return desc;
	}

	//========================================
	// Private.
	//========================================
	private void StartAction()
	{
		// The timer, both list cursors and the hit flag are reset so each action starts fresh.
		mode = eMode.Action;
		actionCnt = 0.0f;
		effIndex = 0;
		sndIndex = 0;
		isExec = false;

		// An empty or missing motion name passes null to SetState.
		string motName = ( skill != null && !string.IsNullOrEmpty( skill.mot_name ) ) ? skill.mot_name : null;
		myUnit.model.SetState( UnitModel.eState.Special, motName );
	}

	private void EndAction()
	{
		// ThrowAway units exist only for the show, so they are dismissed instead of returning to
		// their default state.
		if( type == eSpecialType.ThrowAway )
		{
			myUnit.Dismiss();
			return;
		}
		myUnit.model.SetState( UnitModel.eState.Ready );
		myUnit.SetState( myUnit.parameter.defState );
	}

	/// <summary>
	/// 時間になったスキルのエフェクトとサウンドを出す(リストは時間順).
	/// </summary>
	private void UpdateEffectAndSound()
	{
		if( skill == null )
		{
			return;
		}
		// Each loop emits every entry due by now and stops at the first future one. A long frame
		// that passes several times emits all of them at once.
		while( skill.eff_list != null && effIndex < skill.eff_list.Length && skill.eff_list[effIndex].time <= actionCnt )
		{
			SkillEffectInfo eff = skill.eff_list[effIndex++];
			if( !string.IsNullOrEmpty( eff.name ) )
			{
				EffectManager.Get().Create3DEffect( new EffectDesc( "Effect/Prefabs/" + eff.name, myUnit ) );
			}
		}
		while( skill.snd_list != null && sndIndex < skill.snd_list.Length && skill.snd_list[sndIndex].time <= actionCnt )
		{
			SkillSoundInfo snd = skill.snd_list[sndIndex++];
			if( !string.IsNullOrEmpty( snd.name ) )
			{
				Singleton<SoundManager>.GetInstance().PlaySE( snd.name );
			}
		}
	}

	private FlagBullet CreateFlagBullet()
	{
		GameObject go = new GameObject( "FlagBullet" );
		// The bullet is parented under the battle's bullet root.
		go.transform.parent = BattleManager.Get().BulletRoot.transform;
		return go.AddComponent<FlagBullet>();
	}

	/// <summary>
	/// スキルが狙う側. EnemyArea は敵、PlayerArea はプレイヤー、それ以外は発動者の相手側.
	/// </summary>
	private static eUnitType GetTargetType( UnitController unit, ActiveSkillInfo skill )
	{
		eSkillTargetAtv target = (eSkillTargetAtv)skill.target;
		if( target == eSkillTargetAtv.EnemyArea )
		{
			return eUnitType.Enemy;
		}
		if( target == eSkillTargetAtv.PlayerArea )
		{
			return eUnitType.Player;
		}
		// By default a skill targets the opposite side: player casters hit enemies, and any other
		// caster hits players.
		return ( unit.parameter.type == eUnitType.Player ) ? eUnitType.Enemy : eUnitType.Player;
	}

	/// <summary>
	/// マスタに無い値(MinValue)は既定値にする.
	/// </summary>
	private static float Param( float value, float def )
	{
		// Example: float.MinValue from the master gives def, while 0 stays 0.
		return ( value == float.MinValue ) ? def : value;
	}
}
