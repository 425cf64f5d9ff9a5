/*
 * Holds per-device settings (volumes, lobby and area selections, sort options and per-area
 * difficulty modes) and persists them. SaveData packs the whole object with MsgPack and stores it
 * under SaveData/config, using the cache_key last passed to SetCacheKey. SetMyId and
 * SaveAreaDifficultyMode save immediately, while SetSortOption only changes memory until a later
 * save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// このクラスはアプリで保存するためint最小値にしないこと
public class daLocalSave : ObjectUtil<daLocalSave>
{
	public long last_loginbonus_time;
	private string cache_key = string.Empty;

	public enum SortType
	{
		Deck,
		Sell,
		List,
		MergeBase,
		MergeItem,
		Evo,
		Share,
		Dummy,
		Max
	}

	public class SortOption
	{
		public int _ViewMode;//表示方法
		public int _FilterHero;//属性
		public int _FilterMana;//属性	
		public int _Sort;//ソート条件
	}
	/// <summary>
	/// One slot for each SortType before Max (Deck..Dummy), eight in all, indexed with
	/// (int)SortType.
	/// </summary>
	public SortOption[] sortOptionArr = new SortOption[]{	new SortOption(),new SortOption(),new SortOption(),new SortOption(),
																new SortOption(),new SortOption(),new SortOption(),new SortOption()};
	public int my_id = -1;
	public float se_volume = 0.5f;
	public float bgm_volume = 0.5f;
	public float cv_volume = 1f;
	public int last_join_lobby_id = -1;
	public int last_join_lobby_pass = -1;
	public int last_select_area_id = -1;
	public int last_select_world_id;
	public QuestMode[] quest_mode_list = new QuestMode[ 0 ];

	public daLocalSave()
	{
		// Starts on FieldDefine.FirstWorldId instead of 0.
		this.last_select_world_id = FieldDefine.FirstWorldId;
	}

	public void SetCacheKey( string key )
	{
		this.cache_key = key;
	}

	public byte[] GetByteData()
	{
		var msgpack = new MsgPack.ObjectPacker();
		return msgpack.Pack( this );
	}
	public string GetJson()
	{
		return MiniJSON.Json.Serialize( this );
	}

	public void SaveData()
	{
		// アプリ保存
		DataCache.SaveCache( this.GetByteData(), "SaveData/config", this.cache_key );
		
		if( DLEF.SystemCheck ) Debug.Log( "Save data to local strage!!" );
	}
	
	public void SetMyId( int id )
	{
		// Skips the write when the id is unchanged.
		if ( this.my_id == id ) {
			return;
		}
		this.my_id = id;
		this.SaveData();
	}

	//各カテゴリの情報を保存する
	public void SetSortOption(SortType e,SortOption p)
	{
		if (this.sortOptionArr == null)
		{
			// A null array is replaced with eight null slots, so GetSortOption can then return
			// null.
			int Max = (int)SortType.Max;
			sortOptionArr = new SortOption[Max];
		}
		sortOptionArr[(int)e] = p;
	}

	//各カテゴリの情報を返す
	public SortOption GetSortOption(SortType e)
	{
		if (this.sortOptionArr == null)
		{
			int Max = (int)SortType.Max;
			sortOptionArr = new SortOption[Max];
		}
		return sortOptionArr[(int)e];
	}
	
	// エリアの難易度モードを受け取る
	public eQuestDifficultMode GetAreaDifficultyMode( int area_mst_id )
	{
		// Areas without a saved entry report None.
		var mode = eQuestDifficultMode.None;
		if ( this.quest_mode_list != null ) {
			for ( int i = 0; i < this.quest_mode_list.Length; i++ ) {
				if ( this.quest_mode_list[i].area_mst_id == area_mst_id ) {
					mode = this.quest_mode_list[i].mode;
					break;
				}
			}
		}
		
		return mode;
	}
	
	// エリアの難易度モードを保存
	public void SaveAreaDifficultyMode( int area_mst_id, eQuestDifficultMode mode )
	{
		var is_hit = false;
		for ( int i = 0; i < DataManager.option.quest_mode_list.Length; i++ ) {
			if ( this.quest_mode_list[i].area_mst_id == area_mst_id ) {
				this.quest_mode_list[i].mode = mode;
				is_hit = true;
				break;
			}
		}
		// With no existing entry, the array is reallocated one longer, the old entries are copied
		// and the new mode is placed last.
		if ( is_hit == false ) {
			// 一つ増やして追加
			var modes = new QuestMode[this.quest_mode_list.Length+1];
			QuestMode add_mode = new QuestMode();
			add_mode.area_mst_id = area_mst_id;
			add_mode.mode = mode;
			this.quest_mode_list.CopyTo( modes, 0 );
			modes[modes.Length-1] = add_mode;
			
			this.quest_mode_list = modes;
		}
		
		// Saves after both an update and an append.
		this.SaveData();
	}
}
