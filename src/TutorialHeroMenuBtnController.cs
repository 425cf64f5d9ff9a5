/*
 * Tutorial button on the hero menu. Create instantiates the prefab, and Init stores an id and a
 * callback. Refresh picks the icon and title sprites and the position from a table indexed by
 * FooterType, and parents the button under a given object. A click passes the id to the callback,
 * with no sound played.
 */
using System;
using UnityEngine;


public class TutorialHeroMenuBtnController : MonoBehaviour
{
	public enum FooterType
	{
		Merge,
		Deck,
	}

	private class IconInfo
	{
		public string _SpriteName;
		public string _SpriteTitleName;
		public Vector3 _LocalPos;

		public IconInfo(string s0, string s1, Vector3 v)
		{
			_SpriteName = s0;
			_SpriteTitleName = s1;
			_LocalPos = v;
		}
	}

	/// <summary>
	/// Indexed by FooterType: Merge uses image_03 at (-150, 8) and Deck uses image_01 at (-150,
	/// 280).
	/// </summary>
	private static readonly IconInfo[] s_IconInfoArr = new IconInfo[]
	{
		new IconInfo("unit_home_image_03", "unit_home_text_03", new Vector3(-150.0f, 8.0f, 0.0f)),
		new IconInfo("unit_home_image_01", "unit_home_text_01", new Vector3(-150.0f, 280.0f, 0.0f)),
	};

	public static TutorialHeroMenuBtnController Create()
	{
		GameObject objRes = WidgetUtil.Res.Instantiate("2D/Prefab/Tutorial/BtnHeroMenu");
		TutorialHeroMenuBtnController ctr = objRes.GetComponent<TutorialHeroMenuBtnController>();

		return ctr;
	}

	//----------------------------------------------------------------
	public int _ID
	{
		get;
		private set;
	}

	public void Init(int id, System.Action<int> callback)
	{
		_ID = id;
		m_Callback = callback;
	}

	public void Refresh(GameObject goParent, FooterType e)
	{
		IconInfo info = s_IconInfoArr[(int)e];

		m_sprite.spriteName = info._SpriteName;
		m_sprite.MakePixelPerfect();

		m_spriteTitle.spriteName = info._SpriteTitleName;
		m_spriteTitle.MakePixelPerfect();

		var self = gameObject;
		// Parenting comes after the sprites are set, and the layer and depth are applied last so
		// that they follow the new parent.
		WidgetUtil.Set.Parent(self, goParent, info._LocalPos);
		DramaManager.instance.SetLayerAndZ(self);
	}

	//----------------------------------------------------------------
	private System.Action<int> m_Callback;

	//----------------------------------------------------------------
	public UISprite m_sprite;
	public UISprite m_spriteTitle;

	private void Awake()
	{
		var uibtnmsg = GetComponent<UIButtonMessage>();
		uibtnmsg.target = gameObject;
		uibtnmsg.functionName = "OnClickBtn";
	}

	private void OnClickBtn()
	{
		if (m_Callback != null)
		{
			m_Callback(_ID);
		}
	}
}
