/*
 * Base component for projectiles. CreateBullet spawns the effect prefab, attaches the movement
 * subclass chosen by the bullet type and initializes it with its start point, target and shot
 * sound. Each frame, UpdateBullet advances the fly counter by battle delta time, lets the subclass
 * move the bullet, then searches for opposing units within col_size. A multi-hit bullet hits each
 * unit once and keeps flying; any other bullet hits on first contact, or explodes over bomb_range,
 * and is destroyed. A bullet also expires after fly_time or once its parent is gone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{

	/// 弾の種類
	protected BulletInfo mstInfo;
	//初期化済みか
	protected bool isInit = false;
	//自身のトランスフォーム
	protected Transform myTransform;

	//攻撃記述
	protected AttackDesc atkDesc;
	//親ユニット
	protected UnitController parentUnit;
	//ターゲット
	protected UnitController targetUnit;
	//ターゲットの座標
	protected Vector3 targetPos;
	//開始の座標
	protected Vector3 startPos;
	//移動用カウンタ
	protected float moveCnt;
	//多段攻撃ビーム用
	protected bool isMulti;
	//ヒットリスト
	protected List<UnitController> hitList = new List<UnitController>();
	//必殺技情報
	protected ActiveSkillInfo skillInfo;
	//連続弾数
	protected int comboNum;

	//生成の呼び出しはここからやってください
	public static Bullet CreateBullet(BulletInfo info, UnitController parent, AttackDesc desc, UnitController unit, 
		Vector3 pos, bool multi, ActiveSkillInfo skill = null, int combo = 0) {
		//生成対象を元にオブジェクトを生成する

		Transform pEffect = EffectManager.Get().Create3DEffect(new EffectDesc( "Effect/Prefabs/" + info.bullet_effect, true));

		// 親オブジェクトを取得
		GameObject pParentObj = pEffect.gameObject;
		// Bullets are parented under the battle's bullet root.
		pParentObj.transform.parent=( BattleManager.Get().BulletRoot).transform;


		//コンポーネントを付与したら初期化
		Bullet bullet = null;
		// The type picks the movement: Normal flies straight, Horming turns toward the target,
		// Arch curves upward, and Line bends and then flies straight.
		switch((eBulletType)info.type) {
		case eBulletType.Normal:
			bullet = pParentObj.AddComponent<BulletDirect>();
			break;
		case eBulletType.Horming:
			bullet = pParentObj.AddComponent<BulletHoming>();
			break;
		case eBulletType.Arch:
			bullet = pParentObj.AddComponent<BulletArch>();
			break;
		case eBulletType.Line:
			bullet = pParentObj.AddComponent<BulletLine>();
			break;
		default:
			DebugUtils.Assert(false, "bullet type:"+info.type+"は存在しないです。確認お願いします");
			break;
		}
		// Initialize is virtual, so the subclass override runs and calls this base version first.
		bullet.Initialize(info, parent, desc, unit, pos, multi, skill, combo);
		return bullet;
	}

	public virtual void Initialize(BulletInfo info, UnitController parent, AttackDesc desc, UnitController unit, 
		Vector3 pos, bool multi, ActiveSkillInfo skill, int combo) {
		//弾の座標を初期化
		myTransform = transform;
		mstInfo = info;
		atkDesc = desc;
		parentUnit = parent;
		targetUnit = unit;
		// With a target unit, pos is provisional, because InitVec replaces it with the unit's
		// position. Without one, a skill whose action is not 4 aims 1000 units ahead along the
		// parent's facing.
		if (targetUnit != null) {
			targetPos = pos;
		} else {
			targetPos = pos;

			if(skill != null
			   && skill.action != 4) {//範囲限定の必殺技以外は色々ある
				Vector3 targetVec = parent.myTransform.position;
				if(parent.parameter.direction == eUnitDirection.Left) {
					targetVec -= new Vector3(1000, 0, 0); //前に飛んでくれればいい
				} else {
					targetVec += new Vector3(1000, 0, 0);
				}
				targetPos = targetVec;
			}
		}
		isMulti = multi;
		skillInfo = skill;
		comboNum = combo;
		// The start is the parent's position raised by bullet_y, on the stage's effect Z plane,
		// and the target is moved onto the same plane.
		startPos = new Vector3(parentUnit.myTransform.position.x, 
		                       parentUnit.myTransform.position.y + parentUnit.parameter.bullet_y, 
		                       StageManager.Get().OffsetZEffect);
		targetPos.z = startPos.z;
		myTransform.position = startPos;

		// InitVec must run after startPos is set, because it aims from the start point.
		InitVec();
		moveCnt = 0;
		isInit = true;
		// Without a master shot sound, the weapon picks one, and any other weapon keeps BOW.
		if (string.IsNullOrEmpty (info.se_shot)) {
			eSound se = eSound.BOW;
			switch (parentUnit.parameter.weapon) {
			case eUnitWeapon.Bow:
				se = eSound.BOW;
				break;
			case eUnitWeapon.Gun:
				se = eSound.GUN_01;
				break;
			case eUnitWeapon.Magic:
				se = eSound.MAHOUJIN;
				break;
			}
			Singleton<SoundManager>.GetInstance().PlaySE (se);
		} else {
			Singleton<SoundManager>.GetInstance().PlaySE (info.se_shot);
		}
		
		//Zフリップ用のコンポーネント付
		foreach( Transform daChild in transform )
		{
			SetBulletReorderZ( daChild);
		}
	}

	/// <summary>
	/// Re-reads the target's current position, offset by the hit collision's node position or data
	/// position, or else by the first collision's y. BulletHoming calls this every update. Arch
	/// bullets add arch_y to the initial aim so they tilt upward.
	/// </summary>
	protected void InitVec() {
		if (targetUnit != null) {
			targetPos = targetUnit.myTransform.position;
			if (atkDesc != null && atkDesc.tgtCollision != null) {
				if (atkDesc.tgtCollision.nodeTransform != null) {
					targetPos.x += atkDesc.tgtCollision.nodePosition.x;
					targetPos.y += atkDesc.tgtCollision.nodePosition.y;
				} else {
					targetPos.x += atkDesc.tgtCollision.data.posx;
					targetPos.y += atkDesc.tgtCollision.data.posy;
				}
			} else if(targetUnit.parameter.collision_list != null) {
				//collisionList[0]は必ず存在するので、そのままやってよし
				targetPos.y += targetUnit.parameter.collision_list[0].data.posy;
			}
			targetPos.z = startPos.z;
		}
		//初期ベクトル
		Vector2 diff = new Vector2(targetPos.x - startPos.x, targetPos.y - startPos.y);
		if(mstInfo.type == (int)eBulletType.Arch) {
			diff.y += mstInfo.arch_y;
		}
		UpdateRotation(diff);
	}

	//座標を更新する、継承して実装
	public virtual void UpdatePosition() {
	}

	protected void UpdateRotation(Vector3 vec) {
		Omni_UpdateRot(vec);
	}

	/// 全部かなり特殊な挙動である.
	private void Omni_UpdateRot(Vector3 vec) {
		// Type 0 rotates around Z. Because the vector is negated, moving right, vec (1,0), gives
		// atan2(0,-1) = 180 degrees. Types 2 and 3 only mirror around Y by horizontal sign and
		// reorder child Z, and type 3 also flips particles. Other values leave the rotation
		// unchanged.
		int nRot = mstInfo.rot_type;
		if( nRot == 0 )
		{
			float deg;
			deg = Mathf.Rad2Deg * Mathf.Atan2(-vec.y, -vec.x);
			myTransform.localRotation = Quaternion.Euler( 0, 0, deg );
		}
		else if( nRot == 2 || nRot == 3 )
		{
			float deg = (vec.x > 0 ? 180f : 0f);
			bool isDirRight = (vec.x > 0 ? true : false);
			myTransform.localEulerAngles = new Vector3(0f, deg, 0f);

			// Zファイティング回避用
			foreach( Transform daChild in transform ){
				DoBulletReorderZ( daChild, isDirRight , nRot == 3);
			}
		}
	}

	///  Zファイティング回避用コンポーネント付
	private void SetBulletReorderZ(Transform pChild)
	{
		if( pChild == null ){
			return;
		}

		pChild.gameObject.AddComponent<BulletReorderZ>();

		// Recurses through the whole hierarchy below the child.
		foreach( Transform daChild in pChild )
		{
			SetBulletReorderZ( daChild);
		}
	}

	///  z座標切り替え
	private void DoBulletReorderZ(Transform pChild, bool isDirRight, bool isFlipParticle )
	{
		if( pChild == null ){
			return;
		}

		//向き毎のzを切り替えるスクリプトがあるかどうか
		BulletReorderZ br = pChild.GetComponent<BulletReorderZ>();
		if( br != null ){
			br.ReorderZ( isDirRight, isFlipParticle);
		}

		foreach( Transform daChild in pChild )
		{
			DoBulletReorderZ( daChild, isDirRight , isFlipParticle);
		}
	}



	void Update() {
		UpdateBullet( true);
	}

	/// <summary>
	/// With isUpdateMove false, hits are still checked, but neither time nor position advances.
	/// </summary>
	public void UpdateBullet( bool isUpdateMove = true) {
		if(isInit == false) {
			return;
		}
		if( isUpdateMove ){
			moveCnt += BattleManager.Get().GetDeltaTime();
		}
		// Once moveCnt exceeds fly_time, or the parent is gone, the bullet is destroyed.
		if(parentUnit != null && moveCnt <= mstInfo.fly_time) {
			if( isUpdateMove ){
				UpdatePosition();
			}
			// Bullets hit only the side opposite their parent.
			eUnitType hitType = parentUnit.parameter.type == eUnitType.Player ? eUnitType.Enemy : eUnitType.Player;
			List<UnitSearch> units = BattleManager.Get().FindNearUnitList(parentUnit.parameter.type, hitType, new Vector2(myTransform.position.x, myTransform.position.y), eAttackRangeType.Circle, mstInfo.col_size, mstInfo.col_size, false, false, false );
			// hitList makes a multi bullet hit each unit at most once while it keeps flying.
			if(isMulti) {
				foreach(UnitSearch unit in units) {
					if(!hitList.Contains(unit.unit)) {
						hitList.Add(unit.unit);
						ExecAttack(unit);
					}
				}
			} else {
				if(units.Count > 0) {
					// A bomb_range of 0 or less hits only the first unit found. A larger range
					// searches again in a circle of that radius, hits every unit found and spawns
					// the bomb effect scaled to the diameter (range 2 gives scale 4).
					float calcRange = mstInfo.bomb_range;
					//弾系はこっちで消し飛ばしちゃう
					if(calcRange <= 0) {
						ExecAttack(units[0]);
						Destroy(gameObject);
					} else {
						//Circleで探し直す
						units = BattleManager.Get().FindNearUnitList (parentUnit.parameter.type, hitType, new Vector2 (myTransform.position.x, myTransform.position.y), eAttackRangeType.Circle, calcRange, calcRange, false, false, true);
						//もう一回探してもらってダメージ送る
						foreach (UnitSearch unit in units) {
							ExecAttack (unit);
						}
					
						//エフェクトはBulletから出してくれてOKとのこと。ロジックの都合に合わせてやってください
						Transform e = EffectManager.Get().Create3DEffect (new EffectDesc ("Effect/Prefabs/" + mstInfo.bomb_effect, myTransform.position));
						ParticleScale.SetParticleScale (e, calcRange * 2);
						Destroy (gameObject)	;
					}
				}
			}
		} else {
			//時間切れで削除
			Destroy(gameObject);
		}
	}

	///攻撃を当てる
	private void ExecAttack(UnitSearch target) {
		// Dead units are skipped. A skill builds a new AttackDesc for each hit, using the combo
		// number; otherwise the stored desc gets the parent's attack against this target as
		// damage.
		if (!target.unit.IsAlive()) {

			return;
		}
		//スキル情報があったら
		if(skillInfo != null) {
			atkDesc = StateSpecial.CreateAttackDesc(parentUnit, target.unit, skillInfo, comboNum);
		} else {
			//弾に攻撃力とかダメージタイプ情報を渡さないかぎり、buletにはパラメータがない。
			atkDesc.damage = MathUtil.RoundToIntDigit3(parentUnit.parameter.GetAttack(target.unit));
		}
		if (string.IsNullOrEmpty (mstInfo.se_hit)) {
			switch (parentUnit.parameter.weapon) {
			case eUnitWeapon.Magic:
				Singleton<SoundManager>.GetInstance().PlaySE(eSound.MAHOU_HIT);
				break;
			case eUnitWeapon.Bow:
				Singleton<SoundManager>.GetInstance().PlaySE(eSound.STAB02);
				break;
			}
		} else {
			Singleton<SoundManager>.GetInstance().PlaySE (mstInfo.se_hit);
		}
		// The collision that was hit is recorded before the parent applies the attack.
		atkDesc.tgtCollision = target.collision;
		parentUnit.Attack(atkDesc, target.unit);
	}

	public float GetCollisionSize() {
		// Returns 0 before Initialize.
		return (mstInfo != null) ? mstInfo.col_size : 0;
	}
}
