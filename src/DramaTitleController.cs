/*
 * Shows a title and a message line through an Animation-driven state machine. With _EnableFade
 * set, Open and Close play the "open" or "close" clip and wait for it to stop; otherwise they jump
 * straight to Open or Close. ChangeMessage puts new text on the left label, plays the "change"
 * clip, then copies the text to the right label and resets the label positions before returning to
 * Open. Update steps the machine every frame, and the _Is* properties read the current state name.
 */
using UnityEngine;

public class DramaTitleController : MonoBehaviour
{
	const string ST_Close		= "close";
	const string ST_ToOpen		= "toOpen";
	const string ST_Open		= "open";
	const string ST_ToClose		= "toClose";
	const string ST_Idle		= "idle";
	const string ST_ChangeMessage = "change";
	const string ST_End		= "end";

	const string ANIM_OPEN = "open";
	const string ANIM_CHANGE = "change";
	const string ANIM_CLOSE = "close";

	#region Uguis objects

	public UILabel	m_labelTitle;
	public UILabel	m_labelMessageL;
	public UILabel	m_labelMessageR;
	public Transform	m_trNullLabel;
	public GameObject	m_nullTitle;
	public GameObject	m_nullMessage;

	#endregion

	#region Private objects

	private Animation m_cachedAnimation;

	private GameObject m_cachedGameObject;

	// transform through this
	private Transform m_cachedTransform;

	private string m_szMessage;

	private StateFuncs m_StateFuncs;

	#endregion	// Private_Objects


	#region Create & Initialize functions

	/// 生成
	public static DramaTitleController Create()
	{
		GameObject psb = WidgetUtil.Res.Instantiate("2D/Prefab/Drama/DramaTitle");
		DramaTitleController dmc = psb.GetComponent<DramaTitleController>();

		return dmc;
	}

	#endregion	// Create & Initialize functions


	#region Accessor

	/// <summary>
	/// DramaManager turns this off for its first Close so the title starts hidden without playing
	/// the close clip.
	/// </summary>
	public bool _EnableFade
	{
		private get;
		set;
	}

	/// jump function to m_cachedTransform get
	public Transform _cachedTransform
	{
		get
		{
			return m_cachedTransform;
		}
	}

	public string _Title
	{
		set
		{
			// A null or empty value hides the title container but is still written to the label.
			bool b = ! string.IsNullOrEmpty(value);
			m_nullTitle.SetActive(b);
			m_labelTitle.text = value;
		}
	}
	public string _MessageMain
	{
		set
		{
			bool b = ! string.IsNullOrEmpty(value);
			m_nullMessage.SetActive(b);
			m_labelMessageR.text = value;
		}
	}
	public bool _IsOpen
	{
		get
		{
			return (m_StateFuncs.GetCurrentStateName() == ST_Open);
		}
	}
	/// <summary>
	/// Reads the same Open state as _IsOpen, which State_Chage enters once the change clip stops,
	/// so it is also true whenever the title is simply open.
	/// </summary>
	public bool _IsChangeEnd
	{
		get
		{
			return (m_StateFuncs.GetCurrentStateName() == ST_Open);
		}
	}
	public bool _IsClose
	{
		get
		{
			return (m_StateFuncs.GetCurrentStateName() == ST_Close);
		}
	}

	#endregion	// Accessor



	#region Public functions

	public void Open()
	{
		if(_EnableFade)
		{
			m_StateFuncs.SetState(ST_ToOpen);
		}
		else
		{
			m_StateFuncs.SetState(ST_Open);
		}
	}
	public void ChangeMessage(string sz)
	{
		m_szMessage = sz;
		m_StateFuncs.SetState(ST_ChangeMessage);
	}
	public void Close()
	{
		if(_EnableFade)
		{
			m_StateFuncs.SetState(ST_ToClose);
		}
		else
		{
			m_StateFuncs.SetState(ST_Close);
		}
	}

	#endregion	// Public functions


	#region MonoBehavior functions

	/// マネージャのセットアップ
	private void Awake()
	{
		m_cachedAnimation = this.gameObject.GetComponent<Animation>();
		m_cachedGameObject = this.gameObject;
		m_cachedTransform = this.transform;

		// 初期設定
		m_StateFuncs = new StateFuncs();

		m_StateFuncs.Add(new StateFuncs.Elem(ST_Idle, 			null,					null, null));
		// Entering Close deactivates the GameObject; Unity does not call Update on an inactive
		// object.
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Close, 			null,					State_Close_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_ToOpen, 		State_ToOpen,			State_ToOpen_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Open, 			null,					State_Open_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_ToClose, 		State_ToClose,			State_ToClose_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_ChangeMessage, 	State_Chage,			State_Change_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_End, 			null,					null, null));

		// Starts in Idle rather than Close, so the object stays active until the first Close or
		// Open.
		m_StateFuncs.SetState(ST_Idle);
	}

	/// mono beh
	private void Update()
	{
		m_StateFuncs.Update();
	}

	/// 閉じる(初期化処理)
	private void State_Close_Init()
	{
		m_cachedGameObject.SetActive(false);
	}

	/// 開く(初期化処理)
	private void State_ToOpen_Init()
	{
		m_cachedGameObject.SetActive(true);
		m_cachedAnimation.Play(ANIM_OPEN);
	}

	/// 開く
	private void State_ToOpen()
	{
		// Polls the clip every frame and settles in Open once it stops playing.
		if(!m_cachedAnimation.isPlaying)
		{
			m_StateFuncs.SetState(ST_Open);
		}
	}
	
	/// 開く(初期化処理)
	private void State_Open_Init()
	{
		m_cachedGameObject.SetActive(true);
	}

	/// 閉じる(初期化処理)
	private void State_ToClose_Init()
	{
		m_cachedAnimation.Play(ANIM_CLOSE);
	}

	/// 閉じる
	private void State_ToClose()
	{
		if(! m_cachedAnimation.isPlaying)
		{
			m_StateFuncs.SetState(ST_Close);
		}
	}

	/// メッセージ切り替え(初期化処理)
	private void State_Change_Init()
	{
		// The new text goes onto the left label before the change clip plays; the right label
		// still holds the previous message.
		m_labelMessageL.text = m_szMessage;
		m_cachedAnimation.Play(ANIM_CHANGE);
	}

	/// メッセージ切り替え
	private void State_Chage()
	{
		if (! m_cachedAnimation.isPlaying)
		{
			// Once the clip stops, the right label gets the text, the container returns to the
			// origin, the left label goes back to x -640 and the right to x 0, so the next change
			// starts from the same layout.
			m_labelMessageR.text = m_szMessage;
			m_trNullLabel.localPosition = Vector3.zero;
			m_labelMessageL.cachedTransform.localPosition = new Vector3(-640.0f, 0.0f, -1.0f);
			m_labelMessageR.cachedTransform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

			m_StateFuncs.SetState(ST_Open);
		}
	}
	#endregion	// MonoBehavior functions

}
