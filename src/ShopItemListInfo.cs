/*
 * One shop row. It fills in the labels from a product, works out how many more can be bought, and
 * sets the quantity and buy buttons from the sale state and the crystal balance. The plus and
 * minus buttons keep the quantity between 1 and that count. The quantity is read back from its
 * label on each click. A buy click sends a UserBuyItemInfo with the chosen quantity to the
 * dialog's callback unless the dialog is busy.
 */
using UnityEngine;

public class ShopItemListInfo : MonoBehaviour
{
	public UILabel m_shop_item_name;
	public UILabel m_shop_item_text;
	public UILabel m_price;
	public UIButton m_btn_buy;

	[SerializeField,Header("BtnNum")]
	private UIButton m_btn_plus;

	[SerializeField]
	private UIButton m_btn_minus;

	[SerializeField]
	private UILabel m_buy_num_label;
	[SerializeField,Header("SaleInfo")]
	private GameObject m_objSale;
	[SerializeField]
	private GameObject m_objSoldOut;
	[SerializeField]
	private UILabel m_sell_limit;
	[SerializeField]
	private UILabel m_can_buy_cnt_label;

	public int m_buy_num;
	/// <summary>
	/// Highest quantity the plus button allows: remaining purchases, or 99 when unlimited.
	/// </summary>
	private int m_can_buy_cnt;
	private ShopItemDelagate m_callback;
	private ItemShopProductInfo m_product_info;

	public static ShopItemListInfo Create(GameObject parent, ItemShopProductInfo product_info, eShopSaleState state,int index , ShopItemDelagate callback)
	{
		GameObject panel = Resources.Load("2D/Prefab/Shop/ShopItemListInfo") as GameObject;
		panel = NGUITools.AddChild(parent, panel);
		int layer = parent.layer;
		WidgetUtil.Set.Layer(panel.transform, layer);
		// The row is added at zero scale.
		panel.transform.localScale = Vector3.zero;

		ShopItemListInfo p_script = panel.GetComponent<ShopItemListInfo>();
		p_script.SetShopItemListInfo(index, product_info, state, callback);

		return p_script;
	}

	private void SetShopItemListInfo(int index, ItemShopProductInfo product_info, eShopSaleState state, ShopItemDelagate callback)
	{
		m_buy_num = 1;
		m_shop_item_text.text = product_info.text;
		m_shop_item_name.text = product_info.name;
		m_callback = callback;
		m_product_info = product_info;
		m_sell_limit.text = CommonUtil.GetDateString(product_info.end_date).Substring(5) +"まで";

		int buyed = DataManager.user.GetNumBuyShopItem(product_info.shop_mst_id);
		// Remaining purchases, e.g. limit 5 with 2 bought gives 3.
		int cnt = ((int)product_info.limit_num - buyed);
		m_can_buy_cnt = cnt;

		m_btn_minus.isEnabled = false;
		m_buy_num_label.text = 1.ToString("D2");
		m_objSale.SetActive(true);
		m_objSoldOut.SetActive(false);
		// limit_type 0 means no purchase limit, so the cap is set to 99.
		if(product_info.limit_type == 0)
		{
			m_can_buy_cnt_label.text = "無制限";
			m_can_buy_cnt = 99;
		}
		else if(cnt > 0)
		{
			m_can_buy_cnt_label.text = "残り " + cnt + "個！"; 
		}
		else
		{
			m_objSale.SetActive(false);
			m_objSoldOut.SetActive(true);
			// Grays every widget except those directly under the sold-out object, so that marker
			// stays in its own colors.
			var child_list = WidgetUtil.FindChild.GetAll<UIWidget>(transform);
			foreach(var widget in child_list)
			{
				if(widget.transform.parent != m_objSoldOut.transform)
				{
					widget.color = Color.gray;
				}
			}
		}
		m_price.text = product_info.purchase_money.ToString();
		m_btn_minus.isEnabled = false;
		// With one left, the quantity is already at its maximum, so plus starts disabled.
		if(cnt == 1)
		{
			m_btn_plus.isEnabled = false;
		}
		int user_crystal = (int)DataManager.user.crystal;
		// Plus is disabled if one more item cannot be afforded, e.g. price 50 and 90 crystals: 50
		// × 2 = 100 > 90.
		if(user_crystal < m_product_info.purchase_money * (m_buy_num + 1))
		{
			m_btn_plus.isEnabled = false;
		}
		if(user_crystal < m_product_info.purchase_money)
		{
			m_btn_plus.isEnabled = false;
		}
		m_btn_buy.isEnabled = true;
		// The sale state overrides the button setup above; only hidden-by-date or limit states
		// also show the sold-out marker.
		switch(state)
		{
		default:	
			break;
		case eShopSaleState.OutOfEvent:
		case eShopSaleState.OutOfDate:
		case eShopSaleState.LimitOfNum:
			m_btn_buy.isEnabled = false;
			m_btn_plus.isEnabled = false;
			m_btn_minus.isEnabled = false;
			m_objSoldOut.SetActive(true);
			break;
		case eShopSaleState.LackOfCrystal:
			m_btn_buy.isEnabled = false;
			m_btn_plus.isEnabled = false;
			m_btn_minus.isEnabled = false;
			break;
		}

		var scale_parts = GetComponent<TweenScale>();
		// Staggers each row's tween by 0.05 s per index, e.g. index 4 adds 0.2 s.
		scale_parts.delay += index * 0.05f;
	}

	#region Callback
	
	private void ShopItemCallback()
	{
		// Clicks are ignored while the dialog is building, buying or closing.
		var view = GameObject.FindObjectOfType<ShopItemDialog> ();
		if(view != null && view.IsPlaying())
		{
			return;
		}
		// Builds the purchase info from the product and sets the chosen quantity on it.
		var info = ObjectUtil<UserBuyItemInfo>.Duplicate<ItemShopProductInfo>(m_product_info);
		info.buy_count = m_buy_num;
		if(m_callback != null)
		{
			m_callback(info);
		}
	}

	private void OnSelectionChange(string val)
	{
		m_buy_num = int.Parse(val);
	}
	#endregion
	#region Click
	private void OnClickPlusBtn()
	{
		// The label is the source of the quantity; "D2" writes two digits, e.g. 3 becomes "03",
		// which int.Parse reads back as 3.
		m_buy_num = int.Parse(m_buy_num_label.text);
		m_buy_num++;
		m_buy_num_label.text = m_buy_num.ToString("D2");
		m_btn_minus.isEnabled = true;

		// Plus stops at m_can_buy_cnt or when one more item cannot be afforded.
		if(m_buy_num == m_can_buy_cnt)
		{
			m_btn_plus.isEnabled = false;
		}
		int user_crystal = (int)DataManager.user.crystal;
		if(user_crystal < m_product_info.purchase_money * (m_buy_num + 1))
		{
			m_btn_plus.isEnabled = false;
		}
	}
	private void OnClickMinusBtn()
	{
		m_buy_num = int.Parse(m_buy_num_label.text);
		m_buy_num--;
		m_buy_num_label.text = m_buy_num.ToString("D2");
		m_btn_plus.isEnabled = true;

		// 1 is the lowest quantity, so minus is disabled there.
		if(m_buy_num == 1)
		{
			m_btn_minus.isEnabled = false;
		}
	}
	#endregion









}
