/*
 * Helpers for the field screen. They start solo or multiplayer battles through the web API, and
 * they work out area unlock state, stamina cost, campaign text and images, and difficulty display
 * from data held in DataManager. Each request method builds a request object and sends it with
 * WebAPIRequest.Request. On an OK response it stores results in DataManager and then calls the
 * caller's callback. On a failed response it passes the response to WebAPIResultHandle.Handle and
 * calls the callback from that continuation with the handler's bool. StartEnter, StartMakeRoom and
 * StartEnterIdLobby all go through StartMulti, which also checks for a client-side timeout. The
 * other methods only read DataManager and the passed world or area info, and several use
 * CheckDiffModeByQuestId to split quests by difficulty.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class FieldComm
{
    /// <summary>
    /// フィールド画面へ入った最初の時の一人プレイ（ラストワンアタック）
    /// </summary>
    public static void StartSingle(int quest_mst_id, int schedule_no, int deck_id, int select_deck_unit_data_id, int share_uid,
        long share_unit_player_data_id, BattleWorldInfo world_info, GameObject parent_panel, Action<daBattleInfo, bool> callback )
    {
        // Two requests run in sequence: battle/solo_battle creates the room, and battle/quest_unit
        // is sent only when that succeeds. The callback gets the battle info with false on full
        // success. It gets the battle info with the handler's result if the second request fails,
        // and null with the handler's result if the first fails.
        HttpSoloBattleReq req_data = new HttpSoloBattleReq();
        req_data.quest_mst_id = quest_mst_id;
        req_data.schedule_no = schedule_no;
        req_data.deck_data_id = deck_id;
        req_data.select_deck_unit_data_id = select_deck_unit_data_id;

        // ラスワンを共有した場合
        req_data.share_uid = share_uid;
        req_data.share_unit_player_data_id = share_unit_player_data_id;

        WebAPIRequest.Request<daRoomInfo>("battle/solo_battle",
            req_data,
            (WebAPIResponseBase response) =>
            {
                // 取得できたら
                daRoomInfo room_info = response as daRoomInfo;
                if (room_info.IsOk())
                {
                    // The room, last deck and world info are stored before the second request,
                    // because that request reads its ids back from DataManager.room rather than
                    // from room_info.
                    DataManager.room = room_info;
                    DataManager.user.last_deck_data_id = room_info.last_deck_data_id;
                    DataManager.worldInfo = world_info;

                    // バトル情報取得
                    HttpBattleInfoReq req_data2 = new HttpBattleInfoReq();
                    req_data2.room_data_id = DataManager.room.room_data_id;
                    req_data2.area_mst_id = DataManager.room.area_mst_id;
                    req_data2.quest_mst_id = DataManager.room.quest_mst_id;

                    WebAPIRequest.Request<daBattleInfo>("battle/quest_unit",
                        req_data2,
                        (WebAPIResponseBase res_room) =>
                        {
                            daBattleInfo battle_info = res_room as daBattleInfo;
                            if (battle_info.IsOk())
                            {
                               // 成功
                                callback(battle_info, false );
                            }
                            else
                            {
                                WebAPIResultHandle.Handle( battle_info, ( bool result ) => { callback(battle_info, result); } );
                            }
                        } );
                }
                else
                {
                    WebAPIResultHandle.Handle( room_info, (bool result) => { callback(null, result); } );
                }
            } );
	}


    /// <summary>
    /// 入いる場合(ダイレクトマッチング)
    /// </summary>
    public static void StartEnter(int quest_mst_id, int schedule_no, int deck_id, BattleWorldInfo world_info, Action<daRoomInfo, bool, eUserPlayType> callback, GameObject popup_panel )
    {
        // Each multiplayer entry request carries DataManager.GetMstVersionInfo() alongside the
        // quest, schedule and deck ids.
        HttpRandomMatchReq req_data = new HttpRandomMatchReq();
        req_data.quest_mst_id = quest_mst_id;
        req_data.schedule_no = schedule_no;
        req_data.deck_data_id = deck_id;
        req_data.mst_version = DataManager.GetMstVersionInfo();

        // The play type is handed back unchanged in the callback, so the caller can tell which
        // entry path produced the room.
        StartMulti(eUserPlayType.Multi, "battle/random_matching", req_data, world_info, callback, popup_panel);
    }
    
    /// <summary>
    /// 部屋を作る場合(ルームメイト募集)
    /// </summary>
    public static void StartMakeRoom(int quest_mst_id, int schedule_no, int deck_id, int pass, BattleWorldInfo world_info, Action<daRoomInfo, bool,eUserPlayType> callback, GameObject popup_panel )
    {
        // Creates an ID lobby guarded by pass. StartMulti stores the returned pass in
        // DataManager.makeLobbyPass only for this URL.
        HttpMakeIdLobbyReq req_data = new HttpMakeIdLobbyReq();
        req_data.quest_mst_id = quest_mst_id;
        req_data.schedule_no = schedule_no;
        req_data.deck_data_id = deck_id;
        req_data.pass = pass;
        req_data.mst_version = DataManager.GetMstVersionInfo();

        StartMulti(eUserPlayType.RoomCreate, "battle/make_id_lobby", req_data, world_info, callback, popup_panel);
    }

    /// <summary>
    /// Searches for a lobby by id and pass. Menu's input mask is turned on before sending and
    /// turned off on both the success and failure paths before the callback, which receives the
    /// response either way.
    /// </summary>
    public static void SearchIdLobby(int my_id, int pass, Action<HttpSearchIdLobbyRes> callback )
    {
        Menu.ReqSetEnableMask(true);

        HttpSearchIdLobbyReq req_data = new HttpSearchIdLobbyReq();
        req_data.my_id = my_id;
        req_data.pass = pass;
        req_data.mst_version = DataManager.GetMstVersionInfo();

        WebAPIRequest.Request<HttpSearchIdLobbyRes>( "battle/search_by_lobby_id",
            req_data,
            ( WebAPIResponseBase response ) =>
            {
                HttpSearchIdLobbyRes res = response as HttpSearchIdLobbyRes;
                if ( res.IsOk() )
                {
                    Menu.ReqSetEnableMask( false );
                    callback( res );
                }
                else
                {
                    WebAPIResultHandle.Handle( res, ( bool result ) =>
                    {
                        Menu.ReqSetEnableMask( false );
                        callback( res );
                    } );
                }
           } );
    }

    
    /// <summary>
    /// ルームメイト募集から再入りする場合
    /// </summary>
    public static void StartEnterIdLobby(int my_id, int quest_mst_id, int schedule_no, int deck_id, int pass, BattleWorldInfo world_info, Action<daRoomInfo, bool, eUserPlayType> callback, GameObject popup_panel )
    {
        // Rejoins an ID lobby by my_id and pass; the callback reports it as eUserPlayType.ReEnter.
        HttpJoinIdLobbyReq req_data = new HttpJoinIdLobbyReq();
        req_data.my_id = my_id;
        req_data.quest_mst_id = quest_mst_id;
        req_data.schedule_no = schedule_no;
        req_data.deck_data_id = deck_id;
        req_data.pass = pass;
        req_data.mst_version = DataManager.GetMstVersionInfo();

        StartMulti(eUserPlayType.ReEnter, "battle/join_by_lobby_id", req_data, world_info, callback, popup_panel);
    }


    // Multi通信の共通
    static void StartMulti(eUserPlayType type, string req_url, WebAPIRequestBase req_data, BattleWorldInfo world_info, Action<daRoomInfo, bool, eUserPlayType> callback, GameObject parent_panel )
    {
        // Shared sender for the three multiplayer entry paths. On an OK response it first compares
        // the request's elapsed time with the server-given timeout_msec. A timeout_msec of zero
        // skips that check.
        WebAPIRequest.Request<daRoomInfo>(req_url,
        req_data,
        ( WebAPIResponseBase response ) =>
        {
            // 取得できたら
            daRoomInfo room_info = response as daRoomInfo;
            if ( room_info.IsOk() )
            {
                // Example: with timeout_msec 3000 and elapsedMilliseconds 3500, the
                // unstable-connection dialog is shown and the callback then gets a null room and
                // false. DataManager is left untouched in that case.
                if ( room_info.timeout_msec != 0 && response.elapsedMilliseconds > room_info.timeout_msec )
                {
                    SceneManager sceneManager = Singleton<SceneManager>.GetInstance();
                    sceneManager.RequestSystemDialog( new DialogCallback( ( bool result ) =>
                    {
                        callback( null, false, type );
                    } ), "通信が不安定", "通信が不安定です。\n再度実行下さい", "OK" );

                } else {

                    DataManager.room = room_info;
                    DataManager.user.last_deck_data_id = room_info.last_deck_data_id;
                    DataManager.worldInfo = world_info;

                    // Only creating a lobby records makeLobbyPass. The join id and pass below are
                    // overwritten on every successful entry, whichever URL was used.
                    if ( req_url == "battle/make_id_lobby" )
                    {
                        DataManager.makeLobbyPass = room_info.pass;
                    }
                    DataManager.joinLobbyId = room_info.my_id;
                    DataManager.joinLobbyPass = room_info.pass;


                    callback( room_info, false, type );
                }
            }
            else
            {
                // Unlike the timeout path, a failure passes the non-OK room_info itself to the
                // callback, together with the handler's result.
                WebAPIResultHandle.Handle( room_info, ( bool result ) => { callback( room_info, result, type ); } );
            }
        } );

    }



    // チュートリアルドラマ終了後、名前を登録する
    public static void TutorialNameEntry(string name, Action<HttpTutorialNameEntryRes> callback )
    {       
        // Only the success path clears Menu's input mask, and this method never sets it. On
        // failure the callback runs after WebAPIResultHandle without touching the mask.
        HttpTutorialNameEntryReq req_data = new HttpTutorialNameEntryReq();
        req_data.name = name;

        WebAPIRequest.Request<HttpTutorialNameEntryRes>("tutorial/set_player_name",
                        req_data,
                        (WebAPIResponseBase response) =>
                        {
                            HttpTutorialNameEntryRes res = response as HttpTutorialNameEntryRes;
                            if (res.IsOk())
                            {
                                // OKなら
                                Menu.ReqSetEnableMask(false);
                                callback(res);
                            }
                            else
                            {
                                WebAPIResultHandle.Handle(res, (bool result) =>
                                {
                                    callback(res);
                                });
                            }
                        });

    }

    

    // ドラマを見た時にデータを更新
    public static void DramaPlayUpdate(int area_mst_id, Action<HttpDramaPlayResponse> callback )
    {
        HttpDramaPlayReq req_data = new HttpDramaPlayReq();
        req_data.area_mst_id = area_mst_id;

        // Both outcomes end with the callback receiving the response, so the callback has to call
        // IsOk itself to tell them apart.
        WebAPIRequest.Request<HttpDramaPlayResponse>("battle/drama_play",
            req_data,
            (WebAPIResponseBase response) =>
            {
                HttpDramaPlayResponse res = response as HttpDramaPlayResponse;
                if(res.IsOk())
                {
                    callback(res);
                }
                else
                {
                    WebAPIResultHandle.Handle(res, (bool result) =>
                    {
                        callback(res);
                    });
                }
            });
    }


    // 開放アイテムの使用
    public static void UseOpenArea(int area_mst_id, Action<HttpUseOpenAreaItemRes> callback )
    {
        // The mask is raised before the request and lowered on both outcomes before the callback.
        Menu.ReqSetEnableMask(true);
        HttpUseOpenAreaItemReq req_data = new HttpUseOpenAreaItemReq();
        req_data.area_mst_id = area_mst_id;

        WebAPIRequest.Request<HttpUseOpenAreaItemRes>("user/use_open_area_item",
                                req_data,
                                ( WebAPIResponseBase response ) =>
                                {
                                    HttpUseOpenAreaItemRes res = response as HttpUseOpenAreaItemRes;
                                    if ( res.IsOk() )
                                    {
                                        Menu.ReqSetEnableMask(false);
                                        callback(res);
                                    }
                                    else
                                    {
                                        WebAPIResultHandle.Handle( res, ( bool result ) =>
                                        {
                                            Menu.ReqSetEnableMask(false);
                                            callback(res);
                                        } );
                                    }
                                } );
    }


    // エリアクリアのランクを取得
    public static eAreaClearMode GetAreaClearMode(BattleWorldInfo world_info, int areaMstId)
    {
        // チュートリアルの場合
        TutorialManager tutorialManager = Singleton<TutorialManager>.GetInstance();
        // During the S600_Hermes2 tutorial step, every area except FieldDefine.FirstAreaMstId
        // reports NotClear before any area data is read.
        if (tutorialManager.GetTutorialStep() == TutorialManager.eStep.S600_Hermes2 && areaMstId != FieldDefine.FirstAreaMstId)
        {
            return eAreaClearMode.NotClear;
        }

        // エリア情報取得
        BattleAreaInfo area_info = world_info.GetAreaInfo( areaMstId );
        AreaClearInfo clear_info = DataManager.user.GetAreaClearInfo( areaMstId );

        // エリアの情報をまだ取得できない場合は、開けない
        if ( area_info == null ) { return eAreaClearMode.NotClear; }

        // The first area counts as Clear even when the user has no clear record for it.
        if (area_info.area_mst_id == FieldDefine.FirstAreaMstId)
        {
            return eAreaClearMode.Clear;
        }

        // クリアしているかどうか
        if ( clear_info != null ) {

            // (クリアしていて)次のエリアがなく、且つすべての通常ステージがクリアだったら
            if ( area_info.next_area_mst_id <= 0 )
            {
                // Only the last area of a chain, with next_area_mst_id zero or negative, can
                // report AllClear, and only when every Normal-difficulty quest in it is cleared.
                // Otherwise a cleared area is Clear.
                bool is_all_quest_clear = IsAllQuestsClear( world_info, area_info.area_mst_id );
                if ( is_all_quest_clear )
                {
                    return eAreaClearMode.AllClear;
                }
            }

            return eAreaClearMode.Clear;
        }

        // クリアしていない場合、続きなら、前のエリアが完全クリアの場合のみ可能
        BattleAreaInfo prev_area_info = world_info.GetPrevAreaInfo(area_info);
        // An uncleared area becomes NowClear only when its previous area exists and all of that
        // area's Normal quests are cleared.
        if (prev_area_info == null)
        {
            // 前のエリアにいけない場合は扉は開けられない。
            return eAreaClearMode.NotClear;
        }

        // 前のエリアが完全クリアかどうか
        bool is_prev_all_clear = IsAllQuestsClear(world_info, prev_area_info.area_mst_id);
        if (is_prev_all_clear)
        {
            return eAreaClearMode.NowClear;
        }

        // クリアしていない
        return eAreaClearMode.NotClear;
    }


    // クエストクリアの状態が全クリアかどうか
    public static bool IsAllQuestsClear(BattleWorldInfo world_info, int area_mst_id )
    {
        // Counts the Normal-difficulty quests in the area and the cleared Normal entries in the
        // user's clear record. An area with no Normal quests returns true, and an area with Normal
        // quests but no clear record returns false. Example: 4 Normal quests with 4 cleared gives
        // 4 >= 4, true; with 3 cleared it gives false.
        int clear_count = 0;
        int count = 0;

        AreaClearInfo clear_info = DataManager.user.GetAreaClearInfo( area_mst_id );

        BattleAreaInfo battle_info = world_info.GetAreaInfo( area_mst_id );
        foreach ( QuestInfo quest_Info in battle_info.quest_list ) {

            // 安置系は全クリの対象外なので
            if ( CheckDiffModeByQuestId( quest_Info.quest_mst_id ) != eQuestDifficultMode.Normal ) { continue; }

            count++;
        }

        if ( clear_info != null ) {
            foreach ( QuestClearInfo quest_clear_info in clear_info.quest_info ) {

                // 安置系は全クリの対象外なので
                if ( CheckDiffModeByQuestId( quest_clear_info.quest_mst_id ) != eQuestDifficultMode.Normal ) { continue; }

                if ( quest_clear_info.IsClear() ) { clear_count++; }
            }
        }

        return ( clear_count >= count );
    }


    // キャンペーンのテキストを取得
    public static string GetCampaingnSentence( AreaCampaignInfo cp_info, bool is_first = true )
    {
        // Builds one campaign phrase: a label followed by the rate text. With is_first false the
        // phrase starts with the Japanese comma, because text is null and null + string yields
        // just the appended string. An unmatched rate type leaves scale empty, and an unmatched
        // campaign type returns null.
        string text = null;
        string scale = string.Empty;

        switch( cp_info.rate_type )
        {
            case eCampaignRateType.First: scale = "1.5倍"; break;
            case eCampaignRateType.Second: scale = "2倍"; break;
            case eCampaignRateType.Third: scale = "1/2"; break;
            case eCampaignRateType.fourth: scale = "1/3"; break;
        }

        switch( cp_info.type )
        {
            case eCampaignType.Money: if ( is_first ) { text = "ギル獲得量" + scale; } else { text += "、ギル獲得量" + scale; } break;
            case eCampaignType.DropOrb: if ( is_first ) { text = "+ヒーロードロップ率" + scale; } else { text += "、+ヒーロードロップ率" + scale; } break;
            case eCampaignType.DropTreasure: if ( is_first ) { text = "宝箱ドロップ率" + scale; } else { text += "、宝箱ドロップ率" + scale; } break;
            case eCampaignType.Stamina: if ( is_first ) { text = "消費スタミナ" + scale; } else { text += "、消費スタミナ" + scale; } break;
            case eCampaignType.RankExp: if ( is_first ) { text = "ランク経験値" + scale; } else { text += "、ランク経験値" + scale; } break;
            default: break;
        }

        return text;
    }

    // キャンペーンで使用している画像名を取得
    public static string GetCampTypeImgName( eCampaignType type )
    {
        // Maps a campaign type to its sprite name. Types without a case, such as None, return an
        // empty string.
        string img_name = string.Empty;

        switch ( type )
        {
            case eCampaignType.Money: img_name = "campaign_gil"; break;
            case eCampaignType.DropOrb: img_name = "campaign_plus"; break;
            case eCampaignType.DropTreasure: img_name = "campaign_treasure"; break;
            case eCampaignType.Stamina: img_name = "campaign_stamina"; break;
            case eCampaignType.RankExp: img_name = "campaign_rankexp"; break;
            default: break;
        }

        return img_name;
    }

    // キャンペーンで使っているレート画像名を取得
    public static string GetCampRateImgName( eCampaignRateType rateType )
    {
        // Maps each rate type to a sprite in the same order as the rate text in
        // GetCampaingnSentence. An unmatched rate returns an empty string.
        string img_name = string.Empty;

        switch( rateType )
        {
            case eCampaignRateType.First: img_name = "campaign_num_1_5"; break;
            case eCampaignRateType.Second: img_name = "campaign_num_2"; break;
            case eCampaignRateType.Third: img_name = "campaign_num_1-2"; break;
            case eCampaignRateType.fourth: img_name = "campaign_num_1-3"; break;
            default: break;
        }

        return img_name;
    }
    
    // 渡されたarea_mst_idのキャンペーン一覧を取得
    public static List<AreaCampaignInfo> GetCampaignList(int area_mst_id)
    {
        // Returns a new empty list when home data has not been fetched. During the tutorial, the
        // list obtained from DataManager.home is cleared in place before it is returned, so no
        // campaigns come back.
        List<AreaCampaignInfo> cp_info_list = null;

        // HOMEのデータが取得済みなら
        if(DataManager.home != null)
        {
            cp_info_list = DataManager.home.GetAreaCampaignInfo(area_mst_id, eCampaignType.None);

            // チュートリアル中はキャンペーンを表示しないようにする
            if (Singleton<TutorialManager>.GetInstance().IsTutorial())
            {
                cp_info_list.Clear();
            }
        }
        else {
            cp_info_list = new List<AreaCampaignInfo>();
        }

        return cp_info_list;
    }

    // キャンペーンとアイテム効果を考慮したバトルスタミナを返す。
    public static int GetBattleStamina( QuestInfo quest_info )
    {
        // The cost is the quest's base stamina divided by a rate. Only the Third and fourth
        // stamina campaign rates change the rate, to 2.0 and 3.0; other rate types keep 1.0. Only
        // the first stamina campaign in the list is read.
        AreaCampaignInfo cpInfo = null;
        int stamina = quest_info.stamina;

        // スタミナキャンペーンを見る
        int ihdex = -1;
        double rate = 1.0;

        if (DataManager.home != null) {
            List<AreaCampaignInfo> cp_list = DataManager.home.GetAreaCampaignInfo(quest_info.area_mst_id, eCampaignType.Stamina);
            if (cp_list.Count > 0)
            {
                ihdex = (int)cp_list[0].rate_type;
            }

            switch ((eCampaignRateType)ihdex)
            {
                case eCampaignRateType.None: rate = 1.0; break;
                case eCampaignRateType.Third: rate = 2.0; break;
                case eCampaignRateType.fourth: rate = 3.0; break;
                default: break;
            }
        }


        // 割引があれば
        ItemEffectInfo itemInfo = DataManager.user.GetItemEffectInfo( eItemEffectType.StaminaReductionRate );

        // キャンペーンと比較
        if ( itemInfo != null && itemInfo.IsEffect() && itemInfo.effect_value > rate )
        {
            // An active stamina-reduction item replaces the campaign rate only when its
            // effect_value is larger, so the two never stack. Example: campaign 2.0 and item 3.0
            // gives 3.0.
            rate = itemInfo.effect_value;
        }
        
        // 小数点の時は切り上げ処理
        stamina = (int)MathUtil.RoundUp( ( stamina / rate ), 0 );

        // Example: base 15 with rate 2.0 gives 7.5, which the rounding-up step turns into 8.
        return stamina;
    }

    // 足りているかどうか
    public static bool IsBattleStamina( QuestInfo qInfo, bool is_max )
    {
        // With is_max, stamina_max is compared against the undiscounted qInfo.stamina. Otherwise
        // current stamina is compared against the discounted cost from GetBattleStamina.
        int stamina = GetBattleStamina( qInfo );

        // 最大値でみるか？
        if ( is_max )
        {
            // 足りない。
            if ( DataManager.user.stamina_max < qInfo.stamina )
            {
                return false;
            }
        } else {

            // 足りない。
            if ( DataManager.user.GetStaminaInfo().m_stamina < stamina )
            {
                return false;
            }            
        }

        return true;
    }

    /// <summary>
    /// 報酬が全取得しているかどうか
    /// </summary>
    public static bool CheckRewardAllComp( BattleAreaInfo areaMst, eQuestDifficultMode diff )
    {
        // Counts the quests of the given difficulty and how many of them have a clear record whose
        // IsComplate(areaMst) holds. A quest with no record counts as not complete. A difficulty
        // with no quests in the area returns true.
        int questNum = 0;
        int compCnt = 0;
        foreach( QuestInfo qInfo in areaMst.quest_list ) {
            if ( CheckDiffModeByQuestId( qInfo.quest_mst_id ) == diff ) {
                questNum++;
                QuestClearInfo cInfo = DataManager.user.GetQuestClearInfo( qInfo.quest_mst_id, qInfo.schedule_no );
                if ( cInfo != null && cInfo.IsComplate( areaMst ) ) {
                    compCnt++;
                }
            }
        }

        // 全取得
        if ( compCnt >= questNum ) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// クエストをクリアしているかどうか
    /// </summary>
    public static bool CheckQuestAllComp(BattleAreaInfo areaMst, eQuestDifficultMode diff)
    {
        // Uses the same counting as CheckRewardAllComp, but a quest counts once IsClear holds
        // instead of IsComplate.
        int questNum = 0;
        int compCnt = 0;
        foreach (QuestInfo qInfo in areaMst.quest_list)
        {
            if (CheckDiffModeByQuestId(qInfo.quest_mst_id) == diff)
            {
                questNum++;
                QuestClearInfo cInfo = DataManager.user.GetQuestClearInfo(qInfo.quest_mst_id, qInfo.schedule_no);

                // クリアしていたら達成数に追加
                if (cInfo != null && cInfo.IsClear())
                {
                    compCnt++;
                }
            }
        }

        // クリアできていたらtrueを返す
        if (compCnt >= questNum)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 渡されたquest_mst_idから、難易度を返す。
    /// </summary>
    public static eQuestDifficultMode CheckDiffModeByQuestId(int quest_mst_id)
    {
        // The difficulty is the last decimal digit of the id: quest 10023 gives 3. That digit is
        // cast straight to eQuestDifficultMode.
        int diff = quest_mst_id % 10;
        return (eQuestDifficultMode)diff;
    }

    // 開放されているエリアかどうか
    public static bool IsOpenArea( BattleAreaInfo areaMst )
    {
        // An area is open as soon as any one of its quests reports IsOpen. A null area or null
        // quest list counts as closed.
        if ( areaMst != null && areaMst.quest_list != null ) {
            foreach ( QuestInfo qInfo in areaMst.quest_list ) {
                if ( qInfo.IsOpen() ) {
                    return true;
                }
            }
        }

        return false;
    }

    // 開放されているエリアがあるワールドかどうか
    public static bool IsOpenWorld( BattleWorldInfo world )
    {
        // A world is open if any of its areas passes IsOpenArea. A null world or null area list
        // gives false.
        if ( world != null && world.area_list != null ) {
            foreach ( BattleAreaInfo areaMst in world.area_list ) {
                if ( IsOpenArea( areaMst ) ) {
                    return true;
                }
            }
        }

        return false;
    }

    // 報酬の取得サイン情報を貰う
    public static StageAnim UpdateRewardGetAnim( BattleAreaInfo areaMst )
    {
        // Compares the reward flags saved in DataManager.preQuestClearInfo with the current clear
        // record of the same quest. If more flags are set now, the get and drop animations are
        // turned on. Without preQuestClearInfo a default StageAnim is returned.
        StageAnim anim = new StageAnim();
        if ( DataManager.preQuestClearInfo != null ) {
            
            // 報酬数を数える
            int preCnt = 0;
            for ( int i = 0; i < DataManager.preQuestClearInfo.is_get_reward.Length; i++ ) {
                if ( DataManager.preQuestClearInfo.is_get_reward[i] ) {
                    preCnt++;
                }
            }
            

            foreach ( QuestInfo qInfo in areaMst.quest_list ) {

                // 報酬数を数える
                int cnt = 0;
                QuestClearInfo cInfo = DataManager.user.GetQuestClearInfo( qInfo.quest_mst_id, qInfo.schedule_no );
                if( cInfo != null ) {
                    foreach ( bool get in cInfo.is_get_reward ) {
                        if ( get ) {
                            cnt++;
                        }
                    }
                }

                // アニメーション
                if ( qInfo.quest_mst_id == DataManager.preQuestClearInfo.quest_mst_id &&  preCnt < cnt ) {
                    anim.m_is_get_reward = true;
                    anim.m_is_drop_anim = true;

                    // 報酬取得 100%の場合
                    if ( cnt >= qInfo.reward_list.Length ) {
                        // The completion animation also plays when the current flag count reaches
                        // reward_list.Length, for example 3 of 3 rewards held after this battle.
                        anim.m_is_comp_anim = true;
                    }
                }
            }
        }

        return anim;
    }

    // 難易度に応じて色を変更する
    public static void ChangeDiffColor( QuestBattleInfo qInfo, QuestInfo questMst )
    {
        // Colours the difficulty label by comparing the quest's difficulty with an average level
        // from the last-used deck. The level sum is divided by 5 with integer division before
        // RoundUp: levels 10, 12 and 14 sum to 36, and 36 / 5 gives 7 as avr.
        UnitDataInfo[] decks = DataManager.user.GetUnitDataByDeckId( DataManager.user.last_deck_data_id );

        // ヒーロー数と平均Lvを計算
        int sumLv = 0;
        int uCnt = 0;
        foreach ( UnitDataInfo info in decks ) {
            if ( info != null ) {
                sumLv += info.level;
                uCnt++;
            }
        }
        double avr = MathUtil.RoundUp( sumLv / 5, 0 );

        // マルチは難易度が別部屋になるため、およそ使う平均レベルよりは上の作りになっている
        if ( questMst.is_multi ) {
            // Multiplayer example with avr 7: difficulty 8 to 17 is yellow, above 17 is red, and 7
            // or less is blue.
            if ( questMst.difficulty > avr && questMst.difficulty <= (avr + 10.0) ) {
                qInfo.m_difficulty.color = new Color( 1.0f, 1.0f, 0.0f );
            }
            else if ( questMst.difficulty > (avr + 10.0) ) {
                qInfo.m_difficulty.color = new Color( 1.0f, 0.4f, 0.4f );
            }
            else if ( questMst.difficulty <= avr  ) {
                qInfo.m_difficulty.color = new Color( 0.4f, 0.7f, 1.0f );
            }
        } else {
            // Solo example with avr 7: difficulty 4 to 10 inclusive is yellow, because this test
            // runs first. Above 10 is red and below 4 is blue.
            if ( questMst.difficulty <= ( avr + 3.0 ) && questMst.difficulty >= ( avr - 3.0 ) ) {
                qInfo.m_difficulty.color = new Color( 1.0f, 1.0f, 0.0f );
            }
            else if ( questMst.difficulty >= ( avr + 3.0 ) ) {
                qInfo.m_difficulty.color = new Color( 1.0f, 0.4f, 0.4f );
            }
            else if ( questMst.difficulty <= ( avr - 3.0 ) ) {
                qInfo.m_difficulty.color = new Color( 0.4f, 0.7f, 1.0f );
            }
        }
    }

    // 難易度が平均Lvに対して高すぎないかどうか
    public static bool CheckDiffStage( QuestInfo questMst )
    {
        // Uses the same average as ChangeDiffColor and rejects the stage when difficulty exceeds
        // avr + 10. With avr 7, difficulty 17 passes and 18 fails.
        UnitDataInfo[] decks = DataManager.user.GetUnitDataByDeckId( DataManager.user.last_deck_data_id );

        // ヒーロー数と平均Lvを計算
        int sumLv = 0;
        int uCnt = 0;
        foreach ( UnitDataInfo info in decks ) {
            if ( info != null ) {
                sumLv += info.level;
                uCnt++;
            }
        }
        double avr = MathUtil.RoundUp( sumLv / 5, 0 );

        // 10はマジックナンバー…
        if ( questMst.difficulty > (int)avr + 10 ) {
            return false;
        }

        return true;
    }


    public static bool isExArea()
    {
        // True when the field data has an EX campaign entry for the area stored in
        // DataManager.areaMstId.
        QuestExCampaignInfo info = DataManager.field.GetExArea(DataManager.areaMstId);
        if (info != null) return true;

        return false;
    }

    public static bool isMockBattle()
    {
        // Reports whether the quest stored in DataManager.questMstId belongs to
        // FieldDefine.ShamBattleAreaMstId. Missing world info or an unknown quest gives false.
        if (DataManager.worldInfo == null) return false;

        QuestInfo info = DataManager.worldInfo.GetQuestInfo(DataManager.questMstId);

        if (info == null) return false;

        return FieldDefine.ShamBattleAreaMstId == info.area_mst_id;
    }

    public static string GetJobTypeName( eUnitJob job )
    {
        // Returns names for the five handled jobs; any other job returns an empty string.
        string name = string.Empty;
        switch ( job ) {
            case eUnitJob.Warrior: name = "戦士"; break;
            case eUnitJob.Knight: name = "騎士"; break;
            case eUnitJob.Archer: name = "狩人"; break;
            case eUnitJob.Wizard: name = "魔法使い"; break;
            case eUnitJob.Healer: name = "僧侶"; break;
        }

        return name;
    }

    /// <summary>
    /// タイムアタック計測用文字列を取得
    /// </summary>
    public static string GetTimeAttackStr( float val )
    {
        // The float is cut to whole seconds before dividing for minutes, while sec keeps the
        // fraction. Example: 125.5 gives 2 minutes and 5.5 seconds, formatted as 02:05.50.
        int minute = (int)val / 60;
        float sec = val % 60;

        return minute.ToString( "D2" ) + ":" + string.Format( "{0:00.00}", sec );
    }

    // ラストワンアタックしているかどうか
    public static bool IsLeadShamBattle()
    {
        // チュートリアル以外
        return DataManager.user.IsLeadShamBattle() && !Singleton<TutorialManager>.GetInstance().IsTutorial();
    }


    // 難易度の情報をセット
    public static void SettingDifficultyStage( QuestInfo quest_info, GameObject difficulty, UISprite difficulty_sprite, UILabel difficulty_name )
    {
        // マルチは難易度を隠す
        if ( quest_info.is_multi ) {
            // Multiplayer quests hide the difficulty object entirely.
            difficulty.SetActive( false );
        }
        else {
            switch ( CheckDiffModeByQuestId( quest_info.quest_mst_id ) ) {
                case eQuestDifficultMode.Normal: {
                    difficulty_sprite.spriteName = "bg_difficulty_normal";
                    difficulty_name.text = "NORMAL";
                } break;

                case eQuestDifficultMode.Hard: {
                    difficulty_sprite.spriteName = "bg_difficulty_hard";
                    difficulty_name.text = "HARD";
                } break;

                case eQuestDifficultMode.Hell: {
                    difficulty_sprite.spriteName = "bg_difficulty_veryhard";
                    difficulty_name.text = "VERY HARD";
                } break;
                default: difficulty.SetActive( false ); break;
            }

            // This runs after the switch for every non-multiplayer quest, so the object ends
            // active whichever case matched.
            difficulty.SetActive( true );
        }
    }


    // エリアが使用アイテムで開放されていれば終了時間を返す
    public static long IsOpenEffect( int area_mst_id )
    {
        // Scans all used item effects for an AreaRelease effect aimed at this area whose start and
        // end times include now. Returns the end_time of the last such match, or -1 when none is
        // active.
        long ret = -1;
        foreach ( ItemEffectInfo effectInfo in DataManager.user.used_item_effect_info ) {

            if ( effectInfo.target_id == area_mst_id &&
                 effectInfo.effect_type == (int)eItemEffectType.AreaRelease &&
                 effectInfo.start_time <= TimeUtil.GetUnixtime( TimeUtil.Now ) && effectInfo.end_time >= TimeUtil.GetUnixtime( TimeUtil.Now )
            ) {

                // 時間を返す
                ret = effectInfo.end_time;
            }
        }

        return ret;
    }
    

    
    // 持つアイテムの情報を持ってくる
    public static ItemMstInfo IsPossesionOpenItem( BattleAreaInfo area_mst )
    {
        // Finds a used item whose value equals the area's open_item_id and whose count is at least
        // open_item_use_num, and returns its master info. The last match wins; null means no owned
        // item qualifies.
        ItemMstInfo ret = null;
        
        // 使用アイテムを持っていたら。
        foreach ( ItemInfo info in DataManager.user.used_item_info ) {
            if ( info.value == area_mst.open_item_id && info.num >= area_mst.open_item_use_num ) {
                ret = DataManager.item.GetItemMstInfo( (eItemType)info.type, info.value );
            }
        }

        return ret;
    }
    
    // 必要な開放アイテムを返す
    public static ItemMstInfo GetNeedOpenItem( BattleAreaInfo area_mst )
    {
        // Looks up the required item as eItemType.UsedItem, whereas IsPossesionOpenItem uses each
        // owned item's own type.
        return DataManager.item.GetItemMstInfo( eItemType.UsedItem, area_mst.open_item_id );
    }


    // キャンペーン情報をセットする
    public static void SetCampaignInfo(int area_mst_id , GameObject parent, float x, float y, float z)
    {
        // キャンペーン情報をセットする
        List<AreaCampaignInfo> cpInfo = GetCampaignList( area_mst_id );
        // Nothing is created when the area has no campaigns. Otherwise one icon is made at the
        // parent's position and given parallel type and rate lists in campaign order.
        if ( cpInfo.Count != 0 ) {

            List<eCampaignType> typeList = new List<eCampaignType>();
            List<eCampaignRateType> rateList = new List<eCampaignRateType>();

            CampaignIconInfo cpIcon = CampaignIconInfo.Create( parent.transform.position, parent );

            // 計算しやすいようにインデックス化
            foreach ( AreaCampaignInfo info in cpInfo ) {
                typeList.Add( info.type );
                rateList.Add( info.rate_type );
            }

            cpIcon.CampaignSetPos(x,y,z);
            cpIcon.CampaignSetType( typeList, rateList );
            cpIcon.SetData( 0 );
        }
    }

    /// <summary>
    /// ドラッグパネルが動かないよう設定する
    /// </summary>
    public static void ScrollCancel(GameObject scroll)
    {

        // Stops momentum and spring, then moves the panel by the negation of its local position,
        // which cancels that offset. Example: local (0,-120,0) is moved by (0,120,0).
        UIDraggablePanel panel = scroll.GetComponent<UIDraggablePanel>();
        panel.currentMomentum = Vector3.zero;
        panel.DisableSpring();
        Vector3 pos = panel.transform.localPosition;
        pos = pos * -1;
        panel.MoveRelative(pos);
    }

    /// <summary>
    /// チャレンジクエストに開けられるクエストがあるかどうかの判定用に。
    /// </summary>
    public static bool IsOpenChallengeQuest(QuestExCampaignInfo ex_info, BattleWorldInfo world_info)
    {
        // True when ex_info is non-null and at least one of its quest ids is found in world_info.
        // A null ex_info gives false.
        if (ex_info != null)
        {
            int cnt = 0;

            foreach(int quest_mst_id in ex_info.quests)
            {
                if (world_info.GetQuestInfo(quest_mst_id) != null)
                {
                    cnt++;
                }
            }

            if (cnt > 0) return true;
        }

        return false;
    }
}
