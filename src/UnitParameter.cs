/*
 * Holds and computes the battle parameters of one player or enemy unit. Initialize copies master
 * data into fields, adjusted by player upgrade data or by enemy-set multipliers, seeds two
 * per-unit random generators and resolves skill info; InitCollision must follow before UpdateMain
 * runs, because UpdateMain walks the collision array it builds. Each frame UpdateMain advances
 * stay time and ticks regeneration, poison and durations on the status list that SetStatusFlag
 * fills, while ExecSectionBonus counts down wave-based entries. Battle events (SetSectionNo,
 * NotifyDeadUnit, AddAtkHitCount, AddAtkedCount) store passive-skill results in temporary rate
 * fields, and GetAttackRate, GetDefense, GetAttackSpeed and GetMoveRate combine those fields, own
 * and allied passive skills and active statuses, clamping each part and the total against
 * BattleDefine limits that differ for player and enemy units.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------
//　ユニットパラメータ
//--------------------------------
public class UnitParameter
{
	// 乱数生成器の取得
	public OmniRandom GetOmniRandom( eUnitParamRandom eRandomId )
	{
		// Indexes the generator list by the enum's integer value; Initialize creates exactly two
		// generators, so only indexes 0 and 1 exist, and calling this before Initialize finds an
		// empty list and throws.
		return m_pRandomGen[(int)eRandomId];
	}

	//--------------------
	//  メンバ変数
	//--------------------
	// ユニットの管理情報
	public eUnitType		type;
    /// <summary>
    /// Master unit ID, used in Initialize to look up either the player or the enemy master record
    /// depending on type.
    /// </summary>
    public int              unitId;
    /// <summary>
    /// Owning user's ID; compared with PlayerManager.IsOwn for skill use and poison reporting, and
    /// with other units' userId to find same-party support skills and to count a user's units on
    /// stage.
    /// </summary>
    public long             userId;
    public long             dataId;	// プレイヤーの所持ID
	public int				offsetKey;
	/// <summary>
	/// Default state chosen in Initialize: Standby for player units, MoveRoute for enemy units.
	/// </summary>
	public eUnitState		defState;

	//マスタ参照ポインタ
	UnitController			parent;
	/// <summary>
	/// Master info for this unit, set in Initialize from the player or enemy master record; most
	/// read-only properties below dereference it, so they throw if read before Initialize.
	/// </summary>
	UnitMstInfo				baseInfo;
	public EnemyInfo		enemyInfo;		//ゲーム中のLv情報等
	public EnemyTypeInfo	enemyTypeInfo;	//ゲーム中のLv情報等

	// ユニットの基礎パラメーター
	public int				hpView;			// 表示HP
	/// <summary>
	/// hpView, hpReal and hpMax are all set together in Initialize; passive-skill HP conditions,
	/// IsPinch and the per-HP bonuses read hpView, while the event handlers test hpReal to decide
	/// whether the unit is still alive.
	/// </summary>
	public int				hpReal;			// 生のHP
	public int				hpMax;			// 最大HP
    /// <summary>
    /// Base attack before any rate is applied; GetAttack multiplies it by GetAttackRate. Initialize
    /// overwrites it with the upgraded value for players or the enemy-set scaled value for enemies,
    /// and SetParameter can replace it.
    /// </summary>
    int                     attack;			// 攻撃力(基礎)
    int                     atkHitCount;    // 攻撃ヒット回数
    int                     atkedCount;     // 被撃ヒット回数
	float					atkTime;		// 攻撃回数時間(基礎)
	float					movSpeed;		// 移動スピード(基礎)
	float					atkRange0;		// 攻撃範囲０
	float					atkRange1;		// 攻撃範囲１
	eAttackRangeType		atkRangeType;	// 攻撃範囲種別
	float					atkRangeOffset;	// 攻撃範囲オフセット
	float					modelScale;		// ユニットのスケール
	BulletInfo				bulletInfo;		// 弾情報
	int						cost;			// コスト
	UnitRarity				rarity;			// レア属性

	// 上記を一時的に書き換えた値
    float tmpAtkRateForPsv45;		//45:自分が攻撃命中した時、攻撃力が上昇or下降
    /// <summary>
    /// With the attack field above, these hold passive-skill bonuses gathered during battle: the
    /// Atk and Def fields are additive deltas where 0 is neutral, the AtkTime and Move fields are
    /// multiplicative factors where 1 is neutral. Initialize resets them, and GetSkillAttackRate,
    /// GetSkillDefenseRate, GetSkillAttackTimeRate and GetMoveRate fold them into the final rates.
    /// </summary>
    float tmpDefRateForPsv46;		//46:自分が攻撃命中した時、防御力が上昇or下降
    float tmpAtkTimeRateForPsv47;	//47:自分が攻撃命中した時、攻撃時間が短くor長くなる
    float tmpAtkRateForPsv48;		//48:自分が攻撃された時、攻撃力が上昇or下降
    float tmpDefRateForPsv49;		//49:自分が攻撃された時、防御力が上昇or下降
    float tmpAtkTimeRateForPsv50;	//50:自分が攻撃された時、攻撃時間が短くor長くなる
    float tmpAtkRateForPsv51;		//51:全味方or全ての敵と戦った時、攻撃力が上昇or下降
    float tmpDefRateForPsv52;		//52:全味方or全ての敵と戦った時、防御力が上昇or下降
    float tmpAtkTimeRateForPsv53;	//53:全味方or全ての敵と戦った時、攻撃時間が短くor長くなる
    float tmpMoveRateForPsv54;		//54:全味方or全ての敵と戦った時、移動速度が上昇or下降
    float tmpAtkRateForPsv57;		//57:ウェーブを超えるごとに、自身の攻撃力が上昇
    float tmpDefRateForPsv57;		//57:ウェーブを超えるごとに、自身の防御力が上昇
    float tmpAtkTimeRateForPsv57;	//57:ウェーブを超えるごとに、自身の攻撃間隔が短くなる

	// 演出用
	public string			skillVoice;	//スキルボイス

	/// <summary>
	/// Remaining stop time in seconds; while positive, UpdateMain only counts it down and skips all
	/// status processing.
	/// </summary>
	public float			stopTime;	// 動きを止めた時間
	public bool				isHide;
	public eUnitDirection	direction;	// ユニットの向き
    public eUnitState       reqState;   // 予約した要求ステート

	/// <summary>
	/// Auto-heal interval copied from master data for player units only; enemy units keep the
	/// default value.
	/// </summary>
	float					autoHealTime;	// 自動回復時間
	/// <summary>
	/// Attack cooldown measured on the stayTime clock: StartAttack sets it and IsEnableAttackTime
	/// compares against it, so it never depends on real time.
	/// </summary>
	float					nextAttackTime;	// 次の攻撃可能になる時間
	/// <summary>
	/// Seconds spent on the battlefield, advanced every UpdateMain call even while stopped; it is
	/// the clock for attack cooldown and for the StayUp passive, which reaches its full effect at
	/// 120 seconds.
	/// </summary>
	public float			stayTime;		// 戦場への滞在時間
	public bool				isBombDead;
	public int				deadManaBonus;	// 死亡時ボーナス
	public bool				isOperated;	// 人間が操作できるか？
	public bool				isGoalWarning;	// ゴール死亡間近の警告

	public ActiveSkillInfo		atvSkillInfo;
	public PassiveSkillInfo[]	psvSkillList;
	public int					atvSkillLevel;		// アクティブスキルLv

	public string				flavor;			// フレーバー
	public ReactionSetInfo		reaction_set;


	public int					curGoalAttackId;

	/// <summary>
	/// Per-part collision data built by InitCollision; UpdateMain iterates it every frame, so it
	/// must be built before the first update.
	/// </summary>
	UnitCollision[]				collision_work;	// コリジョン情報

	/// <summary>
	/// Starts at -1 so the first SetSectionNo call, even with section 0, is seen as a change and
	/// applies the section-start passive.
	/// </summary>
	int section_no = -1;	// 現在のセクション番号

	/// <summary>
	/// Created empty; Initialize clears it and adds two generators, so calling Initialize again
	/// does not grow the list.
	/// </summary>
	List<OmniRandom>			m_pRandomGen = new List<OmniRandom>();	// 乱数生成器

	//--------------------
	//  メソッド
	//--------------------
	public UnitMstInfo getUnitMstInfo()
	{
		return baseInfo;
	}

	/// <summary>
	/// True only for a player unit owned by the local player that is neither silenced nor stunned
	/// and whose active-skill mana cost is within the current mana; a unit with no active skill has
	/// cost 0, so it passes the mana check.
	/// </summary>
	public bool enable_skill
	{
		get
		{
			if( this.type != eUnitType.Player ) {
				return false;
			}
			if( PlayerManager.Get().IsOwn(this.userId) == false ) {
				return false;
			}
			if( this.IsStatus(eAttackStatusFlag.Silent) ) {
				return false;
			}
			if( this.IsStatus(eAttackStatusFlag.Stun) ) {
				return false;
			}
			return (this.skill_cost <= PlayerManager.Get().GetMana());
		}
	}

	//----- 自動回復時間 -----
	public bool IsEnableAutoHealWhenAttacking()
	{
		// Requires both an active RegeneWhenAttacking passive and a positive auto-heal time;
		// enemies never get a heal time from Initialize, so for them the second test decides
		// unless SetAutoHealTime was called.
		List<PassiveSkillInfo>	resultlist = this.GetPassiveSkill(eUnitPsvSkill.RegeneWhenAttacking, parent, null);
		if( resultlist.Count > 0 && autoHealTime > 0.0f ) {
			return true;
		}

		return false;
	}
	public float GetAutoHealTime()						{ return autoHealTime; }
	public void SetAutoHealTime( float fNewTime )		{ autoHealTime = fNewTime; }


	public UnitController			getUnitController()		{ return parent; }

	//----- 基本パラメタ -----
	public float	attack_range0	{ get{ float fRange=atkRange0;	if(this.attack_range_type==eAttackRangeType.Add)fRange+=GetAddRange();	return fRange; } }
	/// <summary>
	/// Both range getters add the status range bonus from GetAddRange only when the range type is
	/// Add; with any other type the base range is returned unchanged.
	/// </summary>
	public float	attack_range1	{ get{ float fRange=atkRange1;	if(this.attack_range_type==eAttackRangeType.Add)fRange+=GetAddRange();	return fRange; } }
	public float	attack_range_offset	{ get{ return atkRangeOffset; } }
	public eAttackRangeType	attack_range_type	{ get{ return atkRangeType; } }
	public int		mana_cost		{ get{ return cost; } }
	public int		move_cost		{ get{ return 0; } }
	/// <summary>
	/// Half of the mana cost, truncated toward zero: a cost of 15 gives 7.5, returned as 7.
	/// </summary>
	public int		return_cost		{ get{ return (int)(cost * 0.5f); } }
	public int		skill_cost		{ get{ return this.atvSkillInfo==null ? 0 : this.atvSkillInfo.mana_cost; } }
    public UnitRarity   unit_rarity     { get{ return rarity; } }
	public int		block			{ get{ return 1; } }
	public float	heal_time		{ get{ return autoHealTime; } }
	public eUnitJob	job				{ get{ return (eUnitJob)baseInfo.job; } }
	public eUnitTribe	tribe			{ get{ return (eUnitTribe)baseInfo.tribe; } }
	public eUnitWeapon	weapon			{ get{ return (eUnitWeapon)baseInfo.weapon; } }
	public string	AttackSe		{ get{ return baseInfo.se_attack; } }
	public eUnitEffectType		effect			{ get{ return (eUnitEffectType)baseInfo.effect; } }
	public BulletInfo	bullet_info		{ get{ return bulletInfo; } }
	public float	bullet_y		{ get{ return baseInfo.bullet_y; } }
	public UnitCollision[] collision_list{ get{ return collision_work; } }
	public float	scale			{ get{ return modelScale; } }
	public string	name			{ get{ return baseInfo.name; } }
    /// <summary>
    /// Uses the master scale, not modelScale, so a scale changed elsewhere does not move the gauge
    /// height.
    /// </summary>
    public float    gauge_y         { get { return baseInfo.gauge_y * baseInfo.scale; } }

	//------------------------
	//  初期化
	//------------------------
	// @param t    ユニットの陣営
	// @param unitid    マスタID
	// @param userid    ユーザーID
	// @param dataid    所持ユニットID
	// @param controller    オーナーのポインタ
	public void Initialize( eUnitType t, int unitid, long userid, long dataid, UnitController controller )
	{
		// パラメータ値の取得
		type     = t;
        // These IDs must be set before GenerateOffsetKey below, since it receives this object.
        unitId   = unitid;
        userId   = userid;
        dataId   = dataid;
		offsetKey = StageManager.Get().GenerateOffsetKey( this );
		// Player units start in Standby; the next line switches enemy units to MoveRoute.
		defState = eUnitState.Standby;
		if( t == eUnitType.Enemy )	defState = eUnitState.MoveRoute;

		//	unit info
		PlayerMstUnit	play_unit = ( type==eUnitType.Player ) ? DataManager.unit.GetPlayerUnit( unitid ) : null;
		// Only one of the two lookups runs; for a player unit the enemy record stays null, and the
		// enemy branch further down dereferences it, so the type decides which record every later
		// step reads.
		EnemyMstUnit	eene_unit = ( type==eUnitType.Enemy ) ? DataManager.unit.GetEnemyUnit( unitid ) : null;
		// Falls back to the enemy record whenever the player record is null, so a player unit
		// whose master ID is missing would dereference a null enemy record here.
		baseInfo		= ( play_unit != null ) ? play_unit.unit_info : eene_unit.unit_info;
		
		parent      = controller;
		// Master HP fills all three HP fields first; both branches below then overwrite them.
		hpView = hpReal = hpMax = baseInfo.hp;
        attack              = baseInfo.attack;

		atkHitCount	= 0;
		atkedCount	= 0;

        // パッシブスキルによる一時的な変更値
        tmpAtkRateForPsv45      = 0.0f;
        // Additive fields start at 0 and multiplicative AtkTime and Move fields at 1, so a unit
        // with no triggered passives adds nothing to its attack or defense delta and leaves its
        // attack interval unchanged.
        tmpDefRateForPsv46      = 0.0f;
        tmpAtkTimeRateForPsv47  = 1.0f;
        tmpAtkRateForPsv48      = 0.0f;
        tmpDefRateForPsv49      = 0.0f;
        tmpAtkTimeRateForPsv50  = 1.0f;
        tmpAtkRateForPsv57      = 0.0f;
        tmpDefRateForPsv57      = 0.0f;
        tmpAtkTimeRateForPsv57  = 1.0f;
        tmpAtkRateForPsv51      = 0.0f;
        tmpDefRateForPsv52      = 0.0f;
        tmpAtkTimeRateForPsv53  = 1.0f;
        tmpMoveRateForPsv54     = 1.0f;

        // Copies the remaining master values into mutable fields so SetParameter can later replace
        // them without touching master data.
        atkTime             = baseInfo.attack_time;
        movSpeed            = baseInfo.move_speed;
        atkRange0           = baseInfo.attack_range0;
		atkRange1           = baseInfo.attack_range1;
		atkRangeType		= (eAttackRangeType)baseInfo.attack_range_type;
		atkRangeOffset	    = baseInfo.attack_range_offset;
		modelScale			= baseInfo.scale;
		bulletInfo			= DataManager.unit.GetBulletInfo( baseInfo.bullet_mst_id );

		atvSkillLevel       = 1;

		// Unity's integer Range excludes the upper bound, so this yields 0 to 9998; the value is
		// drawn here, at unit creation, and may be replaced below.
		int		n_randValue = UnityEngine.Random.Range( 0, 9999 );	// ゲーム開始時に乱数値を生成しておく必要がある

		// ワールドに所属している場合、シード値を固定する
		if( DataManager.room!=null && DataManager.worldInfo!=null )
		{
			// Only when both room and world info are present is the quest checked; for a
			// multiplayer quest the room's data ID becomes the base seed so every participant
			// derives the same sequence.
			BattleWorldInfo world_info = DataManager.worldInfo;
			QuestInfo quest = world_info.GetQuestInfo( DataManager.room.quest_mst_id );
			if( quest!=null && quest.is_multi==true )
			{
				// The long room ID is cast to int, so IDs beyond int range wrap; the same base is
				// then offset by a per-unit ID below.
				n_randValue = (int)DataManager.room.room_data_id;
			}
		}
		// Clearing first keeps exactly two generators even if Initialize runs again on the same
		// object.
		m_pRandomGen.Clear();
		for(int i=0;i<2;i++)
		{
			OmniRandom pRandGen = new OmniRandom();
			m_pRandomGen.Add( pRandGen );
		}


        // Player units take upgraded HP, attack, skill level and other values from the battle's
        // per-owned-unit data looked up by dataId, overriding the master values set above.
        if ( type == eUnitType.Player ) {
			UnitDataInfo	dataInfo = DataManager.battle.GetUnitDataInfo( dataId );
			// Upgraded HP replaces master HP in all three HP fields, so the unit starts at full
			// upgraded health.
			hpView = hpReal = hpMax = dataInfo.plused_hp;
			attack = dataInfo.plused_attack;
			autoHealTime = baseInfo.auto_heal;
            cost = play_unit.mana_cost;
            rarity = (UnitRarity)play_unit.rarity;
			skillVoice = play_unit.GetVoiceSpName();
			atvSkillLevel = dataInfo.skill_level;

			for(int i=0;i<m_pRandomGen.Count;i++)
			{
				// Both generators receive the same seed: base value plus the owned unit's player
				// data ID. With base 500 and ID 12 the seed is 512 for each.
				m_pRandomGen[i].InitSeed( n_randValue + (int)dataInfo.unit_player_data_id );	// ID毎にseed値を加算する（IDはユニットの並び等によって変動する）
			}
        } else {
			// Enemy branch: flavor text, a reaction set and enemy-set scaling apply; cost and
			// skill voice keep their defaults.
			flavor = eene_unit.flavor;

			ReactionSetInfo reaction_set_info = DataManager.reaction.GetReactionSetInfo( eene_unit.reaction_set_mst_id );
			// The reaction set is cloned so this unit's reaction state does not write into the
			// shared master copy; a missing reaction set would throw here.
			this.reaction_set = reaction_set_info.Clone();

			// hpMax still holds master HP here, so a master HP of 1000 with an hp_rate of 1.5
			// gives 1500 after MathUtil rounding, written to all three HP fields.
			hpView = hpReal = hpMax = MathUtil.RoundToIntDigit3( hpMax * DataManager.eneset.hp_rate );
			attack = MathUtil.RoundToIntDigit3( attack * DataManager.eneset.atk_rate );

			curGoalAttackId = 1;
            rarity = UnitRarity.N;

			for(int i=0;i<m_pRandomGen.Count;i++)
			{
				// Enemy generators are seeded from the base value plus the enemy master ID, so two
				// enemies of the same kind in one battle share a seed.
				m_pRandomGen[i].InitSeed( n_randValue + eene_unit.unit_enemy_mst_id );	// ID毎にseed値を加算する（IDはユニットの並び等によって変動する）
			}
        }
        // Runtime state is reset after the type-specific branches: cooldown ready at once, facing
        // right for players and left for enemies, no pending state request.
        nextAttackTime = 0.0f;
        direction = (type == eUnitType.Player) ? eUnitDirection.Right : eUnitDirection.Left;
        reqState = eUnitState.None;
		stopTime = 0.0f;
		isHide = false;
		stayTime = 0.0f;
		isBombDead = false;
		deadManaBonus = 0;
		isOperated = true;
		isGoalWarning = false;

		// スキル情報作成
		atvSkillInfo = DataManager.skill.GetActiveSkillBySetID( baseInfo.activeskill_set_id, atvSkillLevel );
		// Passive skills are resolved one per master entry; a null master list leaves psvSkillList
		// null, which GetPassiveSkill treats as having no passives.
		psvSkillList = null;
		if (baseInfo.psvskill_list != null) {
			int psv_cnt = baseInfo.psvskill_list.Length;
			psvSkillList = new PassiveSkillInfo[ psv_cnt ];
			for (int i = 0; i < psv_cnt; i++) {
				psvSkillList[i] = DataManager.skill.GetPassiveSkill( baseInfo.psvskill_list[i] );
			}
		}

		
	}

	/// <summary>
	/// Builds one runtime collision per master collision entry, with HP scaled by the enemy-set
	/// hp_rate for every unit type; it reads baseInfo, so Initialize must run first, and the
	/// transform is only searched when an entry names a node.
	/// </summary>
	public void InitCollision( Transform modelTransform )
	{
		// コリジョン情報作成
		int collision_cnt = baseInfo.collision_list.Length;
		// Replaces any earlier array, so calling again resets collision HP and defense to their
		// master values.
		this.collision_work = new UnitCollision[ collision_cnt ];
		for (int i = 0; i < collision_cnt; i++) {
			UnitCollision addColi = new UnitCollision();
			addColi.data		= baseInfo.collision_list [i];

			// Current and maximum collision HP start equal; with data HP 200 and hp_rate 1.5 both
			// become 300 after rounding.
			addColi.hp			=
			addColi.hp_max		= MathUtil.RoundToIntDigit3( addColi.data.hp * DataManager.eneset.hp_rate );

			addColi.def_near	= addColi.data.def_near;
			addColi.def_far		= addColi.data.def_far;
			addColi.nodePosition = Vector2.zero;	// 初期値
			if( addColi.data.node!=null )
			{
				// Transform.FindChild searches direct children only; a name that is not found
				// leaves nodeTransform null and UpdateMain then skips that collision, keeping
				// nodePosition at zero.
				addColi.nodeTransform = modelTransform.FindChild( addColi.data.node );
			}
			collision_work[i] = addColi;
		}
	}


	//------------------------------
	//  毎フレームの更新
	//------------------------------
	public void UpdateMain()
	{
		// Stay time advances before the stop check, so cooldowns measured on stayTime keep running
		// while the unit is stopped.
		this.stayTime += BattleManager.Get().GetDeltaTime();

		// A stop skips status ticking and collision updates for the frame; stopTime can go below
		// zero, and the next frame resumes normally.
		if (stopTime > 0.0f) {
			stopTime -= BattleManager.Get().GetDeltaTime();
			// 動きを止める状態なら、このフレームは独自処理しない
			return;
		}


		// ステータス終了チェック
		for (int i = statusList.Count-1; i >= 0; i--) {
			// The list is walked from the end so that removing the current entry does not shift
			// entries still to be visited.
			var status = statusList [i];

			// 自然回復
			if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.Regeneraion)) {
				// Regeneration countdown; adding regene_time instead of resetting keeps the
				// overshoot, so a 1.0s interval that reaches -0.02 restarts at 0.98.
				status.regene_cnt -= BattleManager.Get ().GetDeltaTime();
				if (status.regene_cnt <= 0.0f) {
					// The heal amount was fixed when the status was added, as a fraction of hpMax
					// at that time.
					status.regene_cnt += status.regene_time;
					parent.Heal (new AttackDesc (status.regene_val, eAttackType.Heal), parent);
				}
			}

			// 毒
			if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.Poison)) {
				// Poison uses the same countdown scheme as regeneration, ticking at poison_time
				// intervals.
				status.poison_cnt -= BattleManager.Get ().GetDeltaTime();
				if (status.poison_cnt <= 0.0f) {
					status.poison_cnt += status.poison_time;
					// Each active DecreasePoisonDmg passive multiplies the damage in turn by its
					// param_f1: 100 with factors 0.5 and 0.8 becomes 50 and then 40, rounded by
					// MathUtil at each step.
					int poisonDamage = status.poison_dmg;

                    PassiveSkillInfo psvInfo = null;
                    List<PassiveSkillInfo> resultlist = this.GetPassiveSkill(eUnitPsvSkill.DecreasePoisonDmg, parent, null);
                    if (resultlist.Count > 0) {
                        for (int num = 0; num < resultlist.Count; num++) {
                            psvInfo = resultlist[num];
                            poisonDamage = MathUtil.RoundToIntDigit3(poisonDamage * psvInfo.param_f1);
                        }
                    }

                    Singleton<SoundManager>.GetInstance().PlaySE( eSound.STATE_POISON );
					// The last argument is true when either this unit's user or the user who
					// applied the poison is owned locally, according to PlayerManager.IsOwn.
					parent.Attacked (new AttackDesc (poisonDamage, eAttackType.Poison), parent,
						PlayerManager.Get ().IsOwn (this.userId) || PlayerManager.Get().IsOwn(status.poison_user_id) );
				}
			}

			// 持続時間
			if (status.time.type == eAttackStatusTime.Time) {
				// Only Time-based durations count down here; Wave-based durations are counted down
				// by ExecSectionBonus.
				status.time.value -= BattleManager.Get ().GetDeltaTime ();
			}

			// ステータス切り
			if ((status.time.type == eAttackStatusTime.Time && status.time.value <= 0.0f) || 
				    (status.time.type == eAttackStatusTime.Wave && status.time.value <= 0.0f) ||
				    (status.statFlag == 0 && 
				    status.protectFlag == 0) ) {
				// An entry is also dropped once both its status bits and protect bits are zero,
				// which happens after SetStatusFlag strips bits from it, for example when a new
				// poison takes over the Poison bit.
				statusList.Remove (status);
			}
		}

		// Copies each tracked node's world x and y into nodePosition every frame; collisions
		// without a node keep their stored position.
		foreach( UnitCollision data in this.collision_work ) {
			if( data.nodeTransform != null ) {
				data.nodePosition.x = data.nodeTransform.position.x;
				data.nodePosition.y = data.nodeTransform.position.y;
			}
		}
	}

	//--------------------------
	//  セクション更新
	//--------------------------
	public void SetSectionNo( int no )
	{
		// Nothing happens when the same section number is set again, so the section-start passive
		// fires once per section change.
		if (this.section_no != no ) {
			this.section_no = no;


			// Only the first matching passive is applied; extra ones just log a warning.
			List<PassiveSkillInfo>	resultlist = GetPassiveSkill( eUnitPsvSkill.ChangeParamWhenSectionStart, parent, null );
			if (resultlist.Count > 0) {
				if (resultlist.Count > 1) {
					Debug.LogWarning("[PsvSkill-ChangeParamWhenSectionStart(57)] this doesn't support MULTIPLE Amount!! Num : " + resultlist.Count);
				}
				PassiveSkillInfo enableInfo = resultlist [0];

		        // 攻撃力ボーナスを更新する
				if (enableInfo.param_atk != 0.0f) {
					// Attack and defense bonuses scale linearly with the section number: in
					// section 3 with param_atk 1.05 the delta is 3 × 0.05 = 0.15, replacing, not
					// adding to, the previous value.
					this.tmpAtkRateForPsv57 = this.section_no * (enableInfo.param_atk - 1.0f);
				}

		        // 防御力ボーナスを更新する
				if (enableInfo.param_def != 0.0f) {
					this.tmpDefRateForPsv57 = this.section_no * (enableInfo.param_def - 1.0f);
				}

		        // 攻撃間隔ボーナスを更新する
				if (enableInfo.param_atime != 0.0f) {
					// The attack-time factor compounds per section: param_atime 0.9 in section 3
					// gives 0.9³ = 0.729; each of these three updates is skipped when its
					// parameter is exactly zero, leaving the old value.
					this.tmpAtkTimeRateForPsv57 = (float)System.Math.Pow((double)enableInfo.param_atime, this.section_no);
				}

		        // 回復
				AttackDesc adesc = new AttackDesc(0, eAttackType.Heal);
				if (enableInfo.param_f1 > 0.0f) {
					// Heals a fraction of maximum HP: hpMax 2000 with param_f1 0.1 heals 200.
					adesc.damage = MathUtil.RoundToIntDigit3(this.hpMax * enableInfo.param_f1);
				}
				// The heal also carries a status built from param_i1 through the controller's
				// CreateActionStatus, with this unit's controller as source.
				adesc.param_list = parent.CreateActionStatus( 0, enableInfo.param_i1, true, new AttackStatusTime(), 0, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, this.parent, false, 1.0f, 1.0f, 1.0f, 0 );
				parent.Heal( adesc, parent );
			}
		}
	}

	//--------------------------
	//  セクション毎のボーナス処理
	//--------------------------
	public void ExecSectionBonus()
	{
        // ステータス終了チェック
        for (int i = statusList.Count - 1; i >= 0; i--) {
            // Only Wave-duration statuses count down here, one unit per call, and are removed when
            // they reach zero; Time-duration statuses are left to UpdateMain.
            var status = statusList[i];

            // セクション切りの時間単位を減らす
            if (status.time.type == eAttackStatusTime.Wave) {
                status.time.value--;

                // ステータス切り
                if (status.time.value <= 0.0f) {
                    statusList.Remove(status);
                }
            }
        }

	}

	//--------------------------
	//  ユニット死亡時の通知処理
	//--------------------------
	public void NotifyDeadUnit( UnitController deathUnit )
	{
		// isNotifyTrue records whether any family-death passive applied; isBuff turns false as
		// soon as one applied passive weakens the unit, and that choice picks the up or down
		// effect at the end.
		bool isNotifyTrue = false;
		bool isBuff = true;


		// 全ての味方or敵が死んだ時に、攻撃力ボーナスを上げる
		{
			// The dead unit is passed as target, so IsEnablePassiveSkill accepts these passives
			// only when it is on the same side and did not die by bomb.
			List<PassiveSkillInfo>	resultlist = this.GetPassiveSkill( eUnitPsvSkill.ChangeAtkByFamilyDeath, parent, deathUnit );
			if( resultlist.Count > 0 ) {
				if( resultlist.Count > 1 ) {
					Debug.LogWarning( "[PsvSkill-ChangeAtkByFamilyDeath(51)] this doesn't support MULTIPLE Amount!! Num : " + resultlist.Count );
				}
				PassiveSkillInfo enableInfo = resultlist[0];

				// Each death adds param_atk - 1 to the delta, then clamps with param_f1 - 1 as
				// ceiling and param_f2 - 1 as floor: with param_atk 1.1 and param_f1 1.3 the delta
				// goes 0.1, 0.2, 0.3 and stays at 0.3 on a fourth death.
				this.tmpAtkRateForPsv51 += (enableInfo.param_atk - 1.0f);
				if( enableInfo.param_f1 - 1.0f < tmpAtkRateForPsv51 ) {
					tmpAtkRateForPsv51 = enableInfo.param_f1 - 1.0f;
				}
				if( enableInfo.param_f2 - 1.0f > tmpAtkRateForPsv51 ) {
					tmpAtkRateForPsv51 = enableInfo.param_f2 - 1.0f;
				}
				// For attack, a factor below 1 is a debuff, so isBuff turns false.
				if( enableInfo.param_atk < 1.0f ) {
					isBuff = false;
				}
				isNotifyTrue = true;
			}
		}

        // 全ての味方or敵が死んだ時に、防御力ボーナスを上げる
        {
			List<PassiveSkillInfo>	resultlist = this.GetPassiveSkill( eUnitPsvSkill.ChangeDefByFamilyDeath, parent, deathUnit );
			if( resultlist.Count > 0 ) {
				if( resultlist.Count > 1 ) {
					Debug.LogWarning( "[PsvSkill-ChangeDefByFamilyDeath(52)] this doesn't support MULTIPLE Amount!! Num : " + resultlist.Count );
				}
				PassiveSkillInfo enableInfo = resultlist[0];

				// Defense delta is accumulated and clamped the same way as attack above, with
				// param_def as the per-death factor.
				this.tmpDefRateForPsv52 += (enableInfo.param_def - 1.0f);
				if( enableInfo.param_f1 - 1.0f < tmpDefRateForPsv52 ) {
					tmpDefRateForPsv52 = enableInfo.param_f1 - 1.0f;
				}
				if( enableInfo.param_f2 - 1.0f > tmpDefRateForPsv52 ) {
					tmpDefRateForPsv52 = enableInfo.param_f2 - 1.0f;
				}
				// For defense the test is reversed: a factor above 1 counts as a debuff, matching
				// how the status effects below treat def_near and def_far below 1 as defense up.
				if( enableInfo.param_def > 1.0f ) {
					isBuff = false;
				}
				isNotifyTrue = true;
			}
        }

        // 全ての味方or敵が死んだ時に、攻撃間隔ボーナスを上げる
        {
			List<PassiveSkillInfo>	resultlist = this.GetPassiveSkill( eUnitPsvSkill.ChangeAtkTimeByFamilyDeath, parent, deathUnit );
			if( resultlist.Count > 0 ) {
				if( resultlist.Count > 1 ) {
					Debug.LogWarning( "[PsvSkill-ChangeAtkTimeByFamilyDeath(53)] this doesn't support MULTIPLE Amount!! Num : " + resultlist.Count );
				}
				PassiveSkillInfo enableInfo = resultlist[0];

				// The attack-time and move factors are multiplied per death, not added:
				// param_atime 0.9 twice gives 0.81, then clamped with param_f1 as ceiling and
				// param_f2 as floor.
				this.tmpAtkTimeRateForPsv53 *= enableInfo.param_atime;
				if( enableInfo.param_f1 < tmpAtkTimeRateForPsv53 ) {
					tmpAtkTimeRateForPsv53 = enableInfo.param_f1;
				}
				if( enableInfo.param_f2 > tmpAtkTimeRateForPsv53 ) {
					tmpAtkTimeRateForPsv53 = enableInfo.param_f2;
				}
				if( enableInfo.param_atime > 1.0f ) {
					isBuff = false;
				}
				isNotifyTrue = true;
			}
        }

        // 全ての味方or敵が死んだ時に、移動速度を上げる
        {
			List<PassiveSkillInfo>	resultlist = this.GetPassiveSkill( eUnitPsvSkill.ChangeMoveSpeedByFamilyDeath, parent, deathUnit );
			if( resultlist.Count > 0 ) {
				if( resultlist.Count > 1 ) {
					Debug.LogWarning( "[PsvSkill-ChangeMoveSpeedByFamilyDeath(54)] this doesn't support MULTIPLE Amount!! Num : " + resultlist.Count );
				}
				PassiveSkillInfo enableInfo = resultlist[0];

				// Move speed reuses param_atime as its per-death factor, and a factor above 1 is
				// counted as a debuff here too.
				this.tmpMoveRateForPsv54 *= enableInfo.param_atime;
				if( enableInfo.param_f1 < tmpMoveRateForPsv54 ) {
					tmpMoveRateForPsv54 = enableInfo.param_f1;
				}
				if( enableInfo.param_f2 > tmpMoveRateForPsv54 ) {
					tmpMoveRateForPsv54 = enableInfo.param_f2;
				}
				if( enableInfo.param_atime > 1.0f ) {
					isBuff = false;
				}
				isNotifyTrue = true;
			}
        }


        // 本人が生きていて、パッシブスキルが発動していたら時はエフェクトを表示する
        if (this.hpReal>0 && isNotifyTrue) {
            // A single effect is shown even when several passives applied; one debuff among them
            // makes it the down effect.
            if( isBuff ) {
				EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_up", parent));
                Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_UP);
            } else {
				EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_down", parent));
                Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_DOWN);
            }
        }

	}

	//--------------------------
	//  攻撃が当たった回数を加算する
	//--------------------------
	public void AddAtkHitCount( bool bIsHitSelf )
	{
		// The hit count increases on every call, including self hits, but passives run only for
		// hits that are not on the unit itself.
		this.atkHitCount ++;

		// Unlike the death and attacked handlers, the effect here is shown only when a value
		// actually changed, so a bonus already at its cap gives no effect.
		bool isNotifyTrue = false;
		bool isBuff = true;


        // 本人への攻撃じゃない時はパッシブスキルを発動する
        if (bIsHitSelf == false) {
            // 常時発動ボーナスを更新する
			// 攻撃力ボーナスを更新する
			{
				// Uses this unit's own passives with no target; these types are enabled
				// unconditionally by IsEnablePassiveSkill.
				List<PassiveSkillInfo>	resultlist = GetPassiveSkill( eUnitPsvSkill.ChangeMyAtkPerHit, parent, null );
				if( resultlist.Count > 0 ) {
					if( resultlist.Count > 1 ) {
						Debug.LogWarning( "[PsvSkill-ChangeMyAtkPerHit(45)] this doesn't support MULTIPLE Amount!! Num : " + resultlist.Count );
					}
					PassiveSkillInfo enableInfo = resultlist[0];

					// Same accumulate-and-clamp rule as NotifyDeadUnit, with param_f1 - 1 as
					// ceiling and param_f2 - 1 as floor; the saved value tells whether the hit
					// changed anything.
					float before = tmpAtkRateForPsv45;
					this.tmpAtkRateForPsv45 += (enableInfo.param_atk - 1.0f);
					if( enableInfo.param_f1 - 1.0f < tmpAtkRateForPsv45 ) {
						tmpAtkRateForPsv45 = enableInfo.param_f1 - 1.0f;
					}
					if( enableInfo.param_f2 - 1.0f > tmpAtkRateForPsv45 ) {
						tmpAtkRateForPsv45 = enableInfo.param_f2 - 1.0f;
					}
					if( enableInfo.param_atk < 1.0f ) {
						isBuff = false;
					}
					if( before != tmpAtkRateForPsv45 ) {
						isNotifyTrue = true;
					}
				}
			}

            // 防御力ボーナスを更新する
            {
				List<PassiveSkillInfo>	resultlist = GetPassiveSkill( eUnitPsvSkill.ChangeMyDefPerHit, parent, null );
				if( resultlist.Count > 0 ) {
					if( resultlist.Count > 1 ) {
						Debug.LogWarning( "[PsvSkill-ChangeMyDefPerHit(46)] this doesn't support MULTIPLE Amount!! Num : " + resultlist.Count );
					}
					PassiveSkillInfo enableInfo = resultlist[0];

					float before = tmpDefRateForPsv46;
					this.tmpDefRateForPsv46 += (enableInfo.param_def - 1.0f);
					if( enableInfo.param_f1 - 1.0f < tmpDefRateForPsv46 ) {
						tmpDefRateForPsv46 = enableInfo.param_f1 - 1.0f;
					}
					if( enableInfo.param_f2 - 1.0f > tmpDefRateForPsv46 ) {
						tmpDefRateForPsv46 = enableInfo.param_f2 - 1.0f;
					}
					if( enableInfo.param_def > 1.0f ) {
						isBuff = false;
					}
					if( before != tmpDefRateForPsv46 ) {
						isNotifyTrue = true;
					}
				}
            }

            // 攻撃間隔ボーナスを更新する
            {
				List<PassiveSkillInfo>	resultlist = GetPassiveSkill( eUnitPsvSkill.ChangeMyAtkTimePerHit, parent, null );
				if( resultlist.Count > 0 ) {
					if( resultlist.Count > 1 ) {
						Debug.LogWarning( "[PsvSkill-ChangeMyAtkTimePerHit(47)] this doesn't support MULTIPLE Amount!! Num : " + resultlist.Count );
					}
					PassiveSkillInfo enableInfo = resultlist[0];

					float before = tmpAtkTimeRateForPsv47;
					// Attack time is multiplied per hit and clamped between param_f2 and param_f1:
					// 0.95 per hit gives 0.95, 0.9025, and so on down to the floor.
					this.tmpAtkTimeRateForPsv47 *= enableInfo.param_atime;
					if( enableInfo.param_f1 < tmpAtkTimeRateForPsv47 ) {
						tmpAtkTimeRateForPsv47 = enableInfo.param_f1;
					}
					if( enableInfo.param_f2 > tmpAtkTimeRateForPsv47 ) {
						tmpAtkTimeRateForPsv47 = enableInfo.param_f2;
					}
					if( enableInfo.param_atime > 1.0f ) {
						isBuff = false;
					}
					if( before != tmpAtkTimeRateForPsv47 ) {
						isNotifyTrue = true;
					}
				}
            }

            // 本人が生きていて、パッシブスキルが発動していたら時はエフェクトを表示する
            if (this.hpReal>0 && isNotifyTrue) {
                // The up or down effect plays only while hpReal is positive, so a unit at zero HP
                // changes its values silently.
                if( isBuff ) {
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_up", parent));
                    Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_UP);
                } else {
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_down", parent));
                    Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_DOWN);
                }
            }
        }
	}

	//--------------------------
	//  攻撃をされた回数を加算する
	//--------------------------
	public void AddAtkedCount( UnitController attacker, bool bIsHitSelf )
	{
		// The count increases even when the attacker is null or the hit is self-inflicted;
		// passives run only when both checks pass.
		this.atkedCount ++;

		bool isNotifyTrue = false;
		bool isBuff = true;


        // 本人への攻撃じゃない時はパッシブスキルを発動する
        if ( attacker!=null && bIsHitSelf==false ) {
			// 常時発動ボーナスを更新する
			// 攻撃力ボーナスを更新する
			{
				// The attacker's passives are queried with the attacker as own and this unit as
				// target, so these bonuses come from the attacker's skills yet change this unit's
				// values.
				List<PassiveSkillInfo>	resultlist = attacker.parameter.GetPassiveSkill( eUnitPsvSkill.ChangeAtkPerHit, attacker, parent );
				if( resultlist.Count > 0 ) {
					if( resultlist.Count > 1 ) {
						Debug.LogWarning( "[PsvSkill-ChangeAtkPerHit(48)] this doesn't support MULTIPLE Amount!! Num : " + resultlist.Count );
					}
					PassiveSkillInfo enableInfo = resultlist[0];

					// Clamped like the other additive bonuses; there is no before-and-after check
					// here, so the effect plays on every qualifying hit even when the value is
					// already at its cap.
					this.tmpAtkRateForPsv48 += (enableInfo.param_atk - 1.0f);
					if( enableInfo.param_f1 - 1.0f < tmpAtkRateForPsv48 ) {
						tmpAtkRateForPsv48 = enableInfo.param_f1 - 1.0f;
					}
					if( enableInfo.param_f2 - 1.0f > tmpAtkRateForPsv48 ) {
						tmpAtkRateForPsv48 = enableInfo.param_f2 - 1.0f;
					}
					if( enableInfo.param_atk < 1.0f ) {
						isBuff = false;
					}
					isNotifyTrue = true;
				}
			}

            // 防御力ボーナスを更新する
            {
				List<PassiveSkillInfo>	resultlist = attacker.parameter.GetPassiveSkill( eUnitPsvSkill.ChangeDefPerHit, attacker, parent );
				if( resultlist.Count > 0 ) {
					if( resultlist.Count > 1 ) {
						Debug.LogWarning( "[PsvSkill-ChangeDefPerHit(49)] this doesn't support MULTIPLE Amount!! Num : " + resultlist.Count );
					}
					PassiveSkillInfo enableInfo = resultlist[0];

					this.tmpDefRateForPsv49 += (enableInfo.param_def - 1.0f);
					if( enableInfo.param_f1 - 1.0f < tmpDefRateForPsv49 ) {
						tmpDefRateForPsv49 = enableInfo.param_f1 - 1.0f;
					}
					if( enableInfo.param_f2 - 1.0f > tmpDefRateForPsv49 ) {
						tmpDefRateForPsv49 = enableInfo.param_f2 - 1.0f;
					}
					if( enableInfo.param_def > 1.0f ) {
						isBuff = false;
					}
					isNotifyTrue = true;
				}
            }

            // 攻撃間隔ボーナスを更新する
            {
				List<PassiveSkillInfo>	resultlist = attacker.parameter.GetPassiveSkill( eUnitPsvSkill.ChangeAtkTimePerHit, attacker, parent );
				if( resultlist.Count > 0 ) {
					if( resultlist.Count > 1 ) {
						Debug.LogWarning( "[PsvSkill-ChangeAtkTimePerHit(50)] this doesn't support MULTIPLE Amount!! Num : " + resultlist.Count );
					}
					PassiveSkillInfo enableInfo = resultlist[0];

					// Attack time from the attacker's passive multiplies this unit's factor;
					// param_atime 1.1 lengthens this unit's attack interval and is reported with
					// the down effect.
					this.tmpAtkTimeRateForPsv50 *= enableInfo.param_atime;
					if( enableInfo.param_f1 < tmpAtkTimeRateForPsv50 ) {
						tmpAtkTimeRateForPsv50 = enableInfo.param_f1;
					}
					if( enableInfo.param_f2 > tmpAtkTimeRateForPsv50 ) {
						tmpAtkTimeRateForPsv50 = enableInfo.param_f2;
					}
					if( enableInfo.param_atime > 1.0f ) {
						isBuff = false;
					}
					isNotifyTrue = true;
				}
            }
        }


        // 本人が生きていて、パッシブスキルが発動していたら時はエフェクトを表示する
        if (this.hpReal>0 && isNotifyTrue) {
            if( isBuff ) {
				EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_up", parent));
                Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_UP);
            } else {
				EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_down", parent));
                Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_DOWN);
            }
        }
	}

	//----------------------------
	//  動的な各種パラメータ変更
	//----------------------------
	public void SetParameter( int atk, float mov, float atktm, float range0, float range1, int rangetype, 
		float offset, int bullet_mst_id ) {
		// A negative argument keeps the current value, so callers pass -1 for anything they do not
		// want to change; zero is a valid new value.
		attack				= (atk >= 0) ? atk : attack;
		movSpeed            = (mov >= 0.0f) ? mov : movSpeed;
		atkTime             = (atktm >= 0.0f) ? atktm : atkTime;
		atkRange0           = (range0 >= 0.0f) ? range0 : atkRange0;
		atkRange1           = (range1 >= 0.0f) ? range1 : atkRange1;
		atkRangeType		= (eAttackRangeType)((rangetype >= 0) ? rangetype : (int)atkRangeType);
		atkRangeOffset		= (offset >= 0.0f) ? offset : atkRangeOffset;
		// The bullet is always looked up again, with no keep-current rule, so callers must pass
		// the intended bullet master ID every time.
		bulletInfo			= DataManager.unit.GetBulletInfo( bullet_mst_id );
	}
	/// <summary>
	/// Overwrites the near and far defense of one collision part; an index at or beyond the array
	/// length is ignored.
	/// </summary>
	public void SetCollision( int index, float def_near, float def_far ) {
		if (collision_list.Length > index) {
			UnitCollision data = collision_list[index];
			data.def_near		= def_near;
			data.def_far		= def_far;
		}
	}


	//----------------------
	//  動きを停止させる
	//----------------------
	public bool SetStop( float time ) {
		// Overwrites rather than extends any current stop; returns whether the unit is now
		// stopped, so zero or a negative time returns false and clears the stop.
		stopTime = time;
		return stopTime > 0.0f;
	}



	//========================================
	//  状態異常
	//========================================
	public class StatusData {
		/// <summary>
		/// One applied status: its duration, a bitmask of active effects, a bitmask of effects it
		/// blocks, and the parameters each effect needs.
		/// </summary>
		public AttackStatusTime time;
		/// <summary>
		/// statFlag bits are the active effects; SetStatusFlag and the poison handover clear bits
		/// on existing entries, and UpdateMain removes an entry once this and protectFlag are both
		/// zero.
		/// </summary>
		public int statFlag;
		/// <summary>
		/// Bits in protectFlag block those same bits from being applied to the unit while this
		/// entry exists.
		/// </summary>
		public int protectFlag;

		public int poison_dmg;
		public float poison_time;
		/// <summary>
		/// Time left before the next poison tick; it starts at the carried-over value from an
		/// earlier poison, so a replaced poison does not restart its interval.
		/// </summary>
		public float poison_cnt;
		public long poison_user_id;
		public float slow_rate;
		public float atk_rate;
		public float def_near;
		public float def_far;
		public float atk_speed;
		public float range;
		public int regene_val;
		public float regene_time;
		/// <summary>
		/// Regeneration countdown, started equal to regene_time so the first heal comes one full
		/// interval after the status is applied.
		/// </summary>
		public float regene_cnt;
		public eUnitTribe target_tribe;		// 特攻対象マスターID
		public float atk_tribe;				// 特攻階級 攻撃
		public float defnear_tribe;			// 特攻階級 近防御
		public float deffar_tribe;			// 特攻階級 遠防御
		/// <summary>
		/// Splits statuses into two pools: the GetStatus* methods read only non-passive entries and
		/// the *_Passive methods only passive ones, each pool with its own clamp limits.
		/// </summary>
		public bool is_passive;				// パッシブ系のやつかどうか
	}

	/// <summary>
	/// Active statuses in the order they were added; order does not change any total, but removal
	/// happens in UpdateMain, ExecSectionBonus, SetStatusFlag, ResetStatus and RemoveAllStatus.
	/// </summary>
	List<StatusData>	statusList = new List<StatusData>();


	/// <summary>
	/// Applies a new status after filtering it: bits blocked by existing entries' protectFlag and
	/// bits resisted by ResistStatus passives are removed, and bits in the incoming protectFlag are
	/// cleared from existing entries as a cure. It plays effects for cures, blocks and the applied
	/// change, then adds a StatusData entry unless the duration type is Nothing or no bits remain.
	/// </summary>
	public void SetStatusFlag(
		int atkStatFlag,
		int protectFlag,
		bool isReset,
		AttackStatusTime time,
		int poison_dmg,
		float poison_time,
		long userid,
		float slow_rate,
		float atk_rate,
		float def_near,
		float def_far,
		float atk_speed,
		float range,
		float regene_rate,
		float regene_time,
		float atk_tribe,
		float defnear_tribe,
		float deffar_tribe,
		int target_tribe,
		bool is_passiveskill
		) {

		// 重複していた場合の封印回避
		bool isProtect = false;
		// The unfiltered flags are kept so that any later difference reveals blocked bits and
		// triggers the guard effect.
		int recordStatFlag = atkStatFlag;
		// Both filters run against every existing entry: with an entry protecting Poison, an
		// incoming Poison|Slow is reduced to Slow; with an incoming protectFlag of Poison, every
		// existing Poison bit is cleared.
		foreach (var status in statusList) {

			// タイムアウトまでの間に状態異常付与無効化の状態異常を受けていたら状態異常を付与しない
			if( atkStatFlag!=0 ) {
				// Skipping this when the flags are already zero changes nothing but avoids work.
				atkStatFlag &= ~status.protectFlag;
			}

			// 状態異常付与無効化を無効化する状態異常flagに重複する値があったら、状態異常付与無効化を解除する
			if( protectFlag!=0 && (status.statFlag & protectFlag) !=0 ) {
				// Clearing bits may leave an entry with no flags at all; UpdateMain then removes
				// it on the next frame.
				status.statFlag &= ~protectFlag;
				isProtect = true;
			}
		}

		// パッシブスキルに状態異常が入ったら、そこでもフィルタリング
		{
			// Every active ResistStatus passive strips its param_i1 bits, so several passives
			// combine their resisted bits.
			List<PassiveSkillInfo>	resultlist = this.GetPassiveSkill( eUnitPsvSkill.ResistStatus, parent, null );
			if( resultlist.Count > 0 )
			{
				for( int num=0; num<resultlist.Count; num++ ) {
					PassiveSkillInfo psvInfo = resultlist[ num ];

					// Uses param_i1 as a bitmask of status flags.
					atkStatFlag &= ~psvInfo.param_i1;
				}
			}
		}

		// 状態異常付与無効化を無効化した時に演出を出す
		if (isProtect) {
			// Cure and guard effects play before the Nothing check below, so a call with that
			// duration type can still cure existing entries and show effects without adding
			// anything.
			EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_recover2", parent, eUnitDirection.Left));
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATE_CHIYU);
        }

		// 無効になってしまったbitがあれば、演出を出す
		if (recordStatFlag != atkStatFlag) {
			// Shown when any bit was removed by protection or resistance, even if other bits
			// remain and are applied.
			EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_guard", parent, eUnitDirection.Left ));
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.GUARD);
        }


		// A Nothing duration ends the call after filtering and curing, adding no entry.
		if (time.type == eAttackStatusTime.Nothing) {
			return;
		}

		// 状態リセットのチェック
		if (isReset == true) {
			// protectFlagをリセットする
			protectFlag = 0;
		}

		// 増減する状態異常があれば追加する
		if (atkStatFlag != 0 || protectFlag != 0) {
			// ステータスに重複で増加する時、対象のステータスの現在カウントが大きければそれを取得しておく
			float ac_poison = 0;
			// A new poison takes over from every existing poison: their Poison bits are cleared,
			// and the new entry's countdown becomes the smaller of an old countdown and the new
			// interval, for example old 0.4s and new 2.0s gives 0.4s; with several old poisons the
			// last one visited decides.
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.Poison)) {
				foreach( StatusData status in statusList ) {
					if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.Poison)) {
						// The old entry keeps any other bits it carries; only Poison moves to the
						// new entry.
						status.statFlag = BattleDefine.DelAttackStatusFlag(status.statFlag, eAttackStatusFlag.Poison);
						// Taking the minimum keeps the pending tick from being pushed later by
						// reapplying poison.
						ac_poison = Mathf.Min (status.poison_cnt, poison_time);
					}
				}
			}

			// 状態異常ステータスによって、演出が変化する処理
			// 暗闇
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.Blind)) {
				// Each of these three effects checks its own bit, so one call can play several of
				// them.
				EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_hit_darkness", parent, eUnitDirection.Left));
                Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATE_DARKNESS);
            }

			// 沈黙
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.Silent)) {
				EffectDesc effectDesc = new EffectDesc ("Effect/Prefabs/BtlEff_hit_silence", parent, eUnitDirection.Left);
				effectDesc.dir = eUnitDirection.Left;
				EffectManager.Get ().Create3DEffect (effectDesc);
                Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATE_SILENCE);
            }

			// スタン
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.Stun)) {
				EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_hit_piyori", parent, eUnitDirection.Left));
                Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATE_PIYORI);
            }

			// アップダウン系
			if (BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.AttackPow) ||
				    BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.Defense) ||
				    BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.Slow) ||
				    BattleDefine.IsAttackStatusFlag(atkStatFlag, eAttackStatusFlag.AtkSpeed)) {

				// The stat-change branches form one else-if chain, so at most one up or down
				// effect plays, checked in the order attack up, defense up, speed up, attack down,
				// defense down, speed down, then the tribe variants. Defense factors below 1 and
				// attack-speed factors below 1 count as improvements.
				if (atk_rate > 1.0f) {
					// 攻撃力UP
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_up", parent, eUnitDirection.Left));
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_up_sword", parent, eUnitDirection.Left ));
                    Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_UP);
                }
				else if (def_near < 1.0f || def_far < 1.0f) {
					// 防御力UP
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_up", parent, eUnitDirection.Left));
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_up_shield", parent, eUnitDirection.Left ));
                    Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_UP);
                }
				else if (slow_rate > 1.0f || atk_speed < 1.0f) {
					// 速度UP
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_speedup", parent, eUnitDirection.Left));
                    Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_UP);
                }
				else if (atk_rate < 1.0f) {
					// 攻撃力DOWN
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_down", parent, eUnitDirection.Left));
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_down_sword", parent, eUnitDirection.Left ));
                    Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_DOWN);
                }
				else if (def_near > 1.0f || def_far > 1.0f) {
					// 防御力DOWN
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_down", parent, eUnitDirection.Left));
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_down_shield", parent, eUnitDirection.Left ));
                    Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_DOWN);
                }
				else if (slow_rate < 1.0f || atk_speed > 1.0f) {
					// 速度DOWN
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_speeddown", parent, eUnitDirection.Left));
                    Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATE_DONKA);
                }
				// 特攻階級による、特攻エフェクト
				else if( atk_tribe > 1.0f ) {
					// 攻撃力UP
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_up", parent, eUnitDirection.Left));
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_up_sword", parent, eUnitDirection.Left ));
                    Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_UP);
                }
				else if( defnear_tribe < 1.0f || deffar_tribe < 1.0f ) {
					// 防御力UP
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_up", parent, eUnitDirection.Left));
					EffectManager.Get ().Create3DEffect (new EffectDesc ("Effect/Prefabs/BtlEff_up_shield", parent, eUnitDirection.Left ));
                    Singleton<SoundManager>.GetInstance().PlaySE(eSound.STATUS_UP);
                }
			}

			// 追加
			StatusData data = new StatusData ();
			// The duration object is stored by reference, and UpdateMain and ExecSectionBonus
			// change its value in place.
			data.time = time;
			data.statFlag = atkStatFlag;
			data.protectFlag = protectFlag;
			data.poison_dmg = poison_dmg;
			data.poison_time = poison_time;
			// Zero unless a poison was replaced, so a fresh poison ticks on the next UpdateMain
			// instead of after a full interval.
			data.poison_cnt = ac_poison;
			data.poison_user_id = userid;
			data.slow_rate = slow_rate;
			data.atk_rate = atk_rate;
			data.def_near = def_near;
			data.def_far = def_far;
			data.atk_speed = atk_speed;
			data.range = range;

			// 自然回復値
			data.regene_val = MathUtil.RoundToIntDigit3( hpMax * regene_rate );
			// regene_time is set even when regene_rate is zero; the countdown then only matters if
			// the Regeneraion bit is set.
			data.regene_time = data.regene_cnt = regene_time;

			data.is_passive = is_passiveskill;

			// 特攻設定
			data.atk_tribe = atk_tribe;
			data.defnear_tribe = defnear_tribe;
			data.deffar_tribe = deffar_tribe;
			data.target_tribe = (eUnitTribe)target_tribe;


			// 重複系の状態異常はリフレッシュする
			if (regene_rate > 0.0f) {
				// A new regeneration replaces rather than stacks: every existing entry with the
				// Regeneraion bit is removed whole, along with any other bits that entry carries.
				List<StatusData> removeList = new List<StatusData> ();
				for (int i = 0; i < statusList.Count; i++) {
					if (BattleDefine.IsAttackStatusFlag(statusList [i].statFlag, eAttackStatusFlag.Regeneraion)) {
						removeList.Add (statusList [i]);
					}
				}
				for (int i = 0; i < removeList.Count; i++) {
					statusList.Remove (removeList [i]);
				}
				removeList.Clear ();
			}

			// 状態異常の追加
			statusList.Add (data);

			// リアクションに状態異常を通知
			this.parent.reaction.SetStatus(atkStatFlag);
		}
	}

	/// <summary>
	/// Drops every status at once, including protection and passive-pool entries.
	/// </summary>
	public void ResetStatus()
	{
		statusList.Clear();
	}

	/// <summary>
	/// True when any entry carries the given flag, regardless of duration or whether the entry is
	/// from a passive.
	/// </summary>
	public bool IsStatus( eAttackStatusFlag statflag ) {
		foreach (var status in statusList) {
			if (BattleDefine.IsAttackStatusFlag(status.statFlag, statflag)) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True when any entry shares at least one bit with the given mask.
	/// </summary>
	public bool IsStatusByFlag( int val ) {
		foreach (var status in statusList) {
			if( (status.statFlag & val) !=0 ) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Multiplies the slow rates of all Slow entries: two entries with 0.5 and 0.8 give 0.4; with
	/// none the result is 1.
	/// </summary>
	public float GetStatusSlow() {
		float slow = 1;
		foreach (var status in statusList) {
			if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.Slow)) {
				slow *= status.slow_rate;
			}
		}
		return slow;
	}

	/// <summary>
	/// Sums each non-passive entry's attack delta (rate - 1). An AttackTribe entry uses atk_tribe
	/// when the target tribe matches and atk_rate otherwise, and an AttackPow bit adds atk_rate -
	/// 1. Each entry is clamped to the single-status limits, then the running sum is clamped again,
	/// so the result stays within those limits whatever the entry count.
	/// </summary>
	public float GetStatusAtkRate( eUnitTribe eTargetTribe = eUnitTribe.None  ) {
		float atk = 0;
		foreach (var status in statusList) {
			if( status.is_passive==false ) {
				float value = 0;
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.AttackTribe)) {
					if( eTargetTribe == status.target_tribe ) {
						value += status.atk_tribe - 1.0f;
					}
					else {
						value += status.atk_rate - 1.0f;
					}
				}
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.AttackPow)) {
					value += status.atk_rate - 1.0f;
				}


				if( this.type == eUnitType.Player ) {
					atk += Mathf.Clamp(value, BattleDefine.fLIMIT_ATKSINGLE_MIN,		BattleDefine.fLIMIT_ATKSINGLE_MAX);
					atk  = Mathf.Clamp(atk,   BattleDefine.fLIMIT_ATKSINGLE_MIN,		BattleDefine.fLIMIT_ATKSINGLE_MAX);
				}
				else {
					atk += Mathf.Clamp(value, BattleDefine.fENEMY_ATKSINGLE_MIN,	BattleDefine.fENEMY_ATKSINGLE_MAX);
					atk  = Mathf.Clamp(atk,   BattleDefine.fENEMY_ATKSINGLE_MIN,	BattleDefine.fENEMY_ATKSINGLE_MAX);
				}
			}
		}
		return atk;
	}
	/// <summary>
	/// Same summing and clamping as the attack version, using near-defense values, DefenseTribe and
	/// Defense bits and the defense single limits.
	/// </summary>
	public float GetStatusDefNear( eUnitTribe eTargetTribe = eUnitTribe.None ) {
		float def = 0;
		foreach (var status in statusList) {
			if( status.is_passive==false ) {
				float value = 0;
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.DefenseTribe)) {
					if( eTargetTribe == status.target_tribe ) {
						value += status.defnear_tribe - 1.0f;
					}
					else {
						value += status.def_near - 1.0f;
					}
				}
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.Defense)) {
					value += status.def_near - 1.0f;
				}


				if( this.type == eUnitType.Player ) {
					def += Mathf.Clamp(value, BattleDefine.fLIMIT_DEFSINGLE_MIN,	BattleDefine.fLIMIT_DEFSINGLE_MAX);
					def  = Mathf.Clamp(def,   BattleDefine.fLIMIT_DEFSINGLE_MIN,	BattleDefine.fLIMIT_DEFSINGLE_MAX);
				}
				else {
					def += Mathf.Clamp(value, BattleDefine.fENEMY_DEFSINGLE_MIN,	BattleDefine.fENEMY_DEFSINGLE_MAX);
					def  = Mathf.Clamp(def,   BattleDefine.fENEMY_DEFSINGLE_MIN,	BattleDefine.fENEMY_DEFSINGLE_MAX);
				}
			}
		}
		return def;
	}
	/// <summary>
	/// Far-defense counterpart of GetStatusDefNear, reading def_far and deffar_tribe.
	/// </summary>
	public float GetStatusDefFar( eUnitTribe eTargetTribe = eUnitTribe.None ) {
		float def = 0;
		foreach (var status in statusList) {
			if( status.is_passive==false ) {
				float value = 0;
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.DefenseTribe)) {
					if( eTargetTribe == status.target_tribe ) {
						value += status.deffar_tribe - 1.0f;
					}
					else {
						value += status.def_far - 1.0f;
					}
				}
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.Defense)) {
					value += status.def_far - 1.0f;
				}


				if( this.type == eUnitType.Player ) {
					def += Mathf.Clamp(value, BattleDefine.fLIMIT_DEFSINGLE_MIN,	BattleDefine.fLIMIT_DEFSINGLE_MAX);
					def  = Mathf.Clamp(def,   BattleDefine.fLIMIT_DEFSINGLE_MIN,	BattleDefine.fLIMIT_DEFSINGLE_MAX);
				}
				else {
					def += Mathf.Clamp(value, BattleDefine.fENEMY_DEFSINGLE_MIN,	BattleDefine.fENEMY_DEFSINGLE_MAX);
					def  = Mathf.Clamp(def,   BattleDefine.fENEMY_DEFSINGLE_MIN,	BattleDefine.fENEMY_DEFSINGLE_MAX);
				}
			}
		}
		return def;
	}

	/// <summary>
	/// Multiplies attack-speed factors of non-passive entries, starting at 1; each entry and the
	/// running product are clamped to the final attack-speed limits. Entries without AtkSpeed
	/// contribute a factor of 1, which is still clamped.
	/// </summary>
	public float GetStatusAtkSpd() {
		float spd = 1;

		foreach (var status in statusList) {
			if( status.is_passive==false ) {
				float value = 1;
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.AtkSpeed)) {
					value *= status.atk_speed;
				}



				if( this.type == eUnitType.Player ) {
					spd *= Mathf.Clamp(value, BattleDefine.fLIMIT_ATKSPDFINAL_MIN,	BattleDefine.fLIMIT_ATKSPDFINAL_MAX);
					spd  = Mathf.Clamp(spd,   BattleDefine.fLIMIT_ATKSPDFINAL_MIN,	BattleDefine.fLIMIT_ATKSPDFINAL_MAX);
				}
				else {
					spd *= Mathf.Clamp(value, BattleDefine.fENEMY_ATKSPDFINAL_MIN,	BattleDefine.fENEMY_ATKSPDFINAL_MAX);
					spd  = Mathf.Clamp(spd,   BattleDefine.fENEMY_ATKSPDFINAL_MIN,	BattleDefine.fENEMY_ATKSPDFINAL_MAX);
				}
			}
		}
		return spd;
	}

	/// <summary>
	/// Passive-pool counterpart of GetStatusAtkRate: same tribe rules, but summing only entries
	/// marked is_passive and clamping to the passive limits.
	/// </summary>
	public float GetStatusAtkRate_Passive( eUnitTribe eTargetTribe = eUnitTribe.None ) {
		float atk = 0;
		foreach (var status in statusList) {
			if( status.is_passive==true ) {
				float value = 0;
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.AttackTribe)) {
					if( eTargetTribe == status.target_tribe ) {
						value += status.atk_tribe - 1.0f;
					}
					else {
						value += status.atk_rate - 1.0f;
					}
				}
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.AttackPow)) {
					value += status.atk_rate - 1.0f;
				}


				if( this.type == eUnitType.Player ) {
					atk += Mathf.Clamp(value, BattleDefine.fLIMIT_ATKPASSIVE_MIN,	BattleDefine.fLIMIT_ATKPASSIVE_MAX);
					atk  = Mathf.Clamp(atk,   BattleDefine.fLIMIT_ATKPASSIVE_MIN,	BattleDefine.fLIMIT_ATKPASSIVE_MAX);
				}
				else {
					atk += Mathf.Clamp(value, BattleDefine.fENEMY_ATKPASSIVE_MIN,	BattleDefine.fENEMY_ATKPASSIVE_MAX);
					atk  = Mathf.Clamp(atk,   BattleDefine.fENEMY_ATKPASSIVE_MIN,	BattleDefine.fENEMY_ATKPASSIVE_MAX);
				}
			}
		}
		return atk;
	}
	/// <summary>
	/// Passive-pool near-defense sum, clamped to the passive defense limits.
	/// </summary>
	public float GetStatusDefNear_Passive( eUnitTribe eTargetTribe = eUnitTribe.None ) {
		float def = 0;
		foreach (var status in statusList) {
			if( status.is_passive==true ) {
				float value = 0;
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.DefenseTribe)) {
					if( eTargetTribe == status.target_tribe ) {
						value += status.defnear_tribe - 1.0f;
					}
					else {
						value += status.def_near - 1.0f;
					}
				}
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.Defense)) {
					value += status.def_near - 1.0f;
				}


				if( this.type == eUnitType.Player ) {
					def += Mathf.Clamp(value, BattleDefine.fLIMIT_DEFPASSIVE_MIN,	BattleDefine.fLIMIT_DEFPASSIVE_MAX);
					def  = Mathf.Clamp(def,   BattleDefine.fLIMIT_DEFPASSIVE_MIN,	BattleDefine.fLIMIT_DEFPASSIVE_MAX);
				}
				else {
					def += Mathf.Clamp(value, BattleDefine.fENEMY_DEFPASSIVE_MIN,	BattleDefine.fENEMY_DEFPASSIVE_MAX);
					def  = Mathf.Clamp(def,   BattleDefine.fENEMY_DEFPASSIVE_MIN,	BattleDefine.fENEMY_DEFPASSIVE_MAX);
				}
			}
		}
		return def;
	}
	/// <summary>
	/// Passive-pool far-defense sum, clamped to the passive defense limits.
	/// </summary>
	public float GetStatusDefFar_Passive( eUnitTribe eTargetTribe = eUnitTribe.None ) {
		float def = 0;
		foreach (var status in statusList) {
			if( status.is_passive==true ) {
				float value = 0;
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.DefenseTribe)) {
					if( eTargetTribe == status.target_tribe ) {
						value += status.deffar_tribe - 1.0f;
					}
					else {
						value += status.def_far - 1.0f;
					}
				}
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.Defense)) {
					value += status.def_far - 1.0f;
				}


				if( this.type == eUnitType.Player ) {
					def += Mathf.Clamp(value, BattleDefine.fLIMIT_DEFPASSIVE_MIN,	BattleDefine.fLIMIT_DEFPASSIVE_MAX);
					def  = Mathf.Clamp(def,   BattleDefine.fLIMIT_DEFPASSIVE_MIN,	BattleDefine.fLIMIT_DEFPASSIVE_MAX);
				}
				else {
					def += Mathf.Clamp(value, BattleDefine.fENEMY_DEFPASSIVE_MIN,	BattleDefine.fENEMY_DEFPASSIVE_MAX);
					def  = Mathf.Clamp(def,   BattleDefine.fENEMY_DEFPASSIVE_MIN,	BattleDefine.fENEMY_DEFPASSIVE_MAX);
				}
			}
		}
		return def;
	}

	/// <summary>
	/// Passive-pool attack-speed product, clamped to the passive attack-speed limits.
	/// </summary>
	public float GetStatusAtkSpd_Passive() {
		float spd = 1;

		foreach (var status in statusList) {
			if( status.is_passive==true ) {
				float value = 1;
				if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.AtkSpeed)) {
					value *= status.atk_speed;
				}



				if( this.type == eUnitType.Player ) {
					spd *= Mathf.Clamp(value, BattleDefine.fLIMIT_ATKSPDPASSIVE_MIN,	BattleDefine.fLIMIT_ATKSPDPASSIVE_MAX);
					spd  = Mathf.Clamp(spd,   BattleDefine.fLIMIT_ATKSPDPASSIVE_MIN,	BattleDefine.fLIMIT_ATKSPDPASSIVE_MAX);
				}
				else {
					spd *= Mathf.Clamp(value, BattleDefine.fENEMY_ATKSPDPASSIVE_MIN,	BattleDefine.fENEMY_ATKSPDPASSIVE_MAX);
					spd  = Mathf.Clamp(spd,   BattleDefine.fENEMY_ATKSPDPASSIVE_MIN,	BattleDefine.fENEMY_ATKSPDPASSIVE_MAX);
				}
			}
		}
		return spd;
	}

	/// <summary>
	/// Sums range bonuses of all Range entries, passive or not, with no clamping; GetAddRange
	/// passes this through to the Add-type attack ranges.
	/// </summary>
	public float GetStatusRange() {
		float range = 0;
		foreach (var status in statusList) {
			if (BattleDefine.IsAttackStatusFlag(status.statFlag, eAttackStatusFlag.Range)) {
				range += status.range;
			}
		}
		return range;
	}

	/// <summary>
	/// Ready once stayTime has reached the time set by StartAttack; a fresh unit starts at 0 and
	/// can attack at once.
	/// </summary>
	public bool IsEnableAttackTime() {
		return (nextAttackTime <= this.stayTime);
	}

	/// <summary>
	/// Sets the next ready time from the current stay time: stayTime 10, atkTime 1.5 and an
	/// attack-speed rate of 0.8 give 11.2, so a lower rate means faster attacks.
	/// </summary>
	public void StartAttack() {
		nextAttackTime = this.stayTime + atkTime * GetAttackSpeed();
	}

	/// <summary>
	/// True when displayed HP is at or below the pinch fraction of maximum HP.
	/// </summary>
	public bool IsPinch()
	{
		return ((float)hpView / (float)hpMax) <= BattleDefine.WaitPinchRate;
	}

	//------------------
	//  パッシブ情報を取得
	//------------------
	public List<PassiveSkillInfo>	GetPassiveSkill( eUnitPsvSkill type, UnitController own = null, UnitController target = null ) {
		// Wraps the single type in an array and delegates to the list version.
		return GetPassiveSkill( new eUnitPsvSkill[]{type}, own, target );
	}
	/// <summary>
	/// Returns a new list with each of this unit's passives whose type is in the list and whose
	/// condition IsEnablePassiveSkill accepts for the given own and target; with no passives the
	/// list is empty, never null.
	/// </summary>
	public List<PassiveSkillInfo>	GetPassiveSkill( eUnitPsvSkill[] typelist, UnitController own, UnitController target ) {

		List<PassiveSkillInfo>	resultlist = new List<PassiveSkillInfo>();

		if (psvSkillList != null) {
			foreach (var skill in psvSkillList) {
				// 指定したスキルタイプか？
				if (System.Array.IndexOf( (eUnitPsvSkill[])typelist, (eUnitPsvSkill)skill.type ) >= 0) {
					// 条件は満たしているか
					if( IsEnablePassiveSkill( skill, own, target ) ) {
						resultlist.Add( skill );
					}
				}
			}
		}

		return resultlist;
	}
	/// <summary>
	/// Decides from the passive's type whether its condition holds. Types listed first are always
	/// enabled; the others check the target, this unit's HP or statuses, the boss section, or the
	/// distance from own to target. Any type not handled returns false, and a null info returns
	/// false.
	/// </summary>
	public bool IsEnablePassiveSkill( PassiveSkillInfo info, UnitController own, UnitController target )
	{
		if (info == null) {
			return false;
		}

		bool isEnable = false;
		// The HP-based cases below read this object's HP, while the status, range and side cases
		// read own or target, so callers must pass own as the controller owning this parameter.
		switch ((eUnitPsvSkill)info.type) {
		// ターゲット非依存
		case eUnitPsvSkill.WaveUp:
		case eUnitPsvSkill.WaveUpOther:
		case eUnitPsvSkill.WaveUpAll:
		case eUnitPsvSkill.SupportAll:
		case eUnitPsvSkill.GoalLife:
		case eUnitPsvSkill.StayUp:
		case eUnitPsvSkill.ResistStatus:
		case eUnitPsvSkill.ManaBonus:
		case eUnitPsvSkill.DeadBonus:
		case eUnitPsvSkill.DisableKnockBack:
		case eUnitPsvSkill.AddPoisonEffect:
		case eUnitPsvSkill.AddSilentEffect:
		case eUnitPsvSkill.AddStunEffect:
		case eUnitPsvSkill.AddSlowEffect:
		case eUnitPsvSkill.AddBlindEffect:
		case eUnitPsvSkill.IgnoreSkillUpAtAttack:
		case eUnitPsvSkill.ChangeMyAtkPerHit:
		case eUnitPsvSkill.ChangeMyDefPerHit:
		case eUnitPsvSkill.ChangeMyAtkTimePerHit:
		case eUnitPsvSkill.ChangeAtkPerHit:
		case eUnitPsvSkill.ChangeDefPerHit:
		case eUnitPsvSkill.ChangeAtkTimePerHit:
		case eUnitPsvSkill.ChangeDef:
		case eUnitPsvSkill.ChangeParamWhenSectionStart:
		case eUnitPsvSkill.ChangeAtkOnlyOne:
		case eUnitPsvSkill.ChangeDefOnlyOne:
		case eUnitPsvSkill.ChangeAtkTimeOnlyOne:
		case eUnitPsvSkill.AddKnockbackEffect:
		case eUnitPsvSkill.AddDrainEffect:
		case eUnitPsvSkill.AddStatusWhenAttacking:
		case eUnitPsvSkill.RegeneWhenAttacking:
		case eUnitPsvSkill.AddRegeneToAllAllies:
		case eUnitPsvSkill.UpByJob:
		case eUnitPsvSkill.UpByTribe:
		case eUnitPsvSkill.SupportAllMyParty:
		case eUnitPsvSkill.ChangeAtkPerHeal:
        case eUnitPsvSkill.ChangeDefPerHeal:
        case eUnitPsvSkill.ChangeAtkTimePerHeal:
        case eUnitPsvSkill.ChangeMyAtkPerHeal:
        case eUnitPsvSkill.ChangeMyDefPerHeal:
        case eUnitPsvSkill.ChangeMyAtkTimePerHeal:
        case eUnitPsvSkill.ChangeMyAtkPerHealed:
        case eUnitPsvSkill.ChangeMyDefPerHealed:
        case eUnitPsvSkill.ChangeMyAtkTimePerHealed:
        case eUnitPsvSkill.Critical:
        case eUnitPsvSkill.CriticalAddDmg:
        case eUnitPsvSkill.CriticalReduceChance:
        case eUnitPsvSkill.Guard:
        case eUnitPsvSkill.GuardAddDmg:
			// Enabled without a condition; whatever limits these passives is handled by their
			// callers, such as the bIsHitSelf checks in the hit handlers.
			isEnable = true;
			break;


		//------ ターゲット条件 ------
		// 味方orすべてが死んだ時に、攻撃力ボーナスを上げる
		case eUnitPsvSkill.ChangeAtkByFamilyDeath:
        // 味方orすべてが死んだ時に、防御力ボーナスを上げる
        case eUnitPsvSkill.ChangeDefByFamilyDeath:
        // 味方orすべてが死んだ時に、攻撃間隔ボーナスを上げる
        case eUnitPsvSkill.ChangeAtkTimeByFamilyDeath:
        // 味方orすべてが死んだ時に、移動速度ボーナスを上げる
        case eUnitPsvSkill.ChangeMoveSpeedByFamilyDeath:
			// Accepted only for a dead unit on the same side as own that did not die by bomb; own
			// must not be null here.
			if (target != null && !target.parameter.isBombDead && own.parameter.type == target.parameter.type ) {
				isEnable = true;
			}
			break;

		// 自分に毒があれば
		case eUnitPsvSkill.DecreasePoisonDmg:
			// Enabled only while own is poisoned, so the damage reduction in UpdateMain applies
			// only to poison ticks.
			if (own.parameter.IsStatus( eAttackStatusFlag.Poison ) ) {
				isEnable = true;
			}
			break;

		// 自分がプレイヤーユニットなら
		case eUnitPsvSkill.ChangeParamByEnemyNum:
			// Enabled for player units only; enemy units never get the enemy-count adjustment.
			if( own.parameter.type == eUnitType.Player )	isEnable = true;
			break;

		// 残り体力が指定％以下になっていたら
		case eUnitPsvSkill.LowHP:
			// param_f1 is the HP fraction threshold: 0.3 enables the skill at 300 of 1000 HP or
			// lower.
			if ((float)hpView / (float)hpMax <= info.param_f1) {
				isEnable = true;
			}
			break;

		// 自身のHPが満タンだったら
		case eUnitPsvSkill.MaxHP:
			// Enabled at full displayed HP, including any case where displayed HP exceeds the
			// maximum.
			if (hpView >= hpMax) {
				isEnable = true;
			}
			break;

		// 体力が指定以上の時、
		case eUnitPsvSkill.ResistHP:
			// Needs HP at or above the param_f1 fraction and more than 1 HP, so a unit at exactly
			// 1 HP never qualifies.
			if( (float)hpView / (float)hpMax >= info.param_f1 &&
				hpView > 1 ) {
				isEnable = true;
			}
			break;

		// 体力が満タン未満
		case eUnitPsvSkill.ChangeAtkByHP:
		case eUnitPsvSkill.ChangeDefByHP:
		case eUnitPsvSkill.ChangeAtkTimeByHP:
			// Any missing HP enables these; the size of the bonus is worked out later from the
			// missing percentage.
			if( hpView < hpMax) {
				isEnable = true;
			}
			break;

		// キラー
		case eUnitPsvSkill.TribeKiller:
		case eUnitPsvSkill.TribeDefender:
			// param_i1 holds the tribe value the target must have.
			if( target!=null && (int)target.parameter.tribe == info.param_i1 ) {
				isEnable = true;
			}
			break;
		case eUnitPsvSkill.JobKiller:
		case eUnitPsvSkill.JobDefender:
			// Enabled for any player-unit target; the per-job amount is picked later in the
			// skill-rate methods.
			if( target!=null && target.parameter.type == eUnitType.Player ) {
				isEnable = true;
			}
			break;

		// 指定職業に対して
		case eUnitPsvSkill.WaveUpJob:
		case eUnitPsvSkill.SupportJob:
		case eUnitPsvSkill.SupportJobMyParty:
			// param_i1 holds the job value the target must have.
			if( target!=null && (int)target.parameter.job == info.param_i1 ) {
				isEnable = true;
			}
			break;

		// 指定種族に対して
		case eUnitPsvSkill.SupportTribe:
		case eUnitPsvSkill.WaveUpTribe:
		case eUnitPsvSkill.SupportTribeMyParty:
			if( target!=null && (int)target.parameter.tribe == info.param_i1 ) {
				isEnable = true;
			}
			break;

		// BOSS戦中だったら
		case eUnitPsvSkill.BossWave:
		case eUnitPsvSkill.BossWaveOther:
		case eUnitPsvSkill.BossWaveAll:
			// Depends only on the enemy manager being in a boss section, not on own or target.
			if( EnemyManager.Get().IsBossSection() ) {
				isEnable = true;
			}
			break;

		// BOSS戦中で、指定職業ユニットだったら
		case eUnitPsvSkill.BossWaveJob:
			if( target!=null && (int)target.parameter.job == info.param_i1 &&
				EnemyManager.Get().IsBossSection() ) {
				isEnable = true;
			}
			break;

		// BOSS中で、指定部族ユニットだったら
		case eUnitPsvSkill.BossWaveTribe:
			if( target!=null && (int)target.parameter.tribe == info.param_i1 &&
				EnemyManager.Get().IsBossSection() ) {
				isEnable = true;
			}
			break;

		// 指定エリア内にいる味方にプラスの影響
		case eUnitPsvSkill.SupportArea:
		case eUnitPsvSkill.SupportAreaJob:
			// Own and target must differ, so an area support never applies to the unit carrying
			// it. The area is own's attack range, measured from own's position raised by its range
			// offset.
			if( own != target && target!=null ) {

				UnitCollision	pByCollision = null;
				Vector2 offset = new Vector2(own.myTransform.position.x, own.myTransform.position.y + own.parameter.attack_range_offset);
				float dist = BattleManager.Get().IsNearUnit(this.type, target, offset, own.parameter.attack_range_type,
					own.parameter.attack_range0, own.parameter.attack_range1, out pByCollision);
				// IsNearUnit's result is treated as in range when non-negative; the plain area
				// type then applies to any target, the job variant only to targets whose job
				// equals param_i1.
				if( dist >= 0.0f ) {
					if( info.type == (int)eUnitPsvSkill.SupportArea || (int)target.parameter.job == info.param_i1 ) {
						isEnable = true;
					}
				}
			}
			break;
		// 指定エリア内にいる味方にプラスの影響
		// 指定種族用
		case eUnitPsvSkill.SupportAreaTribe:
			// Same area test as above, keyed on the target's tribe against param_i1.
			if( own != target && target!=null ) {

				UnitCollision	pByCollision = null;
				Vector2 offset = new Vector2(own.myTransform.position.x, own.myTransform.position.y + own.parameter.attack_range_offset);
				float dist = BattleManager.Get().IsNearUnit(this.type, target, offset, own.parameter.attack_range_type,
					own.parameter.attack_range0, own.parameter.attack_range1, out pByCollision);
				if( dist >= 0.0f ) {
					if( (int)target.parameter.tribe == info.param_i1 ) {
						isEnable = true;
					}
				}
			}
			break;


		// 味方orすべてのユニットに状態異常を付与しない
		case eUnitPsvSkill.ResistStatusMyPartyAll:
		case eUnitPsvSkill.ResistStatusMyPartyJob:
		case eUnitPsvSkill.ResistStatusMyPartyTribe:
		case eUnitPsvSkill.ResistHitflagMyPartyAll:
		case eUnitPsvSkill.ResistHitflagMyPartyJob:
		case eUnitPsvSkill.ResistHitflagMyPartyTribe:
		case eUnitPsvSkill.ResistStatusByChance:
		case eUnitPsvSkill.ResistHitflagByChance:
			// With a target, the All variants always apply and the Job and Tribe variants compare
			// the target's job or tribe with param_i3, not param_i1.
			if( target!=null ) {
				if( info.type == (int)eUnitPsvSkill.ResistStatusMyPartyAll	||
					info.type == (int)eUnitPsvSkill.ResistHitflagMyPartyAll ) {
					isEnable = true;
				}
				else if( info.type == (int)eUnitPsvSkill.ResistStatusMyPartyJob && (int)target.parameter.job == info.param_i3 ||
						 info.type == (int)eUnitPsvSkill.ResistHitflagMyPartyJob && (int)target.parameter.job == info.param_i3 ) {
					isEnable = true;
				}
				else if( info.type == (int)eUnitPsvSkill.ResistStatusMyPartyTribe && (int)target.parameter.tribe == info.param_i3 ||
						 info.type == (int)eUnitPsvSkill.ResistHitflagMyPartyTribe && (int)target.parameter.tribe == info.param_i3 ) {
					isEnable = true;
				}
			}
			// The ByChance types are enabled even without a target; any chance roll must be made
			// by the caller.
			if( info.type == (int)eUnitPsvSkill.ResistStatusByChance ||
				info.type == (int)eUnitPsvSkill.ResistHitflagByChance ) {
				isEnable = true;
			}
			break;


		// 通常攻撃範囲内のユニットに状態異常を付与しない
		case eUnitPsvSkill.ResistStatusAtkAreaAll:
		case eUnitPsvSkill.ResistStatusAtkAreaJob:
		case eUnitPsvSkill.ResistStatusAtkAreaTribe:
		case eUnitPsvSkill.ResistHitflagAtkAreaAll:
		case eUnitPsvSkill.ResistHitflagAtkAreaJob:
		case eUnitPsvSkill.ResistHitflagAtkAreaTribe:
			// Same matching as the party group above, but only for targets inside own's attack
			// area.
			if( target!=null ) {
				UnitCollision	pByCollision = null;
				// Area measured from own's position raised by its attack range offset, with own's
				// range type and both range values.
				Vector2 offset = new Vector2(own.myTransform.position.x, own.myTransform.position.y + own.parameter.attack_range_offset);
				float dist = BattleManager.Get().IsNearUnit(this.type, target, offset, own.parameter.attack_range_type,
					own.parameter.attack_range0, own.parameter.attack_range1, out pByCollision);
				if( dist >= 0.0f ) {
					if( info.type == (int)eUnitPsvSkill.ResistStatusAtkAreaAll	||
						info.type == (int)eUnitPsvSkill.ResistHitflagAtkAreaAll ) {
						isEnable = true;
					}
					else if( info.type == (int)eUnitPsvSkill.ResistStatusAtkAreaJob && (int)target.parameter.job == info.param_i3 ||
							 info.type == (int)eUnitPsvSkill.ResistHitflagAtkAreaJob && (int)target.parameter.job == info.param_i3 ) {
						isEnable = true;
					}
					else if( info.type == (int)eUnitPsvSkill.ResistStatusAtkAreaTribe && (int)target.parameter.tribe == info.param_i3 ||
							 info.type == (int)eUnitPsvSkill.ResistHitflagAtkAreaTribe && (int)target.parameter.tribe == info.param_i3 ) {
						isEnable = true;
					}
				}
			}
			break;

		// 指定状態異常になっている相手
		case eUnitPsvSkill.StatusTarget:
			// param_i1 is a mask of status bits; the skill is enabled as soon as the target has
			// any one of the five checked bits that the mask also contains.
			if (target != null) {
				// These returns leave the switch directly; when none match, the case falls through
				// to return false.
				if (BattleDefine.IsAttackStatusFlag( info.param_i1, eAttackStatusFlag.Poison ) && target.parameter.IsStatus( eAttackStatusFlag.Poison )) {
					return true;
				}
				if (BattleDefine.IsAttackStatusFlag( info.param_i1, eAttackStatusFlag.Slow ) && target.parameter.IsStatus( eAttackStatusFlag.Slow )) {
					return true;
				}
				if (BattleDefine.IsAttackStatusFlag( info.param_i1, eAttackStatusFlag.Blind ) && target.parameter.IsStatus( eAttackStatusFlag.Blind )) {
					return true;
				}
				if (BattleDefine.IsAttackStatusFlag( info.param_i1, eAttackStatusFlag.Silent ) && target.parameter.IsStatus( eAttackStatusFlag.Silent )) {
					return true;
				}
				if (BattleDefine.IsAttackStatusFlag( info.param_i1, eAttackStatusFlag.Stun ) && target.parameter.IsStatus( eAttackStatusFlag.Stun )) {
					return true;
				}
			}
			break;

		// 指定状態異常になっている自身
		case eUnitPsvSkill.StatusOwn:
			// Same test against this unit's own statuses instead of the target's.
			if (BattleDefine.IsAttackStatusFlag( info.param_i1, eAttackStatusFlag.Poison ) && this.IsStatus( eAttackStatusFlag.Poison )) {
				return true;
			}
			if (BattleDefine.IsAttackStatusFlag( info.param_i1, eAttackStatusFlag.Slow ) && this.IsStatus( eAttackStatusFlag.Slow )) {
				return true;
			}
			if (BattleDefine.IsAttackStatusFlag( info.param_i1, eAttackStatusFlag.Blind ) && this.IsStatus( eAttackStatusFlag.Blind )) {
				return true;
			}
			if (BattleDefine.IsAttackStatusFlag( info.param_i1, eAttackStatusFlag.Silent ) && this.IsStatus( eAttackStatusFlag.Silent )) {
				return true;
			}
			if (BattleDefine.IsAttackStatusFlag( info.param_i1, eAttackStatusFlag.Stun ) && this.IsStatus( eAttackStatusFlag.Stun )) {
				return true;
			}
			break;
		}

		return isEnable;
	}

	//------------------
	//  攻撃力を取得
	//------------------
	public float GetAttack( UnitController target = null ) {
		// Base attack times the combined rate; with attack 200 and rate 1.3 this gives 260.
		return attack * GetAttackRate( target );
	}
	/// <summary>
	/// Starts at 1 and adds three clamped deltas (passive skills, normal statuses, passive
	/// statuses), then clamps the total: deltas of 0.2, 0.1 and 0 give 1.3 if within limits. Player
	/// and enemy units use separate limit sets; the tribe bonus is used only when a target is
	/// given.
	/// </summary>
	public float GetAttackRate( UnitController target = null ) {

		float rate = 1;
		if (type == eUnitType.Player) {
			// Without a target the tribe-neutral value is used; with one, the value is recomputed
			// for the target's tribe, replacing the first.
			float statusAtkRate = GetStatusAtkRate( eUnitTribe.None );
			if( target!=null) {
				statusAtkRate = GetStatusAtkRate( target.parameter.tribe );
			}
			float statusAtkRatePsv = GetStatusAtkRate_Passive( eUnitTribe.None );
			if( target!=null) {
				statusAtkRatePsv = GetStatusAtkRate_Passive( target.parameter.tribe );
			}


			// The skill delta is clamped with the passive limits, the same as the passive-status
			// delta.
			rate += Mathf.Clamp( GetSkillAttackRate( parent, target ), BattleDefine.fLIMIT_ATKPASSIVE_MIN, BattleDefine.fLIMIT_ATKPASSIVE_MAX );
			rate += Mathf.Clamp( statusAtkRate,						BattleDefine.fLIMIT_ATKSINGLE_MIN, BattleDefine.fLIMIT_ATKSINGLE_MAX );
			rate += Mathf.Clamp( statusAtkRatePsv,					BattleDefine.fLIMIT_ATKPASSIVE_MIN, BattleDefine.fLIMIT_ATKPASSIVE_MAX );
			rate  = Mathf.Clamp( rate,								BattleDefine.fLIMIT_ATKFINAL_MIN, BattleDefine.fLIMIT_ATKFINAL_MAX );
		}
		else {
			float statusAtkRate = GetStatusAtkRate( eUnitTribe.None );
			if( target!=null) {
				statusAtkRate = GetStatusAtkRate( target.parameter.tribe );
			}
			float statusAtkRatePsv = GetStatusAtkRate_Passive( eUnitTribe.None );
			if( target!=null) {
				statusAtkRatePsv = GetStatusAtkRate_Passive( target.parameter.tribe );
			}

			// The enemy branch follows the same formula with the enemy limit constants.
			rate += Mathf.Clamp( GetSkillAttackRate( parent, target ), BattleDefine.fENEMY_ATKPASSIVE_MIN, 	BattleDefine.fENEMY_ATKPASSIVE_MAX );
			rate += Mathf.Clamp( statusAtkRate,						BattleDefine.fENEMY_ATKSINGLE_MIN, 	BattleDefine.fENEMY_ATKSINGLE_MAX );
			rate += Mathf.Clamp( statusAtkRatePsv,					BattleDefine.fENEMY_ATKPASSIVE_MIN, 	BattleDefine.fENEMY_ATKPASSIVE_MAX );
			rate  = Mathf.Clamp( rate,								BattleDefine.fENEMY_ATKFINAL_MIN, 	BattleDefine.fENEMY_ATKFINAL_MAX );
		}

		return rate;
	}

	//------------------
	//  守備力を取得
	//------------------
	public float GetDefense( UnitController target = null, eAttackType atkType = eAttackType.Normal ) {
		// Defense rate starts at 1 and adds clamped deltas from passive skills and from normal and
		// passive statuses; target is the attacker. The status and skill code read factors below 1
		// as defense up, so this is a multiplier where lower is stronger.
		float rate = 1;
		if (type == eUnitType.Player) {
			// Skill defense is clamped to the passive limits before the status parts are added.
			rate += Mathf.Clamp( GetSkillDefenseRate( parent, target, atkType ), BattleDefine.fLIMIT_DEFPASSIVE_MIN, BattleDefine.fLIMIT_DEFPASSIVE_MAX );

			// When the attacker has an active IgnoreSkillUpAtAttack passive, a negative status sum
			// is raised to 0 below, so statuses can only add to this rate, not lower it.
			bool isIgnoreDefSkill = false;
			if (target != null) {
				if ( target.parameter.GetPassiveSkill( eUnitPsvSkill.IgnoreSkillUpAtAttack,target, null ).Count > 0 ) {
					isIgnoreDefSkill = true;
				}
			}

			// 攻撃種族によって計算式を変える
			float statusBaseDefRate = 0.0f;
			// Long and SpLong attacks read far defense; every other attack type reads near
			// defense.
			if (atkType == eAttackType.Long || atkType == eAttackType.SpLong) {

				// 遠隔防御力のマージン値
				if( target!=null ) {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefFar( target.parameter.tribe ), BattleDefine.fLIMIT_DEFSINGLE_MIN, BattleDefine.fLIMIT_DEFSINGLE_MAX );
				}
				else {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefFar( eUnitTribe.None ), BattleDefine.fLIMIT_DEFSINGLE_MIN, BattleDefine.fLIMIT_DEFSINGLE_MAX );
				}

				// 遠隔防御力のマージン値 パッシブ
				if( target!=null ) {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefFar_Passive( target.parameter.tribe ), BattleDefine.fLIMIT_DEFPASSIVE_MIN, BattleDefine.fLIMIT_DEFPASSIVE_MAX );
				}
				else {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefFar_Passive( eUnitTribe.None ), BattleDefine.fLIMIT_DEFPASSIVE_MIN, BattleDefine.fLIMIT_DEFPASSIVE_MAX );
				}

				// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
				if (isIgnoreDefSkill) {
					// Applied after both status parts are summed, so a normal debuff of +0.1 and a
					// passive buff of -0.3 give -0.2, which is raised to 0.
					if (statusBaseDefRate < 0.0f)	statusBaseDefRate = 0.0f;
				}
			}
			else {

				// 近接防御力のマージン値
				if( target!=null ) {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefNear( target.parameter.tribe ), BattleDefine.fLIMIT_DEFSINGLE_MIN, BattleDefine.fLIMIT_DEFSINGLE_MAX);
				}
				else {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefNear( eUnitTribe.None ), BattleDefine.fLIMIT_DEFSINGLE_MIN, BattleDefine.fLIMIT_DEFSINGLE_MAX);
				}

				// 近接防御力のマージン値 パッシブ
				if( target!=null ) {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefNear_Passive( target.parameter.tribe ), BattleDefine.fLIMIT_DEFPASSIVE_MIN, BattleDefine.fLIMIT_DEFPASSIVE_MAX);
				}
				else {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefNear_Passive( eUnitTribe.None ), BattleDefine.fLIMIT_DEFPASSIVE_MIN, BattleDefine.fLIMIT_DEFPASSIVE_MAX);
				}

				// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
				if (isIgnoreDefSkill) {
					if (statusBaseDefRate < 0.0f)	statusBaseDefRate = 0.0f;
				}
			}

			// The status total is added and the result clamped to the final defense limits.
			rate += statusBaseDefRate;
			rate = Mathf.Clamp( rate, BattleDefine.fLIMIT_DEFFINAL_MIN, BattleDefine.fLIMIT_DEFFINAL_MAX );
		}

		else {
			// The enemy branch repeats the same steps with the enemy limit constants.
			rate += Mathf.Clamp( GetSkillDefenseRate( parent, target,atkType ), BattleDefine.fENEMY_DEFPASSIVE_MIN, BattleDefine.fENEMY_DEFPASSIVE_MAX );

			bool isIgnoreDefSkill = false;
			if (target != null) {
				if ( target.parameter.GetPassiveSkill( eUnitPsvSkill.IgnoreSkillUpAtAttack,target, null ).Count > 0 ) {
					isIgnoreDefSkill = true;
				}
			}

			// 攻撃種族によって計算式を変える
			float statusBaseDefRate = 0.0f;
			if (atkType == eAttackType.Long || atkType == eAttackType.SpLong) {
				// 遠隔防御力のマージン値
				if( target!=null ) {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefFar( target.parameter.tribe ), BattleDefine.fENEMY_DEFSINGLE_MIN, BattleDefine.fENEMY_DEFSINGLE_MAX );
				}
				else {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefFar( eUnitTribe.None ), BattleDefine.fENEMY_DEFSINGLE_MIN, BattleDefine.fENEMY_DEFSINGLE_MAX );
				}

				// 遠隔防御力のマージン値 パッシブ
				if( target!=null ) {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefFar_Passive( target.parameter.tribe ), BattleDefine.fENEMY_DEFPASSIVE_MIN, BattleDefine.fENEMY_DEFPASSIVE_MAX );
				}
				else {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefFar_Passive( eUnitTribe.None ), BattleDefine.fENEMY_DEFPASSIVE_MIN, BattleDefine.fENEMY_DEFPASSIVE_MAX );
				}

				// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
				if (isIgnoreDefSkill) {
					if (statusBaseDefRate < 0.0f)	statusBaseDefRate = 0.0f;
				}
			}
			else {
				// 近接防御力のマージン値
				if( target!=null ) {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefNear( target.parameter.tribe ), BattleDefine.fENEMY_DEFSINGLE_MIN, BattleDefine.fENEMY_DEFSINGLE_MAX);
				}
				else {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefNear( eUnitTribe.None ), BattleDefine.fENEMY_DEFSINGLE_MIN, BattleDefine.fENEMY_DEFSINGLE_MAX);
				}

				// 近接防御力のマージン値 パッシブ
				if( target!=null ) {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefNear_Passive( target.parameter.tribe ), BattleDefine.fENEMY_DEFPASSIVE_MIN, BattleDefine.fENEMY_DEFPASSIVE_MAX);
				}
				else {
					statusBaseDefRate += Mathf.Clamp( GetStatusDefNear_Passive( eUnitTribe.None ), BattleDefine.fENEMY_DEFPASSIVE_MIN, BattleDefine.fENEMY_DEFPASSIVE_MAX);
				}

				// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
				if (isIgnoreDefSkill) {
					if (statusBaseDefRate < 0.0f)	statusBaseDefRate = 0.0f;
				}
			}

			rate += statusBaseDefRate;
			rate = Mathf.Clamp( rate, BattleDefine.fENEMY_DEFFINAL_MIN, BattleDefine.fENEMY_DEFFINAL_MAX );
		}

		return rate;
	}

	//------------------
	//  移動速度を取得する
	//------------------
	public float GetMoveSpeed() {
		// Base move speed times the combined move rate.
		return movSpeed * GetMoveRate();
	}
	/// <summary>
	/// Product of the slow rate and the family-death move factor, each clamped to the move limits,
	/// then clamped again; slow 0.5 and factor 1.2 give 0.6 if within limits.
	/// </summary>
	public float GetMoveRate() {

		float rate = 1;
		rate = rate * Mathf.Clamp( GetStatusSlow(),	BattleDefine.MovSpeedMin, BattleDefine.MovSpeedMax);
		rate = rate * Mathf.Clamp( tmpMoveRateForPsv54,					BattleDefine.MovSpeedMin, BattleDefine.MovSpeedMax);
		rate = Mathf.Clamp( rate,							BattleDefine.MovSpeedMin, BattleDefine.MovSpeedMax );

		return rate;
	}

	//------------------
	//  攻撃速度を取得する
	//------------------
	public float GetAttackSpeed() {
		// Product of passive-skill attack time, normal status attack speed and passive status
		// attack speed, each clamped, then clamped overall; StartAttack multiplies the attack
		// interval by this, so values below 1 shorten it.
		float rate = 1;
		if (type == eUnitType.Player) {
			// The skill factor is clamped with the passive attack-speed limits, not the single
			// ones.
			rate = rate * Mathf.Clamp( GetSkillAttackTimeRate( parent ), 	BattleDefine.fLIMIT_ATKSPDPASSIVE_MIN, BattleDefine.fLIMIT_ATKSPDPASSIVE_MAX);
			rate = rate * Mathf.Clamp( GetStatusAtkSpd(), 			BattleDefine.fLIMIT_ATKSPDSINGLE_MIN, BattleDefine.fLIMIT_ATKSPDSINGLE_MAX);
			rate = rate * Mathf.Clamp( GetStatusAtkSpd_Passive(), 	BattleDefine.fLIMIT_ATKSPDPASSIVE_MIN, BattleDefine.fLIMIT_ATKSPDPASSIVE_MAX);
			rate = Mathf.Clamp( rate,								BattleDefine.fLIMIT_ATKSPDFINAL_MIN, BattleDefine.fLIMIT_ATKSPDFINAL_MAX );
		}
		else {
			rate = rate * Mathf.Clamp( GetSkillAttackTimeRate( parent ), 	BattleDefine.fENEMY_ATKSPDPASSIVE_MIN, BattleDefine.fENEMY_ATKSPDPASSIVE_MAX);
			rate = rate * Mathf.Clamp( GetStatusAtkSpd(), 			BattleDefine.fENEMY_ATKSPDSINGLE_MIN, BattleDefine.fENEMY_ATKSPDSINGLE_MAX);
			rate = rate * Mathf.Clamp( GetStatusAtkSpd_Passive(), 	BattleDefine.fENEMY_ATKSPDPASSIVE_MIN, BattleDefine.fENEMY_ATKSPDPASSIVE_MAX);
			rate = Mathf.Clamp( rate,								BattleDefine.fENEMY_ATKSPDFINAL_MIN,	BattleDefine.fENEMY_ATKSPDFINAL_MAX );
		}
		return rate;
	}

	//------------------
	//  追加の攻撃範囲を取得する
	//------------------
	public float GetAddRange() {
		// Only the status range bonus contributes; the result is added to both attack ranges when
		// the range type is Add.
		float range = 0;

		range += GetStatusRange();

		return range;
	}

	//------------------
	//  スキルによる攻撃力比率の取得
	//------------------
	float GetSkillAttackRate( UnitController own, UnitController target ) {
		// Sum of attack deltas (factor - 1) from this unit's own passives, support passives of
		// allied units, and the temporary event bonuses; GetAttackRate clamps the result.
		float skillAtkRate = 0;

		// 演算対象のパッシブスキルを取得
		List<PassiveSkillInfo>	psvArray = this.GetPassiveSkill( new eUnitPsvSkill[]{
				eUnitPsvSkill.LowHP,
				eUnitPsvSkill.MaxHP,
				eUnitPsvSkill.WaveUp,
				eUnitPsvSkill.BossWave,
				eUnitPsvSkill.StatusTarget,
				eUnitPsvSkill.StatusOwn,
				eUnitPsvSkill.GoalLife,
				eUnitPsvSkill.StayUp,
				eUnitPsvSkill.TribeKiller,
				eUnitPsvSkill.JobKiller,
				eUnitPsvSkill.ChangeAtkByHP,
				eUnitPsvSkill.ChangeParamByEnemyNum,
				eUnitPsvSkill.ChangeAtkOnlyOne,
				eUnitPsvSkill.UpByJob,
				eUnitPsvSkill.UpByTribe,
			}, own, target );

		// 周りのユニットにサポート能力があったら攻撃系とかのスキルも追加する
		List<UnitController> friends = BattleManager.Get().GetUnitList( eUnitType.Player, true, true );
		// Each unit returned by BattleManager's Player unit list with the same type as this one
		// offers its Support passives, checked with that unit as own and this unit as target;
		// units with the same userId also offer the MyParty variants.
		foreach (UnitController unit in friends) {
			if (this.type == unit.parameter.type) {
				psvArray.AddRange(unit.parameter.GetPassiveSkill(
					new eUnitPsvSkill[]{
						eUnitPsvSkill.SupportJob,
						eUnitPsvSkill.SupportArea,
						eUnitPsvSkill.SupportAreaJob,
						eUnitPsvSkill.SupportAll,
						eUnitPsvSkill.SupportTribe,
						eUnitPsvSkill.SupportAreaTribe
					}, unit, own ));
			}
			if (this.type == unit.parameter.type && this.userId == unit.parameter.userId ) {
				psvArray.AddRange(unit.parameter.GetPassiveSkill(
					new eUnitPsvSkill[]{
						eUnitPsvSkill.SupportJobMyParty,
						eUnitPsvSkill.SupportTribeMyParty,
						eUnitPsvSkill.SupportAllMyParty
					}, unit, own ));
			}
		}

		// Each collected passive adds its delta by type; WaveUp and StayUp are collected but add
		// nothing to attack.
		foreach (PassiveSkillInfo skill in psvArray) {
			if (skill.type == (int)eUnitPsvSkill.WaveUp) {
				// ウェーブ加算は攻撃力に反映しない
			} else if (skill.type == (int)eUnitPsvSkill.StayUp ) {
				// 滞在時間加算は攻撃力に反映しない
			} else if (skill.type == (int)eUnitPsvSkill.GoalLife ) {
				// The bonus grows as the goal loses HP: param_atk 1.2 with goal HP at 25% gives
				// 0.2 × 0.75 = 0.15.
				float rev = (skill.param_atk - 1.0f) * (1-PlayerManager.Get().GetGoalHpRateNonZero());
				skillAtkRate += rev;
			} else if (skill.type == (int)eUnitPsvSkill.JobKiller ) {
				// 対象ジョブによって値が変化する計算
				if( target != null ) {
					// JobKiller stores one factor per target job: f1 Warrior, f2 Knight, f3
					// Archer, param_atk Wizard, param_def Healer; other jobs add nothing.
					switch( target.parameter.job ) {
						case eUnitJob.Warrior:	skillAtkRate += skill.param_f1 - 1.0f; break;
						case eUnitJob.Knight:	skillAtkRate += skill.param_f2 - 1.0f; break;
						case eUnitJob.Archer:	skillAtkRate += skill.param_f3 - 1.0f; break;
						case eUnitJob.Wizard:	skillAtkRate += skill.param_atk - 1.0f; break;
						case eUnitJob.Healer:	skillAtkRate += skill.param_def - 1.0f; break;
					}
				}
			} else if(skill.type == (int)eUnitPsvSkill.ChangeAtkByHP ) {
				// 残り体力が少ないほど攻撃力増す
				float addRate = (1.0f - (float)own.parameter.hpView / (float)own.parameter.hpMax) * 100;
				// addRate is the missing HP in percent, truncated before use, so under 1% missing
				// adds nothing; 30% HP left gives 70.
				if ((int)addRate > 0.0f) {
					// Each missing percent adds param_atk - 1: 70 × 0.01 = 0.7, then clamped with
					// param_f1 - 1 as ceiling and param_f2 - 1 as floor.
					float calcResult = (int)(addRate) * (skill.param_atk - 1.0f);

					// 加算分で最大限度値、最低限度値を超えていたら、最大値、最小値に直した値で加算する
					if (skill.param_f1 - 1.0f < calcResult) {
						calcResult = skill.param_f1 - 1.0f;
					}
					if (skill.param_f2 - 1.0f > calcResult) {
						calcResult = skill.param_f2 - 1.0f;
					}
					skillAtkRate += calcResult;
				}
			} else if (skill.type == (int)(eUnitPsvSkill.ChangeParamByEnemyNum) ) {
				// 敵の数が増えるほど、攻撃力が減る
				List<UnitController> list = BattleManager.Get().GetAllUnitList(eUnitType.Enemy);
				if ( list.Count > 0) {	// 0の処理はあってもなくても実質同じ
					// Scales with the number of enemies: 5 enemies with param_atk 0.98 give 5 ×
					// -0.02 = -0.1.
					float enemyAtk = list.Count * (skill.param_atk - 1.0f);
					skillAtkRate += enemyAtk;
				}
			} else if(skill.type == (int)eUnitPsvSkill.ChangeAtkOnlyOne ) {
				// 「単独の場合」攻撃力大幅アップ
				List<UnitController> playerlist =  BattleManager.Get().GetUnitsOnStageByUserId(this.userId);

				// Applies only when this user has exactly one unit on stage.
				if( playerlist.Count == 1 ){
					skillAtkRate += skill.param_atk - 1.0f;
				}
			} else if(skill.type == (int)eUnitPsvSkill.UpByJob ) {
				// 指定ジョブのユニットを数える
				List<UnitController> playerlist =  BattleManager.Get().GetUnitsOnStageByUserId(this.userId);
				// Counts this user's units on stage whose job equals param_i1; the bonus applies
				// when there are at least param_i2 of them.
				int cntSameJob = 0;
				for( int i=0; i<playerlist.Count; i++ ) {
					if( skill.param_i1 == (int)playerlist[i].parameter.job ) {
						cntSameJob ++;
					}
				}

				// 指定ジョブの数が定数以上か
				if( cntSameJob >= skill.param_i2 ) {
					skillAtkRate += skill.param_atk - 1.0f;
				}
			} else if(skill.type == (int)eUnitPsvSkill.UpByTribe ) {
				// 指定種族のユニットを数える
				List<UnitController> playerlist =  BattleManager.Get().GetUnitsOnStageByUserId(this.userId);
				int cntSameTribe = 0;
				for( int i=0; i<playerlist.Count; i++ ) {
					if( skill.param_i1 == (int)playerlist[i].parameter.tribe ) {
						cntSameTribe ++;
					}
				}

				// 指定種族の数が定数以上か
				if( cntSameTribe >= skill.param_i2 ) {
					skillAtkRate += skill.param_atk - 1.0f;
				}
			} else {
				// Every other collected type, including the support and boss types, adds its
				// param_atk - 1 directly.
				skillAtkRate += skill.param_atk - 1.0f;
			}
		}

        // 思いやりの術の攻撃力を加算する
        skillAtkRate += tmpAtkRateForPsv45;

        // 攻撃された時ボーナスの攻撃力を加算する
        skillAtkRate += tmpAtkRateForPsv48;

        // 味方を減らしブッ飛ばしチャージボーナスの攻撃力を加算する
        skillAtkRate += tmpAtkRateForPsv51;

        // ウェーブ毎にパラメータを増減するボーナスの攻撃力を加算する
        skillAtkRate += tmpAtkRateForPsv57;

		// Event bonuses from hits, hits taken, family deaths and sections are added
		// unconditionally after the loop.
		return skillAtkRate;
	}

	//------------------
	//  スキルによる防御力比率の取得
	//------------------
	float GetSkillDefenseRate( UnitController own, UnitController target, eAttackType atkType ) {
		// Sum of defense deltas from own passives, allied support passives and temporary event
		// bonuses; most types build a factor where below 1 is stronger, and when the attacker
		// ignores skill-ups, factors below 1 are raised to 1 so they add nothing.
		float skillDefRate = 0;

		// 演算対象のパッシブスキルを取得
		List<PassiveSkillInfo>	psvArray = this.GetPassiveSkill( new eUnitPsvSkill[]{
				eUnitPsvSkill.LowHP,
				eUnitPsvSkill.MaxHP,
				eUnitPsvSkill.WaveUp,
				eUnitPsvSkill.BossWave,
				eUnitPsvSkill.StatusOwn,
				eUnitPsvSkill.GoalLife,
				eUnitPsvSkill.StayUp,
				eUnitPsvSkill.TribeDefender,
				eUnitPsvSkill.JobDefender,
				eUnitPsvSkill.ChangeDefByHP,
				eUnitPsvSkill.ChangeParamByEnemyNum,
				eUnitPsvSkill.ChangeDef,
				eUnitPsvSkill.ChangeDefOnlyOne,
				eUnitPsvSkill.UpByJob,
				eUnitPsvSkill.UpByTribe
			}, own, target );

		// 周りのユニットにサポート能力があったら攻撃系とかのスキルも追加する
		List<UnitController> friends = BattleManager.Get().GetUnitList( eUnitType.Player, true, true );
		// Supporting passives are gathered with the same ally rules as GetSkillAttackRate.
		foreach (var unit in friends) {
			if (this.type == unit.parameter.type) {
				// 味方にサポートパッシブを持っているユニットがいるかどうか
				psvArray.AddRange( unit.parameter.GetPassiveSkill(
					new eUnitPsvSkill[]{
						eUnitPsvSkill.SupportJob,
						eUnitPsvSkill.SupportArea,
						eUnitPsvSkill.SupportAreaJob,
						eUnitPsvSkill.SupportAll,
						eUnitPsvSkill.SupportTribe,
						eUnitPsvSkill.SupportAreaTribe
					}, unit, own ));
			}
			// 味方でマイパーティのサポートパッシブを持っているユニットがいるかどうか
			if ( this.type == unit.parameter.type && this.userId == unit.parameter.userId ) {
				psvArray.AddRange( unit.parameter.GetPassiveSkill(
					new eUnitPsvSkill[]{
						eUnitPsvSkill.SupportJobMyParty,
						eUnitPsvSkill.SupportTribeMyParty,
						eUnitPsvSkill.SupportAllMyParty
					}, unit, own ));
			}
		}

		// The target here is the attacker; its IgnoreSkillUpAtAttack passive decides whether this
		// unit's defense improvements are cancelled.
		bool isIgnoreDefSkill = false;
		if (target != null) {
			List<PassiveSkillInfo> condition_skill = target.parameter.GetPassiveSkill( eUnitPsvSkill.IgnoreSkillUpAtAttack,target, null );
			if( condition_skill.Count > 0  ) {
				isIgnoreDefSkill = true;
			}
		}

		foreach (PassiveSkillInfo skill in psvArray) {
			if (skill.type == (int)eUnitPsvSkill.WaveUp) {
				// Per-section improvement capped by WaveUpMaxRate: 3 sections × 0.05 = 0.15 gives
				// a factor of 0.85 and a delta of -0.15.
				float calcResult = Mathf.Min( EnemyManager.Get ().GetSectionCnt () * skill.param_def, BattleDefine.WaveUpMaxRate );
				calcResult = 1.0f - calcResult;

				// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
				if (isIgnoreDefSkill) {
					if (calcResult < 1.0f)	calcResult = 1.0f;
				}

				skillDefRate += calcResult - 1.0f;
			} else if (skill.type == (int)eUnitPsvSkill.StayUp) {
				// Improves linearly with stay time and reaches its full effect at 120 seconds:
				// param_def 0.8 after 60 seconds gives 0.2 × 0.5 = 0.1, a factor of 0.9.
				float calcResult = (1.0f-skill.param_def) * Mathf.Min( stayTime / 120.0f, 1.0f );
				calcResult = 1.0f - calcResult;

				// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
				if (isIgnoreDefSkill) {
					if (calcResult < 1.0f)	calcResult = 1.0f;
				}

				skillDefRate += calcResult - 1.0f;
			} else if (skill.type == (int)eUnitPsvSkill.GoalLife) {
				// Improves as the goal loses HP: param_def 0.8 with goal HP at 25% gives 0.2 ×
				// 0.75 = 0.15, a factor of 0.85.
				float rev = (1.0f-skill.param_def) * (1-PlayerManager.Get().GetGoalHpRateNonZero());
				float calcResult = 1.0f - rev;

				// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
				if (isIgnoreDefSkill) {
					if (calcResult < 1.0f)	calcResult = 1.0f;
				}

				skillDefRate += calcResult - 1.0f;
			} else if (skill.type == (int)eUnitPsvSkill.JobDefender ) {
				// 対象ジョブによって値が変化する計算
				if( target != null ) {
					// Factor 1 means no change for jobs not listed; the per-job fields are the
					// same as in JobKiller.
					float addDefRate = 1.0f;
					switch( target.parameter.job ) {
					case eUnitJob.Warrior:	addDefRate = skill.param_f1; break;
					case eUnitJob.Knight:	addDefRate = skill.param_f2; break;
					case eUnitJob.Archer:	addDefRate = skill.param_f3; break;
					case eUnitJob.Wizard:	addDefRate = skill.param_atk; break;
					case eUnitJob.Healer:	addDefRate = skill.param_def; break;
					}

					// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
					if (isIgnoreDefSkill) {
						if (addDefRate < 1.0f) addDefRate = 1.0f;
					}

					skillDefRate += addDefRate - 1.0f;
				}
			} else if(skill.type == (int)eUnitPsvSkill.ChangeDefByHP ) {
				// 残り体力が少ないほど守備力増す
				float addRate = (1.0f - (float)own.parameter.hpView / (float)own.parameter.hpMax) * 100;
				if ((int)addRate > 0.0f) {
					// Each missing percent lowers the factor by 1 - param_def: 40% missing with
					// 0.99 gives 1 - 0.4 = 0.6, then clamped between param_f2 and param_f1.
					float calcResult =  1.0f - (int)(addRate) * (1.0f-skill.param_def);

					// 加算分で最大限度値、最低限度値を超えていたら、最大値、最小値に直した値で加算する
					if (skill.param_f1 < calcResult) {
						calcResult = skill.param_f1;
					}
					if (skill.param_f2 > calcResult) {
						calcResult = skill.param_f2;
					}

					// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
					if (isIgnoreDefSkill) {
						if (calcResult < 1.0f) calcResult = 1.0f;
					}

					skillDefRate += calcResult - 1.0f;
				}
			} else if (skill.type == (int)(eUnitPsvSkill.ChangeParamByEnemyNum) ) {
				// 敵の数が増えるほど、防御力が増える
				List<UnitController> list = BattleManager.Get().GetAllUnitList(eUnitType.Enemy);
				if ( list.Count > 0) {	// 0の処理はあってもなくても実質同じ
					// Each enemy lowers the factor by 1 - param_def, floored at 0 below, so the
					// delta is never below -1: 10 enemies with 0.95 give 0.5.
					float calcResult = list.Count * (1.0f-skill.param_def);
					calcResult = 1.0f - calcResult;
					if (calcResult < 0.0f) {
						calcResult = 0.0f;
					}

					// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
					if (isIgnoreDefSkill) {
						if (calcResult < 1.0f)	calcResult = 1.0f;
					}

					skillDefRate += calcResult - 1.0f;
				}
			} else if (skill.type == (int)(eUnitPsvSkill.ChangeDef) ) {
				// 遠隔攻撃対策専用ステータス
				float addDef = skill.param_atk;

				// ChangeDef holds two factors: param_atk applies to near attacks and param_def to
				// Long and SpLong attacks.
				if (atkType == eAttackType.Long || atkType == eAttackType.SpLong) {
					addDef = skill.param_def;
				}

				// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
				if (isIgnoreDefSkill) {
					if (addDef < 1.0f)	addDef = 1.0f;
				}

				skillDefRate += addDef - 1.0f;
			} else if(skill.type == (int)eUnitPsvSkill.ChangeDefOnlyOne ) {
				// 「単独の場合」防御力大幅アップ
				List<UnitController> playerlist =  BattleManager.Get().GetUnitsOnStageByUserId(this.userId);

				// Applies only when this user has exactly one unit on stage.
				if( playerlist.Count == 1 ){
					float addDef = skill.param_def;

					// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
					if (isIgnoreDefSkill) {
						if (addDef < 1.0f)	addDef = 1.0f;
					}

					skillDefRate += addDef - 1.0f;
				}
			} else if(skill.type == (int)eUnitPsvSkill.UpByJob ) {
				// 指定ジョブのユニットが定数以上の場合、防御力アップ

				// 指定ジョブのユニットを数える
				List<UnitController> playerlist =  BattleManager.Get().GetUnitsOnStageByUserId(this.userId);
				int cntSameJob = 0;
				for( int i=0; i<playerlist.Count; i++ ) {
					if( skill.param_i1 == (int)playerlist[i].parameter.job ) {
						cntSameJob ++;
					}
				}

				// 指定ジョブの数が定数以上か
				if( cntSameJob >= skill.param_i2 ) {
					float addDef = skill.param_def;

					// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
					if (isIgnoreDefSkill) {
						if (addDef < 1.0f)	addDef = 1.0f;
					}

					// スキルは加算式
					skillDefRate += addDef - 1.0f;
				}
			} else if(skill.type == (int)eUnitPsvSkill.UpByTribe ) {
				// 指定種族のユニットが定数以上の場合、防御力アップ

				// 指定種族のユニットを数える
				List<UnitController> playerlist =  BattleManager.Get().GetUnitsOnStageByUserId(this.userId);
				int cntSameJob = 0;
				for( int i=0; i<playerlist.Count; i++ ) {
					if( skill.param_i1 == (int)playerlist[i].parameter.tribe ) {
						cntSameJob ++;
					}
				}

				// 指定種族の数が定数以上か
				if( cntSameJob >= skill.param_i2 ) {
					float addDef = skill.param_def;

					// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
					if (isIgnoreDefSkill) {
						if (addDef < 1.0f)	addDef = 1.0f;
					}

					// スキルは加算式
					skillDefRate += addDef - 1.0f;
				}
			} else {
				// Every other collected type adds its param_def - 1, subject to the ignore rule.
				float addDef = skill.param_def;

				// 排他スキルを持っているなら、補正値が100%以下にならない(負債が発生しない)
				if (isIgnoreDefSkill) {
					if (addDef < 1.0f)	addDef = 1.0f;
				}

				skillDefRate += addDef - 1.0f;
			}
		}

        // 強がりの術の防御力を加算する
        skillDefRate += tmpDefRateForPsv46;

        // 攻撃された時ボーナスの防御力を加算する
        skillDefRate += tmpDefRateForPsv49;

        // 味方を減らしブッ飛ばしチャージボーナスの防御力を加算する
        skillDefRate += tmpDefRateForPsv52;

        // ウェーブ毎にパラメータを増減するボーナスの防御力を加算する
        skillDefRate += tmpDefRateForPsv57;

		// The temporary event bonuses are added after the loop and are not affected by the ignore
		// rule.
		return skillDefRate;
	}

	//------------------
	//  スキルによる攻撃速度比率の取得
	//------------------
	float GetSkillAttackTimeRate( UnitController own ) {
		// Product of attack-time factors starting at 1; own passives are queried with a null
		// target, so passives that need a target are never enabled for this rate.
		float skillAtkTimeRate = 1;

		// 演算対象のパッシブスキルを取得
		List<PassiveSkillInfo>	psvArray = this.GetPassiveSkill( new eUnitPsvSkill[]{
				eUnitPsvSkill.LowHP,
				eUnitPsvSkill.MaxHP,
				eUnitPsvSkill.WaveUp,
				eUnitPsvSkill.BossWave,
				eUnitPsvSkill.StatusOwn,
				eUnitPsvSkill.GoalLife,
				eUnitPsvSkill.StayUp,
				eUnitPsvSkill.ChangeAtkTimeByHP,
				eUnitPsvSkill.ChangeParamByEnemyNum,
				eUnitPsvSkill.ChangeAtkTimeOnlyOne,
				eUnitPsvSkill.UpByJob,
				eUnitPsvSkill.UpByTribe
			}, own, null );

		// 周りのユニットにサポート能力があったら攻撃系とかのスキルも追加する
		List<UnitController> friends = BattleManager.Get().GetUnitList( eUnitType.Player, true, true );
		// Support passives are gathered with the same ally rules as the other skill-rate methods.
		foreach (var unit in friends) {
			if (this.type == unit.parameter.type) {
				psvArray.AddRange( unit.parameter.GetPassiveSkill(
					new eUnitPsvSkill[]{
						eUnitPsvSkill.SupportJob,
						eUnitPsvSkill.SupportArea,
						eUnitPsvSkill.SupportAreaJob,
						eUnitPsvSkill.SupportAll,
						eUnitPsvSkill.SupportTribe,
						eUnitPsvSkill.SupportAreaTribe
					}, unit, own ));
			}
			if (this.type == unit.parameter.type && this.userId == unit.parameter.userId ) {
				psvArray.AddRange( unit.parameter.GetPassiveSkill(
					new eUnitPsvSkill[]{
						eUnitPsvSkill.SupportJobMyParty,
						eUnitPsvSkill.SupportTribeMyParty,
						eUnitPsvSkill.SupportAllMyParty
					}, unit, own ));
			}
		}

		foreach (PassiveSkillInfo skill in psvArray) {
			if (skill.type == (int)eUnitPsvSkill.WaveUp) {
				// Per-section reduction capped by WaveUpMaxRate: 2 sections × 0.05 = 0.1
				// multiplies the rate by 0.9.
				float calcResult = Mathf.Min( EnemyManager.Get ().GetSectionCnt () * skill.param_atime, BattleDefine.WaveUpMaxRate );
				skillAtkTimeRate *= (1.0f-calcResult);
			} else if (skill.type == (int)eUnitPsvSkill.StayUp) {
				// Reaches its full effect after 120 seconds of stay, like the defense version.
				float calcResult = (1.0f-skill.param_atime) * Mathf.Min( stayTime / 120.0f, 1.0f );
				skillAtkTimeRate *= (1.0f-calcResult);
			} else if (skill.type == (int)eUnitPsvSkill.GoalLife) {
				// Shortens the interval as the goal loses HP: param_atime 0.8 with goal HP at 50%
				// gives 0.2 × 0.5 = 0.1, a factor of 0.9.
				float rev = (1.0f-skill.param_atime) * (1-PlayerManager.Get().GetGoalHpRateNonZero());
				skillAtkTimeRate *= (1.0f-rev);
			} else if(skill.type == (int)eUnitPsvSkill.ChangeAtkTimeByHP ) {
				// 残り体力が少ないと攻撃速度アップ
				float addRate = (1.0f - (float)own.parameter.hpView / (float)own.parameter.hpMax) * 100;
				if ((int)addRate > 0.0f) {
					// 50% missing HP with param_atime 0.99 gives 1 - 0.5 = 0.5, then clamped
					// between param_f2 and param_f1 before multiplying.
					float calcResult = 1.0f - (int)(addRate) * (1.0f-skill.param_atime);

					// 掛け算分で最大限度値、最低限度値を超えていたら、最大値、最小値に直した値で加算する
					if (skill.param_f1 < calcResult) {
						// The factor is multiplied in after clamping, so param_f1 and param_f2
						// bound this skill's own factor, not the running product.
						calcResult = skill.param_f1;
					}
					if (skill.param_f2 > calcResult) {
						calcResult = skill.param_f2;
					}
					skillAtkTimeRate *= calcResult;
				}
			} else if (skill.type == (int)(eUnitPsvSkill.ChangeParamByEnemyNum) ) {
				// 敵の数が増えるほど、攻撃時間が増える
				List<UnitController> list = BattleManager.Get().GetAllUnitList(eUnitType.Enemy);
				if ( list.Count > 0) {	// 0の処理はあってもなくても実質同じ
					// Each enemy lowers the factor by 1 - param_atime, floored at 0, which would
					// make the attack interval zero.
					float calcResult = list.Count * (1.0f-skill.param_atime);
					calcResult = 1.0f - calcResult;
					if (calcResult < 0.0f) {
						calcResult = 0.0f;
					}
					skillAtkTimeRate *= (calcResult);
				}
			} else if(skill.type == (int)eUnitPsvSkill.ChangeAtkTimeOnlyOne ) {
				// 「単独の場合」攻撃時間大幅アップ
				List<UnitController> playerlist =  BattleManager.Get().GetUnitsOnStageByUserId(this.userId);

				// Applies only when this user has exactly one unit on stage.
				if( playerlist.Count == 1 ){
					skillAtkTimeRate *= skill.param_atime;
				}
			} else if(skill.type == (int)eUnitPsvSkill.UpByJob ) {
				// 指定ジョブのユニットが定数以上の場合、攻撃時間を変化

				// 指定ジョブのユニットを数える
				List<UnitController> playerlist =  BattleManager.Get().GetUnitsOnStageByUserId(this.userId);
				int cntSameJob = 0;
				for( int i=0; i<playerlist.Count; i++ ) {
					if( skill.param_i1 == (int)playerlist[i].parameter.job ) {
						cntSameJob ++;
					}
				}

				// 指定ジョブの数が定数以上か
				if( cntSameJob >= skill.param_i2 ) {
					// スキルは乗算式
					skillAtkTimeRate *= skill.param_atime;
				}
			} else if(skill.type == (int)eUnitPsvSkill.UpByTribe ) {
				// 指定種族のユニットが定数以上の場合、攻撃時間を変化

				// 指定種族のユニットを数える
				List<UnitController> playerlist =  BattleManager.Get().GetUnitsOnStageByUserId(this.userId);
				int cntSameJob = 0;
				for( int i=0; i<playerlist.Count; i++ ) {
					if( skill.param_i1 == (int)playerlist[i].parameter.tribe ) {
						cntSameJob ++;
					}
				}

				// 指定種族の数が定数以上か
				if( cntSameJob >= skill.param_i2 ) {
					// スキルは乗算式
					skillAtkTimeRate *= skill.param_atime;
				}
			} else {
				// Every other collected type multiplies its param_atime in directly.
				skillAtkTimeRate *= skill.param_atime;
			}
		}


        // おかしなできごとの術の攻撃間隔を乗算する
        skillAtkTimeRate *= tmpAtkTimeRateForPsv47;

        // 攻撃された時ボーナスの攻撃間隔を乗算する
        skillAtkTimeRate *= tmpAtkTimeRateForPsv50;

        // 味方を減らしブッ飛ばしチャージボーナスの攻撃間隔を乗算する
        skillAtkTimeRate *= tmpAtkTimeRateForPsv53;

        // ウェーブ毎にパラメータを増減するボーナスの攻撃間隔を乗算する
        skillAtkTimeRate *= tmpAtkTimeRateForPsv57;


		// The four event factors are multiplied in after the loop; GetAttackSpeed clamps the
		// result.
		return skillAtkTimeRate;
	}

	/// <summary>
	/// Combines the hit flags of every active LowHP passive into one mask, so these flags only
	/// apply while HP is at or below each skill's threshold; with none active the result is 0.
	/// </summary>
	public int GetSkillAttackHitFlag( UnitController own ) {
		int statusFlag = 0;

		// 演算対象のパッシブスキルを取得
		List<PassiveSkillInfo>	psvArray = null;
		psvArray = GetPassiveSkill(eUnitPsvSkill.LowHP, own, null);

		foreach (PassiveSkillInfo skill in psvArray) {
			// param_i1 is treated as a bitmask and bits from several passives are combined.
			statusFlag |= skill.param_i1;
		}

		return statusFlag;
	}

	/// <summary>
	/// Clears every status, the same as ResetStatus.
	/// </summary>
	public void RemoveAllStatus()
	{
		statusList.Clear();
	}
}
