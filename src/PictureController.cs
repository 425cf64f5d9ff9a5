/*
 * Controls one character picture: Show places and scales the UITexture, Hide deactivates it, Move
 * tweens it with TweenPosition, Flip mirrors it, and PlayAnim plays a clip on it. A three-state
 * machine records hidden, shown or moving. Move stays current until the tween's OnTweenPosEnd
 * callback raises a flag, and the next Update then returns to Show. _Used, _Index, _ResPath and
 * _ResPlayerMstID are plain stored values.
 */
using UnityEngine;

public class PictureController : MonoBehaviour
{
	const string ST_Hide		= "hide";
	const string ST_Show		= "show";
	const string ST_Move		= "move";

	#region Uguis objects

	/// 画像
	public UITexture m_UITexture;

	public Animation m_cachedAnimation;

	#endregion

	#region Private objects

	private TweenPosition	m_TweenPos;

	private bool	m_bOnTweenEnd;

	// ステートマネージャー
	private StateFuncs m_StateFuncs;

	#endregion	// Private_Objects


	#region Create & Initialize functions

	/// 生成
	public static PictureController Create()
	{
		var psb = WidgetUtil.Res.Instantiate("2D/Prefab/Drama/DramaPicCtr") as GameObject;
		var pc = psb.GetComponent<PictureController>();
		
		return pc;
	}


	#endregion	// Create & Initialize functions


	#region Accessor

	private Transform m_cachedTransform;


	public bool _Used
	{
		get;
		set;
	}
	public int _Index
	{
		get;
		set;
	}
	public string _ResPath
	{
		get;
		set;
	}
	public int _ResPlayerMstID
	{
		get;
		set;
	}
	public bool _IsMoving
	{
		get
		{
			return (m_StateFuncs.GetCurrentStateName() == ST_Move);
		}
	}

	#endregion	// Accessor


	#region Public functions

	/// テクスチャ登録
	public void SetUITexture(Texture tex)
	{
		m_UITexture.mainTexture = tex;
		
		m_UITexture.MakePixelPerfect();
	}

	/// 表示
	public void Show(int x, int y, int z, float scale)
	{
		m_cachedTransform.localPosition = new Vector3((float)x, (float)y, (float)z);
		Vector3 scaleVec = new Vector3(scale, scale, scale);
		// もし左右が反転していたら反転を優先する
		if(m_cachedTransform.localScale.x < 0.0f) scaleVec.x = -scaleVec.x;
		m_cachedTransform.localScale = scaleVec;
		m_UITexture.cachedGameObject.SetActive(true);

		m_StateFuncs.SetState(ST_Show);
	}
	
	/// 非表示
	public void Hide()
	{
		m_UITexture.cachedGameObject.SetActive(false);

		m_StateFuncs.SetState(ST_Hide);
	}
	
	/// ドラマ中に動く
	public void Move(int dstx, int dsty, int dstz, float duration, UITweener.Method e)
	{
		// The tween starts from wherever the picture is now. Reset then Play restarts it even if a
		// previous move is still running.
		m_TweenPos.from = m_cachedTransform.localPosition;
		m_TweenPos.to = new Vector3((float)dstx, (float)dsty, (float)dstz);
		m_TweenPos.duration = duration;
		m_TweenPos.method = e;

		m_TweenPos.Reset();
		m_TweenPos.Play(true);
		
		m_StateFuncs.SetState(ST_Move);
	}

	/// 左右反転
	public void Flip(bool b)
	{
		Vector3 s = m_cachedTransform.localScale;
		float absx = Mathf.Abs(s.x);
		// Sets the sign from the absolute value, so calling Flip(true) twice keeps the picture
		// flipped rather than toggling it back.
		s.x = b ? -absx : absx;

		m_cachedTransform.localScale = s;
	}
	
	/// キャラアニメーションをこのオブジェクトに追加
	public void PlayAnim(AnimationClip ac)
	{
		var b = false;
		// The clip is added under its own name only if no existing state already uses it; Play
		// then stops every other clip.
		foreach(AnimationState elem in m_cachedAnimation)
		{
			if(elem.clip == ac)
			{
				b = true;
				break;
			}
		}
		if(!b)
		{
			m_cachedAnimation.AddClip(ac, ac.name);
		}
		m_cachedAnimation.Play(ac.name, PlayMode.StopAll);
	}


	#endregion	// Public functions


	#region MonoBehavior functions

	/// マネージャのセットアップ
	private void Awake()
	{
		m_cachedTransform = this.transform;
		m_TweenPos = this.GetComponent<TweenPosition>();

		// 初期設定
		m_StateFuncs = new StateFuncs();
		
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Hide, 		null, 				null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Show, 		null, 				null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Move, 		State_Move,			State_Move_Init, null));
		
		m_StateFuncs.SetState(ST_Hide);
	}

	/// mono beh
	private void Update()
	{
		m_StateFuncs.Update();
	}

	/// フラグのリセット
	private void ResetFlg()
	{
		m_bOnTweenEnd = false;
	}
	
	/// 移動中(初期化処理)
	private void State_Move_Init()
	{
		ResetFlg();
	}

	
	/// 移動中
	private void State_Move()
	{
		// Waits for the TweenPosition finish event flag, which State_Move_Init cleared on entry.
		if(m_bOnTweenEnd)
		{
			m_StateFuncs.SetState(ST_Show);
		}
	}
	#endregion	// MonoBehavior functions

	#region uguis on events

	private void OnTweenPosEnd()
	{
		m_bOnTweenEnd = true;
	}

	#endregion	// uguis on events
}
