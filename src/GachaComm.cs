/*
 * Static wrappers around the gacha web requests. GetGachaData fetches gacha information and passes
 * it to the caller. Gacha and DoGachaTutorial store the draw result in
 * DataManager.gachaProcessResponse, clearing it before each request. IsGacha reports whether that
 * stored result exists and succeeded. Derived connection failures are reported through the generic
 * WWW error dialog.
 */
using UnityEngine;

public static class GachaComm
{
    public static void GetGachaData(System.Action<HttpGachaTopRes> callback)
    {
        WebAPIRequestBase request = new WebAPIRequestBase();

        WebAPIRequest.Request<HttpGachaTopRes>("gacha/gacha_info", request, (response) =>
            {
                if (response.IsOk())
                {
                    // The callback runs only on success; failures end in an error dialog instead.
                    if (callback != null) { callback(response as HttpGachaTopRes); };
                }
                else
                {
                    AppInit.debugSendServerLog("GachaComm::GetGachaData " + response.result);
                    // A derived connection failure is shown as a generic WWW error, and dismissing
                    // it returns to the title scene.
                    if (response.result == (int)eWebAPIResultCode.DerivedConnectionFail)
                    {
                        WebAPIResultHandle.Handle(eWebAPIResultCode.WWWError, null, (result) =>
                        {
                            //通信エラーOKでタイトルへ
                            Singleton<SceneManager>.GetInstance().ReturnToTitle();
                        });
                    }
                    else
                    {
                        WebAPIResultHandle.Handle(response, null);
                    }
                }
            });
    }

    public static void Gacha(int gachaMstID, int number, System.Action callback)
    {
        HttpGachaProcessReq request = new HttpGachaProcessReq();
        request.gacha_mst_id = gachaMstID;
        request.num          = number;

        // ガチャ結果をクリア
        DataManager.gachaProcessResponse = null;

        // Because the result was cleared first, IsGacha returns false while the request is pending
        // and after a failure.
        WebAPIRequest.Request<HttpGachaProcessRes>("gacha/process", request, (response) =>
            {
                if (response.IsOk())
                {
                    // On success the mask is lifted and listeners of GachaResponseSuccess are
                    // notified; the callback is not called on this path.
                    Menu.ReqSetEnableMask(false);
                    DataManager.gachaProcessResponse = response as HttpGachaProcessRes;
                    DataManager.user.mission_reward_count = DataManager.gachaProcessResponse.mission_reward_count;
                    if ( AppEventDispatcher.GetInstance().GachaResponseSuccess != null ) 
                    {
                        AppEventDispatcher.GetInstance().GachaResponseSuccess();
                    }
                }
                else if (response.result == (int)eWebAPIResultCode.DerivedConnectionFail)
                {
                    WebAPIResultHandle.Handle(eWebAPIResultCode.WWWError, null, (result) =>
                    {
                        //通信エラー
                        if (callback != null) { callback(); }
                    });
                }
                else
                {
                    WebAPIResultHandle.Handle(response as HttpGachaProcessRes, (result) =>
                    {
                        // On either failure path the callback runs only after the error dialog is
                        // dismissed.
                        if (callback != null) { callback(); }
                    });
                }
            });
    }

    public static void DoGachaTutorial()
    {
        // ガチャ結果をクリア
        DataManager.gachaProcessResponse = null;

        // No request body is sent for the tutorial draw.
        WebAPIRequest.Request<HttpGachaProcessRes>("tutorial/gacha", null, (response) =>
            {
                var r = response as HttpGachaProcessRes;
                if (r.IsOk())
                {
                    // The server's gacha info is replaced with the fixed tutorial data before the
                    // result is stored.
                    r.gacha_info = GachaTutorial.GetTutorialGachaInfo();
                    DataManager.gachaProcessResponse = r;
                }
                else
                {
                    WebAPIResultHandle.Handle(r  as WebAPIResponseBase, null);
                }
            });
    }

    public static bool IsGacha()
    {
        var response = DataManager.gachaProcessResponse;
        if ( response == null )
        {
            return false;
        }
        var result = response.IsOk();

        return result;
    }
}
