/*
 * Moves an underline object under whichever tab's checkbox becomes checked, by polling the tabs on
 * each physics step and tweening the underline's x to that tab. m_TabIndex is the current tab;
 * Start places the underline there and creates the tween that OnClickTab replays.
 */
using UnityEngine;

public class TabController : MonoBehaviour 
{
	public GameObject m_obj;						//!< 下線UIのオブジェクト
	public TabSpriteController[] TabList = null;	//!< タブボタンを押した時に背景色を変えるクラスへの参照

    [SerializeField]
    private TabSpriteController m_ActiveTab = null;

	public TabSpriteController ActiveTab
	{
		private set{ m_ActiveTab = value; }
		get{ return m_ActiveTab; }
	}
	
    private TabControllerCallback m_callback = null;
	private TweenPosition m_Tween;
	
	private int m_TabIndex;

	public int GetTabIndex(){ return m_TabIndex; }
	
	void Start()
	{
		// m_TabIndex is 0 unless Reset has already run, so the first tab is active by default.
		m_ActiveTab = TabList[ m_TabIndex ];

		Vector3 pos = m_obj.transform.localPosition;
		pos.x = m_ActiveTab.transform.localPosition.x;
		m_obj.transform.localPosition = pos;

		m_Tween = m_obj.gameObject.AddComponent<TweenPosition>();
		m_Tween.from = pos;
		m_Tween.to = pos;
		// from and to are equal, so the tween holds still until OnClickTab sets a target.
		m_Tween.duration = 0.15f;
	}

    public bool IsPlaying(){
        return m_Tween.enabled;
    }
	
	void FixedUpdate()
	{
		int cnt = 0;
	    foreach( TabSpriteController tab in TabList )
		{
			// Only the first checked tab that is not already current is acted on in each step.
			if( tab.IsChecked() && cnt != m_TabIndex )
			{
				OnClickTab( cnt );
				break;
			}
			++cnt;
		}
    }
	
    void TabControllerCallback()
	{
		if( m_callback != null )
		{
		}
	}
	
	
	
	//タブボタンを押した時の挙動	...onClick開始	
	void OnClickTab( int index )
	{
		if(m_Tween)
		{
			// Starts from the underline's current position, so a switch during a running animation
			// continues from where the underline is; only x changes.
			m_Tween.from = m_obj.transform.localPosition;
		
			m_ActiveTab = TabList[index];
			m_TabIndex  = index;

			float posX = m_ActiveTab.transform.localPosition.x;
			Vector3 pos = m_obj.transform.localPosition;
			pos.x = posX;
			
			m_Tween.to = pos;
			m_Tween.Reset();
			m_Tween.Play(true);
		}
	}
	//タブボタンを押した時の挙動	...onClick終わり

	public void SetEnableTab(int index, bool bEnable)
	{
		UICheckbox checkBox = TabList[index].GetCheckBox();
		if (checkBox)
		{
			// Disabling also calls SetDisableTab for the tab's look; enabling only turns the
			// checkbox component back on.
			checkBox.enabled = bEnable;
			if (!bEnable)
			{
				TabList[index].SetDisableTab();
			}
		}
	}

	/// <summary>
	/// チェックとタブ位置を初期化
	/// </summary>
	public void Reset()
	{
		int index = 0;
	    foreach( TabSpriteController tab in TabList )
		{
			UICheckbox checkBox = tab.GetCheckBox();
			if (checkBox)
			{
				checkBox.isChecked = checkBox.startsChecked;
				if (checkBox.startsChecked)
				{
					// If several checkboxes start checked, the last one wins; if none does, the
					// current index is kept.
					m_TabIndex = index;
				}
			}

			++index;
		}

		OnClickTab( m_TabIndex );
	}
}
