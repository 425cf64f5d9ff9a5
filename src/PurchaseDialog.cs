/*
 * Builds the crystal shop dialog from a prefab, fetches sale data and the store's product list,
 * fills a grid with one row per product and runs purchases from those rows. Create instantiates
 * the prefab and calls Initialize, which starts the open animation and the InitializeProcess
 * coroutine. That coroutine waits first for the sale response and then for the product list before
 * SettingCanBuyCrystalList builds the rows. A row tap goes to BuyCrystal, whose result comes back
 * through BuyPurchaseItemCallback; that callback reloads the user's crystal and sale data from the
 * server and rebuilds the list. m_is_playing stays true while the dialog loads and while it
 * closes, so row taps are ignored then, and Close restores the back button handler that Create
 * replaced.
 */
using UnityEngine;
using System;
using System.Collections;

/**
 * @class   PurchaseDialog
 * @conceptis  課金画面を動的に生成するダイアログクラスです
 **/
public class PurchaseDialog : MonoBehaviour {
    
    //Variable
    //! 閉じた時に呼ばれるコールバック
    private System.Action m_close_callback;
    
    public UIGrid m_list_grid; //!< グリッド情報
    
    public GameObject  m_close_button;     //!< 閉じるボタン
    public GameObject  m_crystal_display;  //!< クリスタル残高
    public UILabel     m_crystal_label;    //!< クリスタル表示ラベル
    
    public GameObject  m_webview_panel;    //!< Webviewパネル
    public GameObject  m_panelFooter;
    
    /// <summary>
    /// True from Initialize until InitializeProcess reaches its end, and again from Close onward;
    /// PurchaseListInfo reads it through IsPlaying to ignore row taps during those times.
    /// </summary>
    private bool m_is_playing;
    
    private PurchaseShopInfo m_purchase_list; //!< 取得した課金リスト情報
    /// <summary>
    /// Sale entries from the game_data/sale response; stays null when that response is not OK, in
    /// which case every lookup returns null and no row shows a sale.
    /// </summary>
    private PurchaseShopSaleInfo[] m_sale_info;
    
    // UI表示数値
    private int         m_num_crystal = 0;
    
    public GameObject  m_panel_bg2;
    
    /// <summary>
    /// Close puts this handler back, so the back button returns to its previous behaviour once the
    /// dialog closes.
    /// </summary>
    private System.Action   m_btn_callback;   //!< 元の戻るボタンのコールバック

  #region PrivateFunc
    void Awake( )
    {
        if( DataManager.user != null )
        {
            // Starts the displayed count at the real balance so the label does not count up from
            // zero when the dialog opens.
            m_num_crystal = DataManager.user.crystal;
        }
    }

    /**
     * @brief 毎フレームの処理
     **/
    void Update( )
    {
        if( DataManager.user != null )
        {
            // 表示クリスタル数と実際のクリスタル数が異なることがあるなら更新
            if( m_num_crystal < DataManager.user.crystal ) {
                // Moves the shown count one step per frame toward the real balance; after a
                // purchase raises 500 to 600, the label takes 100 frames to catch up.
                m_num_crystal++;
            } else if( m_num_crystal > DataManager.user.crystal ) {
                m_num_crystal--;
            }
            
        }
        
         // 表示
        m_crystal_label.text = m_num_crystal.ToString( );
    }

    public bool IsPlaying()
    {
        return m_is_playing;
    }

    /// <summary>
    /// Linear search that returns the first sale entry whose product_id matches, or null when there
    /// is none or no sale data arrived; SettingCanBuyCrystalList passes the result straight to each
    /// row, where null means no sale.
    /// </summary>
    private PurchaseShopSaleInfo GetPurchaseSaleInfo(string product_id)
    {
        if (m_sale_info != null)
        {
            for (int i = 0; i < m_sale_info.Length; ++i)
            {
                if (m_sale_info[i].product_id == product_id)
                {
                    return m_sale_info[i];
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Same search as above, keyed on sale_mst_id instead of the product id.
    /// </summary>
    private PurchaseShopSaleInfo GetPurchaseSaleInfo(int sale_mst_id)
    {
        if (m_sale_info != null)
        {
            for (int i = 0; i < m_sale_info.Length; ++i)
            {
                if (m_sale_info[i].sale_mst_id == sale_mst_id)
                {
                    return m_sale_info[i];
                }
            }
        }
        return null;
    }
  #endregion     

  #region Create/Close処理
    
    /// <summary>
    /// The dialog destroys its own GameObject after the close animation, right after close_callback
    /// runs, so the returned component lives only until then.
    /// </summary>
    static public PurchaseDialog Create( GameObject parent, bool disp_at_shop, System.Action close_callback = null )
    {
        GameObject prefab = Resources.Load( "2D/Prefab/Shop/ShopPurchaseDialog" ) as GameObject;
        // AddChild returns the new instance, so from here prefab refers to the copy under parent,
        // not the loaded asset.
        prefab = NGUITools.AddChild( parent, prefab );

        WidgetUtil.Set.Layer( prefab.transform, parent.layer );
        
        PurchaseDialog script = prefab.GetComponent<PurchaseDialog>( );
        script.Initialize( disp_at_shop, parent.layer, close_callback );
        
        //戻るボタンのコールバック取得と戻るボタンコールバックを課金ダウアログの閉じる処理に変更
        script.m_btn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
        // Runs after the previous handler has been saved in m_btn_callback, which Close restores;
        // until then the back button closes this dialog the same way the close button does.
        ApePlugin.ButtonInterface.SetBackBtnCallback(script.OnClickClose);
        
        // 効果音再生
        Singleton<SoundManager>.GetInstance().PlaySE( eSound.WINDOW_OPEN01 );
        
        return script;
    }
    
    /**
     * @brief ダイアログの初期化
     **/
    void Initialize( bool disp_at_shop, int layerNo, System.Action close_callback )
    {
        //---------------------------------.
        // レイヤー設定.
        WidgetUtil.Set.Layer( this.transform, layerNo );
        gameObject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);

        m_crystal_display.SetActive( true );
        m_close_button.SetActive( true );

        // Blocks row taps until InitializeProcess finishes loading.
        m_is_playing = true;
        m_close_callback = close_callback;

        //---------------------------------.
        // アニメーションを開始
        m_anim = GetComponent<UIWindowAnimation>( );
        if( m_anim ) {
            // The animation reports each finish to TweenEventReceiver, which destroys the dialog
            // only when the reverse (closing) play ends.
            m_anim.setOnFinished( gameObject, "TweenEventReceiver" );
            m_anim.Play(true);
        }

        StartCoroutine( InitializeProcess() );
    }


    /**
     * @brief ダイアログの初期化処理
     **/
    private IEnumerator InitializeProcess()
    {
        PurchaseManager controller = Singleton<PurchaseManager>.GetInstance();
                        
        HttpPurchaseSaleRes sale_res = null;
                    
        // The callback only stores the response; the loop below waits one frame at a time until
        // sale_res is set, and only then does the coroutine go on.
        WebAPIRequest.Request<HttpPurchaseSaleRes>("game_data/sale", null,
                (WebAPIResponseBase response) => {
                    sale_res = response as HttpPurchaseSaleRes;

                    if (sale_res.IsOk()) {
                        m_sale_info = sale_res.sale_info;                
                    }

                }
            );
        while( sale_res == null ){
            yield return 0;
        }

        // Only purchase_mode 1 enables buying; any other value shows the PurchaseDisable message,
        // whose callback closes the dialog.
        if (sale_res.purchase_mode == 1)
        {
            Singleton<SceneManager>.GetInstance().SetBlock(true); //ライフ回復タイマー更新のブロック
            // 課金情報取得
            m_purchase_list = controller.GetPurchaseList();

            // GetPurchaseList returns an object that fills in asynchronously; is_loading is polled
            // each frame, then is_error decides between building rows and showing an error whose
            // callback closes the dialog.
            while( m_purchase_list.is_loading ) {
                yield return 0;
            }
            Singleton<SceneManager>.GetInstance().SetBlock(false); //ライフ回復タイマー更新のブロック解除
            // 取得失敗した場合は終了
            if ( !m_purchase_list.is_error ) {
                SettingCanBuyCrystalList(m_purchase_list.product_list);
                
            } else {
                MessageHandle.Handle(
                    eMessageCode.PurchaseListError,
                    delegate(bool result){
                        Close();
                    }
                );
            }
        }
        else
        {
            MessageHandle.Handle(
                eMessageCode.PurchaseDisable,
                delegate(bool result){
                    Close();
                }
            );
        }
        //------------------------------------.
        // プロセスを終了	
        m_is_playing = false;
        
    }

    /**
     * @brief 購入出来るクリスタルリスト情報の設定を行う
     * @param[in] product_list リスト情報
     **/
    private void SettingCanBuyCrystalList(PurchaseProductInfo[] product_list)
    {
        // リストに配置されてるプレハブインスタンスを消す
        WidgetUtil.Destroy.Children(m_list_grid.gameObject);

        // Panel取得
        GameObject panel_node = m_list_grid.transform.parent.gameObject;
        // The grid's parent holds the draggable panel; ResetPosition scrolls it back to the start
        // before the new rows are added.
        UIDraggablePanel draggables = panel_node.GetComponent<UIDraggablePanel>();

        // 購入リストの挿入
        draggables.ResetPosition();
        
        // An empty product list shows PurchaseListError and closes the dialog instead of leaving
        // the grid empty.
        if (product_list.Length > 0) //! 購入中止ロジックが入った場合のエラーメッセージ表示
        {

            // Row index; each row uses it to stagger its appear animation.
            int i = 0;
            foreach (PurchaseProductInfo product in product_list)
            {
                //シリアルリソースを読み込み
                PurchaseListInfo script = PurchaseListInfo.Create(m_list_grid.gameObject);
                PurchaseShopSaleInfo sale_info = GetPurchaseSaleInfo(product.product_id);

                script.SetProductItemListInfo(i, product, sale_info , delegate(PurchaseConfirmInfo confirm) {

                    // In the editor, a confirmation message with the points, price, bonus and sale
                    // limit is shown first and BuyCrystal runs only on yes; on a device the tap
                    // goes straight to BuyCrystal.
                    if (Application.isEditor)
                    {
                        MessageExDesc desc = new MessageExDesc();

                        desc.param_1 = confirm.m_point;
                        desc.param_2 = confirm.m_price;
                        desc.param_3 = confirm.m_add;
                        desc.param_7 = confirm.m_limit;

                        //!<クリスタル購入の確認メッセージ
                        MessageHandle.Handle(
                            eMessageCode.CrystalBuyConfirm,
                            delegate(bool result){
                                if (result)
                                {
                                    BuyCrystal(confirm.m_product_id);
                                }
                            },
                            desc, m_webview_panel
                        );

                    }
                    else
                    {
                        BuyCrystal(confirm.m_product_id);

                    }
                    
                });
                ++i;
            }
            // Lays out the rows once all of them have been added.
            m_list_grid.Reposition( );
        }
        else
        {
            MessageHandle.Handle(
                eMessageCode.PurchaseListError,
                delegate(bool result){
                    Close();
                }
            );
        }
    }
 
    /// <summary>
    /// Pauses scene time while a purchase is in progress; ConsumeCallback or
    /// BuyPurchaseItemCallback lifts the block. If an earlier transaction is still pending, it is
    /// consumed instead, and the tapped product is not bought on this call.
    /// </summary>
    private void BuyCrystal(string product_id)
    {
        // 時間停止
        Singleton<SceneManager>.GetInstance().SetBlock(true);

        //購入SEを鳴らす
        SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
        sound_manager.PlaySE(eSound.BUY);

        //アイテム購入
        PurchaseManager controller = Singleton<PurchaseManager>.GetInstance();
        
        // 残ってるトランザクションがないか調べる
        if ( controller.CheckExistTransaction() ){
            // 残っているトランザクションを消化する
            controller.ConsumeTransaction(ConsumeCallback);
            return;
        }
        
        // In the editor the store is bypassed: the debug endpoint adds the product's point value
        // as crystals, and the success callback is then called as if the store had completed.
        if ( Application.isEditor ) {

            PurchaseProductInfo product = m_purchase_list.GetProductInfo( product_id );
            
            HttpDebugAddCrystalReq req = new HttpDebugAddCrystalReq();
            req.add_num = Int32.Parse( product.point );

            WebAPIRequest.Request<HttpDebugUpdateCrystalRes>("debug/add_purchase_money", req,
                (WebAPIResponseBase response)=>{
                    
                    HttpDebugUpdateCrystalRes httpResponse = response as HttpDebugUpdateCrystalRes;
                    if (httpResponse.IsOk()) {
                        BuyPurchaseItemCallback( true, product_id );
                    }
                }
            );

        } else {
            controller.BuyPurchaseItem( product_id, BuyPurchaseItemCallback );
        }            
    }

    /// <summary>
    /// Handles the end of consuming a leftover transaction. It lifts the time block, and on success
    /// reloads the crystal balance and sale info from shop/sale_list and shows
    /// PurchasePreBuyConsumeSuccess; the rows are not rebuilt here.
    /// </summary>
    private void ConsumeCallback(bool ret, string msg)
    {
        Singleton<SceneManager>.GetInstance().SetBlock(false);
        if (ret) {
            // Webリクエスト送信 (クリスタル、時間が取得したい)
            WebAPIRequest.Request<HttpPurchaseSaleInfoRes>("shop/sale_list", null,
                (WebAPIResponseBase response)=>{
                HttpPurchaseSaleInfoRes res = response as HttpPurchaseSaleInfoRes;
                if (res.IsOk()) {
                    DataManager.user.crystal = res.crystal;
                    DataManager.user.sale_info = res.sale_info;

                    // 完了したらそのままトランザクション消化
                    MessageHandle.Handle( eMessageCode.PurchasePreBuyConsumeSuccess, null );
                } else {
                    WebAPIResultHandle.Handle(res, null);
                }
                
            });

        } else {
            MessageHandle.Handle( eMessageCode.PurchaseError, null );
        }
    }

    /**
     * @brief 商品を購入したときに呼ばれるCallback
     * @param[in] cb_bool トランザクションの結果
     **/
    private void BuyPurchaseItemCallback( bool cb_bool , string cb_string )
    {
        // Lifts the time block set in BuyCrystal, whatever the outcome.
        Singleton<SceneManager>.GetInstance().SetBlock(false);
        
        if (cb_bool) {
            
            // On success the second argument carries the bought product id; on failure it carries
            // a reason text.
            string product_id = cb_string;

            //LTV情報を追加する
            PurchaseProductInfo product = m_purchase_list.GetProductInfo( product_id );
            if( product != null ) {

                // TryParse leaves fee at 0 when price is not numeric, so the record is still sent,
                // with zero.
                double fee = 0.0f;
                double.TryParse( product.price, out fee );
                
                AdLtv.PurchaseLtv( product.title, fee, product_id , product.currency_code );
            }
            

            // 購入できた、webリクエスト
            WebAPIRequest.Request<HttpPurchaseSaleInfoRes>("shop/sale_list", null,
                (WebAPIResponseBase response)=>{

                HttpPurchaseSaleInfoRes res = response as HttpPurchaseSaleInfoRes;
                if (res.IsOk()) {
                    DataManager.user.crystal = res.crystal;
                    DataManager.user.sale_info = res.sale_info;
                    // Rebuilds every row so each one recomputes its sale state from the refreshed
                    // user data.
                    SettingCanBuyCrystalList(m_purchase_list.product_list);

                    // PurchaseComplete is invoked only when something is subscribed to it.
                    if (AppEventDispatcher.GetInstance().PurchaseComplete != null)
                    {
                        AppEventDispatcher.GetInstance().PurchaseComplete();
                    }

                }
                else
                {
                    WebAPIResultHandle.Handle(res, null);
                }

            });
        } else { 
            if (cb_string != "cancelled") //ユーザーがキャンセルした時は何も表示も行わない
            {
                MessageHandle.Handle( eMessageCode.PurchaseError, null );
            }
            
        }
    }

  #endregion
    
  #region buttonPush

    //! 法令表記ボタンを押した時の処理
    void OnClickLegislation()
    {
        // Opens the document page inside m_webview_panel.
        WebviewDialog.CreateWebviewWindow( "legal_document/asofjp", null, m_webview_panel );
        
        // 効果音再生
        SoundManager sm = Singleton<SoundManager>.GetInstance( );
        sm.PlaySE( eSound.BUTTON_1 );
    }
    
    //! 閉じるボタンを押した時の処理
    void OnClickClose()
    {
        // 効果音再生
        SoundManager sm = Singleton<SoundManager>.GetInstance( );
        sm.PlaySE( eSound.WINDOW_CLOSE );
        
        Close( );
    }
    
    /// <summary>
    /// Destroys nothing itself: it plays the window animation backwards, and TweenEventReceiver
    /// destroys the object when that finishes. m_is_playing is set again so rows ignore taps during
    /// the closing animation.
    /// </summary>
    private void Close( )
    {
        //戻るボタンのコールバックを元に戻す
        ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);

        m_is_playing = true;
        m_anim.Play(false);
    }
    
    /// <summary>
    /// Called by the window animation when a play finishes. Forward (opening) finishes are ignored;
    /// reverse ones call close_callback and then destroy the dialog, so the callback runs while the
    /// dialog still exists.
    /// </summary>
    private void TweenEventReceiver( UITweener sender )
    {
        if( sender.direction == AnimationOrTween.Direction.Reverse ) {
            // コールバックが設定されてたら呼ぶ
            if( m_close_callback != null ) {
                m_close_callback( );
            }
            
            Destroy( this.gameObject );
        }
    }
  #endregion
  
    
    
    // COMPONENT
    private UIWindowAnimation m_anim = null;
}
