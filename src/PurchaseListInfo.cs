/*
 * Provides one shop row. Create instantiates the row prefab under the grid, and
 * SetProductItemListInfo fills the labels, works out any sale bonus and records the values in a
 * PurchaseConfirmInfo. A tap hands that record to the callback supplied by PurchaseDialog, but
 * taps are dropped while a PurchaseDialog reports it is playing.
 */
using UnityEngine;
using System;

/**
 * @class   PurchaseConfirmInfo
 * @conceptis  購入時に必要な情報を保持するクラスです
 */
public class PurchaseConfirmInfo
{
    public string m_product_id = string.Empty;
    /// <summary>
    /// Crystals granted: the base points plus any sale bonus.
    /// </summary>
    public int    m_point = 0;
    public int    m_price = 0;
    public int    m_add   = 0;
    /// <summary>
    /// Sale end date as display text; stays empty when no sale applies.
    /// </summary>
    public string m_limit = string.Empty;
}

/**
 * @class   PurchaseListInfo
 * @conceptis  購入リストの情報を表示するクラスです
 *
 **/
public class PurchaseListInfo : MonoBehaviour {
	
    // 設定項目
    //! 商品名ラベル
    public UILabel m_product_item_name;
    //! 値段ラベル
    public UILabel m_price;
    //! 説明ラベル
    public UILabel m_product_item_description;
    
    public UILabel m_sale_label;
    //! 背景スプライト
    public UISprite m_base_bg_spr;
    //! アイコンスプライト
    public UISprite m_item_bg_spr;
    //! SALE表記のパネル
    public GameObject m_sale_panel;
    
    // 動的値
    private PurchaseConfirmInfo m_confirm_info = new PurchaseConfirmInfo( ); //! 購入メッセージへ渡す内容
    private ProductItemCallback m_callback; //!< タッチ時のコールバック

    /**
     * @brief インスタンス生成
     */
    static public PurchaseListInfo Create( GameObject parent )
    {
        GameObject prefab = Resources.Load( "2D/Prefab/Shop/ShopPurchaseListInfo" ) as GameObject;
        prefab = NGUITools.AddChild( parent, prefab );

        PurchaseListInfo script = prefab.GetComponent<PurchaseListInfo>( );

        //レイヤー設定
        WidgetUtil.Set.Layer( parent.transform, parent.layer );

        // Rows start at zero scale and become visible through their TweenScale, whose delay
        // SetProductItemListInfo staggers.
        prefab.transform.localScale = Vector3.zero;

        return script;
    }
    
    /**
     * @brief リストインフォメーション
     * @param[in] product 商品情報
     * @paral[in] callback 購入時のコールバック
     */
	public void SetProductItemListInfo(int index, PurchaseProductInfo product, PurchaseShopSaleInfo sale, ProductItemCallback callback )
    {
        m_callback = callback;
        m_product_item_name.text = product.title;
        m_product_item_description.text = product.description;
        
        int price = 0;
        int point = 0;
        int sale_point = 0;
        // A price or point that fails to parse leaves the value at 0.
        Int32.TryParse( product.price, out price );
        Int32.TryParse( product.point, out point );
        m_price.text = CommonUtil.GetYenString( price );

        if (sale != null && sale.IsSale())
        {
            int buy_num = DataManager.user.GetNumBuyPurchaseSaleItem(sale.sale_mst_id);
            // Remaining sale units, clamped at 0: a limit of 3 with 1 bought gives 2 and applies
            // the bonus, while a limit of 3 with 5 bought gives 0 and the row shows no sale.
            int remain_num = sale.limit_num - buy_num;
            if (remain_num < 0)
            {
                remain_num = 0;
            }

            if (remain_num > 0)
            {
                sale_point = sale.add_num;
                m_confirm_info.m_add = sale.add_num;
                m_confirm_info.m_limit = CommonUtil.GetDateString(sale.end_time);
                m_product_item_name.text += "(+" + sale.add_num.ToString() + "個増量!!)";
                m_sale_label.text = CommonUtil.GetRemainTimeString(sale.end_time) + "　";
                m_sale_label.text += "残り" + remain_num.ToString() + "個!!";
                m_sale_panel.SetActive(true);

                // 説明はOFF
                m_product_item_description.gameObject.SetActive(false);
                m_item_bg_spr.spriteName = "item_icon_sale";
                m_base_bg_spr.spriteName = "item_list_sale";
            }
        }
        m_confirm_info.m_product_id = product.product_id;
        // With 100 points and a 20 bonus this gives 120; without an active sale the bonus stays 0.
        m_confirm_info.m_point =  point + sale_point;
        m_confirm_info.m_price =  price;

        TweenScale tween_scale = GetComponent<TweenScale>();
        // Each row waits 0.05 s longer than the one before, so row 4 starts 0.2 s after row 0.
        tween_scale.delay += index * 0.05f;

    }
    
    /** 
     * @brief UIイベントで呼ばれるリストタッチ時のコールバック関数  
     **/
    private void ProductItemCallback( )
    {
        //シーンのダイアログが演出中の場合は処理しない
        PurchaseDialog dialog = GameObject.FindObjectOfType<PurchaseDialog>();
        // Uses a PurchaseDialog found in the scene; while that dialog is loading or closing, the
        // tap does nothing.
        if (dialog != null && dialog.IsPlaying())
        {
            return;
        }

        if ( m_callback != null ) {
            m_callback(m_confirm_info);
        }
    }
}
