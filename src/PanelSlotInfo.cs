/*
 * Manages one slot of the unit bar, holding a deck unit's HP, set and skill mana costs and revival
 * timer. It moves through eStatus as the unit is placed, uses its skill, dies and revives. Update
 * runs only in the Battle sequence and dispatches on status. SetStatus resets the visuals, plate
 * height and any held drag object on each change. CanSet, CanSkill and CanMove combine the input
 * controller's permission flags, keyed to this unit's master id, with the player's mana and the
 * field controller's state. Selection is exclusive across PlayerManager's slot list.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 各ユニットのスロット情報
 */
public class PanelSlotInfo : MonoBehaviour
{
	public enum eStatus
	{
		Empty,				/// データなし
		InSlotAlive,		/// スロットに存在(いつでも設置可能)
		InSlotWaiting,		/// スロットに存在(死亡、無敵など投入不可)
		InSlotDead,			/// スロットに存在(死んでいる)

		InField,			/// 戦場に存在
		InSkill,			/// スキル実行中
	}

	/// <summary>
	/// Base height for the plate: SlotPosY is 19 and FieldPosY is 54.
	/// </summary>
	private const float SlotOffset = 19;

	// インスペクタから割り当てるオブジェクト
	public Transform mainPlateBase;
	public Transform mainPlateBase2;
	public UITexture texUnitIcon;
	public UISprite sprUnitFrame;
	public UISprite sprUnitRarity;
	public GameObject objEnableSet;
	public GameObject objEnableSkill;
	public UISprite sprJobIcon;
	public UISprite[] sprJobColorList;
	public GameObject objDeadIcon;
	public GameObject objDisableGauge;
	public UISprite sprDisableGauge;
	public GameObject objManaInfo;
	public UILabel lblCostSet;
	public UILabel lblCostSkill;
	public GameObject objSilence;
	public TweenPosition tweenPos;
	public TweenScale tweenScl;

	// 各種ステータス状態
	private eStatus status;
	private bool selected;
	private readonly Color EnableColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	private readonly Color WarningColor = new Color(0.5f, 0.0f, 0.0f, 1.0f);
	private readonly float SlotPosY = SlotOffset;
	private readonly float FieldPosY = SlotOffset + 35;
	/// <summary>
	/// Has no initializer, so it is 0. SetYPosition uses it for slot statuses and for a selected
	/// slot in InSkill.
	/// </summary>
	private readonly float NoFieldPosY;

	// ユニット情報
	private DragUnit dragUnit;
	private UnitDataInfo dataInfo;

	// 実行時パラメータ
	private int hp;
	private int hpMax;
	private float deadTime;
	private int setCost;
	private int skillCost;
	private int grade = 0;

	private int attack_pt = 0;
	private int support_pt = 0;

	// 実際に戦場で動いているキャラがいるならば
	private UnitController controller;

	private float heal_time;
	private float heal_time_max;

	// ダメージ演出
	private float damageTime;
	private float damageTimeMax;
	private Color damageColor;

	// 警告
	private List<UnitDeadConfig> pDeadTimes;

	private float warningCnt;
	private float ApealTime;
	private float ApealTimeMax;

	private void Awake()
	{
		status = eStatus.Empty;
		selected = false;
		objEnableSet.SetActive(false);
	}

	public void Initialize(int index, UnitDataInfo info)
	{
		// Slots are spaced 128 apart and centred on index 2, so index 0 sits at -256 and index 4
		// at 256.
		gameObject.transform.localPosition = new Vector3((index - 2) * 128.0f, 0, 0);
		SetSlot(info);
	}

	private void Update()
	{
		// Outside the Battle sequence nothing advances, including the timers and the appeal
		// bounce.
		if( BattleManager.Get().GetSequence() != BattleManager.eSeq.Battle )
			return;

		switch( status )
		{
		case eStatus.InSlotAlive:	UpdateInSlotAlive();	break;
		case eStatus.InSlotWaiting:	break;
		case eStatus.InSlotDead:	UpdateInSlotDead();		break;

		case eStatus.InField:		UpdateInField();		break;
		case eStatus.InSkill:		UpdateInSkill();		break;
		}

		// 警告
		if( ApealTime>0.0f )
		{
			ApealTime -= Time.deltaTime;

			// val falls from 1 to 0 over the one-second appeal. The absolute sine gives five
			// bounces whose height, up to 50, shrinks with val; at val 0.9, sin(4.5π) is 1, so y
			// is 45.
			float val = ApealTime <= 0.0f ? 0.0f : (ApealTime/ApealTimeMax);

			Vector3 pos = mainPlateBase2.localPosition;
			pos.y = Mathf.Abs( Mathf.Sin(val*Mathf.PI*5.0f) * 50.0f ) * val;
			mainPlateBase2.localPosition = pos;
		}
	}

	// スロットに存在状態の更新
	private void UpdateInSlotAlive()
	{
		// A living unit in the slot is restored to full HP at once, with its heal timer reset.
		if( hp<=0 )
		{
			// 死んだら死亡状態に
			SetStatus(eStatus.InSlotDead);
		}
		else if( hp<hpMax )
		{
			// 完治してないなら状態リセット
			heal_time = heal_time_max;
			hp = hpMax;
		}

		// マナ制限がないなら
		objEnableSet.SetActive(CanSet());
		objEnableSkill.SetActive(CanSkill());
		objDisableGauge.SetActive(CanSet()==false);
	}

	// スロットに存在状態(死んだ) の更新
	private void UpdateInSlotDead()
	{
		heal_time -= BattleManager.Get().GetDeltaTime();

		// タイムアウト前
		if( heal_time>0.0f && deadTime>0.0f )
		{
			// heal_time counts down from deadTime, which SetStatus sets. With deadTime 10 and
			// heal_time 4, val is 0.6, HP is 60% of max and the gauge fill is 0.4. A deadTime of 0
			// revives the unit on the next frame.
			float val = 1.0f - heal_time/deadTime;
			hp = (int)(val * hpMax);
			sprDisableGauge.fillAmount = (1.0f-val);
		}
		else
		{
			// 時間経過で回復
			hp = hpMax;
			SetStatus(eStatus.InSlotAlive);
		}
	}

	// Fieldに存在状態(出撃中) の更新
	private void UpdateInField()
	{
		if( controller!=null )
		{
			hp = controller.parameter.hpView;

			// 戦場ではダメージ演出
			Color color = EnableColor;
			if( damageTime>0.0f )
			{
				damageTime -= Time.deltaTime;
				// The damage tint fades from damageColor back to EnableColor over damageTimeMax
				// and takes precedence over the pinch flash.
				float val = Mathf.Max(0.0f, (damageTime/damageTimeMax));
				color = color*(1.0f-val) + damageColor*val;
			}
			else if(controller.parameter.IsPinch())
			{
				warningCnt += Time.deltaTime;

				// The pinch flash swings val between 0 and 1 every 0.4 seconds, blending toward
				// WarningColor. warningCnt restarts only when neither effect is running.
				float val = 0.5f*Mathf.Sin(warningCnt*5.0f*Mathf.PI)+0.5f;
				color = color*(1.0f-val) + WarningColor*val;
			}
			else
			{
				warningCnt = 0.0f;
			}

			texUnitIcon.material.color = color;
			objEnableSkill.SetActive(CanSkill());
			objSilence.SetActive(controller.parameter.IsStatus(eAttackStatusFlag.Silent));

			// 移動可能か、スキル可能か、操作可能なら非表示
			if(
				BattleManager.Get().inputController.IsPermission(InputController.ePermissionFlag.AllEnable) ||
				CanSkill() ||
				CanMove(true)
			)
			{
				if(objDisableGauge.activeInHierarchy)
					objDisableGauge.SetActive(false);
			}
			else if( objDisableGauge.activeInHierarchy==false )
			{
				objDisableGauge.SetActive(true);
			}
		}
		else
		{
			// 何故か、戦場にいないなら
			SetStatus(eStatus.InSlotDead);
		}
	}

	// スキルを実行中の更新
	private void UpdateInSkill()
	{
		if( controller!=null )
		{
			// スキルが終わったので
			if( controller.IsOperated() )
			{
				SetStatus(eStatus.InField);
			}
			else if( controller.IsAlive()==false )
			{
				// IsOperateが終わって、死んでいたらSlotInfo側はまだスキル演出の可能性があるので設定After後(curFlagがnullになる)
				if( controller.curFlag!=null )
				{
					// 戦場で死亡して、curFlagがnullではない(設置待機状態)なら自軍戦場に移動
					SetStatus(eStatus.InField);
				}
			}
		}
		else
		{
			SetStatus(eStatus.InSlotAlive);
		}
	}

	//============================================================
	// 使用可能判定
	//============================================================

	// スロットを操作できるか
	public bool CanLaunch()
	{
		// 状態関係なしならスロットはOK
		if( status != eStatus.InSlotAlive )
			return false;

		// 存在状態
		return CanSet() || CanSkill();
	}

	// 戦場存在状態からの移動
	public bool CanMove(bool checkMana)
	{
		// Only a unit on the field with a controller can move. Under a restriction it may move
		// only if MoveUnit is granted for this unit's master id, or otherwise if it can use its
		// skill.
		if (status != eStatus.InField  || controller == null)
			return false;

		// 制限がかかっていたら、制限対象のユニットかどうか
		if (BattleManager.Get().inputController.IsPermission(InputController.ePermissionFlag.AllEnable) == false)
		{
			if (
				BattleManager.Get().inputController.IsPermission(InputController.ePermissionFlag.MoveUnit) == false ||
				BattleManager.Get().inputController.GetPermissionID_01() != dataInfo.unit_player_mst_id
				)
			{
				if ( CanSkill() == false)
					return false;
			}
		}

		if (controller.IsOperated() == false)
			return false;

		return true;
	}

	// 配置が可能か
	public bool CanSet()
	{
		// スロットに存在
		if( status != eStatus.InSlotAlive )
			return false;

		// 制限がかかっていたら、制限対象のユニットかどうか
		if( BattleManager.Get().inputController.IsPermission(InputController.ePermissionFlag.AllEnable)==false )
		{
			// When not all input is enabled, placing needs the SetUnit permission for this unit's
			// master id.
			if(
				BattleManager.Get().inputController.IsPermission(InputController.ePermissionFlag.SetUnit)==false ||
				BattleManager.Get().inputController.GetPermissionID_01()!=dataInfo.unit_player_mst_id
			)
			{
				return false;
			}
		}

		// コストがたりない
		int mana = PlayerManager.Get().GetMana();
		if (setCost > mana)
			return false;

		return true;
	}

	// スキルが発動できるか
	public bool CanSkill()
	{
		// チュートリアルによって制限されているなら、スキル以外は駄目
		if(BattleManager.Get().inputController.IsPermission(InputController.ePermissionFlag.AllEnable)==false )
		{
			// Under a restriction, the skill needs the SpecialUnit permission for this unit's
			// master id.
			if(
				BattleManager.Get().inputController.IsPermission(InputController.ePermissionFlag.SpecialUnit)==false ||
				BattleManager.Get().inputController.GetPermissionID_01()!=dataInfo.unit_player_mst_id
			)
			{
				return false;
			}
		}

		// 戦場に居る
		if( controller != null)
		{
			// On the field the skill also needs an operable, living unit with enable_skill set.
			// With no controller these checks are skipped and no status is checked.
			if (controller.IsOperated() == false)
				return false;

			if (controller.IsAlive() == false)
				return false;

			if (controller.parameter.enable_skill == false)
				return false;
		}

		// 対象のマナが足りているか
		int mana = PlayerManager.Get().GetMana();
		if (skillCost > mana)
			return false;

		return true;
	}

	//============================================================
	// パブリック関数
	//============================================================
	public UnitDataInfo GetUnitDataInfo()	{ return dataInfo; }
	public int GetUnitHp()		{ return hp; }
	public int GetUnitHpMax()	{ return hpMax; }
	public int GetUnitGrade()	{ return grade; }

	public eStatus GetStatus()				{ return status; }
	public UnitController GetUnitController()	{ return controller; }

	public int GetManaCost()	{ return setCost; }
	public int GetSkillCost()	{ return skillCost; }

	// ドラッグ中のオブジェクトへのアクセス
	public DragUnit GetDragUnit()	{ return dragUnit; }
	/// <summary>
	/// Hands the drag object over and clears the field, so the next SetStatus will not destroy it;
	/// the caller then owns it.
	/// </summary>
	public DragUnit TransfarDragUnit()
	{
		DragUnit unit = dragUnit;
		dragUnit = null;
		return unit;
	}

	// ユニットデータを設定
	public void SetSlot(UnitDataInfo info)
	{
		dataInfo = info;

		// With null info the plate is hidden and status stays as it was, which is Empty after
		// Awake.
		if( dataInfo!=null )
		{
			PlayerMstUnit data = DataManager.unit.GetPlayerUnit(dataInfo.unit_player_mst_id);

			hp = hpMax = dataInfo.plused_hp;
			// 難易度による設置不可時間の補正はこの時点ではわからないので、戦闘開始時に再計算
			deadTime = BattleDefine.GetDeadTime(dataInfo);
			// The deadTime above is a base value; ComputeDeadTime replaces it from this per-count
			// table when the unit dies.
			pDeadTimes = BattleDefine.GetDeadTimeConfig(dataInfo);
			setCost = data.mana_cost;
			grade = 0;

			attack_pt = 0;
			support_pt = 0;

			controller = null;
			heal_time = 0;
			heal_time_max = data.unit_info.auto_heal;

			// スキルコストを先に取ってくる
			ActiveSkillInfo skill = DataManager.skill.GetActiveSkillBySetID(data.unit_info.activeskill_set_id, info.skill_level);
			// skill.mana_cost is read right after this, so a missing skill stops here.
			DebugUtils.Assert(skill != null, "Skill not found! mstid:" + dataInfo.unit_player_mst_id + ", skillsetid:" + data.unit_info.activeskill_set_id + ", skillLv:" + info.skill_level);
			skillCost = skill.mana_cost;

			//------------------------------------------------------------------------------
			ResourceData res = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(data.GetImageIconName(), null, eResourceTag.None, true);
			texUnitIcon.mainTexture = (Texture)res.m_data;

			sprJobIcon.spriteName = UnitSceneUtil.GetUnitJobIconName((eUnitJob)data.unit_info.job);
			sprUnitRarity.spriteName = UnitSceneUtil.getIconRarityFrameName((UnitRarity)data.rarity);

			//------------------------------------------------------------------------------
			Color main = BattleDefine.GetUserColor(eUserColorType.Default, DataManager.room.room_user_data_no);

			foreach( UISprite spr in sprJobColorList )
			{
				spr.color = main;
			}

			lblCostSet.text = setCost.ToString();
			lblCostSkill.text = skillCost.ToString();

			// SetStatus comes last so that CanSet inside it sees setCost and dataInfo already set.
			SetStatus(eStatus.InSlotAlive);
		}
		else
		{
			mainPlateBase.gameObject.SetActive( false );
		}
	}

	private void ComputeDeadTime()
	{
		// The battle's total death count is matched against unit_dead_count. For example, entries
		// for counts 1, 2 and 3 with allDead 5 use the last entry's time. With allDead 0 or no
		// table, deadTime keeps its previous value.
		int allDead = BattleManager.Get().m_sAllDeadNum;
		if (pDeadTimes != null && pDeadTimes.Count > 0)
		{
			if (allDead > 0)
			{
				bool found = false;
				for (int i = 0; i < pDeadTimes.Count; i++)
				{
					if (pDeadTimes[i].unit_dead_count == allDead)
					{
						deadTime = pDeadTimes[i].unit_dead_time;
						found = true;
						break;
					}
				}

				if (!found)
				{
					deadTime = pDeadTimes[pDeadTimes.Count - 1].unit_dead_time;
				}
				Debug.Log("Found: " + found + "(" + pDeadTimes.Count + "), DeadCount: " + allDead + ", DeadTime: " + deadTime);
			}
		}
	}

	// 戦場にいるユニットを設定
	public void SetUnitController(UnitController unit, eStatus stat)
	{
		// The controller is stored before SetStatus, which takes HP from it when entering
		// InSlotAlive and then clears it.
		controller = unit;
		SetStatus(stat);
	}

	// ステータスの設定
	public void SetStatus(
		eStatus stat,
		DragUnit drag = null
	)
	{
		// すでに実行しているドラッグ演出はあれば削除

		status = stat;

		// Any drag object still held is destroyed before the new one, possibly null, is stored.
		if (dragUnit != null)
		{
			Destroy(dragUnit.gameObject);
		}
		dragUnit = drag;

		// 通常状態の色戻し
		texUnitIcon.material.color = EnableColor;

		// 見た目の変更
		switch (status)
		{
		case eStatus.InSlotAlive:
			{
				// Coming back from the field, HP is taken from the controller before the reference
				// is dropped.
				if(controller!=null)
				{
					// 戦場にいた場合は、状態をもらう
					hp = controller.parameter.hpView;
				}
				controller = null;
				ResetApeal();
				SetYPosition();

				objEnableSet.SetActive(false);
				objEnableSkill.SetActive(false);
				objSilence.SetActive(false);

				// 回復時間はリセット
				heal_time = heal_time_max;

				objDeadIcon.SetActive(false);
				sprUnitFrame.spriteName = "unit_flame";
				sprUnitFrame.MakePixelPerfect();

				// ゲージ有効にするマナがあるなら
				objDisableGauge.SetActive(CanSet()==false);
				sprDisableGauge.fillAmount = 1.0f;
				sprDisableGauge.spriteName = "gekitinntyuu";
			}break;
		case eStatus.InSlotDead:
			{
				ResetApeal();
				SetYPosition();

				objEnableSet.SetActive(false);
				objEnableSkill.SetActive(false);
				objSilence.SetActive(false);

				hp = 0;

				// ComputeDeadTime must run before heal_time is set from deadTime, which
				// UpdateInSlotDead then counts down.
				ComputeDeadTime();
				heal_time = deadTime;

				objDeadIcon.SetActive(true);
				sprUnitFrame.spriteName = "unit_flame";
				sprUnitFrame.MakePixelPerfect();

				objDisableGauge.SetActive(true);
				sprDisableGauge.fillAmount = 1.0f;
				sprDisableGauge.spriteName = "gekitinntyuu";
			}break;

		case eStatus.InSlotWaiting:
			{
				// InSlotWaiting does not move the plate or change the frame; it only disables
				// actions and shows a full gauge.
				objEnableSet.SetActive(false);
				objEnableSkill.SetActive(false);

				ResetApeal();

				objDisableGauge.SetActive(true);
				sprDisableGauge.fillAmount = 1.0f;
			}break;


		case eStatus.InField:
			{
				SetApeal();
				SetYPosition();

				objEnableSet.SetActive(false);
				objEnableSkill.SetActive(false);

				objDisableGauge.SetActive(false);
				sprDisableGauge.fillAmount = 1.0f;
				sprDisableGauge.spriteName = "syutugekityuu_sawarenai";

				objDeadIcon.SetActive(false);
				sprUnitFrame.spriteName = "unit_flame_syutugeki";
				sprUnitFrame.MakePixelPerfect();
			}break;

		case eStatus.InSkill:
			{
				objEnableSet.SetActive(false);
				objEnableSkill.SetActive(false);

				objDisableGauge.SetActive(true);
				sprDisableGauge.fillAmount = 1.0f;
				sprDisableGauge.spriteName = "syutugekityuu_sawarenai";

				SetApeal();
				SetYPosition();

				sprUnitFrame.spriteName = "unit_flame_syutugeki";
				sprUnitFrame.MakePixelPerfect();
			}break;
		}
	}

	private void SetYPosition()
	{
		// Tweens from the current plate position to a target height. It is 54 in field or skill
		// when not selected, 19 when selected in the field, and 0 otherwise.
		tweenPos.from = mainPlateBase.localPosition;
		tweenPos.to = tweenPos.from;
		if ((status == eStatus.InField || status == eStatus.InSkill) && !selected)
		{
			tweenPos.to.y = FieldPosY;
		}
		else
		{
			if (status == eStatus.InField)
			{
				tweenPos.to.y = SlotPosY;
			}
			else
			{
				tweenPos.to.y = NoFieldPosY;
			}
		}
		tweenPos.Reset();
		tweenPos.Play(true);
	}

	// 選択した状態にする
	public void SetSelect()
	{
		// Other slots are unselected first so only this one stays selected. It then scales up to
		// 1.3 and fires the tutorial's unit select trigger.
		SetUnselectAll(this);
		selected = true;
		objManaInfo.SetActive(true);
		SetYPosition();
		tweenScl.from = mainPlateBase.localScale;
		tweenScl.to = new Vector3(1.3f, 1.3f, 1.0f);
		tweenScl.Reset();
		tweenScl.Play(true);

		BattleManager.Get().battleTutorial.CallBattleTrigger(BattleTutorial.eTriggerId.UNIT_SELECT);
	}

	// 選択した状態を解除
	public void SetUnselect()
	{
		selected = false;
		objManaInfo.SetActive(false);
		SetYPosition();
		tweenScl.from = mainPlateBase.localScale;
		tweenScl.to = Vector3.one;
		tweenScl.Reset();
		tweenScl.Play(true);
	}

	// 選択状態の全解除
	public static void SetUnselectAll(PanelSlotInfo ignore = null)
	{
		// With ignore null, every slot in the list is unselected.
		foreach (PanelSlotInfo info in PlayerManager.Get().slotList)
		{
			if (ignore != info)
			{
				info.SetUnselect();
			}
		}
	}

	// ダメージ演出を発生させる
	public void SetDamage(Color col)
	{
		damageTime = damageTimeMax = 1.0f;
		// The hit colour is halved but kept opaque. The bounce only starts if the unit is in the
		// field or using its skill.
		damageColor = col * 0.5f;
		damageColor.a = 1.0f;

		SetApeal();
	}

	// グレード状態と、HP
	public void SetGrade(int val, int newhp)
	{
		// Only the maximum changes; current HP is not adjusted here.
		grade = val;
		hpMax = newhp;
	}

	// アピール演出開始
	public void SetApeal()
	{
		if (status == eStatus.InField || status == eStatus.InSkill )
		{
			ApealTime = ApealTimeMax = 1.0f;
		}
	}

	// アピール演出停止
	public void ResetApeal()
	{
		ApealTime = ApealTimeMax = 0.0f;

		Vector3 pos = mainPlateBase2.localPosition;
		pos.y = 0.0f;
		mainPlateBase2.localPosition = pos;
	}

	/**
	 * ランキング用の値を追加する
	 */
	public void AddAttackRankPt(int pt){ attack_pt += pt; }
	public void AddSupportRankPt(int pt) { support_pt += pt; }
	public int GetAttackRankPt() { return attack_pt; }
	public int GetSupportRankPt() { return support_pt; }

	/**
	 * コンティニュー画面
	 */
	public void ExecContinue()
	{
		// 実戦でHPが無いと死亡する
		if (controller != null && controller.parameter.hpReal <= 0)
		{
			// A field unit with no real HP goes to the dead slot status. The next check then
			// zeroes heal_time, so the next UpdateInSlotDead revives it at full HP.
			SetUnitController(null, eStatus.InSlotDead);
		}
		if (status == eStatus.InSlotDead)
		{
			// 全回復
			heal_time = 0;
		}
	}
}
