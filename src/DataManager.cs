/*
 * Holds the game's shared state in static fields and drives data loading. InitBootData,
 * InitMasterData and InitBattleData fill slots of a private LoadData array indexed by eDataType.
 * The IsReady*, IsLoad*Error and GetLoading*Rate methods poll those slots over fixed index ranges.
 * UpdateMstDataVersion compares master versions per type and records the changes in
 * mst_version_change, which IsMasterDataVersionChange reads. URL scheme parameters are parsed into
 * urlSchemeParam and copied into the lobby fields and the option save data, while Init,
 * InitGachaData, InitFieldData and InitHeroData reset groups of fields.
 */
using UnityEngine;
using System.Collections.Generic;
using RENLELIA.System.Data.Structure.SummonersRanking;

// すべてのデータクラスを管理する
public class DataManager
{
	// ログメッセージ
	public static string logMsg = string.Empty;

	// スタックトレース
	public static string stackMsg = string.Empty;

	// サーバからのエラーメッセージ(通信エラー以外のエラー)
	public static string serverErrorMsg = string.Empty;

	// ストレージ空き容量が足りているか
	public static bool is_storage_memory_ok = true;

	// 設定データ
	public static daLocalSave option = null;
	
	// データローディング状態
	private static LoadData[] loading_data_list = new LoadData[(int)eDataType.EnemyInfo + 1];
		
	/// ログインデータ
	public static daLogin login = new daLogin();
	/// ユーザデータ
	public static daUser user = null;
	/// フレンドデータ
	public static daFriend friend = null;
	/// ホームデータ
	public static daHome home = null;

	/// ルーム情報
	public static daRoomInfo room = null;
	/// バトル情報
	public static daBattleInfo battle = null;
	/// エネセット
	public static daEneset eneset = null;
	
	/// ステージ入り口データ
	public static daStageInfo stageInfo = null;
	
	// バトルリザルトのレスポンス
	public static HttpBattleResultRes battleResultResponse = null;
	
	// BOX開封状態
	public static eStateBoxOpen stateBoxOpen = eStateBoxOpen.isNull;
	// BOX開封　報酬
	// 開封結果
	public static ResultBonusItem boxOpenData = null;

	// バージョン変更検出
	public static bool[] mst_version_change = new bool[(int)(eDataType.MstResourceInfo)+1];

	// コンフィグデータ
	public static daConfig config = null;
	// ユニットMstデータ
	public static daUnit unit = null;
	// スキルMstデータ
	public static daSkill skill = null;
	// リアクションMstデータ
	public static daReaction reaction = null;
	// フィールドMstデータ
	public static daField field = null;
	// カタログMstデータ
	public static daCatalog catalog = null;
	/// 広告制御用データ.
	public static daInterstitialAd interstitial_ad = null;

	// ResourceInfoデータ
	public static daResourceInfo resource = null;
	
	// アイテムMstデータ
	public static daItem item = null;
	
	/// フレンドポイント増量キャンペーンMstデータ
	public static daFriendPointCampaign friendPointCampaign = null;

	/// サモランランキング表示期間Mstデータ
	public static daSummonersRanking summonersRanking = null;

	/// ギルドアクティビティマスターデータ
	public static daGuild guild = null;
	/// エンブレムMスターデータ
	public static daEmblem emblem = null;


	/// ユニット強化で、ベースとするユニットのID
	public static long mergeBaseUnitID = 0;
	// 進化のレスポンス
	public static HttpUnitEvolRes unitEvolResponse = null;
	// 強化前のベースユニット情報
	public static UnitDataInfo beforeMergeBaseUnitInfo = null;
	
	/// <summary>
	/// These ids start at -1 and Init does not reset them; SetSaveData restores areaMstId and
	/// worldId from option.
	/// </summary>
	public static int questMstId = -1;
	public static int areaMstId = -1;
	public static int questExCampaignMstId = -1;

	public static int worldId = -1;

	/// <summary>
	/// SetSaveData loads the lobby to join from option, and reflectUrlScemeLobyParam then
	/// overwrites it with any lobby given by a URL scheme.
	/// </summary>
	public static int joinLobbyId = -1;
	public static int joinLobbyPass = -1;

	public static int makeLobbyPass = -1;

	//前回ロビー戦バトル情報
	public static QuestClearInfo preQuestClearInfo = null;

	// ワールドごとに解放情報を保持
	public static BattleWorldInfo worldInfo = null;
	
	// 難易度
	public static eQuestDifficultMode clearMode = eQuestDifficultMode.None;

	// 特別参戦時の情報
	public static eSpecialBattleMode battleMode = eSpecialBattleMode.None;

	public static bool isCloseLeadShamBattleDialog = false;

	// ガチャ開始のレスポンス
	public static HttpGachaProcessRes gachaProcessResponse = null;

	// イベント召喚で受け取る魔物ID
	public static int EventGetUnitMstID = -1;

	// イベント召喚に使用するテクスチャ
	public static ResourceData EventUnitTexture = null;

	// イベント召喚に使用するモデル
	public static ResourceData EventUnitModel = null;

	// イベント召喚に使用するモーション
	public static List<ResourceData> EventUnitMotion = null;
	public static List<eUnitMotion> EventUnitMotionType = null;

	// フレンド画面のバッジを更新しなければならない
	public static bool isNeedRefreshBadgeFriend = false;

	// URLスキーム指定ルームの情報
	public static UrlScheme.Param urlSchemeParam = new UrlScheme.Param();

	// URLスキームを検査
	public static bool checkUrlScheme()
	{
		// Any exception while reading the URL is logged and turned into a false result for the
		// caller. Tracing lines are written only when DLEF.UrlScheme is set.
		try {
			if(DLEF.UrlScheme) LogManager.debugServerLogLine("checkUrlScheme:", false);
			
			// URLパラメータを取得
			string query = UrlScheme.TriggerOpenURL();
			if(DLEF.UrlScheme) LogManager.debugServerLogLine("checkUrlScheme query:"+query, false);
			// Delegates to the string overload, so both entry points share the same empty check,
			// parsing and reflection.
			return checkUrlScheme(query);
		}
		catch(System.Exception e)
		{
			Debug.LogError(e.Message);
		}
		return false;
	}
	
	// URLスキームを検査
	public static bool checkUrlScheme(string query)
	{
		try {
			
			// A null or empty query leaves urlSchemeParam and the lobby fields untouched and
			// reports false.
			if (string.IsNullOrEmpty(query))
				return false;
			
			if(DLEF.UrlScheme) LogManager.debugServerLogLine("checkUrlScheme:"+query, false);
			
			// URLパラメータを登録
			bool setParamFromQuery = urlSchemeParam.setFromQuery(query);
			// If setFromQuery rejects the query, nothing is reflected. True is returned only after
			// a query was accepted and reflectUrlScemeLobyParam has run.
			if (!setParamFromQuery)
				return false;
			// urlSchemeの結果を各変数に反映
			reflectUrlScemeLobyParam();
		}
		catch(System.Exception e)
		{
			Debug.LogError(e.Message);
			return false;
		}
		
		return true;
	}
	
	//URLスキーム指定値を反映
	public static void reflectUrlScemeLobyParam()
	{
		if(DLEF.UrlScheme)LogManager.debugServerLogLine("reflectUrlScemeLobyParam:", false);
		
		// 内容がなければ、以降の処理をしない
		if (!urlSchemeParam.isSet())
			return;
		
		// ロビーパラメータを受け取る
		if (option != null)
		{
			// オプションに保持しておく
			option.last_join_lobby_id = urlSchemeParam.LobbyId;
			// The values are also written into option because SetSaveData reads last_join_lobby_id
			// and last_join_lobby_pass back from option.
			option.last_join_lobby_pass = urlSchemeParam.LobbyPass;
		}
		// The live join fields are set even when option is null, so the lobby is used in this
		// session whether or not settings are loaded.
		joinLobbyId = urlSchemeParam.LobbyId;
		joinLobbyPass = urlSchemeParam.LobbyPass;
		if(DLEF.UrlScheme)LogManager.debugServerLogLine("reflectUrlScemeLobyParam:"+urlSchemeParam.LobbyId+" | "+urlSchemeParam.LobbyPass, false);
	}

	// Play type
	public static bool isReview()
	{
		// Only a play_type of exactly 1 counts; any other value returns false.
		return login.play_type == 1;
	}

	// 指定したデータクラスが保持するデータを初期化する
	// アプリ起動時に呼び出すことでメモリに残っているデータを全て初期化する
	public static void Init()
	{
		// エラー関連のメッセージを初期化
		logMsg = string.Empty;
		stackMsg = string.Empty;
		serverErrorMsg = string.Empty;
		
		// ストレージ空き容量
		is_storage_memory_ok = true;
		
		// 各人のログインデータを初期化
		login = null;
		// Init sets login to null, not to a new daLogin as in its field initializer, so code that
		// reads login after Init gets null until a new value is assigned.
		user = null;
		friend = null;
		home = null;
		
		// エクセルデータを初期化
		config = null;
		
		// Only these master fields are cleared. Fields such as option, room, battle, eneset,
		// stageInfo, guild, emblem and summonersRanking keep their values across Init.
		unit = null;
		skill = null;
		reaction = null;
		field = null;
		catalog = null;
		item = null;
		interstitial_ad = null;
		resource = null;
		friendPointCampaign = null;
		
		// Resets gacha, field and hero state through the same helpers that callers can also use on
		// their own.
		InitGachaData();
		InitFieldData();
		InitHeroData();
	}
	// ガチャのデータを初期化
	public static void InitGachaData()
	{
		// EventGetUnitMstID returns to -1, its initial value, and the event summon resources and
		// gacha response are dropped.
		EventGetUnitMstID = -1;
		gachaProcessResponse = null;
		EventUnitTexture = null;
		EventUnitModel = null;
		EventUnitMotion = null;
		EventUnitMotionType = null;
	}
	// フィールドのデータを初期化
	public static void InitFieldData()
	{
		// Only the previous lobby battle, world unlock info and difficulty are reset; questMstId,
		// areaMstId and worldId are left as they are.
		preQuestClearInfo = null;
		worldInfo = null;
		clearMode = eQuestDifficultMode.None;
	}
	// ヒーローのデータを初期化
	public static void InitHeroData()
	{
		// mergeBaseUnitID returns to 0, its initial value, and the evolution response and the
		// pre-merge snapshot are cleared.
		mergeBaseUnitID = 0;
		unitEvolResponse = null;
		beforeMergeBaseUnitInfo = null;
	}
	
	// 行動履歴ファイル削除
	public static void InitSaveData()
	{		
		// The cache key comes from login.local_cache_token. Without login data, no new option is
		// created and the save file is left in place.
		if(login == null){
			return;
		}
		// option is replaced before the file is deleted, so the in-memory settings start from a
		// newly constructed daLocalSave.
		option = new daLocalSave();
		option.SetCacheKey(DataManager.login.local_cache_token);
		
		// 行動履歴ファイル削除
		DataCache.DeleteCache(DataConfig.GetSaveDataPath());
	}
	
	// 起動に必要な画像、サウンド、マスタデータをローディングする
	public static void InitBootData(MstDataVersion version_info)
	{
		// Only the player-side slots are cleared here; InitMasterData clears the master range
		// itself before filling it.
		for(int i = (int)eDataType.UnitPlayer; i <= (int)eDataType.FriendPlayer; i++)
		{
			loading_data_list[i] = null;
		}
		
		// 章数や敵データなどが設定されているマスタデータを読み込む
		InitMasterData(version_info);
		
		// プレイヤーデータ読込
		loading_data_list[(int)eDataType.UnitPlayer] = DataLoader.LoadUserData();
		
		// フレンドデータ読込
		loading_data_list[(int)eDataType.FriendPlayer] = DataLoader.LoadFriendData();
		
		// ホームデータ読込
		loading_data_list[(int)eDataType.HomeInfo] = DataLoader.LoadHomeData();
	}

	// 章数や敵データなどが設定されているマスタデータを読み込む
	public static void InitMasterData(MstDataVersion version_info)
	{
		// With no version info, a default MstDataVersion is passed to every loader instead of
		// null.
		if (version_info == null)
		{
			version_info = new MstDataVersion();
		}
		
		// Stale LoadData entries from an earlier load are dropped first, so the readiness and
		// error checks see only this round's entries.
		for(int i = (int)eDataType.BootDataBgn; i <= (int)eDataType.MstResourceInfo; i++)
		{
			loading_data_list[i] = null;
		}
		
		// ユニットデータ読込
		loading_data_list[(int)eDataType.MstUnit] = DataLoader.LoadUnitMstData(version_info.unit);
		
		// スキルデータ読込
		loading_data_list[(int)eDataType.MstSkill] = DataLoader.LoadSkillMstData(version_info.skill);
		// リアクションデータ読込
		loading_data_list[(int)eDataType.MstReaction] = DataLoader.LoadReactionMstData(version_info.reaction);
		// フィールドデータ読込
		loading_data_list[(int)eDataType.MstField] = DataLoader.LoadFieldMstData(version_info.field);
		
		// コンフィグデータ読込
		loading_data_list[(int)eDataType.MstConfig] = DataLoader.LoadConfigMstData(version_info.config);
		// カタログボーナスデータ読込
		loading_data_list[(int)eDataType.MstCatalog] = DataLoader.LoadCatalogMstData(version_info.catalog);
		// アイテムデータ読込
		loading_data_list[(int)eDataType.MstItem] = DataLoader.LoadItemMstData(version_info.item);
		// 広告制御用データ読込
		loading_data_list[(int)eDataType.MstInterstitialAd] = DataLoader.LoadInterstitialAdMstData(version_info.interstitial_ad);

		// サモランランキング表示期間Mstデータ読込
		loading_data_list[(int)eDataType.MstSummonersRanking] = DataLoader.LoadSummonersRankingMstData(version_info.summoners_ranking);
		
		// フレンドポイント増量キャンペーンMstデータ読込
		loading_data_list[(int)eDataType.MstFriendPointCampaign] = DataLoader.LoadFriendPointCampaignMstData(version_info.friend_point_campaign_mst);
		
		// ギルドアクティビティマスターデータ読込
		loading_data_list[(int)eDataType.MstGuildActivity] = DataLoader.LoadGuildActivityMstData(version_info.guild);
		// エンブレムマスターデータ読込
		loading_data_list[(int)eDataType.MstEmblem] = DataLoader.LoadEmblemMstData(version_info.emblem);
		
		// ResourceInfo
		// HomeInfoにあかさずにマスタをさきにとる
		loading_data_list[(int)eDataType.MstResourceInfo] = DataLoader.LoadResourceInfo(version_info.resource);
	}
	
	// バトルで必要なデータをローディングする
	public static void InitBattleData()
	{
		// Clears and refills only the battle range, so the boot and master slots keep their state
		// while battle data loads.
		for(int i = (int)eDataType.MapInfo; i <= (int)eDataType.EnemyInfo; i++)
		{
			loading_data_list[i] = null;
		}
		// マップデータ読込
		loading_data_list[(int)eDataType.MapInfo] = DataLoader.LoadMapData();
		// エネミーデータ読込
		loading_data_list[(int)eDataType.EnemyInfo] = DataLoader.LoadEnesetData();
	}
	
	// 永続的なデータをセットする
	public static void SetSaveData()
	{
		// Without loaded settings nothing is applied, including the URL scheme lobby that is
		// reflected at the end.
		if(option == null){
			return;
		}

		// オプションファイルを読み込んでサウンド設定
		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.SetBgmVolume(option.bgm_volume);
		soundManager.SetSeVolume(option.se_volume);
		soundManager.SetVoiceVolume(option.cv_volume);
		
		// The saved lobby, area and world are restored first and the URL scheme is reflected last,
		// so a lobby given by URL overrides the saved one.
		joinLobbyId = option.last_join_lobby_id;
		joinLobbyPass = option.last_join_lobby_pass;
		areaMstId = option.last_select_area_id;
		worldId = option.last_select_world_id;

		reflectUrlScemeLobyParam();

	}
	
	// 読み込みに成功すればtrue
	public static bool IsReadyBootData()
	{
		// True only once every slot in the boot range is loaded without error. Because load_count
		// never exceeds all_count, any missing or failed slot keeps the rate below 1.
		float rate = GetLoadingBootDataRate();
		bool result = false;
		if(rate >= 1.0f){
			result = true;
		}
		return result;
	}
	
	// マスターデータの読み込みに成功すればtrue
	public static bool IsReadyMasterData()
	{
		// Same test over the master range, BootDataBgn to MstResourceInfo inclusive.
		float rate = GetLoadingMaterDataRate();
		bool result = false;
		if(rate >= 1.0f){
			result = true;
		}
		return result;
	}
	
	// バトルデータの読み込みに成功すればtrue
	public static bool IsReadyBattleData()
	{
		// Same test over the battle range, MapInfo to EnemyInfo inclusive.
		float rate = GetLoadingBattleDataRate();
		bool result = false;
		if(rate >= 1.0f){
			result = true;
		}
		return result;
	}
	
	// 読み込みに失敗すればtrue
	public static bool IsLoadBootDataError()
	{
		// Boot errors are checked over BootDataBgn to FriendPlayer, the same range that
		// GetLoadingBootDataRate uses.
		int range_min = (int)eDataType.BootDataBgn;
		int range_max = (int)eDataType.FriendPlayer;
		return IsLoadDataError(range_min, range_max);
	}
	
	// マスターデータの読み込みに失敗すればtrue
	public static bool IsLoadMasterDataError()
	{
		int range_min = (int)eDataType.BootDataBgn;
		int range_max = (int)eDataType.MstResourceInfo;
		return IsLoadDataError(range_min, range_max);
	}
	
	// バトルデータの読み込みに失敗すればtrue
	public static bool IsLoadBattleDataError()
	{
		int range_min = (int)eDataType.MapInfo;
		int range_max = (int)eDataType.EnemyInfo;
		return IsLoadDataError(range_min,range_max);
	}
	
	// 指定の範囲の中でエラーがあればtrue
	public static bool IsLoadDataError(int range_min, int range_max)
	{
		// Null slots, such as ones cleared and not yet refilled, do not count as errors. The scan
		// stops at the first slot whose m_is_error is set.
		for(int i = range_min; i <= range_max; i++)
		{
			if(loading_data_list[i] != null)
			{
				// エラー条件を満たしていればtrue
				if(loading_data_list[i].m_is_error)
				{
					return true;
				}		
			}
		}
		
		return false;
	}
	
	// 起動データを読み込んだ比率(0.0f～1.0f)
	public static float GetLoadingBootDataRate()
	{
		int range_min = (int)eDataType.BootDataBgn;
		int range_max = (int)eDataType.FriendPlayer;
		return GetLoadingDataRate(range_min,range_max);
	}
	
	// マスターデータを読み込んだ比率(0.0f～1.0f)
	public static float GetLoadingMaterDataRate()
	{
		int range_min = (int)eDataType.BootDataBgn;
		int range_max = (int)eDataType.MstResourceInfo;
		return GetLoadingDataRate(range_min,range_max);
	}
	
	// バトルに必要なデータを読み込んだ比率(0.0f～1.0f)
	public static float GetLoadingBattleDataRate()
	{
		int range_min = (int)eDataType.MapInfo;
		int range_max = (int)eDataType.EnemyInfo;
		return GetLoadingDataRate(range_min, range_max);
	}

	// 指定の範囲のデータを読み込んだ比率(0.0f～1.0f)
	private static float GetLoadingDataRate(int range_min, int range_max)
	{
		// 指定された範囲のデータがいくつあるか
		int all_count = 0;
		// 無事に読み込まれたデータ数
		int load_count = 0;
		
		// Every index in the inclusive range counts toward all_count even when its slot is null,
		// so an unstarted load holds the rate down instead of being skipped.
		for(int i = range_min; i <= range_max; i++)
		{
			++all_count;
			if(loading_data_list[i] != null)
			{
				// 読み込み完了かつエラーでなければ数える
				if(loading_data_list[i].m_is_ready && !loading_data_list[i].m_is_error){
					++load_count;
				}
			}
		}
		
		// Example: a range of 4 slots with 3 ready and error-free gives 3/4 = 0.75. If range_min
		// is greater than range_max, the result is 0/0, which is NaN in float arithmetic and fails
		// the >= 1.0f test in the IsReady methods.
		float rate = (float)load_count / (float)all_count;
		return rate;
	}

	/// <summary>
	/// Reads the version number for one master type from a MstDataVersion; the unit master is keyed
	/// by BootDataBgn. Returns -1 when version is null, and also for an unhandled type after the
	/// assertion fails.
	/// </summary>
	public static long GetMasterVersion(eDataType type, MstDataVersion version)
	{
		long version_no = -1;

		if(version != null)
		{
			switch(type)
			{
			case eDataType.BootDataBgn:
				version_no = version.unit;
				break;

			case eDataType.MstSkill:
				version_no = version.skill;
				break;

			case eDataType.MstReaction:
				version_no = version.reaction;
				break;

			case eDataType.MstField:
				version_no = version.field;
				break;

			case eDataType.MstConfig:
				version_no = version.config;
				break;

			case eDataType.MstCatalog:
				version_no = version.catalog;
				break;

			case eDataType.MstInterstitialAd:
				version_no = version.interstitial_ad;
				break;

			case eDataType.MstItem:
				version_no = version.item;
				break;

			case eDataType.MstResourceInfo:
				version_no = version.resource;
				break;

			case eDataType.MstSummonersRanking:
				version_no = version.summoners_ranking;
				break;

			case eDataType.MstFriendPointCampaign:
				version_no = version.friend_point_campaign_mst;
				break;

			case eDataType.MstGuildActivity:
				version_no = version.guild;
				break;
			case eDataType.MstEmblem:
				version_no = version.emblem;
				break;

			default:
				DebugUtils.Assert(false, "case 文追加して～");
			break;
			}
		}

		return version_no;
	}

	/// <summary>
	/// Builds a MstDataVersion from the mst_version of each loaded master, for types from
	/// BootDataBgn up to but not including MstResourceInfo. Each master field read here must be
	/// non-null, or reading its mst_version throws.
	/// </summary>
	public static MstDataVersion GetMstVersionInfo()
	{
		MstDataVersion ret = new MstDataVersion();

		for(int i = (int)eDataType.BootDataBgn; i < (int)eDataType.MstResourceInfo; i++)
		{
			switch((eDataType)i)
			{
			case eDataType.BootDataBgn:
				ret.unit = unit.mst_version.unit;
				break;

			case eDataType.MstSkill:
				ret.skill = skill.mst_version.skill;
				break;

			case eDataType.MstReaction:
				ret.reaction = reaction.mst_version.reaction;
				break;

			case eDataType.MstField:
				ret.field = field.mst_version.field;
				break;

			case eDataType.MstConfig:
				ret.config = config.mst_version.config;
				break;

			case eDataType.MstCatalog:
				ret.catalog = catalog.mst_version.catalog;
				break;

			case eDataType.MstInterstitialAd:
				ret.interstitial_ad = interstitial_ad.mst_version.interstitial_ad;
				break;

			case eDataType.MstItem:
				ret.item = item.mst_version.item;
				break;

			case eDataType.MstResourceInfo:
				ret.resource = unit.mst_version.resource;
				break;

			case eDataType.MstGuildActivity:
				ret.guild = guild.mst_version.guild;
				break;

			case eDataType.MstFriendPointCampaign:
				ret.friend_point_campaign_mst = friendPointCampaign.mst_version.friend_point_campaign_mst;
				break;
		
			case eDataType.MstSummonersRanking:
				ret.summoners_ranking = summonersRanking.mst_version.summoners_ranking;
				break;

			case eDataType.MstEmblem:
				ret.emblem = emblem.mst_version.emblem;
				break;

			default:
				DebugUtils.Assert(false, "case 文追加して～");
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// With no argument, reports whether any flag from index 0 up to but not including
	/// MstResourceInfo is set. With a type, it asserts that the type is in the master range and
	/// checks only that flag.
	/// </summary>
	public static bool IsMasterDataVersionChange(eDataType? mst_type = null)
	{
		bool _version_changed = false;
		if(!mst_type.HasValue){
			//指定なしの場合は全マスターを対象
			for(int i = 0; i < (int)eDataType.MstResourceInfo; i++)
			{
				if(mst_version_change[i]==true){
					_version_changed = true;
				}
			}
		}else {
			//指定マスターのみ対象
			eDataType type = mst_type.Value;

			DebugUtils.Assert(eDataType.BootDataBgn <= type && type <= eDataType.MstResourceInfo, "マスターバージョンタイプではない！");

			if(mst_version_change[(int)type]==true){
				_version_changed = true;
			}
		}
		return _version_changed;
	}

	// マスタバージョンが変更されているか
	public static bool UpdateMstDataVersion(MstDataVersion mst_version)
	{
		// A null mst_version returns false and leaves mst_version_change untouched, so flags from
		// an earlier call stay as they were.
		bool ret = false;

		if(mst_version != null)
		{
			// Only the masters (BootDataBgn up to MstResourceInfo) are compared.
			for(int i = (int)eDataType.BootDataBgn; i < (int)eDataType.MstResourceInfo; i++)
			{
				// A type is flagged when the held master's version differs from the incoming one.
				// Example: held skill version 3 and incoming 4 set the MstSkill flag and make the
				// result true.
				long version_version = GetMasterVersion((eDataType)i, mst_version);
				bool equal = CheckMstDataVersion((eDataType)i, version_version);

				mst_version_change[i] = equal ? false : true;
				ret |= mst_version_change[i];
			}
		}
		return ret;
	}
	/// <summary>
	/// Clears the same index span that IsMasterDataVersionChange scans when called without an
	/// argument.
	/// </summary>
	public static void ResetMstDataVersionChange()
	{
		for(int i = 0; i < (int)eDataType.MstResourceInfo; i++)
		{
			mst_version_change[i] = false;
		}
	}

	/// <summary>
	/// Returns true when the held data matches version_no, and also when that master or its
	/// mst_version is null, so a master not yet loaded is never flagged as changed. MstResourceInfo
	/// compares through resource.GetVersion() instead of a mst_version field, and an unhandled type
	/// returns false after the assertion.
	/// </summary>
	private static bool CheckMstDataVersion(eDataType type, long version_no)
	{
		bool ret = false;
		switch(type)
		{
		case eDataType.BootDataBgn:
			ret = (unit == null || unit.mst_version == null || unit.mst_version.unit == version_no);
			break;

		case eDataType.MstSkill:
			ret = (skill == null || skill.mst_version == null || skill.mst_version.skill == version_no);
			break;

		case eDataType.MstReaction:
			ret = (reaction == null || reaction.mst_version == null || reaction.mst_version.reaction == version_no);
			break;

		case eDataType.MstField:
			ret = (field == null || field.mst_version == null || field.mst_version.field == version_no);
			break;

		case eDataType.MstConfig:
			ret = (config == null || config.mst_version == null || config.mst_version.config == version_no);
			break;

		case eDataType.MstCatalog:
			ret = (catalog == null || catalog.mst_version == null || catalog.mst_version.catalog == version_no);
			break;

		case eDataType.MstInterstitialAd:
			ret = (interstitial_ad == null || interstitial_ad.mst_version == null || interstitial_ad.mst_version.interstitial_ad == version_no);
			break;

		case eDataType.MstItem:
			ret = (item == null || item.mst_version == null || item.mst_version.item == version_no);
			break;

		case eDataType.MstResourceInfo:
			ret = resource == null || resource.GetVersion() == version_no;
			break;

		case eDataType.MstGuildActivity:
			ret = (guild == null || guild.mst_version == null || guild.mst_version.guild == version_no);
			break;

		case eDataType.MstFriendPointCampaign:
			ret = (friendPointCampaign == null || friendPointCampaign.mst_version == null || friendPointCampaign.mst_version.friend_point_campaign_mst == version_no);
			break;

		case eDataType.MstSummonersRanking:
			ret = (summonersRanking == null || summonersRanking.mst_version == null || summonersRanking.mst_version.summoners_ranking == version_no);
			break;

		case eDataType.MstEmblem:
			ret = (emblem == null || emblem.mst_version == null || emblem.mst_version.emblem == version_no);
			break;
			
		default:
			DebugUtils.Assert(false, "case 文追加して～");
		break;
		}

		return ret;
	}
}
