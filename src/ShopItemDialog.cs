/*
 * Shop dialog that lists purchasable items, confirms a purchase and sends it to the server. Create
 * instantiates the prefab, stores the product list and close callback, takes over the back button
 * and plays the open sound. When the open tween finishes, TweenEventReceiver calls RefreshList,
 * which builds one row per product from GetShopProductsState. A row click leads to a confirm
 * message, then BuyItem, and after the success message the list is rebuilt. Close restores the
 * previous back-button handler and plays the window animation in reverse; when that ends the close
 * callback gets the stored state and the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;


public class ShopItemDialog : MonoBehaviour
{
	/// <summary>
	/// Receives m_state when the closing animation ends.
	/// </summary>
	private System.Action<eShopItemState> m_close_callback;
	public UIGrid m_list_grid;
	public GameObject m_close_button;
	public GameObject m_crystal_display;
	public UILabel m_crystal_label;
	public GameObject m_webview_popup;
	/// <summary>
	/// Busy flag read by IsPlaying. Rows and the legislation button ignore clicks while it is true.
	/// It is set from Create until a rebuilt list has at least one row, and again from Close
	/// onward.
	/// </summary>
	private bool m_is_playing;
	private int m_num_crystal;
	/// <summary>
	/// Reason for closing, set in Close and passed to the close callback after the reverse tween.
	/// </summary>
	private eShopItemState m_state;
	/// <summary>
	/// Node that message boxes are shown under; Create falls back to the prefab's DialogNode child
	/// when none is given.
	/// </summary>
	private GameObject m_dialog_node;
	/// <summary>
	/// Back-button handler that was active before this dialog; Close puts it back.
	/// </summary>
	protected System.Action m_btn_callback;
	private UIWindowAnimation m_anim;

	#region Data
	private ItemShopProductInfo[] m_shopitem_data;
	/// <summary>
	/// Pairs a product with its sale state computed by GetShopProductsState.
	/// </summary>
	private class ShopProductStateInfo { public ItemShopProductInfo m_product; public eShopSaleState m_state;}
	#endregion



	#region Mono
	private void Awake()
	{
		if(DataManager.user != null)
		{
			// Starting the counter at the current balance means the label does not count up from
			// zero when the dialog opens.
			m_num_crystal = (int)DataManager.user.crystal;
		}
	}

	private void Update()
	{
		if(DataManager.user != null)
		{
			// Moves the displayed crystal count one step per frame toward the real balance, e.g.
			// 100 to 103 takes three frames. Server updates in BuyItem are therefore shown
			// counting.
			if(m_num_crystal < (int)DataManager.user.crystal)
			{
				m_num_crystal++;
			}
			else if(m_num_crystal > (int)DataManager.user.crystal)
			{
				m_num_crystal--;
			}
		}
		m_crystal_label.text = m_num_crystal.ToString();
	}
	#endregion

	#region SerViceFunction
	public bool IsPlaying()
	{
		return m_is_playing;
	}

	public static ShopItemDialog Create(GameObject parent,GameObject dialog, ItemShopProductInfo[] item_list, System.Action<eShopItemState> close_callback)
	{

		//ShopItemDialogの作成
		GameObject panel = Resources.Load("2D/Prefab/Shop/ShopItemDialog") as GameObject;
		panel = NGUITools.AddChild(parent, panel);
		WidgetUtil.Set.Layer(panel.transform, parent.layer);

		//スクリプトを取り出し設定
		ShopItemDialog p_script = panel.GetComponent<ShopItemDialog>();
		//ダイアログモード用
		p_script.m_dialog_node = dialog;
		if(p_script.m_dialog_node == null)
		{
			// Used when no dialog node is passed in.
			p_script.m_dialog_node = panel.transform.FindChild("DialogNode").gameObject;
		}
		p_script.m_close_callback = close_callback;

		p_script.m_shopitem_data = item_list;
		p_script.m_is_playing = true;

		p_script.m_anim = p_script.GetComponent<UIWindowAnimation>();
		if(p_script.m_anim != null)
		{
			// Routes tween-finished events to TweenEventReceiver, which drives both the list build
			// after opening and the teardown after closing.
			p_script.m_anim.setOnFinished(p_script.gameObject,"TweenEventReceiver");
		}
		// The old handler must be read before it is replaced, or Close could not restore it.
		p_script.m_btn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback ();
		ApePlugin.ButtonInterface.SetBackBtnCallback(p_script.OnClickClose);
		var sound_mgr = Singleton<SoundManager>.GetInstance();
		sound_mgr.PlaySE (eSound.WINDOW_OPEN01);
		return p_script;
	}
	#endregion

	#region RefreshList

	private void RefreshList()
	{
		if(m_list_grid == null)
		{
			return;
		}
		// Blocks row clicks while old rows are destroyed and new ones built.
		m_is_playing = true;

		//子要素を消す
		WidgetUtil.Destroy.Children(m_list_grid.gameObject);

		//幅を決めているパネル
		GameObject panel = m_list_grid.transform.parent.gameObject;
		UIDraggablePanel dragpanel = panel.GetComponent<UIDraggablePanel>();
		// Resets the scroll position so a rebuilt list starts from its top.
		dragpanel.ResetPosition();

		//販売状況の確認
		var product_info = GetShopProductsState();
		int pos_cnt = 0;
		if(product_info.Length > 0)
		{
			for(int i = 0 ; i < product_info.Length ; i++)
			{
				var product_state = product_info[i];
				// Only out-of-date and out-of-event products are hidden; LimitOfNum and
				// LackOfCrystal rows are still shown, disabled by the row itself.
				if(product_state.m_state == eShopSaleState.OutOfDate)
				{
					continue;
				}
				if(product_state.m_state == eShopSaleState.OutOfEvent)
				{
					continue;
				}
				pos_cnt++;
				// i is the index in the full product array, skipped products included; the row
				// uses it for its appear delay.
				ShopItemListInfo.Create(m_list_grid.gameObject, product_state.m_product, product_state.m_state, i, ShopItemListCallback);
			}
			m_list_grid.repositionNow = true;
		}
		// With no visible rows, including null or empty data, the busy flag stays true and the
		// dialog closes as Cancel after the message.
		if(pos_cnt == 0)
		{
			MessageHandle.Handle(eMessageCode.NoneOfBuyItem, delegate(bool result){ Close(eShopItemState.Cancel);});
		}
		else
		{
			m_is_playing = false;
		}
	}
	#endregion

	#region ShopListCallback
	private void ShopItemListCallback(UserBuyItemInfo select_info)
	{
		var sound_mgr = Singleton<SoundManager>.GetInstance();
		eMessageCode code = eMessageCode.ShopItemBuyConfirm_1;

		// Total cost, e.g. 3 items at 50 crystals gives 150.
		int pay_sum_crystal = select_info.buy_count * select_info.purchase_money;
		MessageExDesc desc = new MessageExDesc();

		// When the player cannot pay, the second confirm message is used, and confirming closes
		// the dialog with BuyCrystal instead of buying.
		if((int)DataManager.user.crystal < pay_sum_crystal)
		{
			code = eMessageCode.ShopItemBuyConfirm_2;
			desc.param_3 = select_info.buy_count;
			desc.param_4 = pay_sum_crystal;
			desc.param_7 = select_info.name;
		}
		else
		{
			desc.param_1 = (int)DataManager.user.crystal;
			desc.param_2 = (int)DataManager.user.crystal - pay_sum_crystal;
			desc.param_3 = select_info.buy_count;
			desc.param_4 = pay_sum_crystal;
			desc.param_7 = select_info.name;
		}
		MessageHandle.Handle(code,delegate(bool result){
			if(result)
			{
				// code is captured by the delegate, so the answer is handled according to the
				// message that was shown.
				if(code == eMessageCode.ShopItemBuyConfirm_1)
				{
					sound_mgr.PlaySE(eSound.BUY);
					BuyItem(select_info.is_event, select_info.shop_mst_id, select_info.buy_count, select_info.purchase_money, select_info.start_date, select_info.end_date);
				}
				else if(code == eMessageCode.ShopItemBuyConfirm_2)
				{
					Close(eShopItemState.BuyCrystal);
				}
			}
		},desc,m_dialog_node);
	}
	#endregion

	#region Request

	private void BuyItem(int is_event, int shop_mst_id, int buy_num, int purchase_money, long start_date, long end_date)
	{
		var request = new HttpShopBuyReq();
		var res = new HttpShopBuyRes();
		request.buy_num = buy_num;
		request.shop_mst_id = shop_mst_id;
		request.SetAutoRetryCount(-1);
		WebAPIRequest.Request<HttpShopBuyRes>("shop/buy",request, (response) => {
			res = response as HttpShopBuyRes;
			// On failure the error goes to the result handler and user data is left unchanged.
			if(!res.IsOk())
			{
				WebAPIResultHandle.Handle((eWebAPIResultCode)res.result,res.err_msg);
				return;
			}
			// Server values replace local crystal, shop and used-item data; GetShopProductsState
			// reads them on the rebuild below.
			DataManager.user.crystal = res.crystal;
			DataManager.user.shop_info = res.shop_info;
			DataManager.user.used_item_info = res.used_item_info;

			MessageExDesc desc = new MessageExDesc();
			MessageHandle.Handle(eMessageCode.ShopItemBuySuccess,delegate(bool result){
				// The list is rebuilt only after the success message is answered, so sale states
				// reflect the new purchase count and balance.
				RefreshList();
			},desc,m_dialog_node);
		});
	}

	#endregion


	#region CheckSaleCondition

	/// <summary>
	/// Gives each product the first failing state in order: weekday, event period, purchase count,
	/// crystal; if none fails it is Enable. Each product is added before the checks, so every
	/// product gets an entry. Null data gives an empty array.
	/// </summary>
	private ShopProductStateInfo[] GetShopProductsState()
	{
		//product_info
		List<ShopProductStateInfo> product_list = new List<ShopProductStateInfo>();
		ItemShopProductInfo[] product_info = m_shopitem_data;

		if(product_info != null)
		{
			for(int i = 0 ; i < product_info.Length; i++)
			{
				ShopProductStateInfo add_product_state = new ShopProductStateInfo();
				ItemShopProductInfo add_product = product_info[i];
				add_product_state.m_product = add_product;
				product_list.Add(add_product_state);
				if(add_product.limit_type == 3) //曜日制限
				{
					int weekday = (int)TimeUtil.Now.DayOfWeek;
					if(add_product.start_wday != weekday)
					{
						add_product_state.m_state = eShopSaleState.OutOfDate;
						continue;
					}
				}
				if(add_product.is_event == 1) //期間限定
				{
					long unixtime = TimeUtil.GetUnixtime(TimeUtil.Now);
					// The event period includes both its start and end times.
					if(unixtime < add_product.start_date || add_product.end_date < unixtime)
					{
						add_product_state.m_state = eShopSaleState.OutOfEvent;
						continue;
					}
				}
				// Any nonzero limit_type, weekday type included, also checks the purchase count,
				// e.g. limit 5 with 5 bought gives LimitOfNum.
				if(add_product.limit_type > 0)// 回数制限
				{
					int buyed = DataManager.user.GetNumBuyShopItem(add_product.shop_mst_id);
					if(((int)add_product.limit_num - buyed) <= 0)
					{
						add_product_state.m_state = eShopSaleState.LimitOfNum;
						continue;
					}
				}
				int user_crystal = (int)DataManager.user.crystal;
				// Only the price of one item is checked here; the total for larger quantities is
				// checked at confirm time.
				if(user_crystal < add_product.purchase_money)//所持クリスタル
				{
					add_product_state.m_state = eShopSaleState.LackOfCrystal;
					continue;
				}
				add_product_state.m_state = eShopSaleState.Enable;
			}
		}

		return product_list.ToArray();
	}


	#endregion
	#region Click
	private void OnClickLegislation()
	{
		if (IsPlaying())
			return;

		WebviewDialog.CreateWebviewWindow ("legal_document/asofjp", null, m_webview_popup);

		var sound_mgr = Singleton<SoundManager>.GetInstance();
		sound_mgr.PlaySE (eSound.BUTTON_1);
	}
	private void OnClickClose()
	{
		Close(eShopItemState.Cancel);
	}

	private void Close(eShopItemState state)
	{
		ApePlugin.ButtonInterface.SetBackBtnCallback (m_btn_callback);
		// Setting the flag stops row clicks during the closing animation.
		m_is_playing = true;
		m_anim.Play(false);
		m_state = state;

		var sound_mgr = Singleton<SoundManager>.GetInstance();
		sound_mgr.PlaySE (eSound.WINDOW_CLOSE);
	}

	private void	 TweenEventReceiver(UITweener sender)
	{
		// Reverse means the close animation finished; a forward finish is the open animation and
		// builds the list.
		if(sender.direction == AnimationOrTween.Direction.Reverse)
		{
			if(m_close_callback != null)
			{
				m_close_callback(m_state);
			}
			Destroy(gameObject);
		}
		else
		{
			RefreshList();
		}
	}
	#endregion


}
