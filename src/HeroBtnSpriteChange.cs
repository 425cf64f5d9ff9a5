/*
 * Switches a button's UISprite between an active and a disabled sprite name and sets its Y scale
 * from a per-mode height table. Setting _Mode picks the row of the table, and Refresh applies
 * either its active half or its disabled half. Awake looks for a sprite when none is assigned.
 */
using UnityEngine;

public class HeroBtnSpriteChange : MonoBehaviour {
	public UISprite m_spriteBtn;

	/// <summary>
	/// Rows follow the order of Mode's members, so each new Mode needs a row here and in
	/// s_SpriteInfoArr at the same position.
	/// </summary>
	private static readonly string[,] s_SpriteNameArr =
	{
		{ "unit_sort_bt_01a", "unit_sort_bt_01" },	// SORT_BIG
		{ "unit_sort_bt_02a", "unit_sort_bt_02" },	// SORT_SMALL
        { "nom56_bt_active" , "nom56_bt2"}			// SIMPLE
	};


	/// <summary>
	/// Must stay after s_SpriteNameArr, because static field initializers run in text order and
	/// would otherwise read a null array.
	/// </summary>
	private static readonly SpriteInfo[] s_SpriteInfoArr = new SpriteInfo[]{
		new SpriteInfo(s_SpriteNameArr[(int)Mode.SORT_BIG, 0], 87,  s_SpriteNameArr[(int)Mode.SORT_BIG, 1],  87 ),
		new SpriteInfo(s_SpriteNameArr[(int)Mode.SORT_SMALL, 0], 77,  s_SpriteNameArr[(int)Mode.SORT_SMALL, 1],  77 ),
        new SpriteInfo(s_SpriteNameArr[(int)Mode.SIMPLE, 0], 54,  s_SpriteNameArr[(int)Mode.SIMPLE, 1],  54 ),
	};

	public class SpriteInfo {
		public SpriteInfo(string sz ,int h, string sz2 ,int h2)
		{
			_btnNameActive = sz;
			_heightActive = h;

			_btnNameDis = sz2;
			_heightDis    = h2;
		}

		public string _btnNameActive;
		public int  _heightActive;

		public string _btnNameDis;
		public int _heightDis;
	}
	
	


	public SpriteInfo _SpriteInfo			{ private get; set; }

	private Mode m_Mode;
	public Mode _Mode {
		set { 
			m_Mode = value;

			int idx = (int)m_Mode;

			// _SpriteInfo stays null until _Mode or _SpriteInfo is set, so Refresh must not run
			// before that.
			_SpriteInfo               = s_SpriteInfoArr[idx];
		}
	}
	
	public void Refresh(bool bEnable){
		if( bEnable ){
			m_spriteBtn.spriteName = _SpriteInfo._btnNameActive;
			WidgetUtil.Set.ScaleY(m_spriteBtn.cachedTransform, _SpriteInfo._heightActive);
		}
		else{
			m_spriteBtn.spriteName = _SpriteInfo._btnNameDis;
			WidgetUtil.Set.ScaleY(m_spriteBtn.cachedTransform, _SpriteInfo._heightDis);
		}
	}

	/// <summary>
	/// Uses the assigned field first, then a UISprite on this object, then one in its children, and
	/// only logs a warning if all three fail.
	/// </summary>
	void Awake(){
		if( m_spriteBtn == null ){
			m_spriteBtn = GetComponent<UISprite>();
		}

		if( m_spriteBtn == null ){
			m_spriteBtn = GetComponentInChildren<UISprite>();
		}

		if( m_spriteBtn == null ){
			Debug.LogWarning("UIsprite cant be found");
		}
	}

	public enum Mode {
		SORT_BIG,		// 並び替えサイズ大
		SORT_SMALL,		// 並び替えサイズ小

		SIMPLE,
	}
}
