/*
 * Runs data-driven reactions for one unit. Each reaction pairs an action with a trigger and
 * optional limits. Initialize loads the reaction list from the unit's parameters and resets
 * counters. UpdateReaction, called each frame, advances interval and timer state, then tests
 * limits and the trigger of each ready reaction. It also rolls the per-frame damage and status
 * tallies into the prev* fields. SetDamage, SetStatus and SetAttackEnd feed those tallies from
 * outside. Some actions only send a packet, and the second ExecAction overload applies the effect
 * when the reply arrives.
 */
using UnityEngine;

public class UnitReaction
{
	private UnitController myUnit;

	/// <summary>
	/// Null when the unit has no reaction_set, and every update then returns at once.
	/// </summary>
	private ReactionInfo[] reactionList;

	private float startTime;

	/// <summary>
	/// HP ratio (hpReal / hpMax) at the end of the last full update, used by the LifeRate trigger
	/// to detect a downward crossing.
	/// </summary>
	private float prevHp;

	/// <summary>
	/// cue* fields collect hit counts, status bits and attacker job since the last full update;
	/// prev* fields hold the values rolled over from the previous full update.
	/// </summary>
	private int cueDmgAll;

	private int cueDmgShort;

	private int cueDmgLong;

	private int cueDmgSp;

	private int prevDmgAll;

	private int prevDmgShort;

	private int prevDmgLong;

	private int prevDmgSp;

	private int cueStatus;

	private int prevStatus;

	private int cueJob;

	private int prevJob;

	/// <summary>
	/// Count of finished attacks since the last hit taken or cooldown reset, used with
	/// lastAttackTime to throttle AttackNormal.
	/// </summary>
	private int attackCnt;

	private float lastAttackTime;

	/// <summary>
	/// Set while a type-5 request is pending; it blocks further type-5 actions and keeps the target
	/// from being cleared.
	/// </summary>
	private bool isReqSpecial;

	public void Initialize(UnitController parent)
	{
		this.myUnit = parent;
		this.reactionList = ((this.myUnit.parameter.reaction_set != null) ? this.myUnit.parameter.reaction_set.reaction_list : null);
		this.startTime = BattleManager.Get().GetBattleTime();
		// Starting prevHp from the current ratio keeps LifeRate from firing on the first update.
		this.prevHp = (float)this.myUnit.parameter.hpReal / (float)this.myUnit.parameter.hpMax;
		this.cueDmgAll = (this.prevDmgAll = 0);
		this.cueDmgShort = (this.prevDmgShort = 0);
		this.cueDmgLong = (this.prevDmgLong = 0);
		this.cueDmgSp = (this.prevDmgSp = 0);
		this.cueStatus = (this.prevStatus = 0);
		this.cueJob = (this.prevJob = 0);
		this.attackCnt = 0;
		this.lastAttackTime = 0f;
		this.isReqSpecial = false;
		if (this.reactionList != null)
		{
			foreach (ReactionInfo reactionInfo in this.reactionList)
			{
				// Per-action execution count, checked against act_num to cap how often a reaction
				// can fire.
				reactionInfo.action.act_cnt = 0;
				this.UpdateTriggerWork(reactionInfo.trigger, true);
				// Starting the interval counter at its limit (param_i5) makes each reaction
				// eligible on its first evaluated update.
				reactionInfo.action.fIntervalCount = reactionInfo.action.param_i5;
				if (DLEF.Battle)
				{
					Debug.Log(new object[]
					{
						"****************** IntervalCount: " + reactionInfo.action.fIntervalCount.ToString() + " / " + reactionInfo.action.param_i5.ToString()
					});
				}
			}
		}
	}

	public void UpdateReaction()
	{
		if (this.reactionList == null)
		{
			return;
		}
		if (this.reactionList.Length <= 0)
		{
			return;
		}
		foreach (ReactionInfo reactionInfo in this.reactionList)
		{
			// The interval counter stops once it reaches param_i5, so it never grows past the
			// limit and simply waits there until reset.
			if (reactionInfo.action.fIntervalCount < reactionInfo.action.param_i5)
			{
				reactionInfo.action.fIntervalCount += BattleManager.Get().GetDeltaTime();
			}
		}
		// Reactions are evaluated only while the unit is in MoveRoute or Move. In any other state
		// only BattleTime timers run down. The early return also skips the prev/cue rollover, so
		// hits and status keep accumulating in the cue fields.
		if (this.myUnit.GetState() != eUnitState.MoveRoute && this.myUnit.GetState() != eUnitState.Move)
		{
			foreach (ReactionInfo timedReaction in this.reactionList)
			{
				if (timedReaction.trigger.type == (int)eReactionTriggerType.BattleTime)
				{
					timedReaction.trigger.work_f1 -= BattleManager.Get().GetDeltaTime();
				}
			}
			return;
		}
		eUnitState state = this.myUnit.GetState();
		foreach (ReactionInfo reaction in this.reactionList)
		{
			if (reaction.action.fIntervalCount >= reaction.action.param_i5)
			{
				bool condition = true;
				// act_num <= 0 means unlimited. For example, act_num 2 blocks the reaction once
				// act_cnt reaches 2.
				if ((this.isReqSpecial && reaction.action.type == 5) || (reaction.action.act_num > 0 && reaction.action.act_num <= reaction.action.act_cnt))
				{
					condition = false;
				}
				// A type-5 action is blocked under the Silent status unless param_i2 is 1.
				if (reaction.action.type == 5 && reaction.action.param_i2 != 1 && this.myUnit.parameter.IsStatus(eAttackStatusFlag.Silent))
				{
					condition = false;
				}
				if (condition && reaction.limit != null)
				{
					foreach (ReactionLimitInfo limit in reaction.limit)
					{
						if (!this.CheckLimit(limit))
						{
							condition = false;
							break;
						}
					}
				}
				if (condition)
				{
					condition = this.CheckTrigger(reaction.trigger);
				}
				if (condition)
				{
					// Runs before UpdateTriggerWork, so an ExecSpecial reply handled later can
					// still reset this trigger. The trigger is also updated here with reset true
					// when the action fired.
					this.ExecAction(reaction.reaction_mst_id, reaction.action);
				}
				// Only reactions past their interval get their trigger work updated. Damage rolled
				// into prev* while a reaction's interval is still counting is not subtracted from
				// that reaction's counter.
				this.UpdateTriggerWork(reaction.trigger, condition);
			}
		}
		// If no reaction changed the unit's state and no special is pending, the target is dropped
		// so the next movement frame re-evaluates it.
		if (this.myUnit.GetState() == state && !this.isReqSpecial)
		{
			this.myUnit.targetUnit = null;
			this.myUnit.targetCollision = null;
		}
		// Rollover: cue tallies become prev values for the next full update's UpdateTriggerWork
		// and CheckTrigger, then reset to zero.
		this.prevHp = (float)this.myUnit.parameter.hpReal / (float)this.myUnit.parameter.hpMax;
		this.prevDmgAll = this.cueDmgAll;
		this.prevDmgShort = this.cueDmgShort;
		this.prevDmgLong = this.cueDmgLong;
		this.prevDmgSp = this.cueDmgSp;
		this.prevStatus = this.cueStatus;
		this.prevJob = this.cueJob;
		this.cueDmgAll = 0;
		this.cueDmgShort = 0;
		this.cueDmgLong = 0;
		this.cueDmgSp = 0;
		this.cueStatus = 0;
		this.cueJob = 0;
	}

	/// <summary>
	/// With reset true, loads the trigger's configured threshold into its work field. Otherwise it
	/// counts the work field down by elapsed time or by the hits recorded in the prev tallies.
	/// CheckTrigger fires when the work value reaches zero or below.
	/// </summary>
	private void UpdateTriggerWork(ReactionTriggerInfo trigger, bool reset)
	{
		switch ((eReactionTriggerType)trigger.type)
		{
		case eReactionTriggerType.BattleTime:
			trigger.work_f1 = ((!reset) ? (trigger.work_f1 - BattleManager.Get().GetDeltaTime()) : trigger.param_f1);
			break;
		case eReactionTriggerType.Damage:
			// Example: param_i1 3 starts work_i1 at 3. Hits of 1 and then 2 in two rolled-over
			// frames bring it to 0, and the trigger fires.
			trigger.work_i1 = ((!reset) ? (trigger.work_i1 - this.prevDmgAll) : trigger.param_i1);
			break;
		case eReactionTriggerType.DamageShort:
			trigger.work_i1 = ((!reset) ? (trigger.work_i1 - this.prevDmgShort) : trigger.param_i1);
			break;
		case eReactionTriggerType.DamageLong:
			trigger.work_i1 = ((!reset) ? (trigger.work_i1 - this.prevDmgLong) : trigger.param_i1);
			break;
		case eReactionTriggerType.DamageSpecial:
			trigger.work_i1 = ((!reset) ? (trigger.work_i1 - this.prevDmgSp) : trigger.param_i1);
			break;
		// Refreshed on both reset and update: work_f1 stores the collision's HP ratio so
		// CheckTrigger can detect when it crosses param_f1. An out-of-range index leaves it
		// unchanged.
		case eReactionTriggerType.CollisionLifeRate:
			if (this.myUnit.parameter.collision_list.Length > trigger.param_i1)
			{
				UnitCollision unitCollision = this.myUnit.parameter.collision_list[trigger.param_i1];
				trigger.work_f1 = (float)unitCollision.hp / (float)unitCollision.hp_max;
			}
			break;
		case eReactionTriggerType.TypeDamage:
			if (reset)
			{
				trigger.work_i1 = trigger.param_i1;
			}
			else if (this.prevJob == trigger.param_i2)
			{
				trigger.work_i1 -= this.prevDmgAll;
			}
			break;
		}
	}

	/// <summary>
	/// Returns true when the unit's current situation lies within the limit's range. Unknown limit
	/// types return false, which blocks the reaction.
	/// </summary>
	public bool CheckLimit(ReactionLimitInfo limit)
	{
		switch ((eReactionLimitType)limit.type)
		{
		case eReactionLimitType.LifeRate:
		{
			float rate = (float)this.myUnit.parameter.hpReal / (float)this.myUnit.parameter.hpMax;
			if (limit.param_f1 <= rate && rate <= limit.param_f2)
			{
				return true;
			}
			break;
		}
		case eReactionLimitType.BattleTime:
		{
			float elapsed = BattleManager.Get().GetBattleTime() - this.startTime;
			// A negative bound means that side is open. For example, param_f1 -1 and param_f2 30
			// pass for the first 30 seconds after Initialize.
			if ((limit.param_f1 < 0f || limit.param_f1 <= elapsed) && (limit.param_f2 < 0f || elapsed <= limit.param_f2))
			{
				return true;
			}
			break;
		}
		case eReactionLimitType.AttackTarget:
		{
			int count = this.myUnit.targetList.Count;
			if ((limit.param_i1 < 0f || limit.param_i1 <= count) && (limit.param_i2 < 0f || count <= limit.param_i2))
			{
				return true;
			}
			break;
		}
		case eReactionLimitType.EnemyNum:
		{
			int count = BattleManager.Get().GetAllUnitList(eUnitType.Enemy).Count;
			if ((limit.param_i1 < 0f || limit.param_i1 <= count) && (limit.param_i2 < 0f || count <= limit.param_i2))
			{
				return true;
			}
			break;
		}
		case eReactionLimitType.TargetRange:
		{
			int inRangeCount = 0;
			foreach (UnitSearch target in this.myUnit.targetList)
			{
				// Counts targets whose search length is within param_f1, then range-checks that
				// count with param_i1..param_i2.
				if (target.length <= limit.param_f1)
				{
					inRangeCount++;
				}
			}
			if ((limit.param_i1 < 0f || limit.param_i1 <= inRangeCount) && (limit.param_i2 < 0f || inRangeCount <= limit.param_i2))
			{
				return true;
			}
			break;
		}
		case eReactionLimitType.GoalLife:
		{
			int goalHp = PlayerManager.Get().GetGoalHp();
			// Unlike the other count limits, GoalLife and PlayerNum have no negative open-bound
			// case; both bounds always apply.
			if (limit.param_i1 <= goalHp && goalHp <= limit.param_i2)
			{
				return true;
			}
			break;
		}
		case eReactionLimitType.WarningLine:
			if (this.myUnit.parameter.isGoalWarning)
			{
				return true;
			}
			break;
		case eReactionLimitType.StatusFlag:
			if (this.myUnit.parameter.IsStatusByFlag(limit.param_i1))
			{
				return true;
			}
			break;
		case eReactionLimitType.ChangeSpeed:
			// param_i1 selects the direction: 0 passes when the current move rate is above
			// param_f1, 1 when it is below. Any other value fails.
			if ((limit.param_i1 == 0 && limit.param_f1 < this.myUnit.parameter.GetMoveRate()) || (limit.param_i1 == 1 && limit.param_f1 > this.myUnit.parameter.GetMoveRate()))
			{
				return true;
			}
			break;
		case eReactionLimitType.ChangePower:
			if ((limit.param_i1 == 0 && limit.param_f1 < this.myUnit.parameter.GetAttackRate(null)) || (limit.param_i1 == 1 && limit.param_f1 > this.myUnit.parameter.GetAttackRate(null)))
			{
				return true;
			}
			break;
		case eReactionLimitType.ChangeDefense:
			// The Normal defense is checked with param_i1/param_f1 and the Long defense with
			// param_i2/param_f2. A selector of 2 skips its side, so 2 and 2 always pass.
			if (limit.param_i1 == 2 || ((limit.param_i1 == 0 && limit.param_f1 < this.myUnit.parameter.GetDefense(null, eAttackType.Normal)) || (limit.param_i1 == 1 && limit.param_f1 > this.myUnit.parameter.GetDefense(null, eAttackType.Normal))))
			{
				if (limit.param_i2 == 2 || ((limit.param_i2 == 0 && limit.param_f2 < this.myUnit.parameter.GetDefense(null, eAttackType.Long)) || (limit.param_i2 == 1 && limit.param_f2 > this.myUnit.parameter.GetDefense(null, eAttackType.Long))))
				{
					return true;
				}
			}
			break;
		case eReactionLimitType.ChangeAtkSpd:
			if ((limit.param_i1 == 0 && limit.param_f1 < this.myUnit.parameter.GetAttackSpeed()) || (limit.param_i1 == 1 && limit.param_f1 > this.myUnit.parameter.GetAttackSpeed()))
			{
				return true;
			}
			break;
		case eReactionLimitType.CollisionLifeRate:
			if (this.myUnit.parameter.collision_list.Length > limit.param_i1)
			{
				UnitCollision unitCollision = this.myUnit.parameter.collision_list[limit.param_i1];
				float rate = (float)unitCollision.hp / (float)unitCollision.hp_max;
				if (limit.param_f1 <= rate && rate <= limit.param_f2)
				{
					return true;
				}
			}
			break;
		case eReactionLimitType.PlayerNum:
		{
			int count = BattleManager.Get().GetAllUnitList(eUnitType.Player).Count;
			if (limit.param_i1 <= count && count <= limit.param_i2)
			{
				return true;
			}
			break;
		}
		}
		return false;
	}

	/// <summary>
	/// Unlike CheckLimit, most triggers detect an event or change rather than a steady state.
	/// Unknown trigger types return false.
	/// </summary>
	public bool CheckTrigger(ReactionTriggerInfo trigger)
	{
		switch ((eReactionTriggerType)trigger.type)
		{
		case eReactionTriggerType.AttackTarget:
		{
			int count = this.myUnit.targetList.Count;
			if ((trigger.param_i1 < 0f || trigger.param_i1 <= count) && (trigger.param_i2 < 0f || count <= trigger.param_i2))
			{
				return true;
			}
			break;
		}
		case eReactionTriggerType.LifeRate:
		{
			// Example: param_f1 0.5, prevHp 0.6 and a current ratio of 0.45 fires once. Next
			// update prevHp becomes 0.45, so it does not fire again until HP rises back above 0.5.
			float rate = (float)this.myUnit.parameter.hpReal / (float)this.myUnit.parameter.hpMax;
			// The value is compared with prevHp, the unit's own hp ratio.
			if (rate <= trigger.param_f1 && trigger.param_f1 < this.prevHp)
			{
				return true;
			}
			break;
		}
		case eReactionTriggerType.BattleTime:
			if (trigger.work_f1 <= 0f)
			{
				return true;
			}
			break;
		case eReactionTriggerType.Damage:
		case eReactionTriggerType.DamageShort:
		case eReactionTriggerType.DamageLong:
		case eReactionTriggerType.DamageSpecial:
			if (trigger.work_i1 <= 0)
			{
				return true;
			}
			break;
		case eReactionTriggerType.ChangeStatus:
			// Fires if any bit in param_i1 was set through SetStatus during the previous
			// rolled-over window.
			if ((this.prevStatus & trigger.param_i1) != 0)
			{
				return true;
			}
			break;
		case eReactionTriggerType.ChangeSpeed:
			// The Change* triggers act only when the matching status bit arrived in the previous
			// window. They then compare the current value using the same direction rules as the
			// Change* limits.
			if (BattleDefine.IsAttackStatusFlag(this.prevStatus, eAttackStatusFlag.Slow))
			{
				if ((trigger.param_i1 == 0 && trigger.param_f1 < this.myUnit.parameter.GetMoveRate()) || (trigger.param_i1 == 1 && trigger.param_f1 > this.myUnit.parameter.GetMoveRate()))
				{
					return true;
				}
			}
			break;
		case eReactionTriggerType.ChangePower:
			if (BattleDefine.IsAttackStatusFlag(this.prevStatus, eAttackStatusFlag.AttackPow))
			{
				if ((trigger.param_i1 == 0 && trigger.param_f1 < this.myUnit.parameter.GetAttackRate(null)) || (trigger.param_i1 == 1 && trigger.param_f1 > this.myUnit.parameter.GetAttackRate(null)))
				{
					return true;
				}
			}
			break;
		case eReactionTriggerType.ChangeDefense:
			if (BattleDefine.IsAttackStatusFlag(this.prevStatus, eAttackStatusFlag.Defense))
			{
				if (trigger.param_i1 == 2 || ((trigger.param_i1 == 0 && trigger.param_f1 < this.myUnit.parameter.GetDefense(null, eAttackType.Normal)) || (trigger.param_i1 == 1 && trigger.param_f1 > this.myUnit.parameter.GetDefense(null, eAttackType.Normal))))
				{
					if (trigger.param_i2 == 2 || ((trigger.param_i2 == 0 && trigger.param_f2 < this.myUnit.parameter.GetDefense(null, eAttackType.Long)) || (trigger.param_i2 == 1 && trigger.param_f2 > this.myUnit.parameter.GetDefense(null, eAttackType.Long))))
					{
						return true;
					}
				}
			}
			break;
		case eReactionTriggerType.ChangeAtkSpd:
			if (BattleDefine.IsAttackStatusFlag(this.prevStatus, eAttackStatusFlag.AtkSpeed))
			{
				if ((trigger.param_i1 == 0 && trigger.param_f1 < this.myUnit.parameter.GetAttackSpeed()) || (trigger.param_i1 == 1 && trigger.param_f1 > this.myUnit.parameter.GetAttackSpeed()))
				{
					return true;
				}
			}
			break;
		case eReactionTriggerType.CollisionLifeRate:
			if (this.myUnit.parameter.collision_list.Length > trigger.param_i1)
			{
				UnitCollision unitCollision = this.myUnit.parameter.collision_list[trigger.param_i1];
				float rate = (float)unitCollision.hp / (float)unitCollision.hp_max;
				// Fires when the collision ratio has dropped to or below param_f1 while the value
				// stored at the last update was above it.
				if (rate <= trigger.param_f1 && trigger.param_f1 < trigger.work_f1)
				{
					return true;
				}
			}
			break;
		case eReactionTriggerType.TypeDamage:
			if (trigger.work_i1 <= 0)
			{
				return true;
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// Counts an execution. For type 5 it also restarts the interval, so that action waits param_i5
	/// seconds before it can fire again.
	/// </summary>
	private void PreExecAction(ReactionActionInfo action)
	{
		action.act_cnt++;
		if (action.type == 5)
		{
			action.fIntervalCount = 0f;
		}
	}

	public void ExecAction(int reaction_mst_id, ReactionActionInfo action)
	{
		// Type 5 is counted later, in PreExecAction from the packet handler, rather than here.
		if (action.type != 5)
		{
			this.PreExecAction(action);
		}
		switch ((eReactionActionType)action.type)
		{
		case eReactionActionType.AttackNormal:
			// param_i1 <= 0 means no attack cap. Example: param_i1 2 and param_f1 3 allow two
			// completed attacks, then block until battle time passes lastAttackTime + 3. At that
			// point the attack runs and attackCnt restarts at 0.
			if (this.myUnit.targetUnit != null && (action.param_i1 <= 0 || this.attackCnt < action.param_i1 || this.lastAttackTime + action.param_f1 < BattleManager.Get().GetBattleTime()))
			{
				this.myUnit.SetState(eUnitState.Attack, new object[]
				{
					1f,
					null,
					action.param_i2 == 1
				});
				if (this.lastAttackTime + action.param_f1 < BattleManager.Get().GetBattleTime())
				{
					this.attackCnt = 0;
				}
			}
			break;
		case eReactionActionType.AttackExtra:
			if (this.myUnit.targetUnit != null)
			{
				this.myUnit.SetState(eUnitState.Attack, new object[]
				{
					action.param_f1,
					action.param_s1,
					action.param_i2 == 1
				});
			}
			break;
		case eReactionActionType.SetParam:
			// These actions only send a packet; the effect is applied when the reply reaches the
			// packet ExecAction overload.
			BattlePacketManager.Get().SendReactionPacket(this.myUnit, reaction_mst_id);
			break;
		case eReactionActionType.ExecSpecial:
			BattlePacketManager.Get().SendReactionPacket(this.myUnit, reaction_mst_id);
			this.isReqSpecial = true;
			break;
		case eReactionActionType.SetCollision:
			BattlePacketManager.Get().SendReactionPacket(this.myUnit, reaction_mst_id);
			break;
		}
	}

	/// <summary>
	/// Applies the server reply for each reaction whose reaction_mst_id matches the packet;
	/// AttackNormal and AttackExtra are not handled here.
	/// </summary>
	public void ExecAction(UnitReactionRetPacket packet)
	{
		foreach (ReactionInfo reactionInfo in this.reactionList)
		{
			if (reactionInfo.reaction_mst_id == packet.reaction_mst_id)
			{
				ReactionActionInfo action = reactionInfo.action;
				switch ((eReactionActionType)action.type)
				{
				case eReactionActionType.SetParam:
					this.myUnit.parameter.SetParameter(action.param_i1, action.param_f1, action.param_f2, action.param_f3, action.param_f4, action.param_i3, action.param_f5, action.param_i4);
					break;
				case eReactionActionType.ExecSpecial:
					this.PreExecAction(action);
					// Resetting the trigger reloads its threshold, so damage- or time-based
					// triggers must count down fully again.
					this.UpdateTriggerWork(reactionInfo.trigger, true);
					this.myUnit.SetState(eUnitState.PreSpecial, new object[]
					{
						action.param_i1,
						action.param_i3 == 1,
						action.param_i4 == 1,
						action.param_f1
					});
					// Clearing the flag lets later type-5 actions pass the isReqSpecial check in
					// UpdateReaction again.
					this.isReqSpecial = false;
					break;
				case eReactionActionType.SetCollision:
					this.myUnit.parameter.SetCollision(action.param_i1, action.param_f1, action.param_f2);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Records one hit, not its damage amount. Special also counts as short and SpLong as long, so
	/// both feed DamageShort/DamageLong triggers too. The last hit's attacker job overwrites
	/// cueJob.
	/// </summary>
	public void SetDamage(eAttackType type, eUnitJob eJob)
	{
		switch (type)
		{
		case eAttackType.Normal:
			this.cueDmgAll++;
			this.cueDmgShort++;
			this.cueJob = (int)eJob;
			break;
		case eAttackType.Long:
			this.cueDmgAll++;
			this.cueDmgLong++;
			this.cueJob = (int)eJob;
			break;
		case eAttackType.Special:
			this.cueDmgAll++;
			this.cueDmgShort++;
			this.cueDmgSp++;
			this.cueJob = (int)eJob;
			break;
		case eAttackType.SpLong:
			this.cueDmgAll++;
			this.cueDmgLong++;
			this.cueDmgSp++;
			this.cueJob = (int)eJob;
			break;
		}
		// Any hit, whatever its type, restarts the AttackNormal attack allowance.
		this.attackCnt = 0;
	}

	public void SetStatus(int val)
	{
		// Bits are OR-ed, so several status changes in one window are all visible to ChangeStatus.
		this.cueStatus |= val;
	}

	public void SetAttackEnd()
	{
		this.attackCnt++;
		// Marks the start of the AttackNormal cooldown window, measured in battle time.
		this.lastAttackTime = BattleManager.Get().GetBattleTime();
	}

	public void ExecSoloMode()
	{
		// Drops any pending special request so type-5 actions are no longer blocked.
		this.isReqSpecial = false;
	}
}
