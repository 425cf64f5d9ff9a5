/*
 * Holds a user record typed as a web API response and answers questions about it. Most scalar
 * fields start at int.MinValue or long.MinValue and the arrays start at null. The lookups scan
 * those arrays in order and return the first match, or null, -1 or 0 on a miss. Stamina and
 * speed-ticket counts are worked out at call time from a stored count, a stored timestamp and
 * TimeUtil.Now. UrlScheme reads a joinlobby query from the Android intent, and Param turns a URL,
 * query or string pair into a checked lobby id and pass.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ユーザー情報
/// </summary>
public class daUser : WebAPIResponseBase
{
    public int uid = int.MinValue;
    public string name = null;
    public int my_id = int.MinValue;
    public string comment = null;
    public int virtual_money = int.MinValue;
    public int stamina = int.MinValue;
    public int stamina_max = int.MinValue;
    public long stamina_updated = long.MinValue;
    public int ex_ticket = int.MinValue;
    public long ex_ticket_updated = long.MinValue;
    public int exp = int.MinValue;
    public int levelup_exp = int.MinValue;
    public int level = int.MinValue;
    public int max_unit_num = int.MinValue;
    public int max_friend_num = int.MinValue;
    public int gacha_point = int.MinValue;
    public int crystal = int.MinValue;
    public int invite_count = int.MinValue;
    public int already_invited = int.MinValue;
    public bool play_time_1;
    public bool play_time_2;
    public bool play_time_3;
    public int tutorial_step = int.MinValue;
    public long first_tutorial_bits = long.MinValue;
    public int present_num = int.MinValue;
    public long main_unit_player_data_id = int.MinValue;
    public int last_deck_data_id = int.MinValue;
    public long data_shift_limit_date = long.MinValue; // クエストアンロック期限

    /// <summary>
    /// 所持ユニット一覧
    /// </summary>
    public UnitDataInfo[] unit_info = null;

    /// <summary>
    /// 編成部隊一覧
    /// </summary>
    public DeckDataInfo[] deck_info = null;

    /// <summary>
    /// ユーザー設定情報
    /// </summary>
    public UserSettingInfo user_setting = null;

    /// <summary>
    /// ショップで購入したアイテムの情報
    /// </summary>
    public ShopInfo[] shop_info = null;

    /// <summary>
    /// 個別売りで購入したアイテムの情報
    /// </summary>
    public PurchaseSaleInfo[] sale_info = null;

	/// <summary>
	/// 使用済みアイテムの情報(シーンコントローラにも同じようなものがあるが、受け取り側)
	/// </summary>
	public ItemInfo[] used_item_info = null;

	/// <summary>
	/// 使用済みアイテム効果の情報
	/// </summary>
	public ItemEffectInfo[] used_item_effect_info = null;

	/// <summary>
	/// プレゼントの受取情報
	/// </summary>
	public PresentInfo[] present_history = null;

    /// <summary>
    /// エリアクリア情報
    /// </summary>
    public AreaClearInfo[] area_info = null;

	/// <summary>
	/// 図鑑の情報
	/// </summary>
	public int[] catalog_info = null;

	/// <summary>
	/// 図鑑ボーナスの情報
	/// </summary>
	public CatalogBonusUserInfo[] catalog_bonus_info = null;
	/// <summary>
	/// 受け取り済み図鑑ボーナスの情報
	/// </summary>
	public CatalogBonusUserInfo[] catalog_bonus_history = null;

	/// <summary>
	/// キャンペーンコードエラー情報
	/// </summary>
	public CampaignCodeErrorInfo campaign_code_error_info = null;

    /// <summary>
    /// そのエリアのクリアタイム情報
    /// </summary>
    public RecordTimeInfo[] record_time_info = null;

    /// <summary>
    /// ガチャ情報
    /// </summary>
    public GachaUserInfo gacha_info = null;

	/// <summary>
	/// 所属している（いた）ギルド
	/// </summary>
	public GuildInfo guild_info = null;
	/// <summary>
	/// 招待したギルドリクエスト
	/// </summary>
	public GuildInfo[] invitation_guild_list = null;
	/// <summary>
	/// 参加リクエストしたギルドリクエスト
	/// </summary>
	public GuildInfo[] join_request_guild_list = null;

	/// <summary>
	/// 参加申請してきたフレンドリクエスト
	/// </summary>
	public FriendInfo[] join_request_list = null;
	/// <summary>
	/// 招待したフレンドリクエスト
	/// </summary>
	public FriendInfo[] invitation_list = null;

	/// <summary>
	/// 次回ランキング報酬受け取り時までの獲得ポイント
	/// </summary>
	public int mission_reward_count = int.MinValue;

  /// <summary>
  /// 未読のミッションの数
  /// </summary>
  public int mission_unread_count = int.MinValue;

  /// <summary>
  /// 読み上げ用：サモナーズランキングの未受取報酬数
  /// </summary>
  public int summoners_ranking_reward_count = int.MinValue;

  /// <summary>
  /// あと数ポイントで次回報酬を受け取れる
  /// </summary>
  public int summoners_ranking_next_reward_point = int.MinValue;

  /// <summary>
  /// 現在装備中のタイトル
  /// </summary>
  public int current_emblem_mst_id = int.MinValue;

  public ActivityHistoryInfo activity_history_info = null;

    //------------------------------------

    /// <summary>
    /// 編成部隊情報を取得
    /// </summary>
    /// <param name="deck_data_id">プレイヤーが部隊に与えたID</param>
    /// <returns>編成パーティ情報</returns>
    public DeckDataInfo GetDeckData(int deck_data_id)
    {
      // Turns the id into an array index with GetDeckNo, so a missing id or a null deck_info gives
      // null rather than an index error.
      int index = GetDeckNo(deck_data_id);
      if (index != -1) return deck_info[index];
      else return null;
    }
    /// <summary>
    /// 編成部隊情報を取得
    /// </summary>
    /// <param name="deck_no">プレイヤーがつけた編成番号</param>
    /// <returns>編成パーティ情報</returns>
    public DeckDataInfo GetDeckDataByDeckNo(int deck_no)
    {
        // deck_no is an array position, not a deck_data_id. With three decks, 0 to 2 return a
        // deck, while 3 or -1 return null.
        if ((deck_info != null) && (0 <= deck_no && deck_no < deck_info.Length))
        {
            return deck_info[deck_no];
        }
        return null;
    }

    /// <summary>
    /// 編成部隊のインデックスNoを取得
    /// </summary>
    /// <param name="deck_data_id">プレイヤーが部隊に与えたID</param>
    /// <returns>編成部隊番号</returns>
    public int GetDeckNo(int deck_data_id)
    {
        if (deck_info != null)
        {
            for (int i = 0; i < deck_info.Length; ++i)
            {
                // The first deck with a matching id wins, so a later deck with the same id is
                // never reached.
                if (deck_info[i].deck_data_id == deck_data_id)
                {
                    return i;
                }
            }
        }
        return ( -1 );
    }

    /// <summary>
    /// エリアクリア情報を取得する
    /// </summary>
    /// <param name="area_mst_id">エリアマスターの固有ID</param>
    /// <returns>エリアクリア情報</returns>
    public AreaClearInfo GetAreaClearInfo( int area_mst_id )
    {
        if ( area_info != null )
        {
            for ( int i = 0; i < area_info.Length; ++i )
            {
                // Returns the first area with this master id. A null list or no match gives null.
                if ( area_info[ i ].area_mst_id == area_mst_id )
                {
                    return area_info[ i ];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// クエストクリア情報を取得する
    /// </summary>
    /// <param name="quest_mst_id">クエストマスターの固有ID</param>
    /// <param name="schedule_no">クエストスケジュール番号</param>
    /// <returns>クエストクリア情報</returns>
    public QuestClearInfo GetQuestClearInfo( int quest_mst_id , int schedule_no )
    {
        if ( area_info != null )
        {
            for ( int i = 0; i < area_info.Length; ++i )
            {
                // Areas with no quest list are skipped rather than read.
                if ( area_info[ i ].quest_info == null )
                {
                    continue;
                }
                for ( int j = 0; j < area_info[ i ].quest_info.Length; ++j )
                {
                    // Both the quest id and the schedule number must match, so the same quest
                    // under another schedule is a separate record. The search runs across all
                    // areas and returns the first hit.
                    if ( area_info[ i ].quest_info[ j ].quest_mst_id == quest_mst_id  
                            && area_info[ i ].quest_info[ j ].schedule_no == schedule_no )
                    {
                        return area_info[ i ].quest_info[ j ];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// マルチクエストをプレイしているかを取得する
    /// </summary>
    /// <returns>マルチクエストをプレイしていたらtrue</returns>
    public bool IsPlayedMultiQuest( )
    {
        if ( area_info != null )
        {
            for ( int i = 0; i < area_info.Length; ++i )
            {
                if ( area_info[ i ].quest_info == null )
                {
                    continue;
                }
                for ( int j = 0; j < area_info[ i ].quest_info.Length; ++j )
                {
                    int quest_mst_id = area_info[ i ].quest_info[ j ].quest_mst_id;
                    // Each recorded quest is looked up in the field master data. A quest missing
                    // there counts as not multi, and the first multi quest found ends the scan.
                    QuestInfo questInfo = DataManager.field.GetQuestInfoByWorld( quest_mst_id );
                    if ( questInfo != null && questInfo.is_multi == true )
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 　最初のクエストをプレイしたかを取得する
    /// </summary>
    /// <returns>最初のクエストをプレイしていたらtrue</returns>
    public bool IsPlayedFirstQuest()
    {
        bool result = false;

        // Only the area holding FieldDefine.FirstAreaMstId is searched.
        AreaClearInfo areaClearInfo = GetAreaClearInfo(FieldDefine.FirstAreaMstId);
        QuestClearInfo questClearInfo = null;
        if (areaClearInfo != null && areaClearInfo.quest_info != null)
        {
            // This loop runs only when the first area exists and its quest_info is non-null.
            // GetQuestClearInfo skips null lists, and so does the check above.
            foreach (QuestClearInfo element in areaClearInfo.quest_info)
            {
                // Only the quest id is compared here, not the schedule number, and the first entry
                // with FirstQuestMstId is taken.
                if( FieldDefine.FirstQuestMstId == element.quest_mst_id )
                {
                    questClearInfo = element;
                    break;
                }
            }
        }

        // A matching record counts only if its IsPlay check passes. No record, or a failed check,
        // leaves the result false.
        if (questClearInfo != null && questClearInfo.IsPlay() == true)
        {
            result = true;
        }

        return result;
    }


    /// <summary>
    /// 追加拡張情報 bit 
    /// </summary>
    [Flags]
    public enum eExtensionBit : int
    {
        None = 0,
        LeadShamBattle = 1 << 0,  //初回 LeadShamBattle を プレイしたかどうか プレイしていたら0のとき 1になる
        /// <summary>
        /// All is the OR of every defined bit, which here is just LeadShamBattle.
        /// </summary>
        All = LeadShamBattle,
    }

    /// <summary>
    /// Starts at int.MinValue, whose only set bit is the sign bit, so every eExtensionBit test
    /// returns false until a value is assigned.
    /// </summary>
    public int extension_bit_flg = int.MinValue;


    /// <summary>
    /// Extensionフラグのチェック
    /// </summary> 
    /// <param name="bit">[eExtensionBit] フラグを取るためのenum</param> 
    public bool CheckExtensionFlag(daUser.eExtensionBit bit)
    {
        // Any overlap counts. A combination of bits returns true when at least one of them is set,
        // flags 1 tested against LeadShamBattle gives true, and None always gives false.
        if ((this.extension_bit_flg & (int)bit) != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// リードシャムバトルをプレイ済みかどうか
    /// </summary> 
    public bool IsLeadShamBattle()
    {
        return this.CheckExtensionFlag(daUser.eExtensionBit.LeadShamBattle);
    }

    /// <summary>
    /// ショップアイテムの購入数を取得。購入していなかった場合は0を返す。
    /// </summary>
    public int GetNumBuyShopItem(int shop_mst_id)
    {
      if (shop_info != null)
      {
        for (int i = 0; i < shop_info.Length; i++)
        {
          if (shop_info[i].shop_mst_id == shop_mst_id)
          {
            // Returns the count of the first entry with this shop id. A null list or no entry
            // gives 0, the same answer as never bought.
            return shop_info[i].buy_cnt;
          }
        }
      }
      return 0;
    }

    /// <summary>
    /// 個別売りアイテムの購入数を取得。購入していなかった場合は0を返す。
    /// </summary>
    public int GetNumBuyPurchaseSaleItem(int sale_mst_id) 
    {
        if (sale_info != null)
        {
          for (int i = 0; i < sale_info.Length; i++)
          {
            if (sale_info[i].sale_mst_id == sale_mst_id)
            {
              // Same scan as GetNumBuyShopItem, keyed by sale_mst_id instead.
              return sale_info[i].buy_cnt;
            }
          }
        }
        return 0;
    }

    /// <summary>
    /// アイテムの所持数を取得。持っていない場合は0を返す。
    /// </summary>
    public int GetItemNum(int mst_id)
    {
      if (used_item_info != null)
      {
        for (int i = 0; i < used_item_info.Length; i++)
        {
          // Only entries typed ITEM whose value equals mst_id count, so an entry of another type
          // with the same value is skipped.
          if (used_item_info[i].type == (int)ITEM_TYPE.ITEM 
              && used_item_info[i].value == mst_id)
          {
            return used_item_info[i].num;
          }
        }
      }
      return 0;
    }

    /// <summary>
    /// 効果が有効な、使用済みアイテム効果の情報(シーンコントローラにも同じようなものがあるが、受け取り側)
    /// </summary>
	public List<ItemEffectInfo> GetItemEffectInfo()
	{
		// A new list is built on every call and is returned even when empty, so callers never get
		// null. Only entries whose IsEffect holds are copied.
		List<ItemEffectInfo> used_item_effect_result = new List<ItemEffectInfo>();
		if( used_item_effect_info != null )
		{
			for( int i=0; i<used_item_effect_info.Length; ++i )
			{
				if( this.used_item_effect_info[i].IsEffect() )
				{
					used_item_effect_result.Add( this.used_item_effect_info[i] );
				}
			}
		}
		return used_item_effect_result;
	}
    /// <summary>
    /// 取得　効果の有効な、使用済みアイテム効果の情報(シーンコントローラにも同じようなものがあるが、受け取り側)
    /// </summary>
    /// <param name="itemEffectType">[in] 取得したいアイテムタイプ</param>
    /// <returns>アイテム効果情報 なければ null</returns>
	public ItemEffectInfo GetItemEffectInfo( eItemEffectType itemEffectType )
	{
		if( used_item_effect_info == null ) return null;

		foreach( ItemEffectInfo itemEffect in this.used_item_effect_info )
		{
			// Inactive effects are skipped before the type test, so the first active effect of
			// that type is returned.
			if( !itemEffect.IsEffect() ) continue;
			if( itemEffect.effect_type == (int)itemEffectType ) return itemEffect;
		}
		return null;
	}

	public ItemEffectInfo GetItemEffectInfo( eItemEffectType itemEffectType, int value )
	{
		if( used_item_effect_info == null ) return null;

		foreach( ItemEffectInfo itemEffect in this.used_item_effect_info )
		{
			if( !itemEffect.IsEffect() ) continue;
			// Same scan as the one-argument overload, but effect_value must also equal value.
			if( itemEffect.effect_type == (int)itemEffectType 
					&& itemEffect.effect_value == value ) return itemEffect;
		}
		return null;
	}
    /// <summary>
    /// スタミナ情報を計算
    /// </summary>
    public StaminaInfo GetStaminaInfo()
	{
		return GetStaminaInfo( this.stamina, this.stamina_max, this.stamina_updated );
	}
    /// <summary>
    /// スタミナ情報を計算　static版
    /// </summary>
    public static StaminaInfo GetStaminaInfo( int stamina, int stamina_max, long stamina_updated )
	{
        // スタミナ回復の間隔(秒)
        int stamina_interval = StaminaInfo.GetIntervalTime();

        // スタミナMaxまでの残り時間(秒)を計算する
        StaminaInfo info = new StaminaInfo();
        info.m_stamina_max = stamina_max;
        info.m_stamina = stamina;
        // The remaining time stays 0 unless the still-filling branch below sets it, so a full or
        // over-full user reports 0.
        info.m_remain_time_until_full = 0;
        int remain_stamina = stamina_max - stamina;
        // Time to full is the missing stamina times the interval. With stamina 10, max 20 and an
        // interval of 300 seconds, that is 10 × 300 = 3000 seconds after stamina_updated.
        int remain_time = remain_stamina * stamina_interval;
        long full_time = stamina_updated + remain_time;
        // stamina_updated is used as unix seconds here, since it is added to a count of seconds
        // and compared with this value.
        long unixtime = TimeUtil.GetUnixtime(TimeUtil.Now);
        // Still filling: 700 seconds after the update, 2300 seconds remain and 700 / 300 = 2
        // points have come back, giving 12. Integer division drops the partial point.
        if (unixtime < full_time)
        {
			info.m_remain_time_until_full = (int)( full_time - unixtime );

			int elapsedTime = (int)( unixtime - stamina_updated );	// 経過時間
			// An update time later than now would make the elapsed time negative, so it is clamped
			// to 0 and no stamina is added.
			if( elapsedTime < 0 ) {
				elapsedTime = 0;
			}

			int revivalStamina = elapsedTime / stamina_interval;	// 経過時間から、回復量を計算
			int now_stamina = stamina + revivalStamina;				// 現在のスタミナ
			info.m_stamina = now_stamina;
        }
		else if ( stamina <= stamina_max ) 
		{
			// 満タンの時
			info.m_stamina = stamina_max;
        }
        // Once the full time has passed, stored stamina at or under the maximum is reported as the
        // maximum. Stored stamina above the maximum is returned unchanged.
        return info;
    }

    /// <summary>
    /// スピードチケット情報を計算
    /// </summary>
    public ExTicketInfo GetExTicketInfo()
    {
        return GetExTicketInfo( this.ex_ticket, this.ex_ticket_updated );
    }
    /// <summary>
    /// スピードチケット情報を計算　static版
    /// </summary>
    public static ExTicketInfo GetExTicketInfo( int ex_ticket, long ex_ticket_updated )
    {
        ExTicketInfo info = new ExTicketInfo();
        info.m_ex_ticket = ex_ticket;
        info.m_ex_ticket_updated = ex_ticket_updated;

        // 日付が変わっていたら回復
		DateTime now = TimeUtil.Now;
		long unixtime = TimeUtil.GetUnixtime( now );
		// The refill boundary is today's midnight, taken from now.Date, plus ExTicketUpdateTiming
		// seconds.
		long lastUpdateTime = TimeUtil.GetUnixtime( now.Date ) + info.ExTicketUpdateTiming;
		// Before today's boundary, the latest boundary is yesterday's. With a timing of 18000
		// seconds, a call at 03:00 uses 05:00 of the day before.
		if ( unixtime < lastUpdateTime ) {
			// まだ更新時刻を過ぎてない場合は、24時間遡る
			lastUpdateTime = TimeUtil.GetUnixtime( now.Date.AddDays( -1 ) ) + info.ExTicketUpdateTiming;
		}
		// A last update at or before the latest boundary means no refill has happened since it.
		// The count is reset to ExTicketMax and the update time is moved to that boundary.
		if ( info.m_ex_ticket_updated <= lastUpdateTime ) {
			// 更新が必要
			info.m_ex_ticket = info.ExTicketMax;
			info.m_ex_ticket_updated = lastUpdateTime;
        }
        return info;
    }

    public UnitDataInfo GetUnitDataByDataId( long unit_player_data_id )
    {
        // A null unit list gives null. Otherwise the first unit with this player data id is
        // returned, or null if there is none.
        if ( unit_info == null )
            return null;

        foreach ( UnitDataInfo info in unit_info )
        {
            if ( info.unit_player_data_id == unit_player_data_id )
            {
                return info;
            }
        }
        return null;
    }
    public UnitDataInfo GetUnitDataByDeckId( int deck_data_id , long deck_unit_data_id )
    {
        foreach (DeckDataInfo info in deck_info)
        {
            if ( info.deck_data_id == deck_data_id )
            {
                // Finds the deck by id, then the deck unit by its own id, and resolves that unit's
                // player data id through unit_info. A miss at any step gives null.
                foreach ( DeckUnitInfo unit in info.deck_unit_list )
                {
                    if ( unit.deck_unit_data_id == deck_unit_data_id )
                    {
                        return GetUnitDataByDataId( unit.unit_player_data_id );
                    }
                }
            }
        }
        return null;
    }
    public UnitDataInfo[] GetUnitDataByDeckId( int deck_data_id )
    {
        List< UnitDataInfo > list = new List< UnitDataInfo >();
        foreach ( DeckDataInfo info in deck_info )
        {
            if ( info.deck_data_id == deck_data_id )
            {
                foreach ( DeckUnitInfo unit in info.deck_unit_list )
                {
                    // Every unit of each deck with this id is resolved. A unit with no entry in
                    // unit_info adds a null element, so the array holds one element per deck unit.
                    list.Add( GetUnitDataByDataId( unit.unit_player_data_id ) );
                }
            }
        }
        return list.ToArray( );
    }

	/// <summary>
	/// 図鑑ボーナスがあったら受け取れる状態になっている。
	/// </summary>
	public bool IsExistsCatalogBonus()
	{
		// True when the bonus array exists and is non-empty. The entries themselves are not
		// inspected.
		if( this.catalog_bonus_info != null && this.catalog_bonus_info.Length > 0 )
		{
			return true;
		}
		return false;
	}
		
	/// <summary>
	/// デバッグ用の追加ユニットなど
	/// </summary>
	public void AddUnitDebug( UnitDataInfo info )
	{
        // A null info adds no unit, but the deck steps below still run.
        if ( info != null )
        {
            if ( unit_info == null )
            {
                unit_info = new UnitDataInfo[ 1 ];
                unit_info[ 0 ] = info;
            }
            else
            {
                int index = unit_info.Length;
                // Array.Resize copies the units into a new array one element longer, and the new
                // unit goes into the last slot.
                Array.Resize<UnitDataInfo>( ref unit_info , index + 1 );
                unit_info[ index ] = info;
            }
        }

		DeckUnitInfo deckUnitInfo = null;
        // With no decks, a deck with id 1 and a single slot is created. Otherwise a slot is
        // appended to the first deck, whatever its id.
        if( deck_info == null )
        {
            deck_info = new DeckDataInfo[ 1 ];
            deck_info[ 0 ] = new DeckDataInfo();
            deck_info[ 0 ].deck_data_id = 1;
            deck_info[ 0 ].deck_unit_list = new DeckUnitInfo[ 1 ];
            deck_info[ 0 ].deck_unit_list[ 0 ] = new DeckUnitInfo();
            deckUnitInfo = deck_info[ 0 ].deck_unit_list[ 0 ];
        }
        else
        {
            int index = deck_info[ 0 ].deck_unit_list.Length;
            Array.Resize<DeckUnitInfo>( ref deck_info[ 0 ].deck_unit_list , index + 1 );
            deck_info[ 0 ].deck_unit_list[ index ] = new DeckUnitInfo();
            deckUnitInfo = deck_info[ 0 ].deck_unit_list[ index ];
        }

        // The deck unit id is the player data id cast to int, and both ids are 0 when info is
        // null. For example, unit 42 becomes deck unit 42 pointing at player data 42.
        deckUnitInfo.deck_unit_data_id = info != null ? (int)info.unit_player_data_id : 0 ;
        deckUnitInfo.unit_player_data_id = info != null ? info.unit_player_data_id : 0 ;
	}

	/// <summary>
	/// ギルドの申請がきているマーク表示
	/// </summary>
	public bool IsCommingGuildJoinRequest()
	{
		if( this.guild_info != null )
		{
			// Requires a guild, the guild in DataManager.user naming DataManager.user.uid as
			// master, and at least one pending join request.
			if( DataManager.user.guild_info.IsMaster( DataManager.user.uid ) && this.join_request_list != null && this.join_request_list.Length > 0 )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ギルドの招待がきているマーク表示
	/// </summary>
	public bool IsCommingGuildInvitationRequest()
	{
		// True only for a user with no guild who holds at least one guild invitation.
		if( DataManager.user.guild_info == null  && this.invitation_guild_list != null && this.invitation_guild_list.Length > 0 )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 指定idのギルド招待を削除
	/// </summary>
	public GuildInfo[] DeleteJoinGuildForInvitation( int guild_data_id )
	{
		List<GuildInfo> result = new List<GuildInfo>();
		// Builds a new array without the guild of this id. invitation_guild_list itself is left as
		// it is, so the caller has to store the result.
		foreach( GuildInfo info in this.invitation_guild_list )
		{
			if( info.guild_data_id != guild_data_id )
			{
				result.Add( info );
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// ギルドメンバーがいるかどうか（1人はプレイヤー自身）
	/// </summary>
	public bool IsGuildOtherMember()
	{
		if( this.guild_info != null )
		{
			if( this.guild_info.guild_member_list != null )
			{
				if( this.guild_info.guild_member_list.Length > 0 )
				{
					foreach( FriendInfo info in this.guild_info.guild_member_list )
					{
						// The user's own entry is skipped, and any other uid means the guild has
						// another member.
						if( info.uid != this.uid )
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

  /// <summary>
  /// Returns false for the four field names below and true for every other name.
  /// </summary>
  public override bool IsCheckField(string labelName, string fieldName)
  {
    if( fieldName == "day_quest" )
      return false;

    if( fieldName == "night_quest" )
      return false;

    if( fieldName == "common_quest" )
      return false;

    if( fieldName == "tutorial_finish_date" )
      return false;

    return true;
  }
};


//----------------
//urlschemeのパラメータ管理
public class UrlScheme
{
    public class Param
    {
        /// <summary>
        /// checkValid requires an id whose text is exactly 9 characters long and a pass whose text
        /// is at most 3.
        /// </summary>
        public const int LobbyIdLength = 9;
        public const int LobbyPassLength = 3;

        public const string AutoTransitionStr = "AutoTransition";
        public Param()
        {
            // Starts cleared, so isSet stays false until a set call passes checkValid.
            clear();
        }
        public int LobbyId { get; private set; }
        public int LobbyPass { get; private set; }
        public bool IsAutoTransition { get; set; }

        public void clear()
        {
            LobbyId = -1;
            LobbyPass = -1;
            IsAutoTransition = false;
        }

        public bool isSet()
        {
            // -1 marks an unset id or pass, and either one being -1 makes the whole parameter
            // unset.
            return !(LobbyId == -1 || LobbyPass == -1);
        }

        public bool setFromUrl(string url, bool isAutoTransition = false)
        {
            if (url == null)
            {
                UnityEngine.Debug.LogWarning("url is null.");
                return false;
            }

            // System.Uri throws on a string it cannot parse, and only a null url is caught here.
            // The query comes back unescaped and without the leading question mark.
            System.Uri uri = new System.Uri(url);
            string query = uri.GetComponents(UriComponents.Query, UriFormat.Unescaped);

            return setFromQuery(query, isAutoTransition);
        }

        public bool setFromQuery(string query, bool isAutoTransition = false)
        {
            if (query == null)
            {
                UnityEngine.Debug.LogWarning("query is null.");
                return false;
            }
            Dictionary<string, string> paramDic = Util.getUrlParamFromQuery(query);
            string idStr;
            string passStr;
            // The id comes from the id parameter and the pass from key. A missing parameter leaves
            // its string null, which set then rejects.
            paramDic.TryGetValue("id", out idStr);
            paramDic.TryGetValue("key", out passStr);
            return set(idStr, passStr, isAutoTransition);
        }

        public bool set(string idStr, string passStr, bool isAutoTransition = false)
        {
            if (idStr == null)
            {
                UnityEngine.Debug.LogWarning("idStr is null.");
                return false;
            }
            if (passStr == null)
            {
                UnityEngine.Debug.LogWarning("passStr is null.");
                return false;
            }
            int lobbyId;
            int lobbyPass;
            bool parseIdRet = int.TryParse(idStr, out lobbyId);
            bool parsePassRet = int.TryParse(passStr, out lobbyPass);
            // Both strings must parse as ints. If either fails, the call logs both strings and
            // returns false without touching the stored values.
            if (parseIdRet && parsePassRet)
            {
                return set(lobbyId, lobbyPass, isAutoTransition);
            }

            UnityEngine.Debug.LogWarning("Invalid param : " + idStr + " - " + passStr);
            return false;

        }

        public bool set(int id, int pass, bool isAutoTransition = false)
        {
            // Values are stored only after checkValid passes, so a rejected call keeps the
            // previous id, pass and flag.
            if (!checkValid(id, pass))
            {
                return false;
            }

            // The server debug log line is written only when DLEF.UrlScheme is on.
            if (DLEF.UrlScheme)
            {
                LogManager.debugServerLogLine("UrlSchemeParam Set:" + id + ":" + pass + ":" + isAutoTransition);
            }

            LobbyId = id;
            LobbyPass = pass;
            IsAutoTransition = isAutoTransition;
            return true;
        }

        public bool checkValid(int id, int pass)
        {
            // The length of the decimal text is checked, not the numeric range: 123456789 passes
            // while 12345678 fails.
            if (id.ToString().Length != LobbyIdLength)
            {
                UnityEngine.Debug.LogWarning("Invalid id:" + id);
                return false;
            }
            // The pass may be shorter than 3 digits, so 7 and 999 pass while 1000 fails.
            if (pass.ToString().Length > LobbyPassLength)
            {
                UnityEngine.Debug.LogWarning("Invalid pass:" + pass);
                return false;
            }
            return true;
        }
    }

    public static string TriggerOpenURL()
    {
        string invitationUrlQuery = null;
        try
        {
            // Reads the data URI of the current Android activity's intent through Unity's Java
            // bridge.
            UnityEngine.AndroidJavaClass unity = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
            UnityEngine.AndroidJavaObject activity = unity.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
            UnityEngine.AndroidJavaObject intent = activity.Call<UnityEngine.AndroidJavaObject>("getIntent");
            UnityEngine.AndroidJavaObject uri = intent.Call<UnityEngine.AndroidJavaObject>("getData");
            if (uri != null)
            {
                string host = uri.Call<string>("getHost");
                // Only a joinlobby host is taken. Any other host, or no data, returns null and
                // leaves the intent as it is.
                if (host == "joinlobby")
                {
                    invitationUrlQuery = uri.Call<string>("getQuery");
                    // intentの中身をクリアしておかないと、onPauseからの復帰時にもう一度飛んできてしまう。
                    intent.Call<UnityEngine.AndroidJavaObject>("setData", null);

                    return invitationUrlQuery;
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception from the Java calls is logged, and the method then returns null.
            UnityEngine.Debug.Log("exception:" + ex);
        }
        return null;
    }
}
