/*
 * Footer button used by the tutorials. Create instantiates the prefab for a Type and reads its
 * controller. Init stores an id and a callback. Refresh moves the button to a footer slot and sets
 * the sprite for it. A click plays the chosen sound, unless it was disabled, and then passes the
 * id to the callback.
 */
using System;
using UnityEngine;


public class TutorialFooterBtnController : MonoBehaviour
{
	public enum Type
	{
		Footer,
	}

	public enum FooterType
	{
		Home,
		Battle,
		Hero,
		Gacha,
		Shop,
		Menu,
	}


	/// <summary>
	/// Indexed by the Type value, so the order must follow that enum.
	/// </summary>
	private static readonly string[] s_ResPathArr = new string[]
	{
		"2D/Prefab/Tutorial/BtnFooter",
	};

	/// <summary>
	/// Indexed by FooterType, so the entries keep that enum's order, Home through Menu.
	/// </summary>
	private static readonly string[] s_SpriteNameMenuArr = new string[]
	{
		"footer_home",
		"footer_battle",
		"footer_hero",
		"footer_gacha",
		"footer_shop",
		"footer_menu",
	};

	public static TutorialFooterBtnController Create(Type e)
	{
		string sResPath = s_ResPathArr[(int)e];
		GameObject objRes = WidgetUtil.Res.Instantiate(sResPath);

		TutorialFooterBtnController ctr = objRes.GetComponent<TutorialFooterBtnController>();
		ctr._Type = e;

		return ctr;
	}

	//----------------------------------------------------------------
	public int _ID
	{
		get;
		private set;
	}

	public Type _Type
	{
		private get;
		set;
	}

	public eSound _ButtonSE
	{
		private get;
		set;
	}

	public void DisableButtonSE()
	{
		// SE_BGN is the value OnClickBtn checks to skip playing any sound.
		_ButtonSE = eSound.SE_BGN;
	}

	public void Init(int id, System.Action<int> callback)
	{
		_ID = id;
		m_Callback = callback;
	}

	public void Refresh(FooterType e)
	{
		var self = gameObject;

		// Slots are 105 apart, starting at -261: Home (0) gives -261, Gacha (3) gives 54 and Menu
		// (5) gives 264, all at y -516.
		float x = (int)e * 105.0f - 261.0f;
		WidgetUtil.Set.Parent(self, Menu.GetInstance().m_nullTutorial, new Vector3(x, -516.0f, 0.0f));
		DramaManager.instance.SetLayerAndZ(self);

		string sSpriteName = s_SpriteNameMenuArr[(int)e];
		m_sprite.spriteName = sSpriteName;
		m_sprite.MakePixelPerfect();
	}

	//----------------------------------------------------------------
	public UISprite m_sprite;

	private Action<int> m_Callback;

	private void Awake()
	{
		// Routes the button's click message to OnClickBtn on this object. BUTTON_2 stays the sound
		// until it is changed or disabled.
		var uibtnmsg = GetComponent<UIButtonMessage>();
		uibtnmsg.target = gameObject;
		uibtnmsg.functionName = "OnClickBtn";
		_ButtonSE = eSound.BUTTON_2;
	}

	private void OnClickBtn()
	{
		if (_ButtonSE != eSound.SE_BGN)
		{
			Singleton<SoundManager>.GetInstance().PlaySE(_ButtonSE);
		}

		if (m_Callback != null)
		{
			m_Callback(_ID);
		}
	}
}
