/*
 * Drives store purchases through the plugin component attached in Awake, turning its string
 * replies into results for the game. Each request stores what its reply will need in fields, such
 * as the product id, the caller's callback or the list object being filled. The matching private
 * callback reads those fields when the plugin answers. Product list and buy requests hold a
 * NetworkManager connection with RetainConnection until their callback calls ReleaseConnection;
 * consume requests do not.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using ApePlugin;


public class PurchaseManager : Singleton< PurchaseManager >
{
    private PurchaseInterface m_purchase_plugin = null;
    /// <summary>
    /// The list object currently being filled; outside the editor it is cleared after a reply, so
    /// later replies are ignored.
    /// </summary>
    private PurchaseShopInfo m_purchase_list = null;
    /// <summary>
    /// Only one buy is tracked at a time; a second BuyPurchaseItem call replaces the id and
    /// callback of the first.
    /// </summary>
    private string m_purchase_product_id = null;

    private Action< bool, string > m_buy_purchase_item_callback = null;
    private Action< bool, string > m_conume_purchase_callback = null;

    private PurchaseManager() {}

    private void Awake()
    {
        m_purchase_plugin = gameObject.AddComponent< ApePlugin.PurchaseInterface >();
        m_purchase_plugin.InitPurchase();
    }

    public PurchaseShopInfo GetPurchaseList()
    {
        // The returned object is filled asynchronously, so callers must watch is_loading and
        // is_error instead of reading the list at once; a new call starts a new object and the
        // earlier one is no longer updated.
        m_purchase_list = new PurchaseShopInfo();
        NetworkManager network = Singleton< NetworkManager >.GetInstance();
        network.RetainConnection();
        m_purchase_plugin.ReqPurchaseList( (data)=>{ GetPurchaseListCallback(data); } );
        return m_purchase_list;
    }

    public void BuyPurchaseItem( string product_id, Action< bool, string > callback )
    {
        m_purchase_product_id = product_id;
        m_buy_purchase_item_callback = callback;
        NetworkManager network = Singleton< NetworkManager >.GetInstance();
        network.RetainConnection();
        m_purchase_plugin.ReqBuyProduct( product_id, (data)=>{ BuyPurchaseItemCallback(data); } );
    }

    public void ConsumeTransaction( Action< bool, string > callback = null )
    {
        m_conume_purchase_callback = callback;
        m_purchase_plugin.ReqConsumePurchase( (data)=>{ ConsumePurchaseCallback(data); } );
    }

    public bool CheckExistTransaction()
    {
        bool flag = m_purchase_plugin.CheckConsumeTransaction();
        return flag;
    }

    private void GetPurchaseListCallback( string data )
    {
        NetworkManager network = Singleton< NetworkManager >.GetInstance();
        network.ReleaseConnection();

        // In the editor the plugin data is ignored and seven fixed products are built from the
        // paired price and count arrays below, e.g. index 2 gives price 1200 and point 14.
        if( UnityEngine.Application.isEditor )
        {
            if( m_purchase_list == null )
                return;

            m_purchase_list.is_error = false;
            m_purchase_list.is_loading = false;
            
            List< PurchaseProductInfo > infos = new List< PurchaseProductInfo >();
            
            int[] P_LIST = { 120, 600, 1200, 1800, 3000, 4800, 9800 };
            int[] C_LIST = { 1, 6, 14, 21, 37, 62, 132 };
            
            for ( int i = 0; i < 7; ++ i )
            {
                PurchaseProductInfo info = new PurchaseProductInfo();
                
                // Index i is appended to a fixed prefix, so the ids end in a0 to a6.
                info.product_id = "jp.co.daldatra.poitto.crystal.a" + i;
                info.price = "" + P_LIST[ i ];
                info.point = "" + C_LIST[ i ];
                
                info.title = "クリスタル　" + info.point + "個";
                info.description = "クリスタル　" + info.point + "個です。";
                
                infos.Add( info );
            }
            
            // Unlike the device path, m_purchase_list is left set here.
            m_purchase_list.product_list = infos.ToArray();
        }
        else
        {
            if( m_purchase_list == null )
                return;

            if( string.IsNullOrEmpty( data ) == false )
            {
                Debug.Log( "purchase list:" + data );
                try
                {
                    object json = Json.Deserialize( data );
                    // A parse failure marks the list as an error, but loading still ends below.
                    PurchaseProductInfo[] list = Json.ToObjectArray< PurchaseProductInfo[] >( json );
                    m_purchase_list.product_list = list;
                    m_purchase_list.is_error = false;
                }
                catch( System.Exception ex )
                {
                    m_purchase_list.is_error = true;
                    Debug.LogWarning( "purchase list data parse error:" + ex.Message );
                }

                m_purchase_list.is_loading = false;
                m_purchase_list = null;
            }
            else
            {
                // An empty reply counts as an error.
                m_purchase_list.is_error = true;
                m_purchase_list.is_loading = false;
                m_purchase_list = null;
            }
        }
    }
    
    private void BuyPurchaseItemCallback( string result )
    {
        NetworkManager network = Singleton< NetworkManager >.GetInstance();
        network.ReleaseConnection();
        
        if( m_buy_purchase_item_callback != null )
        {
            // The plugin reports success as the string 1; on success the caller gets the stored
            // product id, otherwise the raw result string.
            if( result == "1" )
            {
                m_buy_purchase_item_callback( true, m_purchase_product_id );
            }
            else
            {
                m_buy_purchase_item_callback( false, result );
            }
        }
    }

    private void ConsumePurchaseCallback( string result )
    {
        if( m_conume_purchase_callback != null )
        {
            // Same convention as buying, except that success carries an empty string.
            if( result == "1" )
            {
                m_conume_purchase_callback( true, string.Empty );
            }
            else
            {
                m_conume_purchase_callback( false, result );
            }
        }
    }
}
