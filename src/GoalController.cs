/*
 * Drives the goal object at a GoalPoint. It bobs for a short time when damaged, plays named event
 * animations with an optional completion callback, and keeps a status-direction indicator on
 * screen. Each frame, Update decays the shake, moves the message, fires the callback once the
 * animation stops, and either positions the indicator or parks it off screen. Once StageManager
 * reports the warning finished, the indicator is hidden.
 */
using System;
using UnityEngine;

public class GoalController : MonoBehaviour
{
    public GameObject modelObject;
    public GoalPoint point = null;

    private Transform myTransform;
    private Animation myAnimation;
    private Vector3 basePos;
    private Material myMaterial;

    private float shakeCnt;
    private float shakeCntMax;
    private GameObject messageObj;

    private Action eventCallback;
    /// <summary>
    /// Motion used after FinishEvent and queued after damage; Awake sets it to "GoalObjectRoop" and
    /// SetLoopEvent changes it.
    /// </summary>
    private string loopEvent;

    private StatusDirection m_StatusDir = null;
    /// <summary>
    /// True keeps the indicator off screen; Awake starts it hidden.
    /// </summary>
    private bool m_bHideStatusDir = false; 

	// Awake.
    void Awake()
    {
        myTransform = transform;
        myAnimation = GetComponent<Animation>();
        eventCallback = null;
        loopEvent = "GoalObjectRoop";

        CreateStatusDirection();

        // デフォルトは表示させない.
        StatusDirection_Visibility( false );
    }

	// 終了.
	void OnDestroy() {
        DestroyStatusDirection();
	}

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize( GoalPoint info )
    {
        point = info;
        // Depth comes from StageManager rather than the GoalPoint; basePos is the resting point
        // the shake returns to.
        basePos = new Vector3(
            info.posx, info.posy, StageManager.Get().OffsetZFlag );
        myTransform.position = basePos;
        myAnimation.Play("GoalObjectRoop");
    }

    void Update()
    {
        if (shakeCnt > 0.0f)
        {
            shakeCnt -= Time.deltaTime;
            if (shakeCnt <= 0.0f)
            {
                shakeCnt = 0.0f;
            }
            // shakeX falls from 1 to 0, so the amplitude fades out. With 0.25 s left, shakeX is
            // 0.5 and the offset is sin(24) × 0.05 ≈ -0.045; at zero the goal rests at basePos.
            float shakeX = shakeCnt / shakeCntMax;
            Vector3 tmpPos = new Vector3(basePos.x, 
                basePos.y + Mathf.Sin(shakeX * 48.0f) * shakeX * 0.1f, 
                basePos.z);
            myTransform.position = tmpPos;
        }

        // メッセージ追従.
        if (messageObj != null)
        {
            // The message follows basePos 1 unit up in GUI space, unaffected by the shake.
            messageObj.transform.position = CameraManager.Get().WorldToGUI(new Vector3(basePos.x, basePos.y + 1.0f, 0.0f));
        }

        // アニメーションイベント完了チェック.
        if( this.eventCallback != null && this.IsEndEvent() ) {
            this.eventCallback();
            this.eventCallback = null;
        }

        if( m_StatusDir != null )
        {
            if( !m_bHideStatusDir ){
                // Uses the current position, shake included, 0.6 above the goal.
                Vector3 scrPos = this.transform.position;
                scrPos.y += 0.6f;
                scrPos = CameraManager.Get().WorldToGUI( scrPos );
                Vector3 pos = new Vector3( scrPos.x, scrPos.y, 0.0f );
                m_StatusDir.UpdatePositionByGlobalPos( pos, false );
            } else {
                m_StatusDir.transform.position = new Vector3( 0, 0, -10000 );				// 画面外へ逃がしておく.
            }
        }

        // boss警告終了.
        if( !m_bHideStatusDir && StageManager.Get().isWarningFinished() ){
            StatusDirection_Visibility( false );
        }
    }

    /// <summary>
    /// イベント再生開始.
    /// </summary>
    public void StartEvent(string animName, Action callback = null)
    {
        eventCallback = callback;
        myAnimation.Play(animName);
    }
    
	/// <summary>
    /// イベント終了判定.
    /// </summary>
    public bool IsEndEvent()
    {
        return !myAnimation.isPlaying;
    }

    /// <summary>
    /// イベント終了時のループモーション変更.
    /// </summary>
    public void SetLoopEvent(string motname)
    {
        loopEvent = motname;
    }

    /// <summary>
    /// イベント終了.
    /// </summary>
    public void FinishEvent()
    {
        eventCallback = null;
        myAnimation.Play(loopEvent);
        // The pending callback is dropped, so an event ended this way never reports completion.
        CameraManager.Get().ResetZoom(1.0f, CameraManager.eZoomType.SlowStart, false);
    }

    /// <summary>
    /// ダメージ.
    /// </summary>
    public void SetDamage()
    {
        // A 0.5 s shake, with the loop motion queued to resume after "GoalDamage".
        shakeCnt = shakeCntMax = 0.5f;
        myAnimation.Play("GoalDamage");
        myAnimation.PlayQueued(loopEvent);
    }

    /// <summary>
    /// HP変更.
    /// </summary>
    public void SetHp(int val)
    {
    }

    /// <summary>
    /// ポジション取得.
    /// </summary>
    public Vector3 GetPosition()
    {
        return myTransform.position;
    }

    // ステータス方向指示.
    public void CreateStatusDirection()
    {
        // Destroys any earlier indicator first, so each goal owns at most one.
        DestroyStatusDirection();
        m_StatusDir = NGUITools.AddChild( InterfaceManager.Get().panelIndicator2,
            Resources.Load( "2D/Battle/Prefab/BattleStatusDirection" ) as GameObject).GetComponent<StatusDirection>();
        m_StatusDir.Initialize( StatusDirection.eDirType.Goal, 0 );
        m_StatusDir.transform.name = "GOAL - " + m_StatusDir.transform.name;
    }
    // ステータス方向指示非表示.
    public void StatusDirection_Visibility( bool bON )
    {
        // This only sets the flag; Update moves the indicator on the next frame.
        m_bHideStatusDir = !bON;
    }
    public void DestroyStatusDirection()
    {
        if( m_StatusDir != null ) {
            GameObject.Destroy( m_StatusDir.gameObject );
            m_StatusDir = null;
        }
    }
}
