/*
 * Drives the shop scene: it loads the background and character textures while requesting shop data
 * from the server, and only when all three are ready fills in the crystal, item and hero-box
 * buttons. A scene parameter can open the crystal or item dialog straight away; otherwise a
 * one-time mini tutorial may run before the character message is typed out. The server response in
 * m_shop_data_response is shared by the display refresh and the item dialog, and dialogs call
 * UpdateDisplay back after a purchase so limits and sale labels stay current. Update moves the
 * shown crystal count toward the user's real balance by one each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ApePlugin;


// シーン処理
public class Shop : MonoBehaviour
{
	/// <summary>
	/// Indexed by position: 0 is the crystal button, 1 the item button and 2 the hero-box button,
	/// matching the three Disable methods and the purchase_mode check in UpdateDisplay.
	/// </summary>
	public GameObject[] m_top_buttons = null;
	public GameObject m_dialog_node = null;
	public GameObject m_dialog_node_2d = null;

	public UILabel m_chara_message = null;

	[Header("Crystal")] [SerializeField]
	public GameObject m_saleLimit = null;

	public UILabel m_sale_limit_label = null;

	enum eTopButton
	{
		CRYSTAL,
		ITEM,
		HEROBOX,

		MAX,
	}


	[Header("Item")] [SerializeField]
	public UISprite m_sprSale = null;

	public GameObject m_limit = null;
	public UILabel m_limit_label = null;

	[Header("Hero")] [SerializeField]
	public GameObject	m_heroLimit = null;

	public UILabel		m_hero_num = null;

	public GameObject m_crystal_panel = null;
	public UILabel m_crystal_num = null;
	public GameObject m_crystal_possesion = null;


	public GameObject m_noah_button = null;

	public UITexture m_chara_rick = null;

	public UITexture m_bg = null;

	/// <summary>
	/// Crystal count currently shown; Update moves it one step per frame toward
	/// DataManager.user.crystal, so a change in balance counts up or down visibly instead of
	/// jumping.
	/// </summary>
	private int m_disp_crystal_num = 0;

	public static readonly string ShopParamCrystalDialog = "crystal_dialog";
	public static readonly string ShopParamItemDialog = "item_dialog";

	/// <summary>
	/// Label position captured in Awake, so MessageWindow can place the message 30 units lower when
	/// no offer button is shown and put it back otherwise.
	/// </summary>
	private Vector3 m_tmp_msg_pos;
	private SoundSE m_sound_se = null;

	/// <summary>
	/// Stays null until the shop request succeeds; Start waits on it, and UpdateDisplay and
	/// OpenItemShop read it without a null check, so both must run only after that wait.
	/// </summary>
	private HttpShopDataRes m_shop_data_response;

	// 初期化
	private void Awake()
	{
		m_chara_message.text = string.Empty;
		m_noah_button.SetActive(false);
		m_tmp_msg_pos = m_chara_message.transform.localPosition;

		ButtonInterface.SetBackBtnCallback(OnClickReturn);

		// Fade-in is held off here and enabled again in Start only after the textures, data and
		// any entry dialog or tutorial are set up.
		Singleton<SceneManager>.GetInstance().EnableFadeIn(false);
	}

	private IEnumerator Start()
	{
		m_disp_crystal_num = DataManager.user.crystal;

		// エリア名背景
		var resourceManager = Singleton<ResourceManager>.GetInstance();
		var resBg = resourceManager.LoadAssetbundle(CommonUtil.GetBgTextureName(eBgType.Shop));
		var resRick = resourceManager.LoadAssetbundle(CommonUtil.GetCharaTextureName(eCharactorType.Rick));

		// On failure the shared result handler deals with the error and the response field is left
		// null.
		WebAPIRequest.Request<HttpShopDataRes>("game_data/shop",null,(response) => {
		if( response.IsOk() )
			{
				m_shop_data_response = response as HttpShopDataRes;
			}
			else
			{
				WebAPIResultHandle.Handle( response );
			}
		});

		// Checks every frame until the shop data and both asset bundles are ready; the textures
		// are assigned only after this.
		while (
			m_shop_data_response == null ||
			!resBg.m_is_ready ||
			!resRick.m_is_ready
			)
		{
			yield return 0;
		}

		m_bg.mainTexture = resBg.m_data as Texture;
		m_chara_rick.mainTexture = resRick.m_data as Texture;

		UpdateDisplay();

			{
				// The scene parameter selects an entry dialog, and each branch re-enables the
				// fade-in itself.
				string sceneParam = Singleton<SceneManager>.GetInstance().getSceneParam();
				if( sceneParam == ShopParamCrystalDialog )
				{
				OpenCrystalShop();

				Singleton<SceneManager>.GetInstance().EnableFadeIn(true );
				}
				else if( sceneParam == ShopParamItemDialog )
				{
				OpenItemShop();

				Singleton<SceneManager>.GetInstance().EnableFadeIn(true );
				}
				else
				{
					MiniTutorialPlayer player = Singleton<TutorialManager>.GetInstance().PlayMiniTutorial( TutorialManager.eFirstTutorialBit.Shop );
					if( player != null )
					{
						// The back button is disabled while the tutorial plays, and OnClickReturn
						// is reinstalled once it ends.
						ButtonInterface.SetBackBtnCallback( null );
	
						// フェード終了待ち
						bool init_flag = false;
						// Fade-in is enabled once, on the first frame the tutorial reports Play;
						// init_flag prevents repeat calls on later frames.
						while( player.GetState() != MiniTutorialPlayer.eState.End )
						{
							if( player.GetState() == MiniTutorialPlayer.eState.Play &&
	 						   init_flag == false )
							{
								Singleton<SceneManager>.GetInstance().EnableFadeIn(true );
								init_flag = true;
							}
	
							yield return 0;
						}
	
						player.End();
						ButtonInterface.SetBackBtnCallback( OnClickReturn );
					}
					else
					{
						Singleton<SceneManager>.GetInstance().EnableFadeIn(true );
					}
				}
			}

			// Message typing starts only after any tutorial has finished.
			yield return StartCoroutine(MessageWindow());
	}

	private void OnDestroy()
	{
		if (m_sound_se != null)
		{
			m_sound_se.StopAndDestroy();
		}
	}

	void Update()
	{
		if (DataManager.user != null)
		{
			// Example: shown 100 and balance 150 gives 50 frames of counting up; if user data is
			// null the label keeps its last value.
			if (m_disp_crystal_num < DataManager.user.crystal)
			{
				m_disp_crystal_num++;
			}
			else if (m_disp_crystal_num > DataManager.user.crystal)
			{
				m_disp_crystal_num--;
			}
		}
		m_crystal_num.text = m_disp_crystal_num.ToString();

	}

	private void UpdateDisplay()
	{
		// ヒーロー拡張購入
		{

			m_heroLimit.SetActive(false);
			// Example: 32 units with a maximum of 30 gives "[E61E1E]32[-]/30", the used count
			// wrapped in NGUI colour markup; 20 of 30 gives plain "20/30".
			int maxNum = DataManager.user.max_unit_num;
			int useNum = DataManager.user.unit_info.Length;

			if (maxNum < useNum)
			{
				m_hero_num.text = "[E61E1E]" + useNum + "[-]/" + maxNum.ToString();
			}
			else
			{
				m_hero_num.text = useNum + "/" + maxNum;
			}

			// 上限枠を超えている
			if (DataManager.user.max_unit_num >= DataManager.config.unit_conf.unit_max_limit_num)
			{
				DisableUnitExButton();
			}
		}


		// アイテム
		ItemShopProductInfo[] shop_info = m_shop_data_response.GetShopProductInfo();
		// With no products the item button is greyed; otherwise the remaining-time label appears
		// only for a positive end time, since GetItemSaleEndTime returns -1 when no product
		// qualifies.
		if (shop_info.Length == 0)
		{
			DisableItemButton();
		}
		else
		{
			long item_sale_end_time = ShopDefine.GetItemSaleEndTime(m_shop_data_response.shop_info);	// アイテム販売終了時間
			bool item_b_date = item_sale_end_time > 0;

			m_limit.SetActive(item_b_date);		// 販売終了時間表記
			if (item_b_date)
			{
				m_limit_label.text = CommonUtil.GetRemainSaleTimeString(item_sale_end_time);
			}

			// The sale sprite shows when at least one product is on sale and still purchasable.
			bool item_b_sale = ShopDefine.IsPurchaseItemShopProducts(m_shop_data_response.shop_info);	// SALE割引表記
			m_sprSale.gameObject.SetActive(item_b_sale);
		}

		// クリスタル
		if (m_shop_data_response.purchase_mode == 1)
		{
			m_top_buttons[0].SetActive (true);

			long crystal_sale_end_time = ShopDefine.GetPurchaseSaleEndTime(m_shop_data_response.sale_info);			// クリスタル販売終了時間

			if (crystal_sale_end_time > 0)
			{
				m_saleLimit.SetActive(true);
				m_sale_limit_label.text = CommonUtil.GetRemainSaleTimeString(crystal_sale_end_time);
			}
			else
			{
				m_saleLimit.SetActive(false);
			}

		}
		else
		{
			DisableCrystalButton();
		}

	}



	private IEnumerator MessageWindow()
	{
		bool noah_flag = true;

		string str = ShopDefine.GetNoahMessage();
		Noah noah = Singleton<SocialManager>.GetInstance().GetNoahIf();
		// Unless the interface is connected and has an offer, the random shop line replaces the
		// offer message, the offer button stays hidden and the label drops 30 units.
		if (!noah.IsConnected() || !noah.GetOfferFlag())
		{
			m_chara_message.transform.localPosition = new Vector3(m_tmp_msg_pos.x, m_tmp_msg_pos.y - 30f, m_tmp_msg_pos.z);
			str = ShopDefine.GetMessage();
			m_noah_button.SetActive(false);
			noah_flag = false;
		}
		else
		{
			m_chara_message.transform.localPosition = m_tmp_msg_pos;
		}

		m_chara_message.text = string.Empty;
		int char_num = 0;
		// A character is added on the first frame where accumulated time passes 0.04 s, and time
		// restarts at zero, so at 60 frames per second one character appears every third frame,
		// about 20 per second.
		float speed = 0.04f;
		float time = 0f;

		// SE再生
		if (m_sound_se != null)
		{
			m_sound_se.StopAndDestroy();
		}

		// The looping voice effect plays only during the shop mini tutorial and is stopped once
		// the text is complete; OnDestroy stops it if the scene ends mid-typing.
		if (Singleton<TutorialManager>.GetInstance().IsPlayMiniTutorial( TutorialManager.eFirstTutorialBit.Shop ) == true )
		{
			m_sound_se = Singleton<SoundManager>.GetInstance().PlaySELoop(eSound.CUTIN_WORD_IN);
		}

		while(char_num < str.Length)
		{
			time += Time.deltaTime;
			if (time > speed)
			{
				time = 0f;
				char_num++;
				m_chara_message.text = str.Substring(0, char_num);
			}

			yield return 0;
		}

		// SE停止
		if (m_sound_se != null)
		{
			m_sound_se.StopAndDestroy();
		}

		// The offer button appears only after the whole message has been shown.
		if (noah_flag)
		{
			m_noah_button.SetActive(true);
		}
	}

	// 購入ボタン無効化
	private void DisableCrystalButton()
	{
		// The sale timer is hidden even when the button has no UIButton component.
		m_saleLimit.SetActive(false); // 購入できないときは表示を消す

		UIButton imageButton = m_top_buttons[0].GetComponent<UIButton>();
		if (imageButton != null)
		{
			imageButton.isEnabled = false;
			Color buttonColor = new Color(0.5f, 0.5f, 0.5f);
			
			// Only direct child sprites are tinted to show the button as unavailable.
			foreach (Transform child in imageButton.transform)
			{
				UISprite childSprite = child.GetComponent<UISprite>();
				if (childSprite != null)
				{
					childSprite.color = buttonColor;
				}
			}
		}
	}

	// 購入ボタン無効化
	private void DisableItemButton()
	{
		UIButton imageButton = m_top_buttons[1].GetComponent<UIButton>();
		if (imageButton != null)
		{
			imageButton.isEnabled = false;
			Color buttonColor = Color.grey;

			foreach (Transform child in imageButton.transform)
			{
				UISprite childSprite = child.GetComponent<UISprite>();
				if (childSprite != null)
				{
					childSprite.color = buttonColor;
				}
			}

			// These labels are hidden only when the button has a UIButton, unlike the crystal
			// case.
			m_limit.SetActive(false);
			m_sprSale.gameObject.SetActive(false);
		}
	}

	// 購入ボタン無効化
	private void DisableUnitExButton()
	{
		UIButton imageButton = m_top_buttons[2].GetComponent<UIButton>();
		if (imageButton != null)
		{
			imageButton.isEnabled = false;
			Color buttonColor = new Color(0.5f, 0.5f, 0.5f);

			foreach (Transform child in imageButton.transform)
			{
				UISprite childSprite = child.GetComponent<UISprite>();
				if (childSprite != null)
				{
					childSprite.color = buttonColor;
				}
			}

			// The hero count text is tinted as well, and the limit marker is shown.
			m_hero_num.color = buttonColor;

			m_heroLimit.SetActive(true);
		}
	}

	/// 戻る
	private void OnClickReturn()
	{
		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlaySE(eSound.BUTTON_6);

		Singleton<SceneManager>.GetInstance().ChangeScene("Home");
	}

	// ショップアイテムダイアログを開く
	private void OnClickShopItem()
	{
		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlaySE(eSound.BUTTON_1);

		OpenItemShop();
	}

	private void OpenItemShop()
	{
		// Any result other than BuyItem opens the crystal shop; a purchase refreshes the top
		// screen from the stored response.
		ShopItemDialog.Create(m_dialog_node_2d, m_dialog_node, m_shop_data_response.shop_info, delegate(eShopItemState ret) {
			if (ret == eShopItemState.BuyItem)
			{
				UpdateDisplay();
			}
			else
			{
				// クリスタルショップを開く
				OpenCrystalShop();
			}
		});
	}

	// クリスタル購入ボタン
	private void OnClickBuyCrystal()
	{
		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlaySE(eSound.BUTTON_1);

		OpenCrystalShop();
	}

	// クリスタルショップを開く
	private void OpenCrystalShop()
	{
		PurchaseDialog.Create(m_dialog_node, false , new System.Action(DialogEndCallback) );
	}

	private void DialogEndCallback()
	{
		// After the crystal dialog closes, the sale timer is hidden when the home data flags the
		// beginner campaign but the campaign dialog reports it is not enabled.
		if (DataManager.home.IsBeginnerPurchaseCampaign() && !CampaignDialog.isCampaignEnable())
		{
			m_saleLimit.SetActive(false);
		}
	}

	// 上限拡張
	private void OnClickUnitExtension()
	{
		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlaySE(eSound.BUTTON_1);

		// BuyCrystal sends the player to the crystal dialog; every other result refreshes counts
		// and limits.
		HeroboxExtendDialog.Create(m_dialog_node, "Shop", delegate(eHeroboxExtendStatus ret) {
			if (ret == eHeroboxExtendStatus.BuyCrystal)
			{
				// クリスタルショップを開く
				this.OpenCrystalShop();
			}
			else
			{
				UpdateDisplay();
			}
		});
	}

	// ノア起動
	private void OnClickNoahOpen()
	{
		// The offer window opens when the button's tween finishes, not on the click itself;
		// without a tweener nothing happens.
		UITweener tw = m_noah_button.GetComponent<UITweener>();
		if (tw)
		{
			SoundManager soundManager = Singleton<SoundManager>.GetInstance();
			soundManager.PlaySE(eSound.BUTTON_1);
			tw.onFinished = delegate(UITweener tweener) {
				SocialManager socialManager = Singleton<SocialManager>.GetInstance();
				socialManager.GetNoahIf().ShowOffer();
			};
		}
	}

	// 特商法
	private void OnClickLegislation()
	{
		WebviewDialog.CreateWebviewWindow("legal_document/asofjp", null, m_dialog_node);

		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlaySE(eSound.BUTTON_1);
	}

	/// <summary>
	/// Fetches fresh shop data and opens the item dialog from another screen; callback runs when
	/// the dialog is closed (a purchase rebuilds its list, and BuyItem has Cancel's value).
	/// </summary>
	public static void CreateShopItemDialog(GameObject parent, GameObject dialogNode, System.Action callback)
	{
		WebAPIRequest.Request<HttpShopDataRes>(
			"game_data/shop",
			null,
			(response) =>
		{
			if (response.IsOk())
			{
				HttpShopDataRes responce = response as HttpShopDataRes;
				// A response of another type is dropped without opening anything.
				if (responce == null) return;
				responce.GetShopProductInfo();
				// The callback runs only when the dialog reports BuyItem; a failed request goes to
				// the shared handler and opens nothing.
				ShopItemDialog.Create(parent, dialogNode, responce.shop_info, delegate(eShopItemState ret) {
					if (ret == eShopItemState.BuyItem)
					{
						if (callback != null) callback();
					}
				});
			}
			else
			{
				WebAPIResultHandle.Handle( response );
			}
		});

	}
}
