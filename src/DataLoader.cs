/*
 * Loads game data of each eDataType into the static DataManager fields through a short-lived
 * DataLoader component. Each static Load method creates a loader on its own GameObject and returns
 * the loader's LoadData object at once. Callbacks later fill in that same object, so callers poll
 * m_is_ready and m_is_error. Player and battle data come straight from a web request, and home
 * data does so only when it has expired. Option data comes from a local save, and master data
 * comes from the local cache unless it is missing or its version differs from the requested one.
 * On success the callback stores the result, sets End and calls SetDataToDataManager; on failure
 * it sets Invalid, and in both cases Update then destroys the loader.
 */
using System.Text;
using RENLELIA.System.Data.Structure.SummonersRanking;
using UnityEngine;

/// <summary>
/// ダウンロードするデータの種類を定義.
/// </summary>
public enum eDataType
{
	Invalid	= -1,				// 無効.

	/// <summary>
	/// Several members share a value: BattleDataBgn and Map are both 0, DataBgn and User are 2, and
	/// BootDataBgn, Unit and MstUnit are 6, so a switch can name only one of each group and any of
	/// the names selects that case.
	/// </summary>
	BattleDataBgn,				// 戦闘データ始まり.
	// Battle配下.
	Map = BattleDataBgn,		// マップデータ.
	Eneset,						// 敵セットデータ.

	DataBgn,					// データ始まり.
	// Data配下.
	User = DataBgn,				// ユーザー情報.
	Friend,						// フレンド情報.
	Home,						// ホーム情報.
	Option,						// オプション.

	BootDataBgn,				// 起動データ始まり.
	// BootData配下.
	Unit = BootDataBgn,			// ユニットマスター.
	MstUnit = Unit,				// ユニットマスター(DataManager の読み込み枠の呼び名).
	MstSkill,					// スキルマスター.
	MstReaction,				// リアクションマスター.
	MstField,					// フィールドマスター.
	MstConfig,					// 設定マスター.
	MstCatalog,					// カタログマスター.
	MstResourceInfo,			// リソースinfoマスター.
    MstItem,                    // アイテムマスター.
    MstFriendPointCampaign,     // フレンドポイントキャンペーンマスター.
    MstInterstitialAd,          // インタースティシャル広告
    MstSummonersRanking,        // サモナーズランキング.
    MstGuildActivity,           // ギルド活動実績.
    /// <summary>
    /// MstEmblem is 18, the last master type; the loader-slot names after it (19 to 23) have no
    /// case in any DataLoader switch, so passing one makes SetDataToDataManager assert and both
    /// lookup methods log an error.
    /// </summary>
    MstEmblem,                  // エンブレム.

	// DataManager の読み込み枠: 起動データ(マスタ～FriendPlayer), ホーム, 戦闘データ(MapInfo～EnemyInfo).
	UnitPlayer,					// ユーザー情報.
	FriendPlayer,				// フレンド情報.
	HomeInfo,					// ホーム情報.
	MapInfo,					// マップデータ.
	EnemyInfo,					// 敵セットデータ.
};

/// <summary>
/// データのパース・読み込み処理.
/// </summary>
public class DataLoader : MonoBehaviour
{
	/// <summary>
	/// ロード状態.
	/// </summary>
	public enum LoadStatus
	{
		Invalid = -1,
		Wait = 0,	// 待機中.
		IsLoading,	// ロード中.
		Error,		// エラー.
		End,		// ロード終了.
	}

	/// <summary>
	/// Update reads this every frame, and End or Invalid destroys the loader, so it is set only as
	/// the last step of recording a result or an error.
	/// </summary>
	public LoadStatus m_status;							// ロードの状態.
	private eDataType m_data_type = eDataType.Invalid;	// データタイプ.
	/// <summary>
	/// This is the one LoadData each Load method hands back; callbacks fill this same instance in
	/// place, which is how the caller sees the result, so it must not be replaced once returned.
	/// </summary>
	private LoadData m_data = new LoadData();			// データデータ.
	private System.DateTime m_start = TimeUtil.Now;		// ロード時刻.

	/// <summary>
	/// ロードしているタイプ取得.
	/// </summary>
	public eDataType GetDataType()
	{
		return m_data_type;
	}

	/// <summary>
	/// ロード状態取得.
	/// </summary>
	public LoadStatus GetLoadStatus()
	{
		return m_status;
	}

	/// <summary>
	/// Runs when CreateInstance adds the component, so every loader object appears as "DataLoader"
	/// in the hierarchy.
	/// </summary>
	private void Awake()
	{
		gameObject.name = this.GetType().ToString();
	}

	/// <summary>
	/// Each load gets its own GameObject; DontDestroyOnLoad keeps it, and the loader its pending
	/// callback writes to, alive across scene loads until Update destroys it.
	/// </summary>
	private static DataLoader CreateInstance()
	{
		GameObject gameObject = new GameObject();
		Object.DontDestroyOnLoad(gameObject);
		return gameObject.AddComponent<DataLoader>();
	}

	private void Update()
	{
		switch (m_status)
		{
		// The loader object destroys itself once loading ends, whether by success (End) or
		// error (Invalid); an Error status keeps the object alive, as do Wait and IsLoading.
		case LoadStatus.End:
		case LoadStatus.Invalid:
			Object.Destroy(gameObject);
			break;
		}
	}

	/// <summary>
	/// DataManagerにデータを設定.
	/// </summary>
	private void SetDataToDataManager()
	{
		// The result goes into the DataManager field chosen by m_data_type, so that type must be
		// set before any callback runs; each cast uses as, so a result of another class leaves the
		// field null rather than throwing.
		switch (m_data_type)
		{
			// BootDataBgn has the same value as Unit, so this case serves LoadUnitMstData.
			case eDataType.BootDataBgn:		DataManager.unit					= m_data.m_data	as daUnit;
				break;
			case eDataType.MstSkill:		DataManager.skill					= m_data.m_data	as daSkill;
				break;
			case eDataType.MstReaction:		DataManager.reaction				= m_data.m_data	as daReaction;
				break;
			case eDataType.MstField:		DataManager.field					= m_data.m_data	as daField;
				break;
			case eDataType.MstConfig:		DataManager.config					= m_data.m_data	as daConfig;
				break;
			case eDataType.MstCatalog:		DataManager.catalog					= m_data.m_data	as daCatalog;
				break;
            case eDataType.MstInterstitialAd:DataManager.interstitial_ad        = m_data.m_data as daInterstitialAd;
                break;
			case eDataType.MstResourceInfo:	DataManager.resource				= m_data.m_data	as daResourceInfo;
				break;
			case eDataType.MstItem:			DataManager.item					= m_data.m_data as daItem;
				break;
            case eDataType.MstFriendPointCampaign: DataManager.friendPointCampaign = m_data.m_data as daFriendPointCampaign;
                break;
            case eDataType.MstSummonersRanking: DataManager.summonersRanking    = m_data.m_data as daSummonersRanking;
                break;
            case eDataType.MstEmblem:       DataManager.emblem                  = m_data.m_data as daEmblem;
                break;
            // DataBgn equals User, so this is the case for LoadUserData.
            case eDataType.DataBgn:			DataManager.user					= m_data.m_data	as daUser;
                break;
			case eDataType.Friend:			DataManager.friend					= m_data.m_data as daFriend;
				break;
			case eDataType.Home:			DataManager.home					= m_data.m_data	as daHome;
				break;
			// BattleDataBgn equals Map, so LoadMapData's response lands here as daStageInfo.
			case eDataType.BattleDataBgn:	DataManager.stageInfo				= m_data.m_data	as daStageInfo;
				break;
			case eDataType.Eneset:			DataManager.eneset					= m_data.m_data	as daEneset;
				break;
			case eDataType.Option:			DataManager.option					= m_data.m_data	as daLocalSave;
				break;
            case eDataType.MstGuildActivity:      DataManager.guild               = m_data.m_data as daGuild;
                break;
			default:
				DebugUtils.Assert(false, "case 文追加して～");
				break;
		}
	}

	// プレイヤーデータロード処理.
	public static LoadData LoadUserData(bool check_mst_data = true)
	{
		// 一旦クリア.
		DataManager.user = null;

		// インスタンス生成.
		DataLoader loader = CreateInstance();

		// ダウンロードを開始する.
		return loader.UpdateData<daUser>(eDataType.DataBgn, check_mst_data);
	}

	// フレンドデータロード処理.
	public static LoadData LoadFriendData(bool check_mst_data = true)
	{
		// 一旦クリア.
		DataManager.friend = null;

		// インスタンス生成.
		DataLoader loader = CreateInstance();

		// ダウンロードを開始する.
		return loader.UpdateData<daFriend>(eDataType.Friend, check_mst_data);
	}

	// ホーム情報取得処理.
	public static LoadData LoadHomeData()
	{
		// インスタンス生成.
		DataLoader loader = CreateInstance();

		// 1日を過ぎているのかチェック.
		bool update = false;
		// Home data is reused until one GetOneDay span after its access time: with an access time
		// of 1000 and a day of 86400, a now of 87399 keeps it and 87400 or later starts a
		// download.
		long time = TimeUtil.GetUnixtime(TimeUtil.Now);
		if(DataManager.home == null || time >= DataManager.home.GetAccsessTime() + TimeUtil.GetOneDay())
		{
			update = true;
		}

		// データ取得.
		LoadData data = null;
		if(update)
		{
			// 一旦クリアする.
			DataManager.home = null;

			//ダウンロードを開始する.
			data = loader.UpdateData<daHome>(eDataType.Home, true);
		}
		else
		{
			// Cached path: the returned LoadData is already ready and points at the existing
			// DataManager.home, so no request is sent and SetDataToDataManager is not needed; End
			// lets Update destroy the unused loader, whose m_data_type stays Invalid.
			data				= new LoadData();
			data.m_is_ready		= true;
			data.m_data			= DataManager.home;
			loader.m_data		= data;
			loader.m_status		= LoadStatus.End;
		}

		// In the download path this LoadData is not ready yet; in the cached path it is ready
		// already.
		return data;
	}

	// マップデータロード処理.
	public static LoadData LoadMapData()
	{
		// 一旦クリアする.
		DataManager.stageInfo = null;

		// インスタンス生成.
		DataLoader loader = CreateInstance();

		// ダウンロードを開始する.
		return loader.UpdateData<daStageInfo>(eDataType.BattleDataBgn);
	}

	// 敵セットデータロード処理.
	public static LoadData LoadEnesetData()
	{
		// 一旦クリアする.
		DataManager.eneset = null;

		// インスタンス生成.
		DataLoader loader = CreateInstance();

		// ダウンロードを開始する.
		return loader.UpdateData<daEneset>(eDataType.Eneset);
	}

	/// <summary>
	/// オプションデータロード処理.
	/// </summary>
	public static LoadData LoadOptionData()
	{
		DataManager.option = null;
		DataLoader loader = CreateInstance();
		loader.m_data_type = eDataType.Option;
		loader.m_status = LoadStatus.IsLoading;
		// The save is keyed by the login's local cache token, or by the LoginManager data cache
		// key when that token is null or empty.
		string cache_key = DataManager.login.local_cache_token;
		if (string.IsNullOrEmpty(cache_key)) {
			LoginManager login_manager = Singleton<LoginManager>.GetInstance();
			cache_key = login_manager.GetDataCacheKey();
		}
		// Option data is read only from the local save path, never from the server;
		// GetDataClassType gives daLocalSave as the class to read it into.
		DataCache.GetCacheByThread("SaveData/config", cache_key, GetDataClassType(eDataType.Option), delegate(LoadCache cache_data) {
			// On a cache error a default daLocalSave is made, given the cache key and written back
			// under the same path and key, so a later load reads it from the cache.
			if (cache_data.m_error) {
				daLocalSave data = new daLocalSave();
				data.SetCacheKey(cache_key);
				loader.m_data.m_data = data;
				loader.m_data.m_is_ready = true;
				DataCache.SaveCacheByThread(data.GetByteData(), "SaveData/config", cache_key);
			} else {
				daLocalSave data2 = cache_data.m_data as daLocalSave;
				data2.SetCacheKey(cache_key);
				loader.m_data.m_data = data2;
				loader.m_data.m_is_ready = true;
			}
			// m_data_type was set to Option before the read, so the result goes into
			// DataManager.option; End comes after the data is in place.
			loader.SetDataToDataManager();
			loader.m_status = LoadStatus.End;
		});
		// Returned before the cache callback runs; the caller waits on m_is_ready.
		return loader.m_data;
	}

	// マスターデータロード処理.
	public static LoadData LoadUnitMstData(long version_no)
	{
		// 一旦クリアする.
		DataManager.unit = null;

		// インスタンス生成.
		DataLoader loader = CreateInstance();

		// ダウンロードを開始する.
		return loader.UpdateMstData<daUnit>(eDataType.BootDataBgn, version_no);
	}

	// スキルマスタデータロード処理.
	public static LoadData LoadSkillMstData(long version_no)
	{
		// 一旦クリアする.
		DataManager.skill = null;
		
		// インスタンス生成.
		DataLoader loader = CreateInstance();
		
		// ダウンロードする.
		return loader.UpdateMstData<daSkill>(eDataType.MstSkill, version_no);
	}

	// リアクションマスタデータロード処理.
	public static LoadData LoadReactionMstData(long version_no)
	{
		// 一旦クリアする.
		DataManager.reaction = null;
		
		// インスタンス生成.
		DataLoader loader = CreateInstance();
		
		// ダウンロードする.
		return loader.UpdateMstData<daReaction>(eDataType.MstReaction, version_no);
	}

	// フィールドマスタデータロード処理.
	public static LoadData LoadFieldMstData(long version_no)
	{
		// 一旦クリアする.
		DataManager.field = null;
		
		// インスタンス生成.
		DataLoader loader = CreateInstance();
		
		// ダウンロードする.
		return loader.UpdateMstData<daField>(eDataType.MstField, version_no);
	}

	// 設定マスタデータロード処理.
	public static LoadData LoadConfigMstData(long version_no)
	{
		// 一旦クリアする.
		DataManager.config = null;
		
		// インスタンス生成.
		DataLoader loader = CreateInstance();
		
		// ダウンロードする.
		return loader.UpdateMstData<daConfig>(eDataType.MstConfig, version_no);
	}

	// カタログマスタデータロード処理.
	public static LoadData LoadCatalogMstData(long version_no)
	{
		// 一旦クリアする.
		DataManager.catalog = null;
		
		// インスタンス生成.
		DataLoader loader = CreateInstance();
		
		// ダウンロードする.
		return loader.UpdateMstData<daCatalog>(eDataType.MstCatalog, version_no);
	}

	// アイテムマスタデータロード処理.
	public static LoadData LoadItemMstData(long version_no)
	{
		// 一旦クリアする.
		DataManager.item = null;
		
		// インスタンス生成.
		DataLoader loader = CreateInstance();
		
		// ダウンロードする.
		return loader.UpdateMstData<daItem>(eDataType.MstItem, version_no);
	}

    //インタースティシャル広告マスターデータのロード処理
    public static LoadData LoadInterstitialAdMstData(long version_no)
    {
        //一旦クリアする
        DataManager.interstitial_ad = null;

        // Each master loader clears its field first, and only success writes it back, so after a
        // failed load the DataManager field stays null.
        DataLoader loader = CreateInstance();

        //ダウンロードする
        return loader.UpdateMstData<daInterstitialAd>(eDataType.MstInterstitialAd, version_no);
    }

    //フレンドポイントキャンペーンマスターデータのロード処理.
    public static LoadData LoadFriendPointCampaignMstData(long version_no)
    {
        // 一旦クリアする.
        DataManager.friendPointCampaign = null;

        // インスタンス生成.
        DataLoader loader = CreateInstance();
		
        // ダウンロードする.
        return loader.UpdateMstData<daFriendPointCampaign>(eDataType.MstFriendPointCampaign, version_no);
    }

    //サモナーズランキングマスターデータのロード処理.
    public static LoadData LoadSummonersRankingMstData(long version_no)
    {
        // 一旦クリアする.
        DataManager.summonersRanking = null;

        // インスタンス生成.
        DataLoader loader = CreateInstance();
		
        // ダウンロードする.
        return loader.UpdateMstData<daSummonersRanking>(eDataType.MstSummonersRanking, version_no);
    }

    //ギルド活動実績データのロード処理
    public static LoadData LoadGuildActivityMstData(long version_no)
    {
        //一旦クリアする
        DataManager.guild = null;

        // version_no is the version the cached copy must match exactly for UpdateMstData to reuse
        // it instead of downloading.
        DataLoader loader = CreateInstance();

        //ダウンロードする
        return loader.UpdateMstData<daGuild>(eDataType.MstGuildActivity, version_no);
    }

    // エンブレムマスターデータロード処理.
    public static LoadData LoadEmblemMstData(long version_no)
    {
        // 一旦クリアする.
        DataManager.emblem = null;

        // インスタンス生成.
        DataLoader loader = CreateInstance();

        // ダウンロードを開始する.
        return loader.UpdateMstData<daEmblem>(eDataType.MstEmblem, version_no);
    }

	// リソースinfoデータロード処理.
	public static LoadData LoadResourceInfo(long version_no)
	{
		// 一旦クリアする.
		DataManager.resource = null;

		// インスタンス生成.
		DataLoader loader = CreateInstance();

		// 状態を設定.
		loader.m_status = LoadStatus.IsLoading;

		// The type must be set before the callbacks run, because SetDataToDataManager reads it to
		// pick DataManager.resource; this master goes through ResourceCache and ResourceManager
		// rather than DataCache and a web API path.
		loader.m_data_type = eDataType.MstResourceInfo;

		ResourceCache.GetVersionFile("flist.fbin", version_no, delegate (LoadResCache ret) 
		{
			// On a version-cache hit ret.m_data is stored unchanged; SetDataToDataManager casts it
			// to daResourceInfo, so any other class leaves DataManager.resource null.
			if (ret.m_error == false)
			{
				loader.m_data.m_data		= ret.m_data;
				loader.m_data.m_is_ready	= true;
				loader.m_status				= LoadStatus.End;
				loader.SetDataToDataManager();
			}
			else
			{
				// On a cache error the list file is loaded through ResourceManager, converted and
				// parsed here instead.
				ResourceManager rm = Singleton<ResourceManager>.GetInstance();
				rm.LoadBinaryData("flist.fbin", delegate (ResourceData resource_data)
				{
					byte[] data = resource_data.m_binary_data;
					// The conversion returns null on failure, which the check below turns into an
					// error result.
					data = ResourceObfuscation.ConvertFlistToRaw(data);

					// A failed conversion reports an error with DataManager.resource left null,
					// and the Invalid status lets Update destroy the loader object.
					if (data == null) {
						loader.m_data.m_is_error	= true;
						loader.m_data.m_is_ready	= true;
						loader.m_status = LoadStatus.Invalid;
						return;
					}

					daResourceInfo mstData = new daResourceInfo();
					// The converted bytes are decoded as UTF-8 text and parsed into a new
					// daResourceInfo.
					mstData.ParseInfoData(Encoding.UTF8.GetString(data));

					loader.m_data.m_data		= mstData; // ロードに成功したらデータを保存.
					loader.m_data.m_is_ready	= true;
					loader.m_status				= LoadStatus.End;
					loader.SetDataToDataManager();
					// The bytes saved are the ones loaded, before conversion, and the save happens
					// after DataManager.resource is already set.
					ResourceCache.SaveVersionFile(resource_data.m_binary_data,"flist.fbin");
				}, true, false);
			}
		});
		return loader.m_data;
	}

	/// <summary>
	/// ダウンロードを開始する.
	/// </summary>
	private LoadData UpdateData<T>(eDataType type, bool check_mst_data = true) where T : new()
	{
		NetworkManager net = Singleton<NetworkManager>.GetInstance();

		// Set before the request because the response callback reads it through
		// SetDataToDataManager.
		m_data_type = type;

		// ダウンロード開始.
		string url = GetDataRequestURL(type);
		m_status = LoadStatus.IsLoading;

		// 通信.
		WebAPIRequestBase request = new WebAPIRequestBase();
		request.SetAutoRetryCount (-1);
		// CheckMstDataFlag passes the caller's check_mst_data on to the request; LoadMapData and
		// LoadEnesetData leave it at the default true.
		request.CheckMstDataFlag = check_mst_data;
		// T is the response class handed to WebAPIRequest; the response is later cast to the class
		// SetDataToDataManager expects for this type, so a different T leaves the DataManager
		// field null.
		WebAPIRequest.Request<T>(
			url, 
			request,
			delegate(WebAPIResponseBase response)
			{
				WebAPIResponseBase data = response;

				if(data.IsOk() == true)
				{
					// 成功したので処理終了.
					m_data.m_data		= data; // ロードに成功したらデータを保存.
					m_data.m_is_ready	= true;
					m_status			= LoadStatus.End;
					SetDataToDataManager(); // データ設定.
				}
				else
				{
					// エラーなら終了.
					m_data.m_is_error	= true;
					m_data.m_is_ready	= true;
					m_data.m_err_msg	= data.err_msg;
					m_data.m_result		= data.result;
					m_status			= LoadStatus.Invalid;
				}
			}
		);

		return m_data;
	}

	// マスタダウンロードを開始する.
	private LoadData UpdateMstData<T>(eDataType type, long version_no) where T : new()
	{
		m_data_type = type;

		// ロード状態へ移行.
		m_status = LoadStatus.IsLoading;

		// キャッシュにデータがあるかどうか.
		string url = GetDataRequestURL(type);
		// Cached masters are keyed by the request path plus the login's local cache token, the
		// same pair DownloadMstData saves under.
		string cache_key = DataManager.login.local_cache_token;
		DataCache.GetCacheByThread(url, cache_key, GetDataClassType(type), delegate(LoadCache cache_data)
		{
			// With DataConfig.UseLocalCacheData off, every cache read counts as a miss and the
			// master is always downloaded.
			if (DataConfig.UseLocalCacheData == false) {
				cache_data.m_error = true;
			}
			if(cache_data.m_error)
			{
				DownloadMstData<T>(url);
			}
			else
			{
				WebAPIResponseBase data = cache_data.m_data as WebAPIResponseBase;
                // A cached object that is not a WebAPIResponseBase is treated like a miss.
                if (data == null)
                {
                    DownloadMstData<T>(url);
                    return;
                }

				// バージョンが等しいなら処理終了.
                long c_ver = DataManager.GetMasterVersion(type, data.mst_version);
				if(DLEF.DataLoader)Debug.Log("data type:" + m_data_type + "\n c_ver:" + c_ver + " s_ver:" + version_no);
				// GetMasterVersion gives the cached version from the type and stored mst_version;
				// only an exact match reuses the cache, so with version_no 12 a cached 12 is used
				// while 11 or 13 both download again.
				if(c_ver == version_no)
				{
					// 成功したので処理終了.
					m_data.m_data		= cache_data.m_data; // ロードに成功したらデータを保存.
					m_data.m_is_ready	= true;
					m_status			= LoadStatus.End;
					// CheckData runs on the cached response before it is published to DataManager.
					data.CheckData();
					SetDataToDataManager(); // データ設定.
				}
				else
				{
					// バージョンが違うのでダウンロード.
					DownloadMstData<T>(url);
				}
			}
		});
		return m_data;
	}

	/// <summary>
	/// マスタのダウンロード開始.
	/// </summary>
	private void DownloadMstData<T>(string url) where T : new()
	{
		NetworkManager net = Singleton<NetworkManager>.GetInstance();

		// キャッシュのデータを引く情報.
		string cache_key = DataManager.login.local_cache_token;

		// 通信.
		WebAPIRequestBase request = new WebAPIRequestBase();
		request.SetAutoRetryCount (-1);
		// The cache key was read when this request started, so the response is saved under that
		// token even if it changes before the reply.
		WebAPIRequest.Request<T>(
			url,
			request,
			delegate(WebAPIResponseBase response)
			{
				WebAPIResponseBase data = response;

				if(data.IsOk() == true)
				{
					// The response is written to the cache only when NetworkConfig.HttpConnection
					// is set; otherwise the cache keeps whatever it held before.
					if (NetworkConfig.HttpConnection) {
						DataCache.SaveCacheByThread(response.GetByteData(), url, cache_key);
					}
					m_data.m_data		= data; // ロードに成功したらデータを保存.
					m_data.m_is_ready	= true;
					m_status			= LoadStatus.End;
					SetDataToDataManager(); // データ設定.
				}
				else
				{
					// エラーなら終了.
					m_data.m_data		= data;
					m_data.m_err_msg	= data.err_msg;
					m_data.m_result		= data.result;
					m_data.m_is_error	= true;
					m_data.m_is_ready	= true;
					m_status			= LoadStatus.Invalid;
				}
			}
		);
	}

	/// <summary>
	/// Gives the class a cache read deserializes into for each type. Most names resolve through
	/// Type.GetType(string), which returns null when no type of that name is found, while
	/// daSummonersRanking and daEmblem use typeof. Map shares its value with BattleDataBgn.
	/// MstResourceInfo and types 19 to 23 log an error and return null.
	/// </summary>
	public static System.Type GetDataClassType(eDataType data_type) {
		System.Type type = null;
		switch (data_type) {
			case eDataType.Map:
				type = System.Type.GetType ("daMap");
				break;
			case eDataType.Eneset:
				type = System.Type.GetType ("daEneset");
				break;
			case eDataType.User:
				type = System.Type.GetType ("daUser");
				break;
			case eDataType.Friend:
				type = System.Type.GetType ("daFriend");
				break;
			case eDataType.Home:
				type = System.Type.GetType ("daHome");
				break;
			case eDataType.Option:
				type = System.Type.GetType ("daLocalSave");
				break;
			case eDataType.Unit:
				type = System.Type.GetType ("daUnit");
				break;
			case eDataType.MstSkill:
				type = System.Type.GetType ("daSkill");
				break;
			case eDataType.MstReaction:
				type = System.Type.GetType ("daReaction");
				break;
			case eDataType.MstField:
				type = System.Type.GetType ("daField");
				break;
			case eDataType.MstConfig:
				type = System.Type.GetType ("daConfig");
				break;
			case eDataType.MstCatalog:
				type = System.Type.GetType ("daCatalog");
				break;
			case eDataType.MstItem:
				type = System.Type.GetType ("daItem");
				break;
			case eDataType.MstInterstitialAd:
				type = System.Type.GetType ("daInterstitialAd");
				break;
			case eDataType.MstFriendPointCampaign:
				type = System.Type.GetType ("daFriendPointCampaign");
				break;
			case eDataType.MstSummonersRanking:
				type = typeof(daSummonersRanking);
				break;
			case eDataType.MstGuildActivity:
				type = System.Type.GetType ("daGuild");
				break;
            case eDataType.MstEmblem:
                type = typeof(daEmblem);
                break;
			default:
				Debug.LogError("data type isn't mst data:" + data_type);
				break;
		}
		return type;
	}

	/// <summary>
	/// 指定したデータを入手するためのURLを取得.
	/// </summary>
	public static string GetDataRequestURL(eDataType type)
	{
		// The relative path serves both as the request URL and as the master cache path; Option,
		// MstResourceInfo and types 19 to 23 have no case, log an error and return the empty
		// string.
		string url = string.Empty;
		switch (type)
		{
			case eDataType.BattleDataBgn:	url = "battle/battle_map";			break;
			case eDataType.Eneset:			url = "battle/eneset";				break;
			case eDataType.DataBgn:			url = "game_data/user";				break;
			case eDataType.Friend:			url = "game_data/friend";			break;
			case eDataType.Home:			url = "home/info";					break;
			case eDataType.BootDataBgn:		url = "game_mst/unit";				break;
			case eDataType.MstSkill:		url = "game_mst/skill";				break;
			case eDataType.MstReaction:		url = "game_mst/reaction";			break;
			case eDataType.MstField:		url = "game_mst/field";				break;
			case eDataType.MstConfig:		url = "game_mst/conf";				break;
			case eDataType.MstCatalog:		url = "game_mst/catalog_bonus";		break;
			case eDataType.MstItem:			url = "game_mst/item";				break;
            case eDataType.MstInterstitialAd: url = "game_mst/interstitial_ad"; break;
            case eDataType.MstFriendPointCampaign: url = "game_mst/friend_point_campaign_mst"; break;
            case eDataType.MstSummonersRanking: url = "game_mst/summoners_ranking"; break;
            case eDataType.MstGuildActivity: url = "game_mst/guild_activity_history"; break;
            case eDataType.MstEmblem: url = "game_mst/emblem"; break;
			default:
				Debug.LogError("data type isn't mst data:" + type);
				break;
		}
		return url;
	}

}
