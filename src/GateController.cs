/*
 * A gate that runs through a small mode state machine driven by Update. Initialize places it
 * hidden in Disable, and AppearGate shows it, plays the opening animation and attaches a fireball
 * effect. When that animation ends, Update shakes the camera, spawns smoke, swaps the fireball for
 * a comet effect and enters Standby. In Standby, SetActive opens the gate on a 1.5 s timer that
 * closes it again, while DisappearGate arms a 3 s timer, only once EnemyManager reports no enemies
 * left for the gate's pattern list. That timer plays the final animation and enters Disappear,
 * which deactivates the object once the animation stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GateController : MonoBehaviour
{
    /// <summary>
    /// Update has no case for Disable, so the gate does nothing in that mode.
    /// </summary>
    enum eMode
    {
        Disable,
        Appear,
        Standby,
        Disappear
    }

    private eMode mode;
    /// <summary>
    /// Seconds until the opened gate closes again; SetActive sets it to 1.5 and it counts down only
    /// in Standby.
    /// </summary>
    private float count;
    private Transform myTransform;
    private Animation myAnim;
    private Transform effTransform;
    /// <summary>
    /// Seconds until the gate leaves Standby, where 0 means not armed; AppearGate clears it and
    /// DisappearGate sets it to 3.
    /// </summary>
    private float closeCnt;
    private Material myMaterial;
    private List<int> pattern_list = new List<int>();		// 出現パターンリスト

    public GameObject GateRoot;
    /// <summary>
    /// Fireball effect made by AppearGate and destroyed when the appear animation finishes; the
    /// null check in AppearGate keeps it to one.
    /// </summary>
    private GameObject m_pFXAppear;

    void Awake()
    {
        myTransform = transform;
        myAnim = GetComponent<Animation>();
        // Because this is the shared material, SetColor changes the colour of every renderer using
        // it, not only this gate.
        myMaterial = GetComponentInChildren<Renderer>().sharedMaterial;
        SetColor(new Color(0.5f, 0.5f, 0.5f));
    }

    public void Initialize(Vector3 pos, int pattern_mst_id)
    {
        myTransform.position = pos;
        // Initialize appends, so calling it again keeps the IDs added earlier.
        pattern_list.Add( pattern_mst_id );

        // The gate stays inactive, with Update not running, until AppearGate activates it.
        gameObject.SetActive(false);
        mode = eMode.Disable;
    }

    public void AddPattern(int pattern_mst_id)
    {
        pattern_list.Add( pattern_mst_id );
    }

    public List<int> getPatternList()
    {
        return pattern_list;
    }

    public int getPatternId()
    {
        // -1 means no pattern; otherwise the first ID added is returned.
        if( pattern_list.Count == 0 ){ 
        	return -1; 
        }

        return pattern_list[0];
    }

    void Update()
    {
        switch (mode)
        {
            case eMode.Appear:
                // Appear waits for "enemygate_01", started by AppearGate, to finish.
                if (!myAnim.isPlaying)
                {
                    CameraManager.Get().SetShake(0.5f, 0.5f);
                    EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/CmnEff_smoke", myTransform.position));		// 煙エフェクト
                    Singleton<SoundManager>.GetInstance().PlaySE(eSound.WAVE_ENEMYDOOR);
                    mode = eMode.Standby;

                    if (m_pFXAppear != null)
                    {
                        Destroy(m_pFXAppear);
                        m_pFXAppear = null;
                    }

                    // The comet effect is parented to GateRoot at local z -2 and flagged with
                    // bAutoDestroy, so this class keeps no reference to it.
                    Transform eff = EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/BtlEff_comet_door", new Vector3(0, 0, 0)));
                    eff.parent = GateRoot.transform;
                    eff.localPosition = new Vector3(0, 0, -2f);
                    OmniAutoParticle pOmniAutoParticle = eff.gameObject.AddComponent<OmniAutoParticle>();
                    pOmniAutoParticle.bAutoDestroy = true;
                }
                break;

            case eMode.Standby:
                // The countdown runs only after SetActive. The close animation and sound fire
                // once, on the frame count crosses zero, because later frames fail the count > 0
                // test.
                if (count > 0.0f)
                {
                    count -= Time.deltaTime;
                    if (count <= 0.0f)
                    {
                        if (effTransform != null)
                            Destroy(effTransform.gameObject);

                        myAnim.Play("enemygate_03");
						Singleton<SoundManager>.GetInstance().PlaySE(eSound.WAVE_ENEMYDOOR_CLOSE);
                    }
                }

                // This timer is independent of count, and both can run in the same frame. With
                // DisappearGate called at t, "enemygate_04" plays about 3 s later.
                if (closeCnt > 0.0f)
                {
                    closeCnt -= Time.deltaTime;
                    if (closeCnt <= 0.0f)
                    {
                        myAnim.Play("enemygate_04");
                        mode = eMode.Disappear;
                    }
                }
                break;
            case eMode.Disappear:
                // Once the final animation stops, the object is deactivated, so Update stays idle
                // until AppearGate runs again.
                if (!myAnim.isPlaying)
                {
                    mode = eMode.Disable;
                    gameObject.SetActive(false);
                    EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/CmnEff_smoke", myTransform.position));		// 煙エフェクト
					Singleton<SoundManager>.GetInstance().PlaySE( eSound.ENEMY );
                }
                break;
        }
    }

    public void AppearGate()
    {
        gameObject.SetActive(true);
        mode = eMode.Appear;
        myAnim.Play("enemygate_01");
        // Clears a close timer left from an earlier cycle so the gate does not leave Standby
        // early.
        closeCnt = 0.0f;

        if (m_pFXAppear == null)
        {
            Transform eff = EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/BtlBlt_fireball_n", Vector3.zero));
            eff.parent = GateRoot.transform;
            eff.localPosition = new Vector3(0.0f, +1.5f, -2.0f);
            m_pFXAppear = eff.gameObject;
        }
    }

    public void DisappearGate()
    {
        // If enemies remain for any of the gate's patterns, the call does nothing, so it must be
        // repeated later to close the gate.
        if (EnemyManager.Get().GetSectionGateEnemyNum(pattern_list) <= 0)
        {
            closeCnt = 3.0f;
        }
    }

    /// <summary>
    /// Unlike gameObject.SetActive, this does not change activation. It opens the gate and adds a
    /// looping hole effect.
    /// </summary>
    public void SetActive(bool eff)
    {
        if (eff && effTransform == null)
        {
            // The loop effect is made only once, raised 0.35 above the gate, and destroyed when
            // count expires.
            EffectDesc effdesc = new EffectDesc("Effect/Prefabs/BtlEff_monster_hall", myTransform.position);
            effdesc.pos3d.y += 0.35f;
            effdesc.loop = true;
            effdesc.depth = EffectDesc.eDepth.Flag;
            effTransform = EffectManager.Get().Create3DEffect(effdesc);
        }
        // The open animation and sound play only when the gate is closed. Calls made while it is
        // open just reset the timer: calls at 0 s and 1.0 s close it at 2.5 s.
        if (count <= 0.0f)
        {
            myAnim.Play("enemygate_02");
			Singleton<SoundManager>.GetInstance().PlaySE( eSound.WAVE_ENEMYDOOR_OPEN );
        }
        count = 1.5f;
    }

    public void SetColor(Color col)
    {
        myMaterial.color = col;
    }

    public Vector3 GetPosition()
    {
        return myTransform.position;
    }

    /// <summary>
    /// 指定パターンを含むなら true.
    /// </summary>
    public bool IsRouteMatch( int pattern_mst_id )
    {
        return pattern_list.Contains( pattern_mst_id );
    }

	/// <summary>
	/// 自身の基準座標の一致判定.
	/// </summary>
	public bool IsPointMatch( RoutePoint routePoint )
	{
		// Only x and y are compared, each with a 0.1 tolerance, and z is ignored; a gate at (2.05,
		// 1) matches a point at (2, 1).
		if( Mathf.Abs( this.myTransform.position.x - routePoint.posx ) > 0.1f ){
			return false;
		}
		if( Mathf.Abs( this.myTransform.position.y - routePoint.posy ) > 0.1f ){
			return false;
		}
		return true;
	}

    /// <summary>
    /// トランスフォーム取得.
    /// </summary>
    public Transform GetMyTransform()
    {
        return myTransform;
    }
}
