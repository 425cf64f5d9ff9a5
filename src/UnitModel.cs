/*
 * Drives the on-screen model of one battle unit. Initialize builds the model from the unit's
 * parameters, and must run before Update because the model transform, animation and material are
 * null until then. Each frame, Update advances a state counter, plays the procedural motion of the
 * current state, blinks hidden units, tints the material, pushes overlapping units apart, applies
 * shake and eases the facing. SetState is the one switch between states: it resets the transforms
 * and counter, chooses and plays the clip, and destroys any loop effect. LateUpdate then bends the
 * spine on top of the animated pose.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitModel : MonoBehaviour
{
	/// <summary>
	/// Each value picks a clip in SetState; Move, AppearGate, FlyOut, Panic, Storm, StormDead and
	/// Throwing also get per-frame motion in Update. AppearGate, Action and FlyOut have no case in
	/// SetState, so they fall back to the WaitNormal clip.
	/// </summary>
	public enum eState
	{
		Wait_Normal,
		Wait_Pinch,
		Move,
		Ready,
		Attack,
		PreSpecial,
		Special,
		Dead,
		Stun,
		Damage,
		AppearGate,
		AppearFly,
		Action,
		FlyOut,
		Panic,	//逃げる
		Storm,
		StormDead,
		Throwing,
		Rise,	//上昇
		Win
	}

	/// <summary>
	/// OneShot counts shakeTime down and then turns itself off; AllTime counts up with no end until
	/// SetShake is called again.
	/// </summary>
	public enum eShakeMode
	{
		None,
		OneShot,
		AllTime
	}

	//	other
	private Transform					rootTransform;
	private Transform					modelTransform;
	private Transform					spineTransform;
	private Material					modelMaterial;
	/// <summary>
	/// Height of the first child renderer's bounds, sampled once in Initialize.
	/// </summary>
	private float						boundSize;
	private Animation					modelAnim;
	private float						moveSpeed;
	private float						atkSpeed;
	private UnitParameter				myParam;
	private eState						state;
	private eUnitMotion					motion;
	private float						counter;
	private float						damageCnt;
	private Color						damageColor;
	private float						baseScale;
	private float						curScale;
	private float						scaleSpd;
	private Vector3						throwPos;
	private float						throwScale;
	/// <summary>
	/// Yaw in degrees, eased each frame toward the target from UpdateDirection; 150 faces right and
	/// 210 faces left.
	/// </summary>
	private float						currentRot;
	private eUnitDirection				currentDir;
	/// <summary>
	/// Picks the turn offset from 180 degrees: 30 when true, 90 when false.
	/// </summary>
	private bool						isHalfRot;
	private Color						baseColor;
	private float						colorCnt;
	private Color						addColor;
	private bool						isFlash;
	private Color						flashColor;
	private float						hideCnt;
	private Vector3						flyVec;
	private float						tgtSpineRot;
	private float						curSpineRot;
    private bool                        spineRotFlag;
    private bool                        isForceKey;
    private int                         forceKey;
    private eShakeMode                  shakeMode;
    private float                       shakeTime;
    private float                       shakeTimeMax;
	private float                       shakePower;
	private string						effectName;
	private Transform					effectTransform;

	/// <summary>
	/// Defaults that hold until Initialize; a yaw of 150 matches the Right direction with half
	/// rotation.
	/// </summary>
	void Awake()
	{
		//model
		rootTransform = transform;
		modelTransform = null;
		modelAnim = null;
		moveSpeed = 1;
		atkSpeed = 1;
		state = eState.Wait_Normal;
		baseScale = 1.0f;
		curScale = 1.0f;
		currentRot = 150;
		currentDir = eUnitDirection.Right;
        isHalfRot = true;
        baseColor = new Color(1, 1, 1, 1);
        addColor = new Color(0, 0, 0, 1);
        spineRotFlag = false;
		isForceKey = false;
		shakeMode = eShakeMode.None;
	}
    public void Initialize(UnitController unit)
    {
		myParam = unit.parameter;
		curScale = baseScale = myParam.scale;
		// 150 = 180-30 and 210 = 180+30 are the targets UpdateDirection computes with half
		// rotation, so the model does not swing on its first frames.
		currentRot = (myParam.direction == eUnitDirection.Right) ? 150 : 210;
		currentDir = myParam.direction;
		modelTransform = UnitFactory.CreateUnit(myParam.type, myParam.unitId, myParam.atvSkillLevel);
		modelTransform.parent = rootTransform;
		modelTransform.localPosition = Vector3.zero;
		modelTransform.localScale = new Vector3(curScale, curScale, curScale);
		modelTransform.localRotation = Quaternion.Euler(0, currentRot, 0);
		// FindChild returns null when the path is missing, and LateUpdate checks for that null
		// before it bends the spine.
		spineTransform = modelTransform.FindChild("root/spine");
		modelAnim = modelTransform.GetComponent<Animation>();
        // Only units owned by the local player get the ground circle. It is parented beside
        // rootTransform, so offsets that UpdateOffset applies to the root do not move it.
        if(PlayerManager.Get().IsOwn(unit.parameter.userId)) {
            Transform circle = (Instantiate(Resources.Load("Stage/Prefabs/UnitCircle")) as GameObject).transform;
            circle.parent = rootTransform.parent;
            circle.localPosition = new Vector3(0, 0, StageManager.Get().OffsetZUnitCircle);
            PlayerManager.Get().SetUnitCircleMaterial(circle.GetComponent<Renderer>().sharedMaterial);
            if (BattleManager.Get().IsMulti())
            {
                circle = (Instantiate(Resources.Load("Stage/Prefabs/UnitMultisSquare")) as GameObject).transform;
                circle.parent = rootTransform.parent;
                circle.localPosition = new Vector3(0, 0, StageManager.Get().OffsetZUnitCircle);
            }
        }
		Renderer renderer = modelTransform.GetComponentInChildren<Renderer>();
        // Renderer.material gives this renderer its own material instance, so the tints set by
        // UpdateMaterial affect only this unit.
        modelMaterial = renderer.material;
        boundSize = renderer.bounds.size.y;
		// 初期化時の向きを設定
		SetDirection(myParam.direction);

		//	アニメーションイベント用
		UnitAnimEvent anim_event = modelTransform.gameObject.AddComponent<UnitAnimEvent>();
		anim_event.Initialize(unit);
		
		if( myParam.reaction_set != null )
		{
			//	被弾アニメーションを上書きする
			UnitFactory.SetReactionAnimation( modelAnim, myParam.reaction_set.reaction_list );
		}
        // ユニットの当たり判定作成
        myParam.InitCollision(modelTransform);
    }

	void Update()
	{
		// Counts battle time since the last SetState. The blinking, damage, shake and colour
		// timers below use Time.deltaTime instead.
		counter += BattleManager.Get().GetDeltaTime();

		// While stopped, the clip is frozen and the model jitters ±0.05 on x; sin(counter·20π)
		// repeats every 0.1 s. The state branches are skipped until the stop ends.
		if(myParam.stopTime>0f){
			// 止まってるっぽく
			modelAnim.enabled = false;
			modelTransform.localPosition = new Vector3(Mathf.Sin(counter*Mathf.PI*20f)*0.05f , 0.0f , 0.0f );
		}else{
			// On the first frame after a stop, this re-enables the animation and recentres the
			// jitter offset.
			if(!modelAnim.enabled){
				modelAnim.enabled = true;
				modelTransform.localPosition = Vector3.zero;
			}
			//state
			switch(state){
			case eState.Move:
                    // The Move clip speed follows the unit's move rate and is written only when
                    // the rate changes.
                    if (myParam.GetMoveRate() != moveSpeed)
                    {
						moveSpeed = myParam.GetMoveRate();
						modelAnim[eUnitMotion.Move.ToString()].speed = moveSpeed;
					}
				break;
			case eState.AppearGate:
				// A damped spring, stepped per frame: velocity gains 2% of the gap to baseScale
				// and keeps 91% of itself. SetState starts it at scale 0, so the unit grows in and
				// overshoots before it settles.
				scaleSpd += (baseScale - curScale) * 0.02f;
				scaleSpd *= 0.91f;
				curScale += scaleSpd;
				modelTransform.localScale = new Vector3(curScale, curScale, curScale);
				break;
			case eState.FlyOut:
				// x scale follows sin(counter·10π), so the model flips through zero width every
				// 0.1 s.
				modelTransform.localScale = new Vector3(curScale*Mathf.Sin(counter*Mathf.PI*10f),curScale,curScale);
				break;
			case eState.Panic:
				{
					// One cycle per second: x sways ±0.3 while yaw spins a full turn starting from
					// 90. SetState randomises the counter so panicking units are out of phase.
					float a = counter*Mathf.PI*2f;
					modelTransform.localPosition = new Vector3(Mathf.Sin(a)*0.3f , 0.0f , 0.0f );
					modelTransform.localRotation = Quaternion.Euler(0, 90+a*Mathf.Rad2Deg, 0);
				}
				break;
			case eState.Storm:
				{
					// pos-(rot·pos) keeps the local point (0,0.4,0) fixed, so the model tumbles
					// about a pivot 0.4 above its origin.
					Quaternion rot = Quaternion.Euler(counter*150 , counter*40, counter*360 );
					Vector3 pos = new Vector3(0.0f , 0.4f , 0.0f );
					modelTransform.localRotation = rot;
					modelTransform.localPosition = pos-(rot*pos);
				}
				break;
			case eState.StormDead:
				// Scale grows by 2 per second, the root flies along flyVec at 10 units per second
				// and spins 4 turns per second.
				modelTransform.localScale = new Vector3(curScale+counter*2f,curScale+counter*2f,curScale+counter*2f);
				rootTransform.localPosition = flyVec*counter*10f;
				rootTransform.localRotation = Quaternion.Euler(0,0,counter*4f*360f);
				break;
			case eState.Throwing:
				{
					// f falls from 1 to 0 over 0.5 s, and y runs from 1 to -1, so the arc term
					// 1-y² is 0 at both ends and 1 in the middle. At counter 0.25, f is 0.5 and
					// the height is throwPos.y·0.5+2. Scale blends from throwScale to baseScale.
					float f = 1f-Mathf.Min(counter/0.5f,1f);
					float y = f*2f-1f;
					Vector3 vec = Vector3.zero;
					vec.x = throwPos.x * f;
					vec.y = throwPos.y * f + (1f - y * y) * 2f;
					modelTransform.localPosition = vec;
					curScale = baseScale*(1f-f)+throwScale*f;
					modelTransform.localScale = new Vector3(curScale,curScale,curScale);
				}
				break;
			}
		}

		//isHide
		if(myParam.isHide)
		{
			// The model toggles every 0.3 s. For example, hideCnt 0.45 gives a=1, which is odd, so
			// the model is hidden.
			hideCnt += Time.deltaTime;
			int a = (int)(hideCnt/0.3f);
			if((a & 1)==0){
				modelTransform.gameObject.SetActive(true);
			}else{
				modelTransform.gameObject.SetActive(false);
			}
		}
		
		// Shake runs after the state branches, so its y offset replaces any localPosition they set
		// this frame.
		UpdateMaterial();
		UpdateOffset(false);
		// ガクガク
		if(shakeMode!=eShakeMode.None){
			UpdateShake();
		}
        // Panic and Storm write the rotation themselves, and the other listed states keep their
        // current facing.
        if (state != eState.Damage && state != eState.Stun && state != eState.Panic && state != eState.Storm && state != eState.StormDead)
        {
            UpdateDirection();
        }
        // Sampled here so LateUpdate bends the spine only while a clip is playing.
        spineRotFlag = IsPlayMotion();
    }

    /// <summary>
    /// 向いている方向のUpdate
    /// </summary>
    private void UpdateDirection()
    {
        // The target yaw is 180 plus or minus the offset: Right gives 150 (or 90), Left gives 210
        // (or 270). Wall bosses stay at 180.
        float d = 180.0f;
        if (myParam.type == eUnitType.Boss)
        {
            if (myParam.enemyInfo.boss_type == eBossType.wall)
            {
                // d固定
            }
            else
            {
                d += (isHalfRot ? 30 : 90) * (currentDir == eUnitDirection.Right ? -1 : 1);
            }
        }
        else
        {
            d += (isHalfRot ? 30 : 90) * (currentDir == eUnitDirection.Right ? -1 : 1);
        }
        // Moves 10% of the remaining gap each frame; for example, going from 150 to 210, the first
        // step lands on 156.
        currentRot += (d - currentRot) * 0.1f;
        modelTransform.localRotation = Quaternion.Euler(0, currentRot, 0);
    }

    /// <summary>
    /// オフセットのUpdate
    /// </summary>
	/// <param name="reset"> true:要素全排除できるまで一気に移動</param>
    private void UpdateOffset(bool reset)
    {
        // In these states the root position is driven by Update and SetThrowing, so separation
        // must not move it.
        if ((eState.StormDead == state) || (state == eState.Throwing))
        {
            // ストームに吹っ飛んでる時は無視
            return;
        }
        float CHECK_SIZE = 0.2f;
        float LIMIT_Y = 0.3f;
		if(eState.Storm==state){
			// ストーム中はチェック範囲を拡張
			CHECK_SIZE = 0.5f;
			LIMIT_Y = 1.0f;
		}
        // s is the world position and a the root's local offset. z is replaced by a stage depth: a
        // fixed one for big and wall bosses, otherwise one looked up from the offset key and y.
        Vector3 s = rootTransform.position;
        Vector3 a = rootTransform.localPosition;
        if (myParam.type == eUnitType.Boss && (myParam.enemyInfo.boss_type == eBossType.big || myParam.enemyInfo.boss_type == eBossType.wall))
        {
            s.z = StageManager.Get().OffsetZBigBoss;
        }
        else {
			s.z = StageManager.Get().GetOffsetZUnit(isForceKey ? forceKey : myParam.offsetKey, s.y);
        }

        Vector2 vec = new Vector2(0, 0);
        bool flag = false;

        if (!reset)
        {
            List<UnitController> list = BattleManager.Get().GetAllUnitList(myParam.type);
            foreach (UnitController unit in list)
            {
                if (!unit.IsAlive()) continue;
                // wall, BigChara除去
                if (!unit.IsActive()) continue;

                // Skips itself by dataId.
                if (myParam.dataId == unit.parameter.dataId) continue;

                Vector3 t = unit.model.rootTransform.position;
                // A cheap box test rejects far units before the distance is computed.
                if (Mathf.Abs(t.x - s.x) > CHECK_SIZE || Mathf.Abs(t.y - s.y) > CHECK_SIZE) continue;

				Vector2 toVec = new Vector2(s.x-t.x , s.y-t.y);
				float range = toVec.magnitude;
				// Skips near-zero distances so the division by range below stays finite.
				if(range >= CHECK_SIZE || range < 0.0001f) continue;
                // The push applies only while the offset is within LIMIT_Y on both axes. A
                // neighbour still sets flag, so past the limit the unit is neither pushed further
                // nor pulled back.
                if (Mathf.Abs(a.x) <= LIMIT_Y && Mathf.Abs(a.y) <= LIMIT_Y)
                {
					// The push is turned 10 degrees so units slide around each other. Its size is
					// min((CHECK_SIZE-range)·0.2, 0.002); for example, range 0.1 gives min(0.02,
					// 0.002) = 0.002 per frame.
					toVec = Quaternion.Euler(0f,0f,10f)*toVec;
					vec += toVec/range*Mathf.Min((CHECK_SIZE-range)*0.2f , 0.002f);
				}
				flag = true;
            }
            // With no neighbour, the unit returns 10% of its offset per frame, clamped to at least
            // CHECK_SIZE·0.01. For example, a.x 0.3 gives a step of 0.03.
            if (!flag)
            {
				float lx = Mathf.Max(CHECK_SIZE*0.01f,Mathf.Abs(a.x));
				float ly = Mathf.Max(CHECK_SIZE*0.01f,Mathf.Abs(a.y));
                vec.x -= Mathf.Clamp(a.x * 0.1f, -lx, lx);
                vec.y -= Mathf.Clamp(a.y * 0.1f, -ly, ly);
            }
        }
        else
        {
            // Reset moves the root straight back to its local origin in one step.
            vec.x -= a.x;
            vec.y -= a.y;
        }

        s.x += vec.x;
        s.y += vec.y;
        // This writes every frame, so the depth z is refreshed even when there is no push.
        rootTransform.position = s;
    }

    /// <summary>
    /// 振動のUpdate
    /// </summary>
    private void UpdateShake()
    {
        switch (shakeMode)
        {
            case eShakeMode.OneShot:
                shakeTime -= Time.deltaTime;
                if (shakeTime <= 0)
                {
                    SetShake(eShakeMode.None);
                }
                break;
            case eShakeMode.AllTime:
                // Keeping shakeTimeMax equal to shakeTime makes the amplitude ratio below stay at
                // 1.
                shakeTime += Time.deltaTime;
                shakeTimeMax = shakeTime;
                break;
        }

        if (shakeMode != eShakeMode.None)
        {
            float posY = 0;
            // In OneShot mode the ratio falls linearly from 1 to 0, so the shake fades out. The
            // Max guard avoids dividing by zero.
            float a = shakeTime / Mathf.Max(shakeTimeMax, 0.00001f);
			const float speed = 5000f;
			const float speed2 = 13000f;
			const float depth = 0.02f;

			// A main wave at 5000 degrees per second (about 13.9 Hz) plus a 2%-strength wave at
			// 13000 degrees per second.
			posY += shakePower*a*Mathf.Sin(speed*Mathf.Deg2Rad*shakeTime);
            posY += shakePower * a * depth * Mathf.Sin(speed2 * Mathf.Deg2Rad * shakeTime);

			if(posY.ToString() == "NaN")
			{
				Debug.Log("posy is NaN");
			}

            // x and z are zeroed while shaking.
            modelTransform.localPosition = new Vector3(0, posY, 0);
        }
    }

    /// <summary>
    /// マテリアルのupdate
    /// </summary>
    private void UpdateMaterial()
    {
		//baseColor
		Color newColor = StageManager.Get().GetCharaColor(myParam.type);

		//damage
		if(myParam.IsStatus(eAttackStatusFlag.Blind))
			{
			newColor *= 0.2f;
		}
		if(damageCnt>0f){
			damageCnt -= Time.deltaTime;
			newColor *= damageColor;
		}
		if(baseColor!=newColor){
			baseColor = newColor;
			modelMaterial.color = baseColor;
		}
		//addColor
		newColor = Color.black;
		if(isFlash)
        {
			newColor = flashColor;
		}
        else
        {
            // 攻撃バフデバフ
            float atkRate = myParam.GetAttackRate(null);
            float defRate = myParam.GetDefense(null, eAttackType.Normal);
            // This local shadows the atkSpeed field.
            float atkSpeed = myParam.GetAttackSpeed();
            bool invincible = myParam.IsStatus(eAttackStatusFlag.Invincible);

            if (atkRate > 1 || defRate < 1 || atkSpeed < 1 || invincible)
            {
                colorCnt += Time.deltaTime;
				// The pulse f = 0.5+0.5cos(3πt) runs from 1 to 0 and back every 2/3 s.
				float f = 0.5f+0.5f*Mathf.Cos(colorCnt*Mathf.PI*3f);
				if (myParam.type == eUnitType.Boss && atkSpeed < 1) {
					newColor = Color.red * f * 0.4f;
				} else {
					newColor = Color.yellow * f * 0.3f;
				}
			}
            else if (atkRate < 1 || defRate > 1 || atkSpeed > 1)
            {
                colorCnt += Time.deltaTime;
				float f = 0.5f+0.5f*Mathf.Cos(colorCnt*Mathf.PI*3f);
				newColor = Color.blue * f * 0.3f;
			}
		}
		if(addColor!=newColor){
			addColor = newColor;
			modelMaterial.SetColor("_AddColor", addColor);
		}
    }

    /// <summary>
    /// Runs after the clip is sampled, so the relative Rotate adds a bend on top of the pose.
    /// curSpineRot eases 10% toward its target each frame.
    /// </summary>
    private void LateUpdate()
    {
        if ((spineTransform != null) && spineRotFlag)
        {
            curSpineRot += (tgtSpineRot - curSpineRot) * 0.1f;
            spineTransform.Rotate(0, 0, curSpineRot);
        }
    }

    /// <summary>
    /// モデルのアニメーションを流しているか
    /// </summary>
    public bool IsPlayMotion()
    {
        // True while any clip on the model's Animation is playing.
        return modelAnim.isPlaying;
    }
    /// <summary>
    /// モーションの時間をとりたいときに使用
    /// </summary>
    /// <param name="motName">Mot name.</param>
    public float GetMotionLength(string motName )
    {
        // A null name gives 0.
        if (motName != null)
            return modelAnim[motName].length;
        else return 0f;
    }

    /// <summary>
    /// アニメーション参照取得.
    /// </summary>
    public Animation GetAnimation()
    {
        return modelAnim;
    }

    /// <summary>
    /// ステートのカウンタ
    /// </summary>
    public float GetStateCounter()
    {
        // Seconds of battle time since the last SetState; Panic starts from a random value in
        // [0,1).
        return counter;
    }

    public float GetBoundSize()
    {
        return boundSize;
    }

    public void SetDirection(eUnitDirection dir)
    {
        currentDir = dir;
    }

    /// <summary>
    /// ステートを変更する
    /// </summary>
	/// <param name="next">newState</param>
	/// <param name="motName">set motion name</param>
	/// <param name="spineRot">spine rotation (clamped to -25..25)</param>
	/// <returns></returns>
	public string SetState(eState next , string motName = null , float spineRot = 0f){
		// Returns the clip name it started, or null when the chosen motion was already running and
		// could be skipped.
		state = next;
		counter = 0f;
		// AppearGate starts from zero scale and speed so the spring in Update grows the unit in.
		if(eState.AppearGate==next){
			curScale = 0f;
			scaleSpd = 0f;
		}else{
			curScale = baseScale;
		}
		rootTransform.localRotation = Quaternion.identity;
		modelTransform.localPosition = Vector3.zero;
		modelTransform.localRotation = Quaternion.Euler(0,currentRot,0);
		modelTransform.localScale = new Vector3(curScale,curScale,curScale);
		// An explicit clip clears motion, so the next SetState without a name always restarts its
		// own clip.
		if(motName != null){
			// 上書き
			motion = eUnitMotion.None;
            if (IsPlayMotion())
            {
				// Crossfades over 0.3 s when something is playing; otherwise Play starts the clip
				// at once.
				modelAnim.CrossFade(motName,0.3f);
			}else{
				modelAnim.Play(motName);
			}
		}else{
			//motion
			eUnitMotion newMotion = eUnitMotion.WaitNormal;
			// canSkip lets an already running motion continue instead of restarting. When canLoop
			// is false, the clip restarts with Play rather than a crossfade.
			bool canSkip = true;
			bool canLoop = true;
            // Archers turn a full 90 degrees in Ready, Attack and Special; every other state uses
            // half rotation.
            isHalfRot = true;
			switch(state)
			{
			case eState.Wait_Normal:
				newMotion = eUnitMotion.WaitNormal;
				canSkip = true;
				break;
			case eState.Wait_Pinch:
				newMotion = eUnitMotion.WaitPinch;
				canSkip = true;
				break;
			case eState.Move:
				newMotion = eUnitMotion.Move;
				canSkip = true;
				break;
			case eState.Ready:
				newMotion = eUnitMotion.Ready;
				canSkip = true;
                if (myParam.job == eUnitJob.Archer)
                {
                    isHalfRot = false;
                }
				break;
			case eState.Attack:
				newMotion = eUnitMotion.AttackNormal;
				canSkip = false;
                if (myParam.job == eUnitJob.Archer)
                {
                    isHalfRot = false;
                }
				{
					// The attack clip plays at 1/GetAttackSpeed; for example, a value of 2 plays
					// it at half speed. The result is cached in the field.
					float s = 1.0f/myParam.GetAttackSpeed();
                    if (atkSpeed != s)
                    {
						atkSpeed = s;
						modelAnim[eUnitMotion.AttackNormal.ToString()].speed = atkSpeed;
					}
				}
                break;
			case eState.PreSpecial:
				newMotion = eUnitMotion.Hold;
				canSkip = true;
				break;
			case eState.Special:
				newMotion = eUnitMotion.AttackSpecial;
                if (myParam.job == eUnitJob.Archer)
                {
                    isHalfRot = false;
                }
				canSkip = false;
				canLoop = false;
				break;
			case eState.Damage:
				newMotion = eUnitMotion.Damage;
				canSkip = false;
				canLoop = false;
				break;
			case eState.Stun:
				newMotion = eUnitMotion.Stun;
				canSkip = false;
				canLoop = false;
				// Stopping first makes IsPlayMotion false, so the stun clip starts fresh.
				modelAnim.Stop();
				break;
			case eState.AppearFly:
				newMotion = eUnitMotion.Rise;
				canSkip = false;
				canLoop = false;
				break;
			case eState.Dead:
				newMotion = eUnitMotion.Dead;
				canSkip = true;
				break;
			case eState.Panic:
				newMotion = eUnitMotion.Move;
				canSkip = true;
				// Panic reuses the Move clip at 3x. The field is updated so that Move state
				// re-applies the real rate later.
				moveSpeed = 3;
				modelAnim[eUnitMotion.Move.ToString()].speed = moveSpeed;
				counter = Random.Range(0f,1f);
				break;
			case eState.Storm:
				newMotion = eUnitMotion.Stun;
				canSkip = true;
				break;
			case eState.StormDead:
				newMotion = eUnitMotion.Dead;
				canSkip = true;
				// Picks a random direction in the XY plane and places the root at one less than
				// the stage's effect depth.
				flyVec = Quaternion.Euler(0,0,Random.Range(0f,360f))*new Vector3(1f,0,0);
                rootTransform.localPosition = new Vector3(0f,0f,0f);
				rootTransform.position = new Vector3(rootTransform.position.x,rootTransform.position.y,StageManager.Get().OffsetZEffect-1f);
				modelTransform.localPosition = new Vector3(0f,-0.5f,0f);
                break;
			case eState.Throwing:
				newMotion = eUnitMotion.Hold;
				break;
			case eState.Rise:
				newMotion = eUnitMotion.Rise;
				canSkip = false;
				break;
			case eState.Win:
				newMotion = eUnitMotion.Win;
				canSkip = false;
				canLoop = true;
				break;
			}
			//change
			if( (motion != newMotion) || !canSkip){
				motion = newMotion;
				motName = motion.ToString();
                if (IsPlayMotion() && canLoop)
                {
					modelAnim.CrossFade(motName,0.3f);
				}else{
					modelAnim.Play(motName);
				}
			}
		}
        // The bend target is clamped to ±25 degrees; LateUpdate eases toward it.
        tgtSpineRot = Mathf.Clamp(spineRot, -25f, 25f);

		// Every state change removes the loop effect that SetLoopEffect created.
		if (effectTransform!=null) {
			Destroy(effectTransform.gameObject);
			effectName=null;
			effectTransform=null;
		}
		return motName;
	}

	/// <summary>
	/// 投げられる状態にする
	/// </summary>
	/// <param name="pos">飛ぶ先ディフォルト位置</param>
	/// <param name="scale">targetScale</param>
	public void SetThrowing(Vector3 pos , float scale){
		// SetState resets the transforms first. throwPos is the world offset from the model to
		// pos, applied as the model's local start. Update's Throwing branch brings it to zero over
		// 0.5 s.
		SetState(eState.Throwing,null,0);
		curScale = throwScale = scale;
		throwPos = pos - modelTransform.position;
		modelTransform.localScale = new Vector3(curScale,curScale,curScale);
		modelTransform.localPosition = throwPos;
		rootTransform.localPosition = new Vector3(0.0f , 0.0f , StageManager.Get().OffsetZBoss );
	}

	public void SetDamage(Color col)
    {
		// UpdateMaterial counts this 0.2 s down.
		damageCnt = 0.2f;
		damageColor = col;
	}

	public void SetFlashEffect(bool enable ,Color col)
    {
		isFlash = enable;
		flashColor = col;
		// Restarting at zero starts the buff pulse at its peak, because cos 0 is 1.
		colorCnt = 0.0f;
	}

    public void SetForceOffsetKey(bool flag, int key)
    {
        // When flag is true, key replaces the parameter's offset key in the depth lookup.
        isForceKey = flag;
        forceKey = key;
    }
	/// <summary>
	/// 振動時間設定
	/// </summary>
	/// <param name="mode">モード</param>
	/// <param name="time">振動時間</param>
	/// <param name="power">振動強さ</param>
	public void SetShake(eShakeMode mode, float time = 0.0f , float power = 0f)
    {
        shakeMode = mode;
        // AllTime keeps the current shakeTime; OneShot sets time and max equal so the amplitude
        // starts full. None recentres the model.
        if (shakeMode == eShakeMode.AllTime) {
            shakeTimeMax = 1;
        }
        else {
            shakeTime = shakeTimeMax = time;
        }
        shakePower = power;

		if(shakeMode == eShakeMode.None)
		{
			modelTransform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// ループエフェクトを設定する
	/// </summary>
	/// <param name="name">エフェクト名</param>
	/// <param name="parent">親</param>
	public void SetLoopEffect(string name , Transform parent){
		// The same name is a no-op, so this can be called every frame; SetState destroys the
		// effect.
		if(effectName!=name){
			//	別のエフェクトがある場合は消す
			if(effectTransform!=null){
				Destroy(effectTransform.gameObject);
			}
			effectName = name;
			EffectDesc effectDesc = new EffectDesc("Effect/Prefabs/"+effectName,parent.position);
			effectDesc.loop = true;
			effectDesc.parent = parent;
			effectTransform = EffectManager.Get().Create3DEffect(effectDesc);
		}
	}

	/// <summary>
	/// ボーンノードに対してエフェクトを被せる
	/// </summary>
	/// <returns>The effect.</returns>
	/// <param name="pEffName">Effect file name.</param>
	/// <param name="pBoneNode">Bone node.</param>
	/// <param name="bIsLoop">true:Loop.</param>
	public Transform SetEffectEX( string pEffName, Transform pBoneNode, bool bIsLoop )
	{
		// The effect is not tracked here, so destroying it is left to the caller.
		EffectDesc effectDesc = new EffectDesc("Effect/Prefabs/"+pEffName,pBoneNode.position);
		effectDesc.loop = bIsLoop;
		effectDesc.parent = pBoneNode;
		Transform pRet = EffectManager.Get().Create3DEffect(effectDesc);
		return pRet;
	}
	private Transform GetBoneRecursive( Transform pRoot, string pNode )
	{
		// Depth-first search: Find checks the direct path first, then each child subtree in order;
		// the first match wins.
		Transform	pRet = pRoot.Find( pNode );
		if( pRet == null )
		{
			foreach( Transform child in pRoot )
			{
				Transform	pChild = GetBoneRecursive( child, pNode );
				if( pChild != null )
				{
					return pChild;
				}
			}
		}
		return pRet;
	}
	/// <summary>
	/// 指定したボーンノードをrootから取得(再帰)
	/// </summary>
	/// <returns>The bone node.</returns>
	/// <param name="pNodeName">Node name.</param>
	public Transform GetBoneNode( string pNodeName )
	{
		// First locates the node named "root" under this object, then searches beneath it.
		Transform	pRoot = GetBoneRecursive( this.transform, "root" );
		if( pRoot != null )
		{
			return GetBoneRecursive( pRoot, pNodeName );
		}
		return null;
	}
}
