/*
 * Runs one battle unit, player or enemy, through its life: Initialize builds the parameter, model,
 * reaction and status gauges and registers the unit with BattleManager, then each frame UpdateMain
 * picks targets, runs the current state object and refreshes gauges, and UpdatePost checks for
 * death and moves the unit along its route during knockback. Damage and healing pass through
 * Attack→Attacked and Heal→Healed, which change only hpView locally and queue packets through
 * BattlePacketManager when this client owns the event, while SetRealHp writes both hpView and
 * hpReal and does the death bookkeeping. Status effects travel as flat int arrays that
 * CreateActionStatus writes and SetActionStatus reads back, so the two must keep the same field
 * order. SetState is the single place where state objects are swapped, and knockTime, targetUnit
 * and the two hp values are shared by most methods here.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

// UnitをMonoBehaviourではなくすと、Hierarchyでコンポーネントがなにも表示されなくなくなる
public partial class UnitController : MonoBehaviour
{
	/// <summary>
	/// Upper bound applied near the end of Attacked to every hit except those carrying the Death
	/// flag, which instead take the target's whole hpReal.
	/// </summary>
	public const int c_DAMAGELIMIT = 99999;
	// キャッシュ
	public Transform myTransform = null;
	// 所属(所有)スロット
	public PanelSlotInfo mySlot = null;
	//--------------------
	// 経路
	public RoutePoint curRoute = null;
	/// <summary>
	/// Point after curRoute in the enemy pattern; IsFront reads its x to tell which way the unit is
	/// heading, and SetRoutePosition refreshes it whenever the route id changes.
	/// </summary>
	public RoutePoint nextRoute = null;
	// 目的地(拠点)
	public FlagController curFlag = null;
	//--------------------
	/// <summary>
	/// 拠点に配置されてからの経過時間
	/// </summary>
	public float StayTime { get; private set; }

	/// <summary>
	/// 機械部隊用CPUベース部隊制御用データ
	/// </summary>
	public CpuController.CpuViceState CpuState { get; set; }

	// パラメータ
	public UnitParameter parameter = null;
	// リアクション
	public UnitReaction reaction = null;
	// ステート
	public StateAbstract state = null;
	// モデル
	public UnitModel model = null;
	// 接触判定
	public SphereCollider touchCollider = null;
	// 回復対象
	public UnitController healUnit = null;
	// 攻撃(移動)対象
	public UnitController targetUnit = null;
	/// <summary>
	/// Collision part of targetUnit taken from the same search entry; it is set and cleared
	/// together with targetUnit.
	/// </summary>
	public UnitCollision targetCollision = null;
	// 投擲対象
	public UnitController throwingUnit = null;
	// ゲージ
	public StatusGauge gauge = null;
	/// <summary>
	/// Created in Initialize only for units the local player owns, so it stays null for every other
	/// unit and each use checks it.
	/// </summary>
	public StatusGauge gaugeSlot = null;
	// 自身のスタン
	public bool bIsSelfStun;

	//ノックバック移動の移動距離
	private float knockLength;
	//ノックバック移動の移動時間
	private float knockTime;
	/// <summary>
	/// Starting knockback duration; UpdatePost divides knockTime by it to get the remaining
	/// fraction, and only SetKnockBack sets the pair.
	/// </summary>
	private float knockTimeMax;

	// ヒット対象
	public List<UnitSearch> targetList = new List<UnitSearch>();

	/// <summary>
	/// Heal intervals merged by ComputeHealTime_Passive66; emptied on every Initialize.
	/// </summary>
	public List<float> Passive66HealTime = new List<float>();
	/// <summary>
	/// Emptied on every Initialize together with Passive66HealTime.
	/// </summary>
	public List<UnitController> Passive66Owner = new List<UnitController>();

	//罠リスト
	public List<Trap> pTrappedList = new List<Trap>();

	// =============================================
	//  外部委託
	// =============================================

	/// <summary>
	/// 身柄初期化
	/// </summary>
	/// <param name="t">コントローラーのタイプ</param>
	/// <param name="unitid">マスターテーブルID</param>
	/// <param name="userid">ユーザーのID</param>
	public void Initialize(eUnitType t, int unitid, long userid, long dataid)
	{
		// Initialize resets every per-life reference, so a reused unit does not keep the route,
		// flag or slot of its previous life.
		CpuState = CpuController.CpuViceState.None;

		myTransform = transform;
		mySlot = null;

		// 移動先
		curRoute = null;
		nextRoute = null;
		curFlag = null;


		// パラメータ
		parameter = new UnitParameter();
		// The parameter is built first because the model, reaction and gauges set up below read it
		// through this controller.
		parameter.Initialize(t, unitid, userid, dataid,this);

		// モデル初期化
		model.Initialize(this);

		// リアクション
		reaction = new UnitReaction();
		reaction.Initialize(this);

		// StayTime counts up in UpdateMain and is reset here and when InitPlayer places the unit
		// on a flag.
		StayTime = 0f;

		//キャラクター: ゲージ
		var gp = NGUITools.AddChild(InterfaceManager.Get().panelIndicator, Resources.Load("2D/Battle/Prefab/BattleStatusGauge") as GameObject);
		// The gauge is a separate UI object under the indicator panel, not a child of this unit,
		// so Dismiss and SetVisibility handle it on their own; UpdateGauge places it at once so it
		// does not appear at the panel origin for a frame.
		this.gauge = gp.GetComponent<StatusGauge>();
		this.gauge.Initialize(parameter, this.model.GetBoundSize(), false);
		UpdateGauge();

		//スロット情報: ゲージ
		if (PlayerManager.Get().IsOwn(userid))
		{
			// The slot gauge sits under the unit base panel and follows mySlot rather than the
			// unit; it is built only for the local player's own units.
			var gp2 = NGUITools.AddChild(InterfaceManager.Get().panelUnitBase, Resources.Load("2D/Battle/Prefab/BattleStatusSlotGauge") as GameObject);
			this.gaugeSlot = gp2.GetComponent<StatusGauge>();
			this.gaugeSlot.Initialize(parameter, this.model.GetBoundSize(), true);
			UpdateGauge();
		}
		// Registration comes after the gauges exist; OnDestroy undoes it.
		BattleManager.Get().RegisterUnit(this);

		// パッシブスキル
		Passive66HealTime.Clear();			// リストをクリア
		Passive66Owner.Clear();
	}

	/// <summary>
	/// Teardown order: free the flag a player unit occupies, unregister passive 66, destroy both UI
	/// gauges, then this GameObject, which fires OnDestroy and UnregisterUnit.
	/// </summary>
	public void Dismiss()
	{
		// 自身のステージからも離脱
		if (this.parameter.type == eUnitType.Player && this.curFlag != null)
		{
			curFlag.SetUnitController(null);
		}

		//パッシブスキル登録解除
		BattleManager.Get().UnRegisterPassiveSkill66(this);

		// gauge is dereferenced without a check, so Dismiss expects Initialize to have run.
		Destroy(this.gauge.gameObject);
		if (this.gaugeSlot != null)
		{
			Destroy(this.gaugeSlot.gameObject);
		}

		Destroy(this.gameObject);
	}

	/// <summary>
	/// The gauges live under UI panels outside this object's hierarchy, so deactivating the unit
	/// alone would leave them on screen.
	/// </summary>
	public void SetVisibility(bool bON)
	{
		if (this.gauge != null)
		{
			this.gauge.gameObject.SetActive(bON);
		}
		if (this.gaugeSlot != null)
		{
			this.gaugeSlot.gameObject.SetActive(bON);
		}

		// IsActive reads activeInHierarchy, so a unit hidden here reports itself inactive.
		this.gameObject.SetActive(bON);
	}

	/// <summary>
	/// Paired with RegisterUnit in Initialize; runs for every destroy path, including Dismiss.
	/// </summary>
	private void OnDestroy()
	{
		BattleManager.Get().UnregisterUnit(this);
	}

	/// <summary>
	/// A negative hp or maxhp keeps the current value, and a null flag keeps the current position,
	/// so callers can update just part of the state.
	/// </summary>
	public void InitPlayer(FlagController flag, int hp, int maxhp, int atk, int def, int grade)
	{
		// 初期位置
		if (flag != null)
		{
			this.curFlag = flag;
			// The unit is placed at the flag point with z fixed to 0, and its stay timer restarts.
			this.myTransform.position = new Vector3(this.curFlag.point.posx, this.curFlag.point.posy, 0f);
			StayTime = 0f;
		}

		// ステータス
		if (hp >= 0)
		{
			// hpView and hpReal are set together here, unlike combat, which moves only hpView.
			this.parameter.hpView = this.parameter.hpReal = hp;
		}
		if (maxhp >= 0)
		{
			this.parameter.hpMax = maxhp;
		}
	}

	/// <summary>
	/// An enemy starts at index 0 of its pattern with index 1 as the next point, and always enters
	/// Landing last, during which UpdatePost skips the death check.
	/// </summary>
	public void InitEnemy(
		EnemyInfo info,
		EnemyTypeInfo typeinfo)
	{
		// 初期位置
		parameter.enemyInfo = info;
		// A pattern with no first point trips the assert; position, routes and gauge are then left
		// untouched.
		var beginroute = StageManager.Get().GetPointByPattern(parameter.enemyInfo.pattern_mst_id, 0);
		DebugUtils.Assert(beginroute != null, "EnemyInfo Error!! bs_enemy_info_mst_id(" + parameter.enemyInfo.bs_enemy_info_mst_id + "),pattern_mst_id(" + parameter.enemyInfo.pattern_mst_id + ")");
		if (beginroute != null)
		{
			myTransform.position = new Vector3(beginroute.posx, beginroute.posy, 0f);
			curRoute = beginroute;
			// Goal warning starts off and is recomputed by SetRoutePosition once the unit moves on
			// to another point.
			nextRoute = StageManager.Get().GetPointByPattern(parameter.enemyInfo.pattern_mst_id, 1);
			parameter.isGoalWarning = false;
			UpdateGauge();
		}

		//敵タイプ
		if (typeinfo != null)
		{
			parameter.enemyTypeInfo = typeinfo;
		}

		//ボス
		if (parameter.enemyInfo.IsBoss())
		{
			gauge.SetGaugeType(StatusGauge.eGaugeType.Boss);

			// For boss_type 3 the state the unit returns to by default becomes Wait.
			if (parameter.enemyInfo.boss_type == 3)
			{
				parameter.defState = eUnitState.Wait;
			}
		}

		//ランディング
		SetState(eUnitState.Landing);
	}


	// =============================================
	//  状態関数
	// =============================================
	public void UpdateMain()
	{
		// パッシブスキル66仕様変更に伴う変更開始============================
		// 味方ユニットの回復開始
		BattleManager.Get().RegisterAutoHealFromPassiveSkill66(this);
		// ===========================================================================

		// ターゲット索敵
		if (parameter.job == eUnitJob.Healer)
		{
			// Healers fill healUnit and never targetList, while every other job fills targetList
			// and targetUnit.
			UpdateHealList();
		}
		else
		{
			UpdateTargetList();
		}

		// 投擲終了
		if (throwingUnit != null && !throwingUnit.IsAlive())
		{
			// A throw target that has died is dropped, so the next frame no longer aims at it.
			throwingUnit = null;
		}

		// ステート
		if (state != null && parameter.stopTime <= 0.0f)
		{
			// stopTime above 0, set for example by the Shock flag through SetStop, freezes state
			// logic while reaction, gauge and parameter updates still run.
			state.Execute();
		}

		// リアクション
		reaction.UpdateReaction();

		// ゲージ
		UpdateGauge();

		// 補助情報更新
		parameter.UpdateMain();

		// 予約ステート
		if (parameter.reqState != eUnitState.None)
		{
			// A requested state is applied only after Execute and the reaction update, then
			// cleared so the request fires once; a state asked for during Execute thus starts next
			// frame.
			SetState(parameter.reqState);
			parameter.reqState = eUnitState.None;
		}


		// 到着直前
		if (parameter.isGoalWarning && IsAlive())
		{
			// While a living unit keeps isGoalWarning, the warning request and goal blinking are
			// repeated every frame.
			StageManager.Get().ReqWarning();
			var g = StageManager.Get().GetGoalController();
			if (g != null)
			{
				g.StatusDirection_Visibility(true); //目的地点滅
			}
		}

		// StayTime uses Time.deltaTime, whereas movement and knockback use
		// BattleManager.GetDeltaTime.
		StayTime += Time.deltaTime;
	}

	public void UpdatePost()
	{
		//死亡チェック
		eUnitState stt = GetState();
		// Death is triggered by hpReal, not hpView, and is held back while the unit is already
		// Dead, in Special or still Landing.
		if (this.parameter.hpReal <= 0 &&
			stt != eUnitState.Dead &&
			stt != eUnitState.Special &&
			stt != eUnitState.Landing
		)
		{
			//リアルHP0は死亡
			parameter.SetStop(0);
			// SetStop(0) runs before the switch to Dead.
			SetState(eUnitState.Dead);
		}

		//ノックバック最優先
		//現在のタイムから、ノックバックを計算する
		if (this.knockTime > 0)
		{
			// Knockback eases out: the distance left is knockLength times the remaining time
			// fraction squared, so each frame moves by the drop in that value.
			float timerate = this.knockTime / this.knockTimeMax;
			timerate *= timerate;
			// knockTime is clamped at 0 so the last step ends exactly at the full length.
			this.knockTime = Mathf.Max(0, knockTime - BattleManager.Get().GetDeltaTime());

			float c_timerate = this.knockTime / this.knockTimeMax;
			c_timerate *= c_timerate;

			// Example with knockLength 3 and time 1.5 in 0.5 s steps: fractions squared go 1 →
			// 0.444 → 0.111 → 0, giving steps of 1.667, 1.0 and 0.333, which add up to 3.
			var c_knocklength = (this.knockLength * timerate) - (this.knockLength * c_timerate);
			Vector2 pos;
			// The step distance goes to GetRoutePoint, and the route id and position it returns
			// are applied through SetRoutePosition so curRoute and nextRoute stay in step.
			int newRouteID = this.GetRoutePoint(c_knocklength, out pos);

			this.SetRoutePosition(newRouteID, pos.x, pos.y);

			if (this.knockTime <= 0)
			{
				// Once knockback finishes, the final position is queued for sending.
				myPosSync();
			}
		}
	}

	/// <summary>
	/// The position update is sent as a Heal action of 0 from this unit to itself.
	/// </summary>
	void myPosSync()
	{
		//座標更新
		BattlePacketManager.Get().UnitActionPacketAdd(this, this, new AttackDesc(0, eAttackType.Heal));
	}
	public bool isKnockback()
	{
		return this.knockTime > 0;
	}

	// ターゲット索敵
	private void UpdateTargetList()
	{
		// 対象チーム
		eUnitType enemytype = (parameter.type == eUnitType.Player) ? eUnitType.Enemy : eUnitType.Player;

		// ターゲット検索中心点補正
		Vector2 center = new Vector2(myTransform.position.x, myTransform.position.y + parameter.attack_range_offset);

		// ターゲット候補取得
		targetList = BattleManager.Get().FindNearUnitList(
				parameter.type,
				enemytype,
				center,
				parameter.attack_range_type,
				parameter.attack_range0,
				parameter.attack_range1,
				true,
				false,
				true
			);

		// 現在ターゲット
		if (targetUnit != null)
		{
			// 一覧に存在しないなら解除
			var u = targetList.Find(a => a.unit == targetUnit);
			// The current target is kept only while it is still in this frame's candidate list,
			// and its collision is refreshed from that entry.
			if (u.unit == null)
			{
				targetUnit = null;
				targetCollision = null;
			}
			else
			{
				targetCollision = u.collision;
			}
		}

		// 対象作成
		if (targetUnit == null)
		{
			// A new target is chosen only when there is none; otherwise the existing one stays
			// even if a nearer candidate appears.
			if (parameter.type == eUnitType.Player)
			{
				// プレイヤーは一番近い敵をターゲットにする
				if (targetList.Count > 0)
				{
					// Players take the first entry in FindNearUnitList's order.
					targetUnit = targetList[0].unit;
					targetCollision = targetList[0].collision;
				}
			}
			else
			{
				// エネミーは封鎖数に空きがある位置のプレイヤーをターゲットにする
				var units = BattleManager.Get().GetUnitList(eUnitType.Enemy, false, true);
				// For each candidate, count the enemies already aiming at it and take the first
				// whose count is below its block value; with block 2 and two enemies already on
				// it, 2 < 2 fails and the next candidate is tried. If none qualifies, targetUnit
				// stays null.
				foreach (var t in targetList)
				{
					int blocknum = 0;
					foreach (var unit in units)
					{
						if (unit.targetUnit == t.unit)
						{
							blocknum++;
						}
					}

					if (blocknum < t.unit.parameter.block)
					{
						targetUnit = t.unit;
						targetCollision = t.collision;
						break;
					}
				}
			}
		}
	}

	// 回復対象抽出
	private void UpdateHealList()
	{
		// Cleared every frame, so a healer with no wounded ally in range has no heal target.
		healUnit = null;

		// ターゲット検索中心点補正
		Vector2 center = new Vector2(myTransform.position.x, myTransform.position.y + parameter.attack_range_offset);

		// ターゲット候補取得
		var lst = BattleManager.Get().FindNearUnitList(
				parameter.type,
				parameter.type,
				center,
				parameter.attack_range_type,
				parameter.attack_range0,
				parameter.attack_range1,
				false,
				false,
				true
			);

		// HP割合が最小のユニットを回復対象にする
		float min = 1.0f;
		// min starts at 1.0, so full-HP allies are never picked and a tie keeps the first found;
		// with allies at 30/100 and 50/100, the 0.3 one wins.
		foreach (var unit in lst)
		{
			float rate = (float)unit.unit.parameter.hpReal / (float)unit.unit.parameter.hpMax;
			if (rate < min)
			{
				healUnit = unit.unit;
				min = rate;
			}
		}
	}

	/// <summary>
	/// 編成変更にも使いまわすのでpublic扱い
	/// </summary>
	public void UpdateGauge()
	{
		// Either gauge may be null; UpdateGaugeTarget skips a null one.
		UpdateGaugeTarget(this.gauge);
		UpdateGaugeTarget(this.gaugeSlot);
	}

	public void UpdateGaugeTarget(StatusGauge target)
	{
		if (target != null)
		{
			// ゲージ位置
			Vector3 pos = myTransform.position;
			// The slot gauge follows the slot's transform; with no slot it falls back to the unit
			// position and logs a warning.
			if (target.IsSlot)
			{
				if (mySlot != null)
				{
				  pos = this.mySlot.transform.position;
				}
				else
				{
					Debug.LogWarning("mySlot is Null.");
				}
			}
			// The fill ratio drawn after this is hpView/hpMax, so the bar shows the local value,
			// not hpReal.
			target.UpdatePosition(pos);

			// ゲージ値
			target.SetGauge((float)this.parameter.hpView / (float)this.parameter.hpMax);

			// 状態
			target.SetStatus(parameter.IsStatus(eAttackStatusFlag.Silent), parameter.IsStatus(eAttackStatusFlag.Poison));

			// スキルチャージ中かどうか
			if (this.mySlot != null)
			{
				// The skill mark is updated only while the unit has a slot.
				target.SetSkill(mySlot.CanSkill());
			}
		}
	}

	public bool IsAlive()
	{
		// A unit with no state object counts as alive; only the Dead state makes it not alive.
		if (state == null)
		{
			return true;
		}
		else if (state.myState == eUnitState.Dead)
		{
			return false;
		}
		return true;
	}

	public bool IsActive()
	{
		return this.gameObject.activeInHierarchy;
	}

	public bool IsTargeted()
	{
		// With no state object the unit is not targetable; otherwise the state decides.
		if (this.state == null)
		{
			return false;
		}
		if (!this.state.IsTargeted())
		{
			return false;
		}
		return true;
	}

	public bool IsOperated()
	{
		// Operable needs both the parameter flag and a state that allows it.
		if (!parameter.isOperated)
		{
			return false;
		}
		if (this.state == null)
		{
			return false;
		}
		if (!this.state.IsOperated())
		{
			return false;
		}
		return true;
	}

	public bool IsCanceled(bool bForce = false)
	{
		// Without a state nothing can be interrupted; bForce is passed straight to the state's own
		// check.
		if (state == null)
		{
			return false;
		}
		if (!state.IsCanceled(bForce))
		{
			return false;
		}
		return true;
	}


	public bool IsFront(float tgtx)
	{
		// With no next point the target is always treated as in front.
		if (this.nextRoute != null)
		{
			float selfx = this.myTransform.position.x;
			// If the unit heads right (next point to the right) and the target is to its left, or
			// the other way round, the target is behind; with nextRoute.posx 10, self 5 and target
			// 3 the answer is false, and a target at the same x is in front.
			if ((this.nextRoute.posx - selfx) > 0f
				&& (tgtx - selfx) < 0f)
			{
				return false;
			}
			if ((this.nextRoute.posx - selfx) < 0f
				&& (tgtx - selfx) > 0f)
			{
				return false;
			}
		}
		return true;
	}

	public eUnitState GetState()
	{
		// GetState returns None when no state object exists.
		return state != null ? state.myState : eUnitState.None;
	}

	public float GetStateCnt()
	{
		return state != null ? state.stateCnt : 0f;
	}

	public StateAbstract SetState(eUnitState next, params object[] args)
	{
		// ステート終了
		if (state != null)
		{
			// Leaving Attack first tells the reaction the attack ended, then the old state is
			// terminated before the new one is built.
			if (state.myState == eUnitState.Attack)
			{
				reaction.SetAttackEnd();
			}
			state.Terminate();
			state = null;
		}

		// ステート作成
		switch (next)
		{
			// Each call creates a fresh state object, so re-entering the same state restarts its
			// counters.
			case eUnitState.Wait: state = new StateWait(); break;			// 待機
			case eUnitState.Standby: state = new StateStandby(); break;		// スキル待機
			case eUnitState.Storm: state = new StateStorm(); break;			// たじたじ
			case eUnitState.Panic: state = new StatePanic(); break;         // 混乱
			case eUnitState.Action: state = new StateAction(); break;       // 愛嬌待機
			case eUnitState.MoveRoute: state = new StateMoveRoute(); break; // 敵の通常移動
			case eUnitState.MoveEnemy: state = new StateMoveEnemy(); break; // プレイヤーのドラッグ可能敵探索
			case eUnitState.MoveFlag: state = new StateMoveFlag(); break;	// プレイヤーの通常移動
			case eUnitState.MoveTarget: state = new StateMoveTarget(); break;// プレイヤーのターゲット移動
			case eUnitState.Attack: state = new StateAttack(); break;		// 攻撃
			case eUnitState.Heal: state = new StateHeal(); break;			// 回復
			case eUnitState.Special: state = new StateSpecial(); break;		// スキル発動
			case eUnitState.PreSpecial: state = new StatePreSpecial(); break;	// スキル前出し待機
			case eUnitState.Damage: state = new StateDamage(); break;		// ダメージ
			case eUnitState.Stun: state = new StateStun(); break;			// スタン
			case eUnitState.Landing: state = new StateLanding(); break;     // 着地
			case eUnitState.Bomb: state = new StateBomb(); break;			// ボム
			case eUnitState.Dead: state = new StateDead(); break;			// 死亡
			// DamagePart reuses StateDamage; the args passed to SetState, such as the break motion
			// from Attacked, reach it through Initialize. A value with no case, such as None,
			// leaves state null and the call returns null.
			case eUnitState.DamagePart: state = new StateDamage(); break;		// 部位破壊ダメージ
		}

		// ステート初期化
		if (state != null)
		{
			state.Initialize(this, args);
		}
		return state;
	}

	/// <summary>
	/// Facing is kept in the parameter and mirrored on the model.
	/// </summary>
	public void SetDirection(eUnitDirection dir)
	{
		parameter.direction = dir;
		model.SetDirection(dir);
	}

	public void SetDirection(Vector2 target)
	{
		var v = new Vector2(target.x - myTransform.position.x, target.y - myTransform.position.y);
		// A target at exactly the same x gives Left.
		SetDirection(v.x > 0.0f ? eUnitDirection.Right : eUnitDirection.Left);
	}

	public void SetRoutePosition(int routeid, float posx, float posy)
	{
		// Route ids come from the enemy pattern; a hero on a flag has no route (its packets send 0). Goal
		// warning turns on when no point lies two steps ahead.
		if (this.curRoute?.route_point_mst_id != routeid)
		{
			// An unknown route id leaves curRoute and nextRoute as they were.
			var r = StageManager.Get().GetPoint(routeid);
			if (r != null)
			{
				this.curRoute = r;
				this.nextRoute = StageManager.Get().GetPointByPatternOffset(this.parameter.enemyInfo.pattern_mst_id, this.curRoute.route_point_mst_id, 1);
				this.parameter.isGoalWarning = StageManager.Get().GetPointByPatternOffset(this.parameter.enemyInfo.pattern_mst_id, this.curRoute.route_point_mst_id, 2) == null;
			}
		}
		// The position is written in every case, even when the route id is unchanged or unknown.
		this.myTransform.position = new Vector3(posx, posy, 0.0f);
	}

	public bool MoveTo(Vector2 pos, float vel)
	{
		bool bArrival = false;

		// 移動
		float delta = BattleManager.Get().GetDeltaTime() * ((knockTime > 0) ? 0 : vel); // ノックバック時は動きを止める
		Vector2 v = new Vector2(pos.x - myTransform.position.x, pos.y - myTransform.position.y);
		float length = v.magnitude;
		// Example: target 10 away, vel 2, delta time 0.5 gives delta 1, so the unit steps 1 toward
		// it; when the remaining length is within delta, or vel is 0 or less, it snaps to the
		// target and reports arrival.
		if (length > delta && vel > 0)
		{
			Vector2 dir = v / length;
			myTransform.position = new Vector3(myTransform.position.x + dir.x * delta, myTransform.position.y + dir.y * delta);
		}
		else
		{
			myTransform.position = new Vector3(pos.x, pos.y);
			bArrival = true;
		}

		return bArrival;
	}

	/// <summary>
	/// Only a unit placed on a flag passes the combo on.
	/// </summary>
	public void SetSkillCombo(int combo)
	{
		if (this.curFlag != null)
		{
			this.curFlag.SetSkillCombo(combo);
		}
	}

	public void ExecSectionBonus()
	{
		// The unit's own WaveUp and BossWave skills are gathered first.
		List<PassiveSkillInfo> pinfoList = parameter.GetPassiveSkill(
			new eUnitPsvSkill[] 
			{ 
				eUnitPsvSkill.WaveUp, 
				eUnitPsvSkill.BossWave, 
			},
			this,
			null
			);

		float hppar = (float)parameter.hpReal / (float)parameter.hpMax;
		// bLimitOnly starts true only when this unit is below full HP and becomes false if any
		// same-user ally has a lower ratio; the "Other" variants are gathered only when it stays
		// true.
		bool bLimitOnly = hppar < 1.0f;

		// プレイヤーの列
		var lst = BattleManager.Get().GetUnitList(eUnitType.Player, true, true);

		// HP100%未満チェック
		foreach (var u in lst)
		{
			// Example: self at 40% and allies at 60% and 100% keeps bLimitOnly true; at full HP it
			// is already false.
			if (u == this)
			{
				// 自分は含まない
				continue;
			}

			if (parameter.userId != u.parameter.userId)
			{
				// 違う人の列
				continue;
			}

			// 自分よりHPが少ない仲間はいないか?
			if (((float)u.parameter.hpReal / (float)u.parameter.hpMax) < hppar)
			{
				bLimitOnly = false;
			}
		}

		// Both lists hold the same Job, All and Tribe variants; only the Other variants depend on
		// bLimitOnly.
		eUnitPsvSkill[] condList =
			bLimitOnly ?
			new eUnitPsvSkill[]
			{ 
				eUnitPsvSkill.WaveUpJob, 
				eUnitPsvSkill.WaveUpAll,
				eUnitPsvSkill.WaveUpOther,
				eUnitPsvSkill.WaveUpTribe,
				eUnitPsvSkill.BossWaveJob, 
				eUnitPsvSkill.BossWaveAll,
				eUnitPsvSkill.BossWaveOther,
				eUnitPsvSkill.BossWaveTribe,
			} :
			new eUnitPsvSkill[]
			{ 
				eUnitPsvSkill.WaveUpJob, 
				eUnitPsvSkill.WaveUpAll,
				eUnitPsvSkill.WaveUpTribe,
				eUnitPsvSkill.BossWaveJob, 
				eUnitPsvSkill.BossWaveAll,
				eUnitPsvSkill.BossWaveTribe,
			};

		// 味方の列から、条件を満たすスキルを収集する
		foreach (var u in lst)
		{
			if (parameter.userId != u.parameter.userId)
			{
				// 違う人の列
				continue;
			}

			// Every same-user unit, this one included, adds skills matched for itself with this
			// unit as the receiver.
			pinfoList.AddRange(u.parameter.GetPassiveSkill(condList, u, this));
		}

		// パッシブスキルから回復実行
		foreach (var pinfo in pinfoList)
		{
			// Each collected skill heals param_f1 of max HP through a separate Heal; with hpMax
			// 1000 and param_f1 0.1 the amount before rounding is 100.
			int hp = MathUtil.RoundToIntDigit3((float)parameter.hpMax * pinfo.param_f1);
			Heal(new AttackDesc(hp, eAttackType.Heal), this);
		}

		// Parameter-side section bonus runs after the skill heals.
		parameter.ExecSectionBonus();
	}

	public int Attack(AttackDesc desc, UnitController target)
	{
		// Skill hit flags are added to desc, and critical and guard are computed before any
		// branch, even when the target is null.
		desc.atkHitFlag |= parameter.GetSkillAttackHitFlag(this);
		desc.ComputeCriticalAndGuard(this, target);

		int ret = 0;

		// isOwner decides whether this client queues the damage packet in Attacked: the attacker's
		// owner or host control for player-on-enemy, the target's owner or host control when a
		// player is hit, and the host for enemy-on-enemy.
		if (target != null)
		{
			//パケット送信元であるか
			bool isOwner = false;
			//自分が攻撃側の管理者か
			if (this.parameter.type == eUnitType.Player && target.parameter.type == eUnitType.Enemy
				&& PlayerManager.Get().IsOwn(this.parameter.userId)
				|| this.parameter.type == eUnitType.Player && target.parameter.type == eUnitType.Enemy
				&& PlayerManager.Get().IsHostControll(this.parameter.userId)
			)
			{
				isOwner = true;
			}
			//自分が被害者側の管理者か
			if (this.parameter.type == eUnitType.Player && target.parameter.type == eUnitType.Player
				&& PlayerManager.Get().IsOwn(target.parameter.userId)
				|| this.parameter.type == eUnitType.Player && target.parameter.type == eUnitType.Player
				&& PlayerManager.Get().IsHostControll(target.parameter.userId)
				|| this.parameter.type == eUnitType.Enemy && target.parameter.type == eUnitType.Player
				&& PlayerManager.Get().IsOwn(target.parameter.userId)
				|| this.parameter.type == eUnitType.Enemy && target.parameter.type == eUnitType.Player
				&& PlayerManager.Get().IsHostControll(target.parameter.userId)
				|| this.parameter.type == eUnitType.Enemy && target.parameter.type == eUnitType.Enemy
				&& PlayerManager.Get().IsHost()
			)
			{
				isOwner = true;
			}


			// A blinded unit's Normal attack plays no sound and deals no damage, so ret stays 0;
			// other attack types still hit.
			if (parameter.IsStatus(eAttackStatusFlag.Blind) == false || desc.attackType != eAttackType.Normal)
			{
				// サウンド再生
				if (!string.IsNullOrEmpty(desc.se_attack))
				{
	 				// ユニット個別設定
					Singleton<SoundManager>.GetInstance().PlaySE(desc.se_attack);
				}
				else
				{
					// 遠距離攻撃時効果音
					if (desc.attackType == eAttackType.Long || desc.attackType == eAttackType.SpLong)
					{
						// Long-range attacks play a sound only for Gun.
						switch (parameter.weapon)
						{

							case eUnitWeapon.Gun:	Singleton<SoundManager>.GetInstance().PlaySE(eSound.GUN_01);break;
								
						}
					}
					else
					{
						// Melee attacks default to SE_BGN when the weapon has no case.
						eSound sound = eSound.SE_BGN;
						switch (parameter.weapon)
						{
							case eUnitWeapon.Sword:		sound = eSound.SE_BGN;		break;
							case eUnitWeapon.Hanmmer:	sound = eSound.PUNCH_02;	break;
							case eUnitWeapon.Spear:		sound = eSound.STAB;		break;
						}
						Singleton<SoundManager>.GetInstance().PlaySE(sound);
					}
				}

				// 相手にダメージ
				ret = target.Attacked(desc, this, isOwner);
			}
		}

		// Rank points are added from the final damage, which is 0 on a miss.
		if (mySlot != null)
		{
			// ランク用ポイント加算
			mySlot.AddAttackRankPt(ret);
		}

		return ret;
	}


	public void AttackGoal(int attackId, GoalController target, bool bShowCutin = true)
	{
		// タワー攻撃受けた記録
		PlayerManager.Get().GoalAttacked();

		// The goal's damage state is set before the packet is built.
		target.SetDamage();

		// パケットに積む
		int hp = 1;
		// The action carries 1 as its damage value and the attack id both in goalAttackId and as
		// the only element of param_list.
		AttackDesc desc = new AttackDesc(hp, eAttackType.GoalAttack);
		desc.goalAttackId = attackId;
		desc.param_list = new int[] { attackId };
		BattlePacketManager.Get().UnitActionPacketAdd(this, null, desc);

		// bAtkGoal is true, so the DisableKnockBack passive cannot cancel this knockback;
		// SetKnockBack still moves only enemies.
		SetKnockBack(3.0f, 1.5f, true);
		if (bShowCutin)
		{
			InterfaceManager.Get().CreateAutoComment(
				InterfaceManager.eAutoComment.GoalAttacked,
				parameter.userId,
				this);
		}
	}

	/// <summary>
	/// With no attacker unit, Attacked skips every attacker-dependent step (drain, attacker number,
	/// job-based reaction).
	/// </summary>
	public static int AttackOther(AttackDesc desc, UnitController target, bool isOwner)
	{
		return target.Attacked(desc, null, isOwner);
	}



	public int Attacked(AttackDesc desc, UnitController attacker, bool isOwner)
	{
		// Set for special attack types and when a part breaks; it gates the switch into a damage
		// state near the end.
		bool bSpecialAttacked = false;
		// The working copy is changed, including the resistance masks on its atkHitFlag, and the
		// flag checks below read the copy.
		AttackDesc attackDesc = (AttackDesc)desc.Clone();



		// 死亡時は何もしない
		if (!IsAlive())
		{
			// A dead unit takes no effect at all and reports 0 damage.
			return 0;
		}

		// 対象リスト
		List<PassiveSkillInfo> resistList = parameter.GetPassiveSkill(eUnitPsvSkill.ResistStatus, this, null);
		if (resistList.Count > 0)
		{
			for (int i = 0; i < resistList.Count; i++)
			{
				var info = resistList[i];
				// Each ResistStatus skill clears the hit-flag bits in its param_i2 from the
				// working copy.
				attackDesc.atkHitFlag &= ~info.param_i2;
			}
		}

		// 防御無視
		if (!BattleDefine.IsAttackHitFlag(attackDesc.atkHitFlag, eAttackHitFlag.IgnoreDef))
		{
			// 防御力でダメージ調整
			float defense = parameter.GetDefense(attacker, attackDesc.attackType);
			// A hit collision part scales defense by its far or near factor, depending on whether
			// the attack is long range.
			if (attackDesc.tgtCollision != null)
			{
				if (attackDesc.attackType == eAttackType.Long || attackDesc.attackType == eAttackType.SpLong)
				{
					defense *= attackDesc.tgtCollision.def_far;
				}
				else
				{
					defense *= attackDesc.tgtCollision.def_near;
				}
			}

			attackDesc.damage = MathUtil.RoundToIntDigit3((float)attackDesc.damage * defense);
			// When both the original damage and defense are positive, at least 1 damage gets
			// through after rounding.
			if (desc.damage > 0 && defense > 0f )
			{
				attackDesc.damage = Mathf.Max(attackDesc.damage, 1);
			}
		}

		// 即死
		if (BattleDefine.IsAttackHitFlag(attackDesc.atkHitFlag, eAttackHitFlag.Death))
		{
			// A Death hit takes the whole hpReal, and the cap further down does not apply to it.
			attackDesc.damage = this.parameter.hpReal;
		}

		// 無敵
		if (parameter.IsStatus(eAttackStatusFlag.Invincible)
			&& desc.damage > 0
		)
		{
			// Invincibility tests the original damage, so it also zeroes a Death hit.
			attackDesc.damage = 0;
			EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/BtlEff_skill_barrier", this));
		}

		// クリティカル補正
		if (attackDesc.bIsCritical)
		{
			// Critical and guard multiply and truncate in that order; 100 damage with 1.5 critical
			// and 0.5 guard gives 150, then 75.
			float fValue = attackDesc.damage * attackDesc.fCriticalDmg;
			attackDesc.damage = (int)fValue;
		}

		// ガード補正
		if (attackDesc.bIsGuard)
		{
			float fValue = attackDesc.damage * attackDesc.fGuardDmg;
			attackDesc.damage = (int)fValue;
		}

		//上限より大きいダメージ防止
		if (!BattleDefine.IsAttackHitFlag(attackDesc.atkHitFlag, eAttackHitFlag.Death))	//即死攻撃はダメージを減らさない
		{
			attackDesc.damage = Mathf.Min(attackDesc.damage, c_DAMAGELIMIT);
		}



		// ダメージエフェクト
		int atkUserNo = 0;
		// The attacker's room number and whether the attacker is the local player's own only
		// affect the damage message.
		bool isOwnAttacked = false;
		if (attacker != null)
		{
			var own = PlayerManager.Get().GetUserData(attacker.parameter.userId);
			if (own != null)
			{
				atkUserNo = own.userInfo.room_user_data_no;
			}
			isOwnAttacked = PlayerManager.Get().IsOwn(attacker.parameter.userId);
		}
		// The hit display keys on the original damage, so a hit reduced to 0 by defense or
		// invincibility still flashes and shows its amount.
		if (desc.damage > 0)
		{
			Color color = (attackDesc.attackType == eAttackType.Poison) ? new Color(1.0f, 0f, 1.0f) : Color.red;
			model.SetDamage(color);
			gauge.SetMessage(StatusMessage.eMessageType.Damage, attackDesc.attackType, -attackDesc.damage, isOwnAttacked, atkUserNo);
			if (gaugeSlot)
			{
				gaugeSlot.SetMessage(StatusMessage.eMessageType.Damage, attackDesc.attackType, -attackDesc.damage, isOwnAttacked, atkUserNo);
			}

			// ダメージ設定
			InterfaceManager.Get().SetUnitDamage(this, color);

			// ダメージエフェクト
			EffectDesc desc_EFCT = new EffectDesc("Effect/Prefabs/BtlEff_hit_n", this, attackDesc.tgtCollision);
			// Later checks override the effect file: Death over drain over poison over the plain
			// hit.
			if (attackDesc.attackType == eAttackType.Poison)
			{
				desc_EFCT.filename = "Effect/Prefabs/BtlEff_hit_poison2";
			}
			if (BattleDefine.IsAttackHitFlag(attackDesc.atkHitFlag, eAttackHitFlag.HPSteal) && attacker != null)
			{
				desc_EFCT.filename = "Effect/Prefabs/BtlEff_hit_drain";
			}
			if (BattleDefine.IsAttackHitFlag(attackDesc.atkHitFlag, eAttackHitFlag.Death))
			{
				desc_EFCT.filename = "Effect/Prefabs/BtlEff_hit_death";
				desc_EFCT.dir = eUnitDirection.Left;
			}

			EffectManager.Get().Create3DEffect(desc_EFCT);
		}

		// キャッチ用リアクション
		if (attacker != null)
		{
			// With no attacker the reaction gets job None.
			reaction.SetDamage(attackDesc.attackType, attacker.parameter.job);
		}
		else
		{
			reaction.SetDamage(attackDesc.attackType, eUnitJob.None);
		}

		// 必殺技は強制的にやられる
		if (attackDesc.attackType == eAttackType.Special || attackDesc.attackType == eAttackType.SpLong)
		{
			bSpecialAttacked = true;
		}

		// ショック
		if (BattleDefine.IsAttackHitFlag(attackDesc.atkHitFlag, eAttackHitFlag.Shock))
		{
			// Shock freezes state logic for stopTime through the check in UpdateMain.
			parameter.SetStop(attackDesc.stopTime);
		}

		if (BattleDefine.IsAttackHitFlag(attackDesc.atkHitFlag, eAttackHitFlag.KnockBack))
		{
			// Hit knockback always lasts 1 time unit, with length taken from the attack.
			SetKnockBack(attackDesc.knockLength, 1f);
		}

		//HP吸収
		if (BattleDefine.IsAttackHitFlag(attackDesc.atkHitFlag, eAttackHitFlag.HPSteal) && attacker != null)
		{
			//与ダメージの一定割合を攻撃側が回復する
			int healvalue = MathUtil.RoundToIntDigit3((float)attackDesc.damage * attackDesc.stealRate);
			// Heal runs on this unit with the attacker as target, so the attacker gains damage
			// times stealRate, 20 for 200 at 0.1; this happens before the ResistHP cap below.
			this.Heal(new AttackDesc(healvalue, eAttackType.Heal), attacker);
		}

		//パッシブスキル、ダメージ上限
		if (parameter.hpView <= attackDesc.damage && parameter.hpView > 0)
		{
			// A hit that would bring a living hpView to 0 or below is cut to hpView − 1 when any
			// ResistHP skill exists; with hpView 30 and damage 50 the unit keeps 1 HP.
			var resistHPList = parameter.GetPassiveSkill(eUnitPsvSkill.ResistHP, this, null);
			if (resistHPList.Count > 0)
			{
				//HPを1残す
				attackDesc.damage = parameter.hpView - 1;
			}
		}

		//ここからApply
		// HP
		int beforeHPView = parameter.hpView;
		// Only hpView falls here; hpReal changes later through SetRealHp.
		parameter.hpView = Mathf.Max(parameter.hpView - attackDesc.damage, 0);

		// パーツHP
		string breakPartsMotion = string.Empty;
		var needMotion = false;
		// Part HP is tracked only while above 0; breaking it forces the damage reaction and counts
		// a destroyed part.
		if (attackDesc.tgtCollision != null && attackDesc.tgtCollision.hp > 0)
		{
			attackDesc.tgtCollision.hp = Mathf.Max(attackDesc.tgtCollision.hp - attackDesc.damage, 0);
			if (attackDesc.tgtCollision.hp <= 0)
			{
				bSpecialAttacked = true;

				EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/BtlEff_explosion", this, attackDesc.tgtCollision));

				PlayerManager.Get().AddPartsDestroyed();
				needMotion = true;
				if (attackDesc.tgtCollision.data.motion != null)
				{
					breakPartsMotion = attackDesc.tgtCollision.data.motion;
				}
				if (attackDesc.tgtCollision.data.eff_node != null && attackDesc.tgtCollision.data.eff_node != string.Empty)
				{
					string boneNode = attackDesc.tgtCollision.data.eff_node;
					Transform target = model.GetBoneNode(boneNode);
					if (target != null)
					{
						Transform toEff = null;

						//煙
						toEff = model.SetEffectEX("BtlEff_BosPartsSmoke", target, true);
						// The smoke stays attached to the bone with zero rotation, while the crash
						// effect destroys itself.
						toEff.localPosition = new Vector3(0, 0, 0);
						toEff.gameObject.AddComponent<OmniAutoParticle>();
						toEff.gameObject.GetComponent<OmniAutoParticle>().bZeroRotation = true;

						//爆発
						toEff = model.SetEffectEX("BtlEff_BosPartsCrash", target, false);
						toEff.localPosition = new Vector3(0, 0, 0);
						toEff.gameObject.AddComponent<OmniAutoParticle>();
						toEff.gameObject.GetComponent<OmniAutoParticle>().bAutoDestroy = true;
					}
				}
			}
		}

		// Pending auto-heal from Standby or Attack is queued before the damage so the heal is
		// handled first.
		if (isOwner)
		{
			//回復より先に処理されるようにする
			if (this.GetState() == eUnitState.Standby)
			{
				int healvalue = ((StateStandby)state).ResetAutoHealValue();
				BattlePacketManager.Get().UnitActionPacketAdd(attacker, this, new AttackDesc(healvalue, eAttackType.Heal));
			}
			if (this.GetState() == eUnitState.Attack)
			{
				int healvalue = ((StateAttack)state).ResetAutoHealValue();
				BattlePacketManager.Get().UnitActionPacketAdd(attacker, this, new AttackDesc(healvalue, eAttackType.Heal));
			}
			BattlePacketManager.Get().UnitActionPacketAdd(attacker, this, attackDesc);
		}

		// Mission damage is counted on every client, whether or not it owns the hit.
		BattleManager.Get().MissionCheckDamage(attackDesc.damage);
		if (needMotion)
		{
			BattleManager.Get().MissionIterateDestroyedBossPart();
		}

		// ダメージ
		if (bSpecialAttacked && IsCanceled(needMotion) && attackDesc.damage > 0)
		{
			// A damage state starts only for special or part-breaking hits that the state lets
			// interrupt (forced when a part broke) and that deal more than 0.
			if (breakPartsMotion != string.Empty)
			{
				// 破壊時モーション再生
				SetState(eUnitState.DamagePart, 0f, breakPartsMotion);
			}
			else
			{
				// Without a break motion the plain Damage state is used.
				SetState(eUnitState.Damage);
			}
		}

		//マイページ用被撃統計
		PlayerManager.Get().SetAttackInfo(attacker, this, attackDesc, beforeHPView);
		// Normal hits add support rank points to the defender's own slot.
		if (attackDesc.attackType == eAttackType.Normal && mySlot != null)
		{
			mySlot.AddSupportRankPt(DataManager.config.battle_conf.support_block);
		}
		// Returns the final damage after defense, caps and ResistHP, not the change in hpView.
		return attackDesc.damage;
	}

	public int Heal(AttackDesc desc, UnitController target)
	{
		// クリティカル・ガード設定
		desc.ComputeCriticalAndGuard(this, target);

		// Ownership here depends only on the healer side, unlike Attack.
		int ret = 0;

		//ターゲットと自分、通信可能かどうか。
		bool isOwner = false;
		//自分が回復側の管理者か
		if (parameter.type == eUnitType.Player && PlayerManager.Get().IsOwn(parameter.userId)
			|| parameter.type == eUnitType.Player && PlayerManager.Get().IsHostControll(parameter.userId)
			|| parameter.type == eUnitType.Enemy && PlayerManager.Get().IsHost()
		)
		{
			isOwner = true;
		}

		// 回復
		ret = target.Healed(desc, this, isOwner);

		// Support rank points use the amount actually restored, 0 when the target is at full HP.
		if (mySlot != null)
		{
			// ランク用ポイント加算
			mySlot.AddSupportRankPt(ret);
		}

		return ret;
	}

	/// <summary>
	/// With no healer the message carries room number 0.
	/// </summary>
	public static int HealOther(AttackDesc desc, UnitController target, bool isOwner)
	{
		return target.Healed(desc, null, isOwner);
	}

	public int Healed(AttackDesc desc, UnitController healer, bool isOwner)
	{
		// HP
		int hp = Mathf.Min(desc.damage, parameter.hpMax - parameter.hpView);
		parameter.hpView += hp;

		// クリティカル補正
		if (desc.bIsCritical)
		{
			// Critical is applied after hpView changes, so it alters only desc.damage, which gates
			// the display and goes in the packet; the shown amount stays the clamped hp.
			float fValue = desc.damage * desc.fCriticalDmg;
			desc.damage = (int)fValue;
		}

		// ゲージ
		if (desc.damage > 0)
		{
			int atkUserNo = 0;
			bool isOwnAttacked = false;
			if (healer != null)
			{
				var own = PlayerManager.Get().GetUserData(healer.parameter.userId);
				if (own != null)
				{
					atkUserNo = own.userInfo.room_user_data_no;
				}
				isOwnAttacked = PlayerManager.Get().IsOwn(healer.parameter.userId);
			}
			gauge.SetMessage(StatusMessage.eMessageType.Heal, desc.attackType, hp, isOwnAttacked, atkUserNo);
			if (gaugeSlot != null)
			{
				gaugeSlot.SetMessage(StatusMessage.eMessageType.Heal, desc.attackType, hp, isOwnAttacked, atkUserNo);
			}

			// 回復エフェクト
			EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/BtlEff_recover", this));
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.RECOVER);
		}

		if (isOwner)
		{
			//待機中の自動回復値を先にパケットに積む
			if (this.GetState() == eUnitState.Standby)
			{
				// Pending Standby auto-heal is queued ahead of this heal.
				int healvalue = ((StateStandby)state).ResetAutoHealValue();
				BattlePacketManager.Get().UnitActionPacketAdd(healer, this, new AttackDesc(healvalue, eAttackType.Heal));
			}
			BattlePacketManager.Get().UnitActionPacketAdd(healer, this, desc);
		}

		// Returns the amount actually added to hpView.
		return hp;
	}


	/// <summary>
	/// リアルHPを反映する.
	/// 死亡時には撃破ボーナスの計算と他ユニットへの死亡通知を行う。
	/// </summary>
	/// <param name="actType">元のアクションの種類。</param>
	/// <param name="type">アクション発生元の種類。</param>
	/// <param name="hp">変更リアルHP。</param>
	/// <param name="attacker">元のアクション発生側アクター。</param>
	public void SetRealHp(ePacketActionType actType, ePacketCommonUnitType type, int hp, UnitController attacker)
	{
		// 死亡済みの場合は補正しない。
		if (parameter.hpReal <= 0)
		{
			// A unit whose hpReal already reached 0 is never changed again here, so ExecContinue
			// cannot revive it.
			return;
		}

		int beforViewHp = this.parameter.hpView;

		// 死亡判定
		if (parameter.hpReal > 0 && hp <= 0)
		{
			// 撃破ボーナス
			if (parameter.type == eUnitType.Enemy)
			{
				// An enemy's kill bonus is its type's mana plus param_i1 of every ManaBonus skill
				// on a player attacker.
				parameter.deadManaBonus = this.parameter.enemyTypeInfo.mana;
				// 敵対したプレイヤーからのスキルブーストがいないか？
				if (attacker != null && attacker.parameter.type == eUnitType.Player)
				{
					var boostList = attacker.parameter.GetPassiveSkill(eUnitPsvSkill.ManaBonus);
					foreach (var pinfo in boostList)
					{
						parameter.deadManaBonus += pinfo.param_i1;
					}
				}

				// Death from a Goal source marks a bomb death, plays an explosion, records a goal
				// attack and drops the mana bonus to 0.
				parameter.isBombDead = type == ePacketCommonUnitType.Goal;
				if (parameter.isBombDead)
				{
					EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/BtlEff_explosion", this));

					// kill goal.
					PlayerManager.Get().GoalAttacked();

					parameter.deadManaBonus = 0;
				}
			}

			if (parameter.type == eUnitType.Player)
			{
				// A player unit's bonus is the sum of param_i2 over its own ManaBonus skills.
				parameter.deadManaBonus = 0;

				// スキルブーストがあるか?
				var boostList = parameter.GetPassiveSkill(eUnitPsvSkill.ManaBonus);
				foreach (var pinfo in boostList)
				{
					parameter.deadManaBonus += pinfo.param_i2;
				}
			}

			// 回復時には発言しない
			if (actType != ePacketActionType.Heal)
			{
				// plyer and enemy : dead
				var pplayer = BattleManager.Get().GetAllUnitList(eUnitType.Player);
				// Death is reported to every other unit on both sides unless the action was a
				// Heal.
				for (int i = 0; i < pplayer.Count; i++)
				{
					var controller = pplayer[i];
					if (controller != null && controller != this)
					{
						Debug.Log("controller.parameter.NotifyDeadUnit, "+parameter.hpReal +" / "+hp);
						controller.parameter.NotifyDeadUnit(this);
					}
				}

				var penemy = BattleManager.Get().GetAllUnitList(eUnitType.Enemy);
				for (int i = 0; i < penemy.Count; i++)
				{
					var controller = penemy[i];
					if (controller != null && controller != this)
					{
						controller.parameter.NotifyDeadUnit(this);
					}
				}
			}
		}

		// 回復でHP0が送られた場合は反映しない
		if (actType == ePacketActionType.Heal && parameter.hpReal > 0 && hp == 0)
		{
			// 何もしない
		}
		else
		{
			// A Heal carrying 0 for a living unit is ignored; any other value is written to both
			// hp fields.
			if (parameter.hpReal > 0 && hp <= 0)
			{

				//先にサーバー処理
				PlayerManager.Get().AddDeadInfo(this);

				// Penalty time and the death counter grow only for units this client owns.
				bool isOwner = PlayerManager.Get().IsOwn(this.parameter.userId);
				//自分が管轄しているユニットが死んだ時にカウントする。
				if (isOwner)
				{
					BattleManager.Get().IteratePenaltyTime_Unit();
					BattleManager.Get().m_sAllDeadNum++;
					InterfaceManager.Get().setDeadCount(BattleManager.Get().m_sAllDeadNum);
				}


			}
			parameter.hpView = hp;
			parameter.hpReal = hp;
		}

		// Hit counters change only for Attack actions with a known attacker; self-hits are
		// flagged.
		if (actType == ePacketActionType.Attack
			&& attacker != null
		)
		{
			bool bMyself = false;
			if (attacker == this)
			{
				bMyself = true;
			}
			// incliment the counter of attack hit of attacker.
			attacker.parameter.AddAtkHitCount(bMyself);

			// incliment the counter of was-attacked of target.
			parameter.AddAtkedCount(attacker, bMyself);
		}
	}

	//エンコードメモ
	//浮動少数点からサーバー用少数点にするために。
	private int FloatToPacketVal(float val)
	{
		// Values are sent as fixed point with four decimals: 1.5 becomes 15000 and 0.33333 becomes
		// 3333, read back as 0.3333.
		return Mathf.RoundToInt(val * 10000);
	}
	private float PacketValToFloat(int val)
	{
		return ((float)val) / 10000f;
	}
	/// <summary>
	/// ActionStatusを示す引数配列を作る
	/// </summary>
	public int[] CreateActionStatus(
		int atkStatFlag,
		int protectFlag,
		bool isReset,
		AttackStatusTime time,
		int poison_dmg,
		float poison_time,
		float slow_rate,
		float atk_rate,
		float def_near,
		float def_far,
		float atk_speed,
		float range,
		float regene_rate,
		float regene_time,
		UnitController pAtkTarget,                  //アタックステータスを防御するか
		bool is_passive = false,                    //パッシブから発動したATKステータスかどうか
		float atk_tribe = 1f,						//種族。
		float defnear_tribe = 1f,					//種族
		float deffar_tribe = 1f,					//種族。
		int target_tribe = 0						//対象となる種族
		)
	{

		// Record layout, read back in the same order by SetActionStatus: status flag, protect
		// flag, reset bit when protect is set, time type and value when needed, values for each
		// set flag, passive bit, masked bit, end signal.
		List<int> param_list = new List<int>();

		//このターンの状態
		bool isEndChecked = false;

		if (pAtkTarget != null)
		{
			// The flag before masking is kept to tell afterwards whether any resist skill removed
			// something.
			int flag = atkStatFlag;

			// マスクリストを作成
			List<PassiveSkillInfo> pinfoList = BattleManager.Get().SearchUnitPassiveSkill(new eUnitPsvSkill[]
			{
				//マイPT
				eUnitPsvSkill.ResistStatusMyPartyAll,
				eUnitPsvSkill.ResistStatusMyPartyJob,
				eUnitPsvSkill.ResistStatusMyPartyTribe,

				//エネミー範囲
				eUnitPsvSkill.ResistStatusAtkAreaAll,
				eUnitPsvSkill.ResistStatusAtkAreaJob,
				eUnitPsvSkill.ResistStatusAtkAreaTribe,

			}, pAtkTarget.parameter.type, pAtkTarget,true);
			// 自分からのマスクリスト追加
			var myPinfoList = pAtkTarget.parameter.GetPassiveSkill(eUnitPsvSkill.ResistStatusByChance, pAtkTarget,null);
			// The target's own chance-based resist skills join the party and area skills found for
			// its side.
			for (int j = 0; j < myPinfoList.Count; j++)
			{
				pinfoList.Add(myPinfoList[j]);
			}


			//1件以上ある場合、マスク計算を行う
			if (pinfoList.Count > 0)
			{
				// Chances from all skills are summed per status, and the masks are ORed together.
				float pinfo_param_f1_all = 0;
				float pinfo_param_f2_all = 0;
				float pinfo_param_f3_all = 0;

				float pinfo_param_atk = 0;
				float pinfo_param_def = 0;

				int pinfo_param_i1 = 0;

				//確率判定チェック:味方
				for (int cnt = 0; cnt < pinfoList.Count; cnt++)
				{
					PassiveSkillInfo pinfo = pinfoList[cnt];

					// ステータスマスク
					pinfo_param_i1 |= pinfo.param_i1;

					//確率判定チェック
					pinfo_param_f1_all += pinfo.param_f1;
					pinfo_param_f2_all += pinfo.param_f2;
					pinfo_param_f3_all += pinfo.param_f3;

					pinfo_param_atk += pinfo.param_atk;
					pinfo_param_def += pinfo.param_def;
				}

				//確率判定チェック
				if (!BattleDefine.CheckHitChance(pinfo_param_f1_all))
				{
					// Each status leaves the mask when its summed chance fails, so it is not
					// removed from atkStatFlag: f1 poison, f2 slow, f3 blind, atk silent, def
					// stun; the surviving mask is then cleared from atkStatFlag.
					pinfo_param_i1 = BattleDefine.DelAttackStatusFlag(pinfo_param_i1, eAttackStatusFlag.Poison);
				}
				if (!BattleDefine.CheckHitChance(pinfo_param_f2_all))
				{
					pinfo_param_i1 = BattleDefine.DelAttackStatusFlag(pinfo_param_i1, eAttackStatusFlag.Slow);
				}
				if (!BattleDefine.CheckHitChance(pinfo_param_f3_all))
				{
					pinfo_param_i1 = BattleDefine.DelAttackStatusFlag(pinfo_param_i1, eAttackStatusFlag.Blind);
				}
				if (!BattleDefine.CheckHitChance(pinfo_param_atk))
				{
					pinfo_param_i1 = BattleDefine.DelAttackStatusFlag(pinfo_param_i1, eAttackStatusFlag.Silent);
				}
				if (!BattleDefine.CheckHitChance(pinfo_param_def))
				{
					pinfo_param_i1 = BattleDefine.DelAttackStatusFlag(pinfo_param_i1, eAttackStatusFlag.Stun);
				}

				// 反映
				atkStatFlag &= ~pinfo_param_i1;
			}

			// 無効判定
			if (flag != atkStatFlag)
			{
				// Marks that resistance removed at least one status, which later shows the guard
				// effect.
				isEndChecked = true;
			}
		}

		// 状態フラグ
		param_list.Add(atkStatFlag);
		// 無敵フラグ
		param_list.Add(protectFlag);
		// 再設定
		if (protectFlag != 0)
		{
			// The reset bit exists only when protectFlag is non-zero; the reader assumes reset is
			// true when it is missing.
			param_list.Add(isReset ? 1 : 0);
		}
		// 残り時間
		if (atkStatFlag != 0 || (protectFlag != 0 && !isReset))
		{
			// Time is written when any status remains or a protect flag is set without reset, and
			// its value only for Time or Wave types.
			param_list.Add((int)time.type);
			if (time.type == eAttackStatusTime.Time || time.type == eAttackStatusTime.Wave)
			{
				param_list.Add(FloatToPacketVal(time.value));
			}
		}

		// 状態＆無敵
		if (atkStatFlag != 0)
		{
			// 毒
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.Poison))
			{
				// Per-status values follow in this fixed order; the reader must check flags in the
				// same order.
				param_list.Add(poison_dmg);
				param_list.Add(FloatToPacketVal(poison_time));
			}

			// 遅延
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.Slow))
			{
				param_list.Add(FloatToPacketVal(slow_rate));
			}

			// 攻撃力
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.AttackPow))
			{
				param_list.Add(FloatToPacketVal(atk_rate));
			}

			// 防御力
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.Defense))
			{
				param_list.Add(FloatToPacketVal(def_near));
				param_list.Add(FloatToPacketVal(def_far));
			}

			// 攻撃速度
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.AtkSpeed))
			{
				param_list.Add(FloatToPacketVal(atk_speed));
			}

			// 射程
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.Range))
			{
				param_list.Add(FloatToPacketVal(range));
			}

			// 自然治癒
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.Regeneraion))
			{
				param_list.Add(FloatToPacketVal(regene_rate));
				param_list.Add(FloatToPacketVal(regene_time));
			}

			//種族攻撃力
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.AttackTribe))
			{
				// AttackTribe writes atk_rate again, so with AttackPow also set the same rate
				// appears twice.
				param_list.Add(target_tribe);
				param_list.Add(FloatToPacketVal(atk_tribe));
				param_list.Add(FloatToPacketVal(atk_rate));
			}

			//種族防御力
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.DefenseTribe))
			{
				// DefenseTribe repeats def_near and def_far after its tribe factors.
				param_list.Add(target_tribe);
				param_list.Add(FloatToPacketVal(defnear_tribe));
				param_list.Add(FloatToPacketVal(deffar_tribe));
				param_list.Add(FloatToPacketVal(def_near));
				param_list.Add(FloatToPacketVal(def_far));
			}
		}

		//パッシブによって受け取ったステータスか？
		if (is_passive == true)
		{
			// Passive and masked bits are always present, so every record has at least six ints.
			param_list.Add(1);
		}
		else
		{
			param_list.Add(0);
		}

		//終了判定があるときは立ててる。ログ用
		if (isEndChecked == true)
		{
			// 防御によって、マスクされたフラグかどうか
			param_list.Add(1);
		}
		else
		{
			param_list.Add(0);
		}

		// End signal closes the record, so several records can be chained by PackingActionStatus.
		param_list.Add(BattleDefine.ActionStatusEndSignal);

		return param_list.ToArray();
	}

	/// <summary>
	/// 送信パラメータを合体させる
	/// </summary>
	public int[] PackingActionStatus(int[] src_param_list, int[] add_param_list)
	{
		// When one side is null the other array is returned as is; both null gives null.
		if (src_param_list == null)
		{
			return add_param_list;
		}
		if (add_param_list == null)
		{
			return src_param_list;
		}

		// Source records come first, then the added ones, so the reader applies them in that
		// order.
		int[] param_list = new int[src_param_list.Length + add_param_list.Length];
		System.Array.Copy(src_param_list, param_list, src_param_list.Length);
		System.Array.Copy(add_param_list, 0, param_list, src_param_list.Length, add_param_list.Length);
		return param_list;
	}

	/// <summary>
	/// ActionStatusを反映する
	/// </summary>
	public void SetActionStatus(int[] param_list, UnitController attacker)
	{
		// Without an attacker nothing is applied, because the poison owner id comes from the
		// attacker.
		if (attacker == null)
		{
			return;
		}

		// 展開
		int cnt = 0;
		// Each pass reads one record; the final element, an end signal, cannot start a new one.
		while (cnt < param_list.Length - 1 /* 一番最後は無視 */)
		{
			// 状態フラグ
			int flag = param_list[cnt++];
			// 強制フラグ
			int override_flag = param_list[cnt++];

			// 再設定
			bool reset = true;
			// Reset defaults to true when override_flag is 0, matching the writer, which then
			// omits it.
			if (override_flag != 0)
			{
				reset = (param_list[cnt++] > 0);
			}

			// 残り時間
			AttackStatusTime time = new AttackStatusTime();
			// This condition must match CreateActionStatus exactly, or every following field
			// shifts.
			if (flag != 0 || (override_flag != 0 && !reset))
			{
				time.type = (eAttackStatusTime)param_list[cnt++];
				if (time.type == eAttackStatusTime.Time || time.type == eAttackStatusTime.Wave)
				{
					time.value = PacketValToFloat(param_list[cnt++]);
				}
			}

			// 状態
			int poison_dmg = 0;
			float poison_time = 0f;
			long poison_userid = attacker.parameter.userId;
			float slow_rate = 0f;
			// Multipliers default to 1 and rates to 0 when their flags are absent.
			float atk_rate = 1f;
			float def_near = 1f;
			float def_far = 1f;
			float atk_speed = 1f;
			float range = 1f;
			float regene_rate = 0f;
			float regene_time = 0f;
			int atk_target_tribe = 0;
			float atk_tribe = 1f;
			float def_near_tribe = 1f;
			float def_far_tribe = 1f;
			if (flag != 0)
			{
				if (BattleDefine.IsAttackStatusFlag(flag, eAttackStatusFlag.Poison))
				{
					poison_dmg = param_list[cnt++];
					poison_time = PacketValToFloat(param_list[cnt++]);
				}
				if (BattleDefine.IsAttackStatusFlag(flag, eAttackStatusFlag.Slow))
				{
					slow_rate = PacketValToFloat(param_list[cnt++]);
				}
				if (BattleDefine.IsAttackStatusFlag(flag, eAttackStatusFlag.AttackPow))
				{
					atk_rate = PacketValToFloat(param_list[cnt++]);
				}
				if (BattleDefine.IsAttackStatusFlag(flag, eAttackStatusFlag.Defense))
				{
					def_near = PacketValToFloat(param_list[cnt++]);
					def_far = PacketValToFloat(param_list[cnt++]);
				}
				if (BattleDefine.IsAttackStatusFlag(flag, eAttackStatusFlag.AtkSpeed))
				{
					atk_speed = PacketValToFloat(param_list[cnt++]);
				}
				if (BattleDefine.IsAttackStatusFlag(flag, eAttackStatusFlag.Range))
				{
					range = PacketValToFloat(param_list[cnt++]);
				}
				if (BattleDefine.IsAttackStatusFlag(flag, eAttackStatusFlag.Regeneraion))
				{
					regene_rate = PacketValToFloat(param_list[cnt++]);
					regene_time = PacketValToFloat(param_list[cnt++]);
				}
				if (BattleDefine.IsAttackStatusFlag(flag, eAttackStatusFlag.AttackTribe))
				{
					atk_target_tribe = param_list[cnt++];
					atk_tribe = PacketValToFloat(param_list[cnt++]);
					// AttackTribe's rate replaces any rate read under AttackPow.
					atk_rate = PacketValToFloat(param_list[cnt++]);
				}
				if (BattleDefine.IsAttackStatusFlag(flag, eAttackStatusFlag.DefenseTribe))
				{
					atk_target_tribe = param_list[cnt++];
					def_near_tribe = PacketValToFloat(param_list[cnt++]);
					def_far_tribe = PacketValToFloat(param_list[cnt++]);
					def_near = PacketValToFloat(param_list[cnt++]);
					def_far = PacketValToFloat(param_list[cnt++]);
				}
			}

			//パッシブから送られたステータスかどうか
			int isPassive_i = param_list[cnt++];
			bool isPassive = isPassive_i > 0 ? true : false;

			//攻撃で防御した場合.
			int pinfo_param_end = param_list[cnt++];
			// A masked record shows the guard effect even when nothing remains to apply.
			if (pinfo_param_end > 0)
			{
				//エフェクト.
				EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/BtlEff_guard", this, eUnitDirection.Left));
				Singleton<SoundManager>.GetInstance().PlaySE(eSound.GUARD);
			}

			// 終端まで検索
			while (cnt < param_list.Length)
			{
				// Values are applied only once the end signal is found; the scan moves past
				// leftover fields to it, then the next record begins.
				if (param_list[cnt++] == BattleDefine.ActionStatusEndSignal)
				{
					//値を適用する
					parameter.SetStatusFlag(
						flag,
						override_flag,
						reset,
						time,
						poison_dmg,
						poison_time,
						poison_userid,
						slow_rate,
						atk_rate,
						def_near,
						def_far,
						atk_speed,
						range,
						regene_rate,
						regene_time,
						atk_tribe,
						def_near_tribe,
						def_far_tribe,
						atk_target_tribe,
						isPassive       //パッシブから発動したステータスかどうか
					);

					// スタンはステートに関係するため特別
					if (parameter.IsStatus(eAttackStatusFlag.Stun) && IsCanceled(bIsSelfStun))
					{
						// Stun forces a state change when the state can be interrupted, forced if
						// bIsSelfStun, which is cleared after use.
						SetState(eUnitState.Stun);
						bIsSelfStun = false;
					}
					break;
				}
			}
		}
	}

	public void SetKnockBack(float length, float time, bool bAtkGoal = false)
	{
		// ノックバック無効化パッシブ
		List<PassiveSkillInfo> pinfoList = parameter.GetPassiveSkill(eUnitPsvSkill.DisableKnockBack);
		bool bEnable = true;
		// DisableKnockBack cancels knockback with a guard effect unless it comes from a goal
		// attack; the effect plays for player units too.
		if (pinfoList.Count > 0 && !bAtkGoal)
		{
			bEnable = false;

			// 防がれている効果
			EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/BtlEff_guard", this, eUnitDirection.Left));
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.GUARD);
		}

		// Only enemies get knockback; a time of 0 does nothing because UpdatePost checks knockTime
		// above 0.
		if (parameter.type == eUnitType.Enemy && bEnable)
		{
			this.knockLength = length;
			this.knockTime = this.knockTimeMax = time;
		}
	}

	/// <summary>
	/// ソロモード移行時の処理をリアクションとステートへ伝える
	/// </summary>
	public void ExecSoloMode()
	{
		//状態異常個別検査
		this.reaction.ExecSoloMode();
		//ステート個別バインド関数
		if (this.state != null)
		{
			// The reaction always gets the call; the state only if one exists.
			this.state.ExecSoloMode();
		}
	}

	/// <summary>
	/// コンテニュー有効時の復活処理
	/// </summary>
	public void ExecContinue()
	{
		// Revives through the Heal path with hpMax; a unit already at hpReal 0 is left unchanged
		// and is then dismissed.
		SetRealHp(ePacketActionType.Heal, ePacketCommonUnitType.User, parameter.hpMax, null);
		parameter.ResetStatus();

		if (parameter.hpReal <= 0)
		{
			Dismiss();
		}
	}
	/// <summary>
	/// 指定時間だけ無敵状態にする
	/// </summary>
	public void BeInvincible(float fTime)
	{
		AttackDesc heal = new AttackDesc(0, eAttackType.SpHeal);
		// A zero-amount SpHeal from this unit to itself carries the Invincible flag for fTime
		// seconds in param_list.
		int status = BattleDefine.AddAttackStatusFlag(0, eAttackStatusFlag.Invincible);
		AttackStatusTime endtime = new AttackStatusTime();
		endtime.type = eAttackStatusTime.Time;
		endtime.value = fTime;
		// Passing this as pAtkTarget lets this unit's resist skills mask the status, as for any
		// other status.
		heal.param_list = this.CreateActionStatus(status, 0, true, endtime, 0, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, this);
		// Zero heal amount shows no number; the packet is still queued when this client owns the
		// unit.
		Heal(heal, this);
	}

	//パッシブスキル66による回復時間
	public float ComputeHealTime_Passive66()
	{
		float ret = 0;
		List<float> lst = new List<float>();
		// With no passive-66 entries the unit's own heal_time is used unchanged, even when it is 0
		// or less.
		if (this.Passive66HealTime.Count <= 0)
		{
			return this.parameter.heal_time;
		}
		//全部の回復クールタイムの列
		for (int i = 0; i < Passive66HealTime.Count; i++)
		{
			lst.Add(Passive66HealTime[i]);
		}
		//自分のやつ
		if (this.parameter.heal_time > 0)
		{
			// Own heal_time joins the mix only when positive.
			lst.Add(this.parameter.heal_time);
		}

		//各回復間隔を合成する
		if (lst.Count > 0)
		{
			//すべての値をかける
			float matetime = 1;
			for (int i = 0; i < lst.Count; i++)
			{
				matetime = matetime * lst[i];
			}
			//すべての値を足す
			float addtime = 0;
			for (int i = 0; i < lst.Count; i++)
			{
				addtime = addtime + (matetime / lst[i]);
			}

			if (addtime > 0)
			{
				// product / Σ(product / tᵢ) equals 1 / Σ(1/tᵢ), the rate of all heals running in
				// parallel: intervals 2 and 3 give 6 / (3 + 2) = 1.2.
				ret = matetime / addtime;
			}
		}

		return ret;
	}

	// 指定の罠に拘束されているか
	public bool IsTrapped(Trap pSomeTrap)
	{
		// Compared by reference against the traps added through SetTrap.
		return pTrappedList.Contains(pSomeTrap);
	}

	// unitの罠リストに罠を追加
	public void SetTrap(Trap pSomeTrap)
	{
		// No duplicate check, so one trap can be listed more than once.
		pTrappedList.Add(pSomeTrap);
	}

	// 定型ボイス
	private void callPV_pinch() {
		// Each fixed voice forwards a key string to callPV.
		callPV("pinch");
	}
	private void callPV_GOODJOB() {
		callPV("GOODJOB");
	}
	private void callPV_yorosiku() {
		callPV("yorosiku");
	}

	private void callPV(string msg)
	{
		//自分のポジション上に出す声
		Vector3 vpos = new Vector3(this.myTransform.position.x, this.myTransform.position.y + 1.0f, -120);
		// Shown 1 unit above the unit at z −120, tagged with the owner's user id.
		InterfaceManager.Get().SetPlaceVoice(this.parameter.userId, msg, vpos);
	}
}
