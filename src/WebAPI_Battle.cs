/*
 * Request and response payloads for the battle web API, plus small record types nested in the
 * battle result. Every numeric field starts at its type's MinValue rather than 0, so a field left
 * untouched can be told apart from a real zero. Reference fields start as null and bools as false.
 * Requests derive from WebAPIRequestBase and responses from WebAPIResponseBase.
 * MissionReportSingle is the only type with behaviour: it copies a MissionClient's counters, and
 * HttpBattleResultReq sends these reports in mission_report.
 */
using MiniJSON;

/// <summary>一人プレイ開始API</summary>
public class HttpSoloBattleReq : WebAPIRequestBase 
{
	/// <summary>QUEST_MST.id</summary>
	public int quest_mst_id = int.MinValue;

	/// <summary>スケジュール番号</summary>
	public int schedule_no = int.MinValue;

	/// <summary>使用デッキ番号</summary>
	public int deck_data_id = int.MinValue;

	/// <summary>選択したデッキのユニット</summary>
	public int select_deck_unit_data_id = int.MinValue;

	/// <summary>シェアしたユーザーのID</summary>
	public int share_uid = int.MinValue;

	/// <summary>シェアしたユニットのプレイヤーデータID</summary>
	public long share_unit_player_data_id = long.MinValue;

}


/// <summary>ランダムマッチングAPI</summary>
public class HttpRandomMatchReq : WebAPIRequestBase 
{
	/// <summary>QUEST_MST.id</summary>
	public int quest_mst_id = int.MinValue;

	/// <summary>スケジュール番号</summary>
	public int schedule_no = int.MinValue;

	/// <summary>使用デッキ番号</summary>
	public int deck_data_id = int.MinValue;

	/// <summary>マスタデータバージョン</summary>
	public MstDataVersion mst_version;

}


/// <summary>ID指定ロビー作成API</summary>
public class HttpMakeIdLobbyReq : WebAPIRequestBase 
{
	/// <summary>QUEST_MST.id</summary>
	public int quest_mst_id = int.MinValue;

	/// <summary>スケジュール番号</summary>
	public int schedule_no = int.MinValue;

	/// <summary>使用デッキ番号</summary>
	public int deck_data_id = int.MinValue;

	/// <summary>合言葉</summary>
	public int pass = int.MinValue;

	/// <summary>マスタデータバージョン</summary>
	public MstDataVersion mst_version;

}


/// <summary>ID指定ロビー検索API</summary>
public class HttpSearchIdLobbyReq : WebAPIRequestBase 
{
	/// <summary>ロビー作成者のID</summary>
	public int my_id = int.MinValue;

	/// <summary>合言葉</summary>
	public int pass = int.MinValue;

	/// <summary>マスタデータバージョン</summary>
	public MstDataVersion mst_version;

}


/// <summary>ID指定ロビー検索API</summary>
public class HttpSearchIdLobbyRes : WebAPIResponseBase 
{
	/// <summary>ロビー作成者のID</summary>
	public int my_id = int.MinValue;

	/// <summary>合言葉</summary>
	public int pass = int.MinValue;

	/// <summary>AREA_MST.id</summary>
	public int area_mst_id = int.MinValue;

	/// <summary>QUEST_MST.id</summary>
	public int quest_mst_id = int.MinValue;

}


/// <summary>ID指定ロビー参加API</summary>
public class HttpJoinIdLobbyReq : WebAPIRequestBase 
{
	/// <summary>ロビー作成者のID</summary>
	public int my_id = int.MinValue;

	/// <summary>QUEST_MST.id</summary>
	public int quest_mst_id = int.MinValue;

	/// <summary>スケジュール番号</summary>
	public int schedule_no = int.MinValue;

	/// <summary>使用デッキ番号</summary>
	public int deck_data_id = int.MinValue;

	/// <summary>合言葉</summary>
	public int pass = int.MinValue;

	/// <summary>マスタデータバージョン</summary>
	public MstDataVersion mst_version;

}


/// <summary>バトル情報取得API</summary>
public class HttpBattleInfoReq : WebAPIRequestBase 
{
	/// <summary>ルームデータID</summary>
	public long room_data_id = long.MinValue;

	/// <summary>AREA_MST.id</summary>
	public int area_mst_id = int.MinValue;

	/// <summary>QUEST_MST.id</summary>
	public int quest_mst_id = int.MinValue;

}


/// <summary>敵編成抽選API</summary>
public class HttpBattleDrawEnesetReq : WebAPIRequestBase 
{
	/// <summary>ルームデータID</summary>
	public long room_data_id = long.MinValue;

}


/// <summary>ドラマ閲覧API</summary>
public class HttpDramaPlayReq : WebAPIRequestBase 
{
	/// <summary>AREA_MST.id</summary>
	public int area_mst_id = int.MinValue;

}


/// <summary>ドラマ閲覧API</summary>
public class HttpDramaPlayResponse : WebAPIResponseBase 
{
}


/// <summary>リタイアAPI</summary>
public class HttpBattleGiveupReq : WebAPIRequestBase 
{
	/// <summary>ルームユーザーデータID</summary>
	public long room_user_data_id = long.MinValue;

}


/// <summary>リタイアAPI</summary>
public class HttpBattleGiveupRes : WebAPIResponseBase 
{
	/// <summary>スタミナ返還率(%)</summary>
	public int repayment_rate = int.MinValue;

	/// <summary>返還後のスタミナ</summary>
	public int after_stamina = int.MinValue;

	/// <summary>スタミナ更新日時</summary>
	public long stamina_updated = long.MinValue;

}


/// <summary>コンティニューAPI</summary>
public class HttpBattleContinueReq : WebAPIRequestBase 
{
	/// <summary>ルームデータID</summary>
	public long room_data_id = long.MinValue;

	/// <summary>ルームユーザーデータID</summary>
	public long room_user_data_id = long.MinValue;

	/// <summary>ソケット接続中なら1</summary>
	public int is_online = int.MinValue;

	/// <summary>バトルセクション番号</summary>
	public int bs_num = int.MinValue;

	/// <summary>1:チケット使用 0:クリスタル使用</summary>
	public int type = int.MinValue;

}


/// <summary>コンティニューAPI</summary>
public class HttpBattleContinueRes : WebAPIResponseBase 
{
	/// <summary>無償魔石</summary>
	public int crystal = int.MinValue;

	/// <summary>使用アイテム情報</summary>
	public ItemInfo[] used_item_info;

	/// <summary>コンティニューID</summary>
	public int continue_id = int.MinValue;

}


/// <summary>ロード待ちタイムアウトAPI(消費アイテムの返却)</summary>
public class HttpBattleReturnUseItemReq : WebAPIRequestBase 
{
	/// <summary>ルームデータID</summary>
	public long room_data_id = long.MinValue;

}


/// <summary>ロード待ちタイムアウトAPI(消費アイテムの返却)</summary>
public class HttpBattleReturnUseItemRes : WebAPIResponseBase 
{
	/// <summary>返却後のスタミナ</summary>
	public int after_stamina = int.MinValue;

	/// <summary>スタミナ更新日時</summary>
	public long stamina_updated = long.MinValue;

	/// <summary>返却後のEXチケット数</summary>
	public int after_ex_ticket = int.MinValue;

	/// <summary>EXチケット更新日時</summary>
	public long ex_ticket_updated = long.MinValue;

}


/// <summary>クライアントで判定したミッションの進捗報告</summary>
public class MissionReportSingle
{
	/// <summary>ユーザーミッションデータID</summary>
	public int user_mission_data_id = int.MinValue;

	/// <summary>このバトルでの進捗</summary>
	public int progress = int.MinValue;

	/// <summary>
	/// バトル中に数えた進捗を報告用に写す
	/// </summary>
	public void CreateFromClient(MissionClient client)
	{
		// Both fields are overwritten, so a report built this way no longer holds the MinValue
		// defaults. client is used without a null check, so it must not be null.
		user_mission_data_id = client.sUserMissionDataId;
		progress = client.sProgressCount;
	}
}


/// <summary>バトル結果API</summary>
public class HttpBattleResultReq : WebAPIRequestBase 
{
	/// <summary>ルームデータID</summary>
	public long room_data_id = long.MinValue;

	/// <summary>ルームユーザーデータID</summary>
	public long room_user_data_id = long.MinValue;

	/// <summary>報酬有りの参加者ユーザー一覧</summary>
	public int[] clear_uid_list;

	/// <summary>報酬有りの参加者数</summary>
	public int clear_user_num = int.MinValue;

	/// <summary>倒した敵一覧</summary>
	public long[] defeat_enemy_list;

	/// <summary>死亡回数</summary>
	public int dead_num = int.MinValue;

	/// <summary>スキル使用回数</summary>
	public int skill_num = int.MinValue;

	/// <summary>最低HP(クリア時のHP)</summary>
	public int goal_life = int.MinValue;

	/// <summary>プレイ時間</summary>
	public float play_time = float.MinValue;

	/// <summary>ボスの(スキル攻撃)Hit回数</summary>
	public int boss_skill_damaged_num = int.MinValue;

	/// <summary>ボスのスキル攻撃最終Hitしたかどうか</summary>
	public bool is_boss_skill_finish;

	/// <summary>ユニットが最も与えたダメージ</summary>
	public int max_damage_num = int.MinValue;

	/// <summary>マナ使用総量</summary>
	public int used_mana = int.MinValue;

	/// <summary>ボス撃破までの時間</summary>
	public float play_boss_time = float.MinValue;

	/// <summary>天空城の追加パーツ破壊総回数</summary>
	public int parts_destroyed_num = int.MinValue;

	/// <summary>自分の攻撃ランク情報</summary>
	public PacketClearMyRankData my_attack;

	/// <summary>自分のサポートランク情報</summary>
	public PacketClearMyRankData my_support;

	/// <summary>ミッション進捗報告</summary>
	public MissionReportSingle[] mission_report;

	/// <summary>経過時間</summary>
	public float time_original = float.MinValue;

	/// <summary>合計時間</summary>
	public float time_total = float.MinValue;

	/// <summary>ペナルティ時間</summary>
	public float time_penalty = float.MinValue;

}


/// <summary>ルーレット情報</summary>
public class RouletteInfo
{
	/// <summary>当選したか</summary>
	public bool is_success;

	/// <summary>当選率</summary>
	public int rate = int.MinValue;

	/// <summary>入手できた数(1未満なら所持上限で受け取れなかった)</summary>
	public int get_item_num = int.MinValue;
}


/// <summary>マルチプレイボーナス情報</summary>
public class MultiBonusInfo
{
	/// <summary>ボーナスアイテム</summary>
	public ItemInfo item;

	/// <summary>ルーレット情報(なければnull)</summary>
	public RouletteInfo roulette_info;
}


/// <summary>EX効果情報</summary>
public class ExInfo
{
	/// <summary>EX効果種別</summary>
	public int ex_effect_type = int.MinValue;

	/// <summary>HP加算Ex</summary>
	public int ex_hp = int.MinValue;

	/// <summary>攻撃加算Ex</summary>
	public int ex_attack = int.MinValue;
}


/// <summary>EXバトル報酬情報</summary>
public class ExRewardInfo
{
	/// <summary>報酬</summary>
	public ItemInfo item;

	/// <summary>EX効果情報</summary>
	public ExInfo ex_info;
}


/// <summary>報酬アイテム(宝箱)</summary>
public class ResultBonusItem
{
	/// <summary>報酬</summary>
	public ItemInfo item;

	/// <summary>宝箱種別</summary>
	public int box_type = int.MinValue;

	/// <summary>ユニットだった時のプレイヤーデータID</summary>
	public long unit_player_data_id = long.MinValue;

	/// <summary>新規入手か</summary>
	public bool is_new;
}


/// <summary>初回バトルボーナス</summary>
public class FirstBattleBonus
{
	/// <summary>ボーナスをくれたユーザー名</summary>
	public string name;

	/// <summary>ボーナス</summary>
	public ItemInfo item;
}


/// <summary>フレンドポイント加算情報</summary>
public class AddFriendPoint
{
	/// <summary>フレンドのユーザーID</summary>
	public int friend_uid = int.MinValue;

	/// <summary>加算ポイント</summary>
	public int add_point = int.MinValue;
}


/// <summary>バトル結果API</summary>
public class HttpBattleResultRes : WebAPIResponseBase 
{
	/// <summary>魔法石</summary>
	public int virtual_money = int.MinValue;

	/// <summary>スタミナ</summary>
	public int stamina = int.MinValue;

	/// <summary>スタミナ最大値</summary>
	public int stamina_max = int.MinValue;

	/// <summary>スタミナ更新日時</summary>
	public long stamina_updated = long.MinValue;

	/// <summary>経験値</summary>
	public int exp = int.MinValue;

	/// <summary>次のレベルまでの経験値</summary>
	public int levelup_exp = int.MinValue;

	/// <summary>ランク</summary>
	public int level = int.MinValue;

	/// <summary>フレンド最大数</summary>
	public int max_friend_num = int.MinValue;

	/// <summary>ガチャポイント</summary>
	public int gacha_point = int.MinValue;

	/// <summary>無償魔石</summary>
	public int crystal = int.MinValue;

	/// <summary>プレゼント数</summary>
	public int present_num = int.MinValue;

	/// <summary>拡張ビットフラグ</summary>
	public int extension_bit_flg = int.MinValue;

	/// <summary>ユニット情報</summary>
	public UnitDataInfo[] unit_info;

	/// <summary>使用アイテム情報</summary>
	public ItemInfo[] used_item_info;

	/// <summary>カタログ情報</summary>
	public int[] catalog_info;

	/// <summary>カタログボーナス情報</summary>
	public CatalogBonusUserInfo[] catalog_bonus_info;

	/// <summary>サモナーズランキングの獲得ポイント</summary>
	public int summoners_ranking_get_point = int.MinValue;

	/// <summary>サモナーズランキングの未受取報酬数</summary>
	public int summoners_ranking_reward_count = int.MinValue;

	/// <summary>次回報酬までのポイント</summary>
	public int summoners_ranking_next_reward_point = int.MinValue;

	/// <summary>エリアクリア情報</summary>
	public AreaClearInfo area_info;

	/// <summary>記録更新したか</summary>
	public bool is_record_time;

	/// <summary>クリアタイム情報</summary>
	public RecordTimeInfo quest_time_info;

	/// <summary>前回のベスト記録</summary>
	public float old_record_time = float.MinValue;

	/// <summary>ゴールへのダメージ(タイム加算)</summary>
	public int goal_life_damage = int.MinValue;

	/// <summary>報酬出現数</summary>
	public int mission_reward_count = int.MinValue;

	/// <summary>初回バトルボーナス</summary>
	public FirstBattleBonus[] first_battle_bonus;

	/// <summary>ボーナス倍率(%)一覧</summary>
	public int[] bonus_rate;

	/// <summary>マルチプレイボーナス</summary>
	public MultiBonusInfo[] multi_bonus_info;

	/// <summary>EXバトル報酬</summary>
	public ExRewardInfo[] ex_reward_info;

	/// <summary>報酬アイテム</summary>
	public ResultBonusItem[] reward_item;

	/// <summary>特別報酬アイテム</summary>
	public ResultBonusItem[] special_reward_item;

	/// <summary>一緒に戦ったフレンド</summary>
	public FriendInfo[] friend_list;

	/// <summary>フレンドポイント加算情報</summary>
	public AddFriendPoint[] add_friend_point_list;

	/// <summary>フレンド申請できるユーザー</summary>
	public FriendInfo[] req_friend_list;

}
