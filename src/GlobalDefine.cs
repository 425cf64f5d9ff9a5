/*
 * Holds the app-wide settings as compile-time constants: frame rates, a free-space threshold, a
 * resolution scale, three base server addresses, store and support details, and relative endpoint
 * paths grouped by feature for the game API, WebView pages and debug calls. The few methods choose
 * a platform-specific value at run time from Application.platform, namely the version string and
 * the store link. A nested class lists the web, static-resource and API base addresses for four
 * server environments. Its production set holds the same strings as the top-level base addresses.
 * The version fields are private and are only assigned in their initializers.
 */
using UnityEngine;

/// <summary>
/// Every public member is const, so its value is inlined into each caller at compile time; changing
/// one means rebuilding everything that references it.
/// </summary>
public static class GlobalDefine
{
    //App
    public const int AppFrameRate = 30;                 // FPS
    /// <summary>
    /// Kept equal to AppFrameRate, so a frame lasts about 33 ms both in and out of battle; changing
    /// only one makes the two frame budgets differ.
    /// </summary>
    public const int BattleFrameRate = 30;              // BattleFPS
    /// <summary>
    /// Measured in kilobytes: 1024 * 10 = 10240 KB, so any free-space figure compared with it must
    /// also be in KB, not bytes or MB.
    /// </summary>
    public const int NeedFreeKB = 1024 * 10;            // NG容量（10MB）
    /// <summary>
    /// A fraction of full resolution, for example 1080 * 0.8 = 864 pixels; a value above 1 would
    /// enlarge the resolution instead of lowering it.
    /// </summary>
    public const float LowResolutionRate = 0.8f;        // 低解像度の解像度率

    #region AppUrl
    // サーバURL
    public const string WebUrl = "https://app.hero-app.example";             // WebView用サーバ(課金・ニュース・ガチャ・説明文)
    /// <summary>
    /// The relative paths further down carry no host, so each one only becomes a full address once
    /// it is joined to one of these base addresses.
    /// </summary>
    public const string ResourceUrl = "http://app-static.hero-app.example";  // 静的ファイルサーバ(アイコン・ゲームマスタ)
    /// <summary>
    /// Holds the same string as ServerUrl.Red_Service, just as WebUrl and ResourceUrl match
    /// Web_Service and Res_Service; edit both places together or the top-level and production
    /// values drift apart.
    /// </summary>
    public const string RedirectUrl = "http://chain.hero-app.example";       // API用サーバ(ゲームマスタ・ゲーム処理)
    #endregion

    // アプリ詳細
    public const string UrlScheme = "jp.co.example.hero://";                                        // Appのスキーマ名
    public const string AppId = "23";                                                               // APIに送るAppID
    public const string AppTitle = "ポイッとヒーロー";                                              // App名
    /// <summary>
    /// GetStoreURL returns this link on every platform except Android, the editor included.
    /// </summary>
    public const string AppleStoreURL = "https://itunes.apple.com/jp/app/hero/id000000000";         // AppStoreURL
    /// <summary>
    /// GetStoreURL returns this link only when Application.platform is Android.
    /// </summary>
    public const string GooglePlayURL = "https://play.google.com/store/apps/details?id=jp.co.example.hero"; // GooglePlayURL
    public const string SupportMailAddress = "support@hero-app.example";                            // お問い合わせメールアドレス
    public const string AppPublicSiteURL = "http://hero-app.example";                               // 公式サイト

    // APIパス
    #region APIFileName
    public const string CatalogBonusReceiveURL = "catalog_bonus/receive";              // カタログ受取処理
    /// <summary>
    /// Endpoint paths are relative, with neither a leading nor a trailing slash, so whatever joins
    /// them to a base address has to supply the separator.
    /// </summary>
    public const string LoginURL = "login/register";                            // ログイン処理
    public const string DataPasswordURL = "data_shift/regist_data_shift";               // データ引継ぎのパスワード登録処理
    public const string DataMigrationURL = "data_shift/do_data_shift";                  // データ引継ぎ情報適用処理

    #region MstFile
    /// <summary>
    /// Master-data endpoints share the game_mst/ prefix, while per-player data below uses
    /// game_data/; new entries keep that split by going into the matching region.
    /// </summary>
    public const string MstConfigURL = "game_mst/conf";                         // Configマスタ
    public const string MstUnitURL = "game_mst/unit";                           // Unitマスタ
    public const string MstSkillURL = "game_mst/skill";                         // Skillマスタ
    public const string MstReactionURL = "game_mst/reaction";                   // Reactionマスタ
    public const string MstFieldURL = "game_mst/field";                         // Fieldマスタ
    public const string MstCatalogURL = "game_mst/catalog_bonus";               // Catalogマスタ
    public const string MstItemURL = "game_mst/item";                           // Itemマスタ
    public const string MstInterstitialAdURL = "game_mst/interstitial_ad";              // Ad_Interstitialマスタ
    /// <summary>
    /// Unlike the other master paths, this one ends in _mst, so it has to be copied exactly and not
    /// rebuilt from the constant name.
    /// </summary>
    public const string MstFriendPointCampaignURL = "game_mst/friend_point_campaign_mst";//FriepMPキャン情報
    public const string MstSummonersRankingURL = "game_mst/summoners_ranking";//呼び出しランキングマスタ
    public const string MstGuildActivityURL = "game_mst/guild_activity_history";
    public const string MstEmblemURL = "game_mst/emblem";                   // 称号マスタ（デフォルト）
    #endregion

    #region UserFile
    /// <summary>
    /// Player-data paths all sit under game_data/, with the resource name as the second segment.
    /// </summary>
    public const string UserDataURL = "game_data/user";                         // プレイヤーデータ
    public const string FriendDataURL = "game_data/friend";                     // フレンドデータ
    public const string ShopItemDataURL = "game_data/shop";                     // 買い物データ
    public const string PurchaseSaleDataURL = "game_data/sale";                 // セール情報
    public const string DramaDataURL = "game_data/drama";                       // Dramaデータ
    public const string PresentDataURL = "game_data/present";                   // Presentデータ
    public const string RankingDataURL = "game_data/ranking";                   // Rankingデータ
    public const string FriendRankingDataURL = "game_data/friend_ranking";      // フレンドランキングデータ
    #endregion

    #region GameProcess
    /// <summary>
    /// Game-process paths take the form module/action, for example unit_merg/confirm, and the
    /// module segment does not always match the constant name.
    /// </summary>
    public const string HomeDataURL = "home/info";                              // HTMLカスタマイズデータ
    public const string LoginBonusURL = "login_bonus/give_login_bonus";         // ログインボーナス
    public const string DeckUpdateURL = "deck/update";                          // デッキ更新
    /// <summary>
    /// The module segment is spelled unit_merg here and in UnitMergeResult, so both paths must be
    /// copied as written.
    /// </summary>
    public const string UnitMergeConfirm = "unit_merg/confirm";                 // 合成シミュレーション結果
    public const string UnitMergeResult = "unit_merg/merg";                     // 合成
    public const string UnitEvol = "unit_evol/evol";                            // 進化
    public const string UnitSell = "unit/sell";                                 // ユニット売却
    public const string UnitExchange = "unit/exchange";                         // ユニットを交換
    /// <summary>
    /// The constant is named UnitLock, but the path uses protect, so a search for this endpoint
    /// needs both words.
    /// </summary>
    public const string UnitLock = "unit/protect";                              // ユニットを保護
    public const string GachaInfoURL = "gacha/gacha_info";                      // ガチャ情報
    /// <summary>
    /// Shares the gacha/ module with GachaInfoURL and differs from it only in the action segment.
    /// </summary>
    public const string GachaURL = "gacha/process";                             // ガチャ
    public const string FriendListURL = "friend/friend_list";                   // フレンドリスト取得
    public const string FriendSendURL = "friend/apply";                         // フレンドリクエスト申請
    public const string FriendSearchIdURL = "friend/search_by_id";              // フレンド検索(by ID)
    public const string FriendSearchURL = "friend/user_search";                 // フレンド検索
    public const string FriendAcceptURL = "friend/accept";                      // フレンドリクエスト承認
    public const string FriendCancelURL = "friend/cancel";                      // フレンドリクエストキャンセル
    public const string FriendDetailURL = "friend/friend_detail";               // フレンド詳細
    /// <summary>
    /// Together with FriendDissolve, UnitMergeConfirm, UnitSell and BattleDrawEneset, this constant
    /// has no URL suffix, so a search for names ending in URL misses it.
    /// </summary>
    public const string FriendReject = "friend/reject";                         // フレンドリクエスト拒否
    public const string FriendDissolve = "friend/dissolve";                     // フレンド解除
    public const string FriendShareListURL = "friend/share_list";               // 支援可能キャラ一覧
    public const string GetFriendPointBonusURL = "friend/get_friend_point_bonus";// フレンドポイント受取処理
    public const string PresentProcessURL = "present/process";                  // プレゼント(受取・削除)
    public const string PresentProcessAllURL = "present/process_all";           // プレゼント(一括受取・削除)
    public const string ShopBuyURL = "shop/buy";                                // ショップで購入
    public const string ShopSaleInfoURL = "shop/sale_list";                     // セール情報
    public const string UserCrystalURL = "user/get_crystal_num";                // プレイヤーの持っているクリスタの数
    public const string UserMainUnitURL = "user/set_main_unit";                 // プレイヤーのメインユニットを登録
    public const string UserProfileURL = "user/set_profile";                    // プロフィール
    public const string UserUseItemURL = "user/use_item";                       // 所持アイテムを使用
    public const string UpdateFirstTutorialURL = "user/update_first_tutorial";  // Tutorial初回情報更新
    public const string UseOpenAreaURL = "user/use_open_area_item";             // エリア解放キーを使って解放する
    public const string UserProfileOtherURL = "user/other_user_profile";            // 他プレイヤー情報取得
    public const string UnitExtensionURL = "unit/increase_unit_max_num";        // ユニットボックス拡張
    public const string PushUpdateURL = "setting/update_push";                  // プッシュ通知設定を変更
    public const string BattleDramaPlayURL = "battle/drama_play";               // バトル中ドラマ表示
    /// <summary>
    /// The three lobby paths share the battle/ module, and both join and search take a lobby id.
    /// </summary>
    public const string BattleMakeIdLobbyURL = "battle/make_id_lobby";          // バトルロビーID生成
    public const string BattleJoinIdLobbyURL = "battle/join_by_lobby_id";       // バトルロビー参加
    public const string BattleSearchIdLobbyURL = "battle/search_by_lobby_id";       // バトルロビー検索
    public const string BattleEnesetURL = "battle/eneset";                      // 敵セットデータを取得
    public const string BattleStageURL = "battle/battle_map";                   // ステージ情報取得
    public const string BattleInfoURL = "battle/quest_unit";                    // ユニット情報取得
    /// <summary>
    /// This is the only battle path under the battle_result/ module; the others are under battle/.
    /// </summary>
    public const string BattleResultURL = "battle_result/execute";              // バトル結果を送る
    public const string BattleSoloURL = "battle/solo_battle";                   // [Dummy]Solo開始処理
    public const string BattleRandomMatchingURL = "battle/random_matching";     // [Dummy]Multi開始処理
    public const string BattleContinueURL = "battle/battle_continue";           // バトルコンティニュー
    public const string BattleGiveupURL = "battle/giveup";                      // バトルを降参する
    public const string BattleDrawEneset = "battle/draw_eneset";                // 敵出現処理
    public const string BattleLoadingTimeoutURL = "battle/loading_timeout";     // バトル中でローディング画面が戻らない場合
    public const string MissionListURL = "mission/mission_list";                // ミッションリスト
    public const string MissionRewardURL = "mission/reward";                    // ミッション報酬受取
    public const string MissionUpdateURL = "mission/update";                    // ミッション状態更新通知
    /// <summary>
    /// The ranking paths use the summoners_ranking/ module, while the master data for the same
    /// feature is read through MstSummonersRankingURL under game_mst/.
    /// </summary>
    public const string SummonersRankingURL = "summoners_ranking/ranking_info";//呼び出しランキング情報
    public const string SummonersRankingPointRewardURL = "summoners_ranking/point_reward";//報酬受け取り(単体)
    public const string SummonersRankingPointRewardAllURL = "summoners_ranking/point_reward_all";//報酬受け取り(一括)
    public const string EmblemGetURL = "emblem/get";                        // 称号情報取得
    #endregion

    #region TutorialFile
    /// <summary>
    /// Tutorial paths sit under their own tutorial/ module, apart from the regular endpoints they
    /// resemble.
    /// </summary>
    public const string TutorialIntroURL = "tutorial/intro";                    // 導入チュートリアル
    /// <summary>
    /// The three battle-result paths differ only in the number inside the action segment.
    /// </summary>
    public const string TutorialBattle1URL = "tutorial/battle1_result";         // チュートリアルバトル終了
    public const string TutorialBattle2URL = "tutorial/battle2_result";         // チュートリアルバトル終了
    public const string TutorialBattle3URL = "tutorial/battle3_result";         // チュートリアルバトル終了
    public const string TutorialNameEntryURL = "tutorial/set_player_name";      // プレイヤー名を登録(set_profileと同処理)
    public const string TutorialUnitMergeURL = "tutorial/unit_merg";            // チュートリアル合成(合成シミュレーションあり)
    public const string TutorialGachaURL = "tutorial/gacha";                    // チュートリアルガチャ
    public const string TutorialUpateDeckURL = "tutorial/update_deck";          // チュートリアル編成完了
    #endregion

    #region GuildFile
    /// <summary>
    /// Guild paths share the guild/ prefix, and the join-request flow and the invitation flow each
    /// have an approval, a refuse and a cancel action.
    /// </summary>
    public const string GuildDataGetURL = "guild/guild_data";                   //ギルド情報取得
    public const string GuildCreateURL = "guild/create";                        //ギルド作成
    public const string GuildUpdateURL = "guild/update";                        //ギルド基本情報更新
    public const string GuildExpelURL = "guild/expel";                          //ギルド外に追放
    public const string GuildMasterChangeURL = "guild/master_change";           //ギルドマスター交代
    public const string GuildInvitationURL = "guild/invitation";                //ギルド勧誘
    public const string GuildJoinApprovalURL = "guild/join_request_approval";   //ギルド加入申請承認
    public const string GuildJoinRefuseURL = "guild/join_request_refuse";       //ギルド加入申請拒否
    public const string GuildInvitationCancelURL = "guild/invitation_cancel";   //ギルド加入申請中断(オーナーが中断)
    public const string GuildInvitationApprovalURL = "guild/invitation_approval";//ギルド勧誘承認
    /// <summary>
    /// The name says RefuseCancel, but the path is invitation_refuse; the invitation cancel path is
    /// held by GuildInvitationCancelURL.
    /// </summary>
    public const string GuildInvitationRefuseCancelURL = "guild/invitation_refuse"; //ギルド勧誘拒否
    public const string GuildJoinURL = "guild/join";                            //ギルド加入
    public const string GuildJoinRequestCancelURL = "guild/join_request_cancel";//ギルド加入申請中断(ユーザー)
    public const string GuildSearchURL = "guild/search";                        //ギルド検索
    public const string GuildRecomendSearchURL = "guild/recommend_search";      //ギルドおすすめ検索
    public const string GuildJoinRequestURL = "guild/join_request";             //ギルド加入申請
    public const string GuildActivityHistoryURL = "guild/activity_history";     //ギルド活動履歴情報
    public const string GuildLeaveURL = "guild/leave";                          //ギルド離脱
    public const string GuildIsJoinedURL = "guild/is_joined";                   //ギルド新規作成・加入可否判定
    public const string GuildGetJoinGuildIdURL = "guild/get_joined_guild_id";   //ユーザーが加入ギルドを取得
    /// <summary>
    /// This is the longest guild action; it lists guilds for both pending join requests and
    /// received invitations.
    /// </summary>
    public const string GuildJoinInvitationGuildListURL = "guild/join_request_invitation_guild_list"; //加入申請・勧誘済みギルド一覧取得
    #endregion
    #endregion

    // WebViewファイル
    public const string WebviewServiceLegal = "legal_document/apptermsjpios";               // 利用規約(iOS)
    /// <summary>
    /// Forms a platform pair with WebviewServiceLegal, which holds the iOS terms, and nothing in
    /// this class chooses between the two.
    /// </summary>
    public const string WebviewServiceLegalAndroid = "legal_document/apptermsjpand";        // 利用規約(Android)
    public const string WebViewFundLegal = "legal_document/asofjp";                         // 特定商取引法に基づく表記(成年者用)
    public const string WebViewFundLegalForChild = "legal_document/asofjp_minors_protection"; // 特定商取引法に基づく表記(未成年者用)
    public const string WebViewCommerseLegal = "legal_document/asofjp_minors_protection";   // 特定商取引法に基づく表記
    public const string WebViewPrivacyLegal = "legal_document/forum_service";               // 外部送信規律
    public const string WebViewBbsLegal = "legal_document/privacy_policy";                  // プライバシーポリシー
    /// <summary>
    /// WebView paths use the same module/action form as the API paths but belong with the WebView
    /// base address.
    /// </summary>
    public const string WebviewMaintenanceURL = "index/maintenance";                        // メンテナンス確認
    public const string WebviewServiceCloseURL = "refund/index";                            // サービス終了
    public const string WebviewHelpURL = "help/index";                                      // ヘルプ確認
    public const string WebviewSupportURL = "support/index";                                // お問い合わせ
    public const string WebviewInformationURL = "information/index";                        // お知らせ
    public const string WebviewBeginnerInformationURL = "information/beginner";             // 初心者向けお知らせ
    /// <summary>
    /// Ends with an open query parameter, so the gacha master id is appended directly: an id of 12
    /// gives gacha/detail/?gacha_mst_id=12.
    /// </summary>
    public const string WebviewGachaDetail = "gacha/detail/?gacha_mst_id=";                 // ガチャの詳細
    public const string WebviewGachaAbout = "help/magicalmeter";                            // ガチャについて
    public const string WebviewCreditURL = "credit/index";                                  // クレジット
    public const string WebviewCrystalConfirm = "user/have_crystal";                        // クリスタの確認
    /// <summary>
    /// The help pages share the help/ module, with the topic as the second segment.
    /// </summary>
    public const string WebviewFieldTopHelp = "help/about_multi";                           // フィールドトップのヘルプ
    public const string WebviewShareHeroHelp = "help/about_share";                          // 支援獲得ヒーローのヘルプ
    public const string WebviewUnitTopHelp = "help/about_hero";                             // ユニットトップのヘルプ
    public const string WebviewChallengeHelp = "help/about_ex";                             // ポイ挑戦のヘルプ
    public const string WebviewChallengeRewardHelp = "help/about_ex_reward";                // ポイ挑戦ランキング報酬のヘルプ
    public const string WebviewChallengeLobbyHelp = "help/about_ex_lobby";                  // ポイ挑戦ロビーまでのヘルプ
    /// <summary>
    /// Sits under the friend/ module even though it is listed among the WebView pages.
    /// </summary>
    public const string WebviewFriendPointBonusInfo = "friend/detail_friendpt";             // フレンドボーナス詳細
    public const string WebviewSummonersRankingHelp = "help/summoners_ranking";//呼び出しランキングHELP
    public const string WebviewSummonersRankingQuestList = "summoners_ranking/quest_list";//呼び出しランキング対象クエスト一覧

    #region DebugFile
    /// <summary>
    /// The debug paths start with debug/, except the two log uploads, which use debuglog/.
    /// </summary>
    public const string DebugUpdateMergeUnitPos = "debug/update_unit_merg_pos"; // 合成ベースユニット更新
    public const string DebugUpdateEvolUnitPos = "debug/update_unit_evol_pos"; // 進化ベースユニット更新
    public const string DebugUpdateDetailUnitPos = "debug/update_unit_detail_pos"; // 詳細見るユニット更新
    public const string DebugUpdateEventUnitPos = "debug/update_unit_event_pos"; // 支援ボーナス表示ユニット更新
    public const string DebugAddUnitURL = "debug/add_unit";                     // デバッグ用ユニット付与
    public const string DebugUpdateUserDataURL = "debug/update_user_data";      // データ更新(初期データ登録済み)
    public const string DebugUpdateGachaUserDataURL = "debug/update_gacha_user_data";//ガチャ用データ更新(初期データ登録済み)
    public const string DebugUpdateCrystalURL = "debug/update_money";           // クリスタ更新
    public const string DebugAddPurchaseCrystalURL = "debug/add_purchase_money"; // クリスタ購入
    public const string DebugAddPresentCrystalURL = "debug/add_present_money";  // クリスタプレゼント
    public const string DebugDeleteAccountURL = "debug/delete_uuid";            // アカウントデータ(UUID)削除
    public const string DebugUpdatePresentURL = "debug/update_present";         // プレゼントデータ更新
    /// <summary>
    /// The two log uploads differ only in their action segment: client for general logs and
    /// socket_error for socket errors.
    /// </summary>
    public const string DebugUploadLogURL = "debuglog/client";                  // ログ送信
    public const string DebugUploadSocketLogURL = "debuglog/socket_error";      // ログ送信
    public const string DebugClearLoginBonus = "debug/delete_login_bonus_data"; // ログインボーナスリセット
    public const string DebugLoginBonusCount = "debug/edit_login_bonus_count";  // ログインボーナス回数更新
    public const string DebugUpdateUserLevelURL = "debug/update_user_level";    // レベル変更
    public const string DebugUpdateUserExpURL = "debug/update_user_exp";        // 経験値変更
    public const string DebugDeleteUnit = "debug/can_deleted_unit";             // プレイヤー保有ユニットを市場に入れる
    public const string DebugBattleViewerMap = "debug/battleviewer_map";        // 指定マップ
    public const string DebugBattleViewerEneset = "debug/battleviewer_eneset";  // 指定エネセット
    public const string DebugServerErrorURL = "debug/get_error_list";           // サーバエラーチェック
    //エリア開放
    public const string DebugUpdateShareCountURL = "debug/update_share_count";  //支援回数リセット
    /// <summary>
    /// The quest open and close paths come as all and single variants: open_all_quest, open_quest,
    /// close_all_quest and open_multi_quest.
    /// </summary>
    public const string DebugSingleAllAreaOpen = "debug/open_all_quest";        //シングルエリア全解放
    public const string DebugSingleAreaOpen = "debug/open_quest";               //シングルエリア指定解放
    public const string DebugSingleAllAreaClose = "debug/close_all_quest";      //シングルエリア全クローズ
    public const string DebugMultiAreaOpen = "debug/open_multi_quest";          //マルチエリア指定解放
    public const string DebugResetAllQuestReward = "debug/reset_all_quest_reward";//クエスト報酬をすべてリセット
    public const string DebugResetInviteIdURL = "debug/reset_invite_id";        //プレイヤーの発行済ロビーIDをすべてリセット
    /// <summary>
    /// The three present reset paths cover unreceived, received and all presents, so pick the
    /// narrowest one that fits the test.
    /// </summary>
    public const string DebugResetNoReceivePresentURL = "debug/reset_no_receive_present"; //未受取の通常報酬をすべてリセット
    public const string DebugResetReceivedPresentURL = "debug/reset_received_present"; //受取済みの通常報酬をすべてリセット
    public const string DebugResetPresentURL = "debug/reset_present";           //通常報酬をすべてリセット
    public const string DebugSetTimecopURL = "debug/set_timecop";               //サーバ上の日付時刻を指定日時に変更する
    public const string DebugUpdateFriendURL = "debug/update_friend";           //テスト用フレンド登録
    public const string DebugResetItemEffectURL = "debug/reset_item_effect";    //経験値・コイン上昇効果へのリセット
    /// <summary>
    /// The three quest_time paths serve the challenge mode and together add data, reset the lobby
    /// and run the ranking batch.
    /// </summary>
    public const string DebugQuestTimeAddDataURL = "debug/quest_time_add_data"; //ポイ挑戦テストデータ追加
    public const string DebugQuestTimeResetURL = "debug/quest_time_reset";      //ポイ挑戦ロビーリセット
    public const string DebugQuestTimeRankingExecURL = "debug/quest_time_ranking_exec"; //ポイ挑戦BatchExec
    public const string DebugAddAreaOpenKeyURL = "debug/add_area_open_item";    //エリア解放キー付与
    public const string DebugDeleteAreaOpenKeyURL = "debug/delete_area_open_item"; //エリア解放キー削除
    /// <summary>
    /// The six summoners-ranking debug paths cover batch runs, point changes and the deletion of
    /// data, logs and cache.
    /// </summary>
    public const string DebugSMNRankingExecURL = "debug/exec_summoners_ranking_batch"; //呼び出しランキング集計バッチ
    public const string DebugSMNRankingRewardExecURL = "debug/exec_summoners_ranking_reward_batch"; //呼び出しランキング報酬バッチ
    public const string DebugSMNRankingChangePointURL = "debug/change_summoners_ranking_point"; //呼び出しランキングポイント変更
    public const string DebugSMNRankingDeleteURL = "debug/delete_summoners_ranking"; //呼び出しランキングデータ削除
    public const string DebugSMNRankingDeleteLogURL = "debug/delete_summoners_ranking_reward_log"; //呼び出しランキング報酬受取ログ削除
    public const string DebugSMNRankingDeleteCacheURL = "debug/delete_summoners_ranking_cache"; //呼び出しランキング情報キャッシュ削除
    public const string DebugDeleteGachaDataURL = "debug/delete_gacha_data";    //ガチャデータを削除する
    /// <summary>
    /// The guild debug paths come in ForGuild and ForUser pairs, one for each direction of a join
    /// request or invitation.
    /// </summary>
    public const string DebugGuildAddMemberURL = "debug/add_guild_member"; //ギルドに所属させる
    public const string DebugGuildAddJoinRequestForGuildURL = "debug/add_guild_join_request_for_guild"; //加入申請(ギルド→ユーザー)
    public const string DebugGuildAddInvitationRequestForGuildURL = "debug/add_guild_invitation_request_for_guild"; //ギルド勧誘(ギルド→ユーザー)
    public const string DebugGuildAddJoinRequestForUserURL = "debug/add_guild_join_request_for_user"; //加入申請(ユーザー→ギルド)
    public const string DebugGuildAddInvitationRequestForUserURL = "debug/add_guild_invitation_request_for_user"; //ギルド勧誘(ユーザー→ギルド)
    public const string DebugGuildDeleteRequestForGuildURL = "debug/delete_guild_request_for_guild"; //加入申請・ギルド勧誘キャンセル(ギルド待ち)
    public const string DebugGuildDeleteRequestForUserURL = "debug/delete_guild_request_for_user"; //加入申請・ギルド勧誘キャンセル(ユーザー待ち)
    #endregion

    #region AppVersion
    /// <summary>
    /// Static fields are initialised in textual order, so AppVersion must stay above the two
    /// platform fields; if it were moved below them, they would read null.
    /// </summary>
    private static string AppVersion = "2.3.0";                            // Appバージョン数値
    /// <summary>
    /// Copies the shared string during type initialisation, so a later change to AppVersion would
    /// not reach this field.
    /// </summary>
    private static string AppVersioniOS = AppVersion;                      // AppバージョンiOS数値
    private static string AppVersionAndroid = AppVersion;                  // AppバージョンAndroid数値
    #endregion

    /// <summary>
    /// Chooses by Application.platform: Android reads AppVersionAndroid, and every other platform,
    /// the editor included, reads AppVersioniOS.
    /// </summary>
    public static string GetAppVersion()
    {
        // Every switch branch overwrites this starting value, because the default label covers all
        // other platforms, so it never reaches the return.
        string version = AppVersion;

        switch (Application.platform)
        {
        case RuntimePlatform.Android:
            {
                version = AppVersionAndroid;
                break;
            }

        // The iPhone label shares its block with default, so any platform not listed falls back to
        // the iOS version.
        case RuntimePlatform.IPhonePlayer:
        default:
            {
                version = AppVersioniOS;
                break;
            }
        }
      
        return version;
    }

    /// <summary>
    /// 製品版のClientInfo用にアプリバージョンの数値文字列の取得
    /// </summary>
    public static string GetDispAppVersion()
    {
        // 製品版ではただのアプリバージョン
        string version = GetAppVersion();
        // Passes GetAppVersion on unchanged, so the displayed version always matches the one
        // chosen for the platform.
        return version;
    }

    // ストアURL
    public static string GetStoreURL()
    {
        // Starts with the App Store link and swaps it only on Android, so the editor and any other
        // platform get the App Store link.
        string url = AppleStoreURL;
        if (Application.platform == RuntimePlatform.Android)
        {
            url = GooglePlayURL;
        }

        return url;
    }

    public static bool IsDebugMode()
    {
        bool bDebugMode = false;

        return bDebugMode;
    }

    /// <summary> サーバー区分 </summary>
    public class ServerUrl
    {
        // 本番用サーバー
        public const string Web_Service = "https://app.hero-app.example";
        /// <summary>
        /// Together with Web_Service and Red_Service, this is the production triple, and each
        /// string equals the matching top-level base address.
        /// </summary>
        public const string Res_Service = "http://app-static.hero-app.example";
        public const string Red_Service = "http://chain.hero-app.example";

        // 審査用サーバー
        public const string Web_Review = "https://store.hero-app.example";
        /// <summary>
        /// The review triple has the same web, resource and API roles as the production set.
        /// </summary>
        public const string Res_Review = "http://store-static.hero-app.example";
        public const string Red_Review = "http://store.hero-app.example";

        // 開発用サーバー
        public const string Web_Develop = "http://ape-test03.dev.example";
        /// <summary>
        /// The development triple has the same three roles; its web host follows a different naming
        /// pattern from the other two.
        /// </summary>
        public const string Res_Develop = "http://test-static.hero-app.example";
        public const string Red_Develop = "http://chain-test.hero-app.example";

        // ステージング用サーバ
        public const string Web_Staging = "http://stg.hero-app.example";
        /// <summary>
        /// The staging triple completes the four environments, each giving one address for each of
        /// the three roles.
        /// </summary>
        public const string Res_Staging = "http://stg-static.hero-app.example";
        public const string Red_Staging = "http://chain-stg.hero-app.example";
    }
}
