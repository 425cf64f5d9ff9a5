/*
 * Builds a modal dialog from a CommonDialogDesc. Create instantiates the prefab under the screen's
 * dialog parent, then Initialize lays out the parts from top to bottom: title, message, up to two
 * parameter rows, the yes/no buttons and an optional legal link. Each Refresh or SetParam step
 * gets the current Y and returns the height it used, so one running height stacks the parts. The
 * background sprite is then stretched to cover them, and the tweener root is shifted so the whole
 * stack sits vertically centred. DialogParam carries a row's before and after values, coloured by
 * the direction of change, and closing runs the stored callback before the tween plays backward.
 */
using UnityEngine;

/*
 * 共通ダイアログ
 * */
public class CommonDialog : SystemDialog
{
	/// <summary>
	/// Gap added below the message, below each parameter row and below the legal link.
	/// </summary>
	private const int kCommonSpace = 20;
	/// <summary>
	/// Space kept for the title banner before the message starts.
	/// </summary>
	private const int kSpaceFromTop = 60;
	/// <summary>
	/// Height of one parameter row. SetParam returns this plus kCommonSpace (70) and places the
	/// frame 25 below the row's top, which is half the row.
	/// </summary>
	private const int kHeightItemStrip = 50;
	/// <summary>
	/// Height of the yes/no strip; RefreshYesNoButton puts the buttons 38 below its top, which is
	/// its middle.
	/// </summary>
	private const int kHeightButton = 76;
	private const int kSpaceFromBtm = 40;
	/// <summary>
	/// Margin below the stretched background. It lies outside the sprite but still counts toward
	/// centring.
	/// </summary>
	private const int kSpaceFromBgBtm = 50;
	/// <summary>
	/// Row height of the legal link; RefreshLawLinkButton returns this plus kCommonSpace when the
	/// link is shown.
	/// </summary>
	private const int kHeightLawLink = 50;

	public GameObject		m_title_frame;
	public GameObject		m_webview_panel;		// WEBVIEW(法令)
	public UISprite 		m_spriteBg;
	/// <summary>
	/// Two rows, indexed 0 and 1, fed from m_param_data1 and m_param_data2; Initialize needs both
	/// elements.
	/// </summary>
	public DialogParameter[] m_param;
	public GameObject 		m_goBtnCancel;
	public GameObject 		m_goBtnLawLink;

	/// <summary>
	/// Copied from the descriptor in RefreshCancelButton and run by OnClickClose before the close
	/// tween plays.
	/// </summary>
	System.Action			m_CloseCallback;

	/*
	 * コンストラクタ
	 * */
	public CommonDialog()
	{
	}

	//----------------------------------------------------------------------------------
	// 生成
	//----------------------------------------------------------------------------------
	//
	//
	public static CommonDialog Create( CommonDialogDesc desc )
	{
		// Whatever parent the caller put in desc is replaced with the screen's dialog parent.
		desc.m_parent = Singleton<SceneManager>.GetInstance().screen.m_dialog_parent;

		//----------------------------------------------------------------------------------
		// 生成
		//----------------------------------------------------------------------------------
		GameObject obj = NGUITools.AddChild( desc.m_parent, Resources.Load("2D/Prefab/CommonDialog") as GameObject );
		// Layout is done synchronously here, before the open sound plays and before Create
		// returns.
		CommonDialog cls = obj.GetComponent<CommonDialog>();
		cls.Initialize(desc);

		//----------------------------------------------------------------------------------
		// SEを鳴らす
		//----------------------------------------------------------------------------------
		SoundManager sndMgr = Singleton<SoundManager>.GetInstance();
		sndMgr.PlaySE( global::eSound.WINDOW_OPEN01, null );

		return cls;
	}

	// 初期化
	public override void Initialize(DialogDesc desc)
	{
		base.Initialize(desc);

		// The descriptor must be a CommonDialogDesc, because every step below dereferences cdesc.
		CommonDialogDesc cdesc = (desc as CommonDialogDesc);

		RefreshTitle( cdesc );

		// This call also stores the close callback; its return value of 0 takes no part in the
		// layout.
		RefreshCancelButton( cdesc );

		// Layout starts at the background sprite's Y and walks downward. E.g. with the sprite at
		// 0, a message 48 high and both rows present: 0-60-68-70-70-76-40 = -384.
		float height = m_spriteBg.cachedTransform.localPosition.y;

		//------------------------------------------
		// タイトルバナー部分
		//------------------------------------------
		height -= kSpaceFromTop;

		//------------------------------------------
		// メッセージ
		//------------------------------------------
		height -= RefreshMessage( cdesc, height );

		//------------------------------------------
		// パラメータ
		//------------------------------------------
		height -= SetParam( m_param[0], cdesc.m_param_data1, height );
		// A null param hides its row and returns 0, so a missing row takes no space.
		height -= SetParam( m_param[1], cdesc.m_param_data2, height );

		//------------------------------------------
		// YES NO ボタン
		// 背景パーツの終端に合わせる
		//------------------------------------------
		height -= RefreshYesNoButton( cdesc, height );
		height -= kSpaceFromBtm;

		//------------------------------------------
		// 背景パーツの高さ調整
		//------------------------------------------
		float fNewPosY	= m_spriteBg.cachedTransform.localPosition.y;
		// The background spans from its own Y down to the buttons' bottom margin. In the example
		// fDif is 384, which becomes the sprite's Y scale.
		float fDif = Mathf.Abs( height - fNewPosY );
		WidgetUtil.Set.ScaleY( m_spriteBg.cachedTransform, fDif );

		// The legal link row, 70 high when shown, is placed below this 50 margin and stays outside
		// the background.
		height -= kSpaceFromBgBtm;

		//
		height -= RefreshLawLinkButton( cdesc, height );

		fNewPosY			= m_spriteBg.cachedTransform.localPosition.y;
		fDif				= Mathf.Abs( height - fNewPosY );
		// Midpoint of the full stack, background plus link. Continuing the example with no link:
		// height is -434, fDif is 434 and fCenterPos is -217.
		float fCenterPos	= fNewPosY - (fDif / 2.0f);

		// Moving the tweener root by the negated midpoint (+217 in the example) centres the stack
		// on its parent.
		WidgetUtil.Set.PosY( tweener.gameObject, -(fCenterPos) );
	}

	void		RefreshTitle( CommonDialogDesc desc )
	{
		// The title frame is shown only when the title text is non-empty.
		bool b = !(string.IsNullOrEmpty(desc.m_title));
		m_title_frame.SetActive(b);
	}

	float RefreshMessage( CommonDialogDesc desc, float fPosY )
	{
		// The message top goes at the running Y. Its height is the label's relative height times
		// its X scale, plus kCommonSpace; e.g. 2 × 24 + 20 = 68.
		WidgetUtil.Set.PosY( labelMessage.cachedGameObject, fPosY );
		float val = labelMessage.relativeSize.y * labelMessage.cachedTransform.localScale.x;
		return val + kCommonSpace;
	}

	/// <summary>
	/// Overload that takes an explicit frame, sprite and label, with the sprite name looked up
	/// through GetSpriteName. It uses the same text and colour rules as the DialogParameter
	/// overload.
	/// </summary>
	float SetParam( GameObject goFrame, UISprite sprite, UILabel label, DialogParam param, float fPosY )
	{
		if( param == null )
		{
			goFrame.SetActive(false);
			return 0;
		}

		goFrame.SetActive(true);
		WidgetUtil.Set.PosY( goFrame, fPosY - 25 );		//adjust
		sprite.spriteName = param.GetSpriteName();

		string strValText	= null;
		Color col			= Color.white;
		if( param.m_use_pst_value )
		{
			strValText = param.m_pre_value.ToString() + " → " + param.m_pst_value.ToString();
			if( param.m_pre_value < param.m_pst_value )		//数値が増えてる
			{
				// Green at 230 of 255, for an increase.
				col = new Color( (float)0, (float)230/(float)255, (float)0 );
			}
			else if( param.m_pre_value > param.m_pst_value )//数値が減ってる
			{
				col = Color.red;
			}
		}
		else
		{
			strValText = param.m_pre_value.ToString();
		}
		label.text = strValText;
		label.color = col;

		return kHeightItemStrip + kCommonSpace;
	}

	/// <summary>
	/// Initialize uses this overload. For a non-null param it shows the frame 25 below fPosY, fills
	/// the icon from the item info, writes the value and returns 70; for a null param it hides the
	/// frame and returns 0.
	/// </summary>
	float SetParam( DialogParameter parameter, DialogParam param, float fPosY )
	{
		if( param == null )
		{
			parameter.m_frame.SetActive(false);
			return 0;
		}

		parameter.m_frame.SetActive(true);
		WidgetUtil.Set.PosY( parameter.m_frame, fPosY - 25 );

		parameter.m_icon.UpdateIconDialog(param.m_item_info);

		string strValText	= null;
		Color col			= Color.white;
		// With m_use_pst_value the text reads "pre → post" and is coloured by direction; otherwise
		// only the previous value shows, in white. E.g. 100 → 120 is green, 120 → 100 is red, 100
		// → 100 is white.
		if( param.m_use_pst_value )
		{
			strValText = param.m_pre_value.ToString() + " → " + param.m_pst_value.ToString();
			if( param.m_pre_value < param.m_pst_value )		//数値が増えてる
			{
				col = new Color( (float)0, (float)230/(float)255, (float)0 );
			}
			else if( param.m_pre_value > param.m_pst_value )//数値が減ってる
			{
				col = Color.red;
			}
		}
		else
		{
			strValText = param.m_pre_value.ToString();
		}
		parameter.m_val.text = strValText;
		parameter.m_val.color = col;

		return kHeightItemStrip + kCommonSpace;
	}

	/// <summary>
	/// When the link is on, it is shown centred in a 50-high row and the method returns 70;
	/// otherwise it is hidden and the method returns 0.
	/// </summary>
	float RefreshLawLinkButton( CommonDialogDesc desc, float fPosY )
	{
		if( desc.m_bUseLawLink )
		{
			m_goBtnLawLink.SetActive(true);

			var txt = m_goBtnLawLink.GetComponentInChildren<UILabel>();
			WidgetUtil.Set.PosY( m_goBtnLawLink, fPosY-25 );

			return kHeightLawLink + kCommonSpace;
		}

		m_goBtnLawLink.SetActive(false);

		return 0;
	}

	float RefreshYesNoButton( CommonDialogDesc desc, float fPosY )
	{
		// 38 is half of kHeightButton, so OK and Cancel share the strip's middle. The strip's
		// height counts even when the cancel button is hidden.
		float fBtnPosY			= fPosY - 38;
		WidgetUtil.Set.PosY( objOk, fBtnPosY );
		WidgetUtil.Set.PosY( objCancel, fBtnPosY );
		return kHeightButton;
	}

	float RefreshCancelButton( CommonDialogDesc desc )
	{
		m_CloseCallback			= desc.m_CloseCallback;
		// Only the cancel button's visibility follows m_bUseCancel; RefreshYesNoButton still
		// positions it.
		m_goBtnCancel.SetActive( desc.m_bUseCancel );
		return 0;
	}

	//----------------------------------------------------------------------------------
	// 閉じるボタン
	//----------------------------------------------------------------------------------
	//
	//
	void OnClickClose()
	{
		// While tweener is enabled the click is ignored, so taps during a transition don't run the
		// callback again.
		if( tweener.enabled == true )
		{
			return;
		}

		//--------------------------------
		if( m_CloseCallback != null )
		{
			// The callback runs before the close tween starts.
			m_CloseCallback();
		}
		tweener.Play(false);

		//
		SoundManager sndMgr = Singleton<SoundManager>.GetInstance();
		sndMgr.PlaySE( global::eSound.BUTTON_4, null );
	}

	void OnClickLegislation()
	{
		// Opens a webview for a fixed document path inside m_webview_panel; this dialog stays
		// open.
		WebviewDialog.CreateWebviewWindow("legal_document/asofjp", null, m_webview_panel);

		SoundManager sndMgr = Singleton<SoundManager>.GetInstance();
		sndMgr.PlaySE( global::eSound.BUTTON_1, null );
	}
}

/*
 * ダイアログ用パラメータ
 * */
public class DialogParam
{
	public int m_pre_value = 0;		//変化前
	public int m_pst_value = 0;		//変化後
	/// <summary>
	/// Defaults to true, so a new param shows a before → after pair unless this flag is cleared.
	/// </summary>
	public bool m_use_pst_value = true;
	public ItemInfo m_item_info = new ItemInfo();
	public eItemEffectType m_item_type = eItemEffectType.None;

	public DialogParam()
	{
	}

	//ダイアログ表示画像名の取得
	public string GetSpriteName()
	{
		string spriteName = string.Empty;

		// Looks up the item master entry by the item info's type and value; with no entry the
		// empty name is returned.
		ItemMstInfo mst = DataManager.item.GetItemMstInfo((eItemType)m_item_info.type,m_item_info.value);
		if( mst != null )
		{
			spriteName = mst.image_url;
		}

		return spriteName;
	}
}

/*
 * ダイアログデスクリプタ
 * */
//合成画面用
public class CommonDialogDesc : DialogDesc
{
	/// <summary>
	/// A null value leaves the matching row hidden and takes no height.
	/// </summary>
	public DialogParam m_param_data1;
	public DialogParam m_param_data2;
	public bool m_bUseCancel;
	public System.Action m_CloseCallback;
	/// <summary>
	/// Shows the legal link row below the background and adds its height to the centring.
	/// </summary>
	public bool m_bUseLawLink;

	public CommonDialogDesc()
	{
	}

	/// <summary>
	/// Creates a fresh descriptor and passes it through SetPreset.
	/// </summary>
	public static CommonDialogDesc CreatePreset( eMessageCode e, MessageExDesc ex_desc )
	{
		var desc = new CommonDialogDesc();
		return SetPreset( e, desc, ex_desc );
	}

	public static CommonDialogDesc SetPreset( eMessageCode e, CommonDialogDesc desc, MessageExDesc ex_desc )
	{
		// Marks the descriptor as a CommonDialog and returns the same instance.
		desc.m_type = eDialogType.CommonDialog;
		return desc;
	}
}
