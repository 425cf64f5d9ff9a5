/*
 * Runs the stamina recovery flow. Create puts the component on a new GameObject, and Init shows a
 * confirmation that offers a recovery item first, crystals second, and otherwise a prompt to buy
 * crystals. A yes for an item or crystals sends user/use_item; on success the caller's callback
 * receives Ok at once, then End after the header recovery animation and a closing message.
 * Declining reports Cancel, a server error reports Cancel after its message, and the buy-crystal
 * prompt reports BuyCrystal.
 */
using UnityEngine;
using System;
using System.Collections;

// スタミナ回復を行うロジック
public class StaminaRecoveryDialog : MonoBehaviour
{
    private System.Action<eStaminaRecoveryStatus> m_callback = null;
    private GameObject m_parent = null;
    

    public static StaminaRecoveryDialog Create( GameObject parent, System.Action<eStaminaRecoveryStatus> callback )
    {
        // The new GameObject hosts the component so StartStaminaFull can run as a coroutine on it.
        GameObject obj = new GameObject();
        StaminaRecoveryDialog script = obj.AddComponent< StaminaRecoveryDialog >();
        script.m_callback = callback;
        script.m_parent = parent;
        script.Init();
        
        return script;
    }
    
    void Init()
    {
        // スタミナ回復可能な項目のチェック
        eMessageCode message_code = eMessageCode.StaminaRecoveryConfirm_3;
        ItemInfo item_info = new ItemInfo();
        MessageExDesc desc = new MessageExDesc();

        // One unit is spent per recovery; param_1 and param_2 show the count before and after, so
        // 5 items shows 5 and 4.
        desc.param_3 = 1;
       
        int item_num = DataManager.user.GetItemNum( (int)eTreasureType.LIFE_RECOVERY );
        if ( item_num > 0 ) {
            message_code = eMessageCode.StaminaRecoveryConfirm_1;
            item_info.type  = (int)eItemType.ITEM;
            item_info.value = (int)eTreasureType.LIFE_RECOVERY;
            desc.param_1 = item_num;
            desc.param_2 = item_num - desc.param_3;
        }
        else if ( DataManager.user.crystal > 0 ) {
            message_code = eMessageCode.StaminaRecoveryConfirm_2;
            item_info.type  = (int)eItemType.CRYSTAL;
            item_info.value = 0;
            desc.param_1 = DataManager.user.crystal;
            desc.param_2 = DataManager.user.crystal - desc.param_3;
        }
        
        // The delegate captures message_code, item_info and desc, so the answer is handled with
        // the choice made above.
        MessageHandle.Handle( message_code,
            delegate(bool result) {
                if ( result ) {
                    if( message_code == eMessageCode.StaminaRecoveryConfirm_1
                        || message_code == eMessageCode.StaminaRecoveryConfirm_2 ) {
                        ReqStaminaRecovery( item_info , desc.param_3 );
                    }
                    else {
                        // With neither items nor crystals, a yes hands control to the caller to
                        // open a crystal purchase instead of recovering.
                        Callback( eStaminaRecoveryStatus.BuyCrystal );
                    }
                }
                else {
                    Callback( eStaminaRecoveryStatus.Cancel );
                }
            },
            desc, m_parent
        );
        
        
    }
    
    // スタミナ回復リクエスト送信
    private void ReqStaminaRecovery( ItemInfo info , int num  )
    {
        // [proto]使用ID, 画面遷移前に行う、クエスト中に行う
        HttpUseItemReq req = new HttpUseItemReq();
        req.item_effect_type = eItemEffectType.Begin;
        req.item_info.type = info.type;
        req.item_info.value = info.value;
        req.item_info.num = num;
        WebAPIRequest.Request< HttpUseItemRes >( "user/use_item", req,
            ( WebAPIResponseBase response ) => {
                // アイテム使用
                HttpUseItemRes httpResponse = response as HttpUseItemRes;
                if ( httpResponse.IsOk() )
                {
                    //!<スタミナ更新を停止する
                    HeaderController.GetInstance().StopStaminaUpdate();
                    StartCoroutine(StartStaminaFull());
                    // Ok is reported before the animation has finished; End follows when the
                    // RecoveryStamina message closes.
                    Callback( eStaminaRecoveryStatus.Ok );
                }
                else
                {
                    WebAPIResultHandle.Handle(httpResponse,
                        (bool result) => {
                            Callback( eStaminaRecoveryStatus.Cancel );
                        }
                    );
                }
            }
        );
    }
    
    // コールバックを呼ぶ
    private void Callback( eStaminaRecoveryStatus status )
    {
        if ( m_callback != null ) {
            m_callback( status );
        }
    }

    /**
     * @brief 回復アニメを開始する
     **/
    private IEnumerator StartStaminaFull()
    {
        // Keeps the scene blocked for the whole animation: two 0.5 s waits plus however long the
        // header update takes.
        Singleton<SceneManager>.GetInstance().SetBlock(true);

        HeaderController header = HeaderController.GetInstance();
        header.FadeIn();
        yield return new WaitForSeconds( 0.5f );

        header.ReqUpdateProcess();
        // Waits until the header has finished the update requested just above.
        while (header.IsUpdate())
        {
            yield return 0;
        }

        yield return new WaitForSeconds( 0.5f );

        Singleton<SceneManager>.GetInstance().SetBlock(false);

        ApePlugin.ButtonInterface.SetBackBtnCallback(null);//戻るボタンコールバック設定解除

        MessageHandle.Handle(
            eMessageCode.RecoveryStamina,
            delegate( bool callback )
            {
                // Hides the header again after the message is dismissed, then reports End.
                header.SetHide();
                Callback( eStaminaRecoveryStatus.End );
            }
        );
    }

}
