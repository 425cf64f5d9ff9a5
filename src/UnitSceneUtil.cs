/*
 * Static helpers for the unit screens. They read the current user's decks, catalog and units from
 * DataManager and answer yes/no questions about a unit's state. They map rarity, job, tribe,
 * category and sort values to labels, sprite names or icon names, and they sort unit lists. The
 * sort path goes from a sort enum or sort name through getPlayerMstUnit and getUnitMstInfo to
 * master data, and it chains tie-breakers through compareParameter. Other helpers load unit
 * textures through ResourceManager, place character art from per-screen master offsets, and push a
 * layer down a transform tree.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// All members are static, so callers use the class through its name.
/// </summary>
public class UnitSceneUtil{

	public const float Z_CONFIRM = -90f;
	public const long DECK_BLANK = 0;
	/// <summary>
	/// IsRemoveStrip treats both negative values as the remove entry. Only -2 marks that entry as
	/// disabled, as IsDisActiveRemoveStrip checks.
	/// </summary>
	public const long REMOVE_ID = -1;
	public const long REMOVE_DISABLE_ID = -2;

	public const float UI_LOCAL_SCALE = 0.001760563f;

	//ユニット選択関係のスクロールビューの高さ
	public const int SCROLL_HEIGHT_LONG = 810;
	public const int SCROLL_HEIGHT_DEFAULT = 750;
	public const int SCROLL_HEIGHT_SMALL = 680;
	public const int SCROLL_HEIGHT_DECK = 660;

	/// <summary>
	/// Indexed by the integer value of UnitSortController.Sort, so its order must match that enum.
	/// The strings are the keys that the string overload of sortUnitList switches on. For example,
	/// a Sort whose integer value is 2 maps to "RareHigh".
	/// </summary>
	static readonly string[] s_SortNameTable =
	{
		"GetNew",
		"GetOld",
		"RareHigh",
		"RareLow",
		"LvHigh",
		"LvLow",
		"HPHigh",
		"AttackHigh",
		"Happiness",
		"Party",
	};

	/// <summary>
	/// There is no bounds check, so a Sort value outside 0..9 throws IndexOutOfRangeException.
	/// </summary>
	public static string GetSortDefineName( UnitSortController.Sort e ) { return s_SortNameTable[(int)e]; }

	//ユニットのレア度
	private static readonly UnitRarity[] s_RarityTable =
	{
		UnitRarity.N,
		UnitRarity.HN,
		UnitRarity.R,
		UnitRarity.SR,
		UnitRarity.SSR,
		UnitRarity.GOD,
		UnitRarity.LGOD,
	};

	//ユニットの属性
	private static readonly eUnitJob[] s_UnitJobTable =
	{
		eUnitJob.None,
		eUnitJob.Warrior,
		eUnitJob.Knight,
		eUnitJob.Archer,
		eUnitJob.Wizard,
		eUnitJob.Healer,
	};

	/// <summary>
	/// Returns the shared array itself, so a caller that writes into it changes the table for every
	/// later caller.
	/// </summary>
	public static UnitRarity[] GetRarityTable() { return s_RarityTable; }
	/// <summary>
	/// Returns the shared job array in the same way, with None at index 0.
	/// </summary>
	public static eUnitJob[] GetUnitJobTable() { return s_UnitJobTable; }

	/// <summary>
	/// True for either remove marker, so a disabled remove entry still counts as a remove entry
	/// here.
	/// </summary>
	public static bool IsRemoveStrip( long unit_player_data_id )
	{
		return ( unit_player_data_id == UnitSceneUtil.REMOVE_ID ||
				 unit_player_data_id == UnitSceneUtil.REMOVE_DISABLE_ID );
	}
	/// <summary>
	/// Narrower than IsRemoveStrip: only the -2 marker matches.
	/// </summary>
	public static bool IsDisActiveRemoveStrip( long unit_player_data_id )
	{
		return ( unit_player_data_id == UnitSceneUtil.REMOVE_DISABLE_ID );
	}

	/// <summary>
	/// Type 0 in the master unit marks a hero, and any other type returns false. p must not be
	/// null.
	/// </summary>
	public static bool IsTypeHero( PlayerMstUnit p )
	{
		return ( p.type == 0 );
	}


	/// <summary>
	/// Scans every deck of the current user and every slot in each deck, returning on the first
	/// matching data id. A unit placed in any deck, not only the active one, gives true.
	/// </summary>
	public static bool IsInParty( long heroID ) {
		DeckDataInfo[] decksArr = DataManager.user.deck_info;
		foreach( DeckDataInfo infos in decksArr )
		{
			DeckUnitInfo[] unitInfosArr = infos.deck_unit_list;
			foreach( DeckUnitInfo uinfo in unitInfosArr )
			{
				if( heroID == uinfo.unit_player_data_id ) return true;
			}
		}
		return false;
	}

	//共有キャラかの判定。
	public static bool IsShareHero(UnitDataInfo gameHero){
		// Compares against the user's main unit id. gameHero must not be null, unlike the plus
		// checks below, which return false on null.
		return ( gameHero.unit_player_data_id == DataManager.user.main_unit_player_data_id );
	}
	
	//+値を持っているかどうかの判定。HP,ATKのどちらかでも+になってたらtrueを返す。
	public static bool IsPlusHero(UnitDataInfo gameHero){
		// Null input returns false, because both helpers test for null first.
		if(IsPlusAtkHero(gameHero) || IsPlusHpHero(gameHero)){
			return true;
		}
		return false;
	}
	
	//+攻撃力値を持っているかどうかの判定。攻撃力が+になってたらtrueを返す。
	public static bool IsPlusAtkHero(UnitDataInfo gameHero){
		// Any nonzero plus_attack counts, including a negative value.
		if(gameHero == null || gameHero.plus_attack == 0){
			return false;
		}
		return true;
	}
	
	//+HP値を持っているかどうかの判定。HPが+になってたらtrueを返す。
	public static bool IsPlusHpHero(UnitDataInfo gameHero){
		// Any nonzero plus_hp counts, including a negative value.
		if(gameHero == null || gameHero.plus_hp == 0){
			return false;
		}
		return true;
	}

	public static bool IsLock( UnitDataInfo gameHero )
	{
		// Only protect == 1 counts as locked; null or any other value, such as 2, returns false.
		if( gameHero == null || gameHero.protect != 1 ) return false;
		return true;
	}

	//Get-img設定判定。
	public static bool IsInCatalog(int mstID){
		// Linear scan of the user's catalog ids. Duplicate ids in the list do not change the
		// result.
		int[] catalogInfo = DataManager.user.catalog_info;
		foreach(int id in catalogInfo){
			if(id == mstID)return true;
		}
		return false;
	}

	/// <summary>
	/// During the tutorial the answer is true before any master lookup. Otherwise it reads the base
	/// unit's active skill set id and fails when there is none or the skill is at max level. It
	/// succeeds if at least one material's master unit shares that set id, so an empty material
	/// array gives false. Example: base set id 12 with materials of set ids 5 and 12 gives true on
	/// the second material.
	/// </summary>
	public static bool IsSkillupChance(UnitDataInfo baseGameHero, int[] itemMstIDArr)
	{
		if(Singleton<TutorialManager>.GetInstance().IsTutorial())return true;

		int setID = 0;
		//ベースユニットのスキルセットIDを取得する
		PlayerMstUnit baseHero = DataManager.unit.GetPlayerUnit(baseGameHero.unit_player_mst_id);
		UnitMstInfo _baseGameHero = baseHero.unit_info;
		setID = _baseGameHero.activeskill_set_id;
		// A set id of 0 or below means the base unit has no active skill, so no material can match
		// it.
		if(setID <= 0)return false;

		//スキルレベルがMAXだったら失敗
		bool isMax = DataManager.skill.IsMaxLv(setID,baseGameHero.skill_level);
		if(isMax)return false;

		bool success = false;
		
		//生け贄候補が自分と同じ固有持ってたら成功
		foreach(int id in itemMstIDArr){
			PlayerMstUnit itemHero = DataManager.unit.GetPlayerUnit( id );
			UnitMstInfo _itemGameHero = itemHero.unit_info;
			if(_itemGameHero.activeskill_set_id == setID){
				success = true;
				break;
			}
		}
		return success;
	}

	/// <summary>
	/// Returns true only when both hold: the material shares the base unit's active skill set id,
	/// and the base unit's happiness has reached GetMaxHappiness. Example: with a max of 100 and
	/// the same set id, happiness 100 gives true and happiness 99 gives false.
	/// </summary>
	public static bool IsHappinessLimit(UnitDataInfo baseUnit, UnitDataInfo dataInfo){
		//ハピネス強化の素材でハピネス値が最大値に達してるかどうか

		//ベースユニットのマスタを取得する
		PlayerMstUnit baseHero = DataManager.unit.GetPlayerUnit(baseUnit.unit_player_mst_id);
		int setID = 0;
		//ベースユニットのスキルセットIDを取得する
		UnitMstInfo _baseGameHero = baseHero.unit_info;
		setID = _baseGameHero.activeskill_set_id;
		// A base unit with no skill set returns false whatever the material is.
		if(setID <= 0)return false;

		//生け贄候補が自分と同じ固有持ってたら成功
		PlayerMstUnit itemHero = DataManager.unit.GetPlayerUnit( dataInfo.unit_player_mst_id );
		if(itemHero.unit_info.activeskill_set_id == setID && baseUnit.happiness >= baseHero.GetMaxHappiness() ){
			return true;
		}
		return false;
	}
	//---------------------------------
	//	footer Maqueeを更新する
	//---------------------------------
	public static void RefreshFooterMaquee(int type = 0){
		FooterController i = FooterController.GetInstance();
		// Does nothing when no FooterController instance exists.
		if(i == null)return;
		
		SceneManager sm = Singleton<SceneManager>.GetInstance();
		
		// The text is looked up for the current scene and the given type, so a call after a scene
		// change picks up that scene's text.
		string text = SceneDefine.GetSceneDesc(sm.getCurrentScene(), type);
		i.SetTextToMaquee( text ); // show text.
	}

	/// <summary>
	/// Swaps the first UISprite found in go or its children between two sprite names and turns go's
	/// own Collider on or off to match. This keeps the look and the ability to receive clicks in
	/// step. go needs both components.
	/// </summary>
	public static void SetEnableBtn(GameObject go, bool b)
	{
		var s = go.GetComponentInChildren<UISprite>();
		s.spriteName = (b)? "pnom56_bt1":"pnom56_bt_noactive";
		go.GetComponent<Collider>().enabled = b;
	}

	public static ResourceData loadIconTexture(int unitMstID)
	{
		// Ids of 0 or below return null without touching ResourceManager, so callers must handle
		// null.
		if(unitMstID > 0)
		{
			PlayerMstUnit mUnit = DataManager.unit.GetPlayerUnit(unitMstID);
			// Loads the master unit's icon asset with no callback and the None tag.
			ResourceData resource = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(mUnit.GetImageIconName() , null , eResourceTag.None, true );
			return resource;
		}
		return null;
	}
	
	public static ResourceData loadAllTexture(int unitMstID)
	{
		// Same guard as loadIconTexture, but it loads the image named by GetImageAllName.
		if(unitMstID > 0)
		{
			PlayerMstUnit mUnit = DataManager.unit.GetPlayerUnit(unitMstID);
			ResourceData resource = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(mUnit.GetImageAllName(), null , eResourceTag.None, true );
			return resource;
		}
		return null;
	}
	
	/// <summary>
	/// Indexed by the integer value of eSkillPsvCategory in GetSkillPsvCategoryName. The five
	/// entries make values 0 to 4 valid.
	/// </summary>
	static readonly string[] s_PsvCategoryNameArr = {
		"jikokyouka_kei",
		"kaihuku_kei",
		"syuzokukouka_kei",
		"joutaiijou_kei",
		"tokusyu_kei"
	};
	
	//ソートの表示名を返すだけです。
	public static string getSortDispName(string sortName)
	{
		// Covers more names than s_SortNameTable holds, so string callers can pass names such as
		// "CostHigh". Any unknown name leaves "None".
		string setName = "None";
		switch(sortName){
		case "AttackHigh":
			setName = "攻撃力";
			break;
		case "AttackLow":
			setName = "攻撃力低い順";
			break;
		case "CostHigh":
			setName = "コスト高い順";
			break;
		case "CostLow":
			setName = "コスト低い順";
			break;
		case "HPHigh":
			setName = "HP";
			break;
		case "HPLow":
			setName = "HP低い順";
			break;
		case "LvHigh":
			setName = "Lv高い順";
			break;
		case "LvLow":
			setName = "Lv低い順";
			break;
		case "ManaHigh":
			setName = "消費マナ高い順";
			break;
		case "ManaLow":
			setName = "消費マナ低い順";
			break;
		case "RareHigh":
			setName = "レア度高い順";
			break;
		case "RareLow":
			setName = "レア度低い順";
			break;
		case "Materia":
			setName = "マテリア装備数";
			break;
		case "GetOld":
			setName = "古い順";
			break;
		case "GetNew":
			setName = "新しい順";
			break;
		case "SkillLv":
			setName = "スキルレベル";
			break;
		case "SkillElement":
			setName = "スキル属性順";
			break;
		case "MateriaEquip":
			setName = "マテリア装備数順";
			break;
		case "MateriaSlot":
			setName = "マテリア装備枠順";
			break;
		case "Happiness":
			setName = "ハピネス";
			break;
		case "Party":
			setName = "パーティ順";
			break;
		}
		return setName;
	}
	
	static Dictionary<string,int>aim;
	static Dictionary<string,int>ain;

	// 呼び出し元はユニット選択画面(selectUnit)
	// 他の画面で使うな。
	public static List<UnitDataInfo> sortUnitList( List<UnitDataInfo> unitSortList, UnitSortController.Sort e, int deckNo )
	{
		// Converts the enum to its table name and delegates to the list overload.
		string sortName = GetSortDefineName(e);
		return sortUnitList( unitSortList, sortName, deckNo );
	}

	public static List<UnitDataInfo> sortUnitList(string sortName, int deckNo)
	{
		// Copies the user's unit list first, so sorting never reorders DataManager.user.unit_info
		// itself.
		List<UnitDataInfo> unitSortList = new List<UnitDataInfo>( DataManager.user.unit_info );
		return sortUnitList( unitSortList, sortName, deckNo );
	}
	
	public static List<UnitDataInfo> sortUnitList(List<UnitDataInfo> unitSortList, string sortName, int deckNo)
	{
		// Returns null when no user is loaded. Most cases sort the given list in place and return
		// the same instance, while Party returns a new list. An unmatched name returns the list
		// unchanged. List.Sort is not stable, so units equal on every key may come back in any
		// order.
		if( DataManager.user == null ) return null;
		switch(sortName){
		case "AttackHigh":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				// Keys in priority order: attack descending (b's value first), then rarity
				// descending, then job ascending, then master id ascending. Example: two units
				// with equal attack and rarity compare by job, and if the jobs also match, the
				// lower master id comes first.
				return compareParameter(
					b.plused_attack, a.plused_attack,
					getPlayerMstUnit(b).rarity, getPlayerMstUnit(a).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,
					a.unit_player_mst_id, b.unit_player_mst_id);
			});
			break;
		case "AttackLow":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				// Only the first key flips to ascending. Rarity still sorts high first, and the
				// tie-breakers stay the same.
				return compareParameter(
					a.plused_attack, b.plused_attack,
					getPlayerMstUnit(b).rarity, getPlayerMstUnit(a).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,	
					a.unit_player_mst_id, b.unit_player_mst_id);
			});
			break;

		case "HPHigh":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				// Same tie-breakers as AttackHigh, keyed on plused_hp.
				return compareParameter(
					b.plused_hp, a.plused_hp,
					getPlayerMstUnit(b).rarity, getPlayerMstUnit(a).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,	
					a.unit_player_mst_id, b.unit_player_mst_id);
			});
			break;
		case "HPLow":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				return compareParameter(
					a.plused_hp, b.plused_hp,
					getPlayerMstUnit(b).rarity, getPlayerMstUnit(a).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,
					a.unit_player_mst_id, b.unit_player_mst_id);
			});
			break;
		case "LvHigh":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				// Highest level first, with the shared rarity, job and master id tie-breakers.
				return compareParameter(
					b.level, a.level,
					getPlayerMstUnit(b).rarity, getPlayerMstUnit(a).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,
					a.unit_player_mst_id, b.unit_player_mst_id);
			});
			break;
		case "LvLow":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				return compareParameter(
					a.level, b.level,
					getPlayerMstUnit(b).rarity, getPlayerMstUnit(a).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,
					a.unit_player_mst_id, b.unit_player_mst_id);
			});
			break;
		case "ManaHigh":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				// mana_cost comes from master data, so units with the same master id always tie on
				// it and fall through to rarity.
				return compareParameter(
					getPlayerMstUnit(b).mana_cost, getPlayerMstUnit(a).mana_cost,
					getPlayerMstUnit(b).rarity, getPlayerMstUnit(a).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,
					a.unit_player_mst_id, b.unit_player_mst_id);
			});
			break;
		case "ManaLow":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				return compareParameter(
					getPlayerMstUnit(a).mana_cost, getPlayerMstUnit(b).mana_cost,
					getPlayerMstUnit(b).rarity, getPlayerMstUnit(a).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,
					a.unit_player_mst_id, b.unit_player_mst_id);
			});
			break;
			
		case "RareHigh":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				
				// Rarity becomes the first key, so the tail shifts to job and then master id. The
				// trailing zeros fill the unused pairs and always tie.
				return compareParameter(
					getPlayerMstUnit(b).rarity, getPlayerMstUnit(a).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,
					a.unit_player_mst_id, b.unit_player_mst_id , 0 , 0 , 0 ,0);
			});
			break;
		case "RareLow":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				// Lowest rarity first, with the same job and master id tie-breakers as RareHigh.
				return compareParameter(
					getPlayerMstUnit(a).rarity, getPlayerMstUnit(b).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,
					a.unit_player_mst_id, b.unit_player_mst_id , 0 , 0 , 0 ,0);
			});
			break;
			
		case "GetOld":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				// Ascending data id; GetNew below swaps the operands to get descending order.
				return compareLong( a.unit_player_data_id, b.unit_player_data_id );
			});
			break;
		case "GetNew":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				return compareLong( b.unit_player_data_id, a.unit_player_data_id );
			});
			break;
		case "SkillLv":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				return compareParameter(
					getUnitEquipMateria(b), getUnitEquipMateria(a),
					getPlayerMstUnit(b).rarity, getPlayerMstUnit(a).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,
					a.unit_player_mst_id, b.unit_player_mst_id);
			});
			break;
		case "SkillElement":
			break;
		case "MateriaEquip":
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				return compareParameter(
					b.skill_level, a.skill_level,
					getPlayerMstUnit(b).rarity, getPlayerMstUnit(a).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,
					a.unit_player_mst_id, b.unit_player_mst_id);
			});
			break;
		case "Happiness":
			//ハピネス値を比較する
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				// Highest happiness first, then the shared rarity, job and master id tie-breakers.
				return compareParameter(
					b.happiness, a.happiness,
					getPlayerMstUnit(b).rarity, getPlayerMstUnit(a).rarity,
					getUnitMstInfo(a).job, getUnitMstInfo(b).job,
					a.unit_player_mst_id, b.unit_player_mst_id);
			});
			break;
		case "Party":
			// Builds the result in three groups. First come the units in deck deckNo in slot
			// order, then units from the other decks in deck order, then every remaining unit
			// sorted by master id and data id. A unit moves from unitSortList to list the first
			// time it is seen, so a unit in several decks appears once, at its earliest position.
			// Example: deckNo 2 holding A,B and deck 0 holding B,C gives A,B,C, then the rest.
			List<UnitDataInfo> list = new List<UnitDataInfo>( unitSortList.Count );
			daUser user = DataManager.user;
			DeckDataInfo deckInfo = user.GetDeckDataByDeckNo(deckNo);
			
			for( int i = 0; i < deckInfo.deck_unit_list.Length; ++i ) {
				long pid = deckInfo.deck_unit_list[i].unit_player_data_id;
				UnitDataInfo ui = user.GetUnitDataByDataId(pid);
				// A slot whose unit is not in unitSortList is skipped, because IndexOf returns -1.
				// Removing the unit here also empties it out of the caller's list.
				int idx = unitSortList.IndexOf(ui);
				if( 0 <= idx ) {
					list.Add(ui); unitSortList.RemoveAt(idx);
				}
			}
			// Walks deck numbers 0 through 4, skipping deckNo, whose units were already moved.
			for( int i = 0; i < 5; ++i ) {
				if( i == deckNo ) continue; // すでに済み
				DeckDataInfo deck = user.GetDeckDataByDeckNo(i);
				for( int ii = 0; ii < deck.deck_unit_list.Length; ++ii ) {
					long pid = deck.deck_unit_list[ii].unit_player_data_id;
					UnitDataInfo ui = user.GetUnitDataByDataId(pid);
					int idx = unitSortList.IndexOf(ui);
					if( 0 <= idx ) {
						list.Add(ui); unitSortList.RemoveAt(idx);
					}
				}
			}
			unitSortList.Sort(
				delegate(UnitDataInfo a, UnitDataInfo b){
				// Leftover units are ordered by master id and then by data id, so copies of the
				// same unit sit together with the lowest data id first.
				int cmp_id = ( a.unit_player_mst_id - b.unit_player_mst_id );
				if( cmp_id > 0 ) return 1;
				if( cmp_id < 0 ) return -1;
				return compareLong( a.unit_player_data_id, b.unit_player_data_id );
			});
			// Appending the sorted rest and swapping the reference makes the method return the new
			// list rather than the caller's.
			list.AddRange( unitSortList );
			unitSortList = list;
			break;

		}
		return unitSortList;
	}
	
    /// <summary>
    /// Both helpers look up master data by unit_player_mst_id on every call. The sort comparers
    /// above therefore repeat the lookup for each comparison.
    /// </summary>
    public static PlayerMstUnit getPlayerMstUnit(UnitDataInfo dataInfo)
    {
		return DataManager.unit.GetPlayerUnit( dataInfo.unit_player_mst_id );
    }
    public static UnitMstInfo getUnitMstInfo(UnitDataInfo dataInfo)
    {
		return DataManager.unit.GetPlayerUnit( dataInfo.unit_player_mst_id ).unit_info;
    }

    /// <summary>
    /// Deck slots hold only a data id, so this first finds the owned unit by a linear scan. It
    /// returns null when no owned unit matches.
    /// </summary>
    public static PlayerMstUnit getPlayerMstUnit(DeckUnitInfo dataInfo)
    {
		foreach( UnitDataInfo it in DataManager.user.unit_info ) {
			if( dataInfo.unit_player_data_id == it.unit_player_data_id ) {
				return getPlayerMstUnit(it);
			}
		}
		return null;
    }
    public static UnitMstInfo getUnitMstInfo(DeckUnitInfo dataInfo)
    {
		foreach( UnitDataInfo it in DataManager.user.unit_info ) {
			if( dataInfo.unit_player_data_id == it.unit_player_data_id ) {
				return getUnitMstInfo(it);
			}
		}
		return null;
    }

	public static int getUnitEquipMateria(UnitDataInfo dataInfo)
	{
		int setID = 0;
		return setID;
	}
	
	public static int compareLong( long unitIDA, long unitIDB )
	{
		// Maps the sign of the difference to -1, 0 or 1 for use as a Comparison result.
		long cmpLv = ( unitIDA - unitIDB );
		if( cmpLv > 0 ) { return 1; }
		if( cmpLv < 0 ) { return -1; }
		return 0;
	}
	
	#region マテリア枠のポイントだけ計算してる。いらないかも
	public static string getMateriaSlotText(UnitDataInfo unitDataInfo, int unitMstID)
	{
		int slot = 0; //解放されているスロット数
		int fullSlot = 0;//スロット数全体

		string slotStr = string.Format("{0:D}/{1:D}",slot, fullSlot);
		return slotStr;
	}
	#endregion
	
	/// <summary>
	/// Lexicographic comparison over up to five pairs. The first pair that differs decides the
	/// result: 1 when its first value is larger, -1 when it is smaller, and 0 when all pairs are
	/// equal. Callers get descending order for a key by passing b's value first, and unused pairs
	/// default to 0. Example: (3,3, 5,2, ...) returns 1 from the second pair.
	/// </summary>
	static int compareParameter(int caseA1,int caseA2,int caseB1,int caseB2,int caseC1,int caseC2, int caseD1 = 0, int caseD2 = 0, int caseE1 = 0, int caseE2 = 0){
		if(caseA1 > caseA2)
			return 1;
		else if(caseA1 < caseA2)
			return -1;
		else if(caseB1 > caseB2)
			return 1;
		else if(caseB1 < caseB2)
			return -1;
		else if(caseC1 > caseC2)
			return 1;
		else if(caseC1 < caseC2)
			return -1;
		else if(caseD1 > caseD2)
			return 1;
		else if(caseD1 < caseD2)
			return -1;
		else if(caseE1 > caseE2)
			return 1;
		else if(caseE1 < caseE2)
			return -1;
		else
			return 0;
	}
	
	
	/// <summary>
	/// Indexes UnitDefine's icon arrays by the job's integer value, so a job outside the array
	/// throws.
	/// </summary>
	public static string GetUnitJobIconName( eUnitJob job ) { return UnitDefine.s_JobIconNameArr[(int)job]; }
	public static string GetUnitJobBigIconName( eUnitJob job ) { return UnitDefine.s_JobIconBigNameArr[(int)job]; }
	
	//ユニットの星の数を取得
	public static int GetUnitRarityStarNum( UnitRarity rarity )
	{
		// Stars run from 1 for N up to 7 for LGOD. Any other rarity, including HR, gives 0.
		switch( rarity ) {
		case UnitRarity.N:    return 1;
		case UnitRarity.HN:   return 2;
		case UnitRarity.R:    return 3;
		case UnitRarity.SR:   return 4;
		case UnitRarity.SSR:  return 5;
		case UnitRarity.GOD:  return 6;
		case UnitRarity.LGOD: return 7;
		}
		return 0;
	}

	public static int getEvolUseMoney (UnitRarity rarity)
	{
		int usemoney = 0;
		// Costs come from UnitDefine constants except GOD, which is fixed at 76800 here. LGOD and
		// any unlisted rarity cost 0.
		switch (rarity) {
		case UnitRarity.N:
			usemoney = UnitDefine.EvolCost_N;
			break;
		case UnitRarity.HN:
			usemoney = UnitDefine.EvolCost_HN;
			break;
		case UnitRarity.R:
			usemoney = UnitDefine.EvolCost_R;
			break;
		case UnitRarity.HR:
			usemoney = UnitDefine.EvolCost_HR;
			break;
		case UnitRarity.SR:
			usemoney = UnitDefine.EvolCost_SR;
			break;
		case UnitRarity.SSR:
			usemoney = UnitDefine.EvolCost_SSR;
			break;
		case UnitRarity.GOD:
			usemoney = 76800;
			break;
		case UnitRarity.LGOD:
			usemoney = 0;
			break;
		default:
			usemoney = 0;
			break;
		}
		return usemoney;
	}

	/// <summary>
	/// Each setCharacterAllImagePosition variant reads a different pair of master offsets and one
	/// uniform scale. z position is reset to 0 and z scale to 1, so only x and y are placed.
	/// </summary>
	public static void setCharacterAllImagePositionMerge(GameObject m_CharactorRoot, PlayerMstUnit playerMstUnit)
	{
		m_CharactorRoot.transform.localPosition = new Vector3(playerMstUnit.merg_pos_x,playerMstUnit.merg_pos_y,0.0f);
		m_CharactorRoot.transform.localScale = new Vector3(playerMstUnit.merg_scale,playerMstUnit.merg_scale,1.0f);
	}
	
	/// <summary>
	/// Same as the merge variant, using the evol offsets and scale.
	/// </summary>
	public static void setCharacterAllImagePositionEvol(GameObject m_CharactorRoot, PlayerMstUnit playerMstUnit)
	{
		m_CharactorRoot.transform.localPosition = new Vector3(playerMstUnit.evol_pos_x,playerMstUnit.evol_pos_y,0.0f);
		m_CharactorRoot.transform.localScale = new Vector3(playerMstUnit.evol_scale,playerMstUnit.evol_scale,1.0f);
	}
	
	/// <summary>
	/// Same as the merge variant, using the detail offsets and scale.
	/// </summary>
	public static void setCharacterAllImagePositionDetail(GameObject m_CharactorRoot, PlayerMstUnit playerMstUnit)
	{
		m_CharactorRoot.transform.localPosition = new Vector3(playerMstUnit.detail_pos_x,playerMstUnit.detail_pos_y,0.0f);
		m_CharactorRoot.transform.localScale = new Vector3(playerMstUnit.detail_scale,playerMstUnit.detail_scale,1.0f);
	}
	
	/// <summary>
	/// Same as the merge variant, using the event offsets and scale.
	/// </summary>
	public static void setCharacterAllImagePositionEvent(GameObject m_CharactorRoot, PlayerMstUnit playerMstUnit)
	{
		m_CharactorRoot.transform.localPosition = new Vector3(playerMstUnit.event_pos_x,playerMstUnit.event_pos_y,0.0f);
		m_CharactorRoot.transform.localScale = new Vector3(playerMstUnit.event_scale,playerMstUnit.event_scale,1.0f);
	}
	
	/// <summary>
	/// These values are Unity layer indexes written straight to GameObject.layer, so they must
	/// match the project's layer settings.
	/// </summary>
	public enum Layer
	{
		GUI = 8,
		Front3D = 9,
		Front2D = 10,
		OverFront3D = 11,
		OverFront2D = 12,
	}

	/// <summary>
	/// Depth-first: sets the target, then recurses into each child, so the whole subtree ends up on
	/// one layer.
	/// </summary>
	public static void SetLayerRecursively( Transform target, int layerNo )
	{
		target.gameObject.layer = layerNo;
		foreach (Transform child in target) {
			SetLayerRecursively(child, layerNo);
		}
	}
	/// <summary>
	/// Same walk for the Layer enum, which is cast to its layer index.
	/// </summary>
	public static void SetLayerRecursively( Transform target, Layer e )
	{
		target.gameObject.layer = (int)e;
		foreach (Transform child in target) {
			SetLayerRecursively(child, e);
		}
	}

	public static string getOrbModelName(eOrbType type)
	{
		string str = string.Empty;
		// Rarity pairs share one orb model name, and UR has its own. An unlisted type gives the
		// empty string.
		switch(type){
		case eOrbType.N_HN:
			str = "N";
			break;
		case eOrbType.R_HR:
			str = "R";
			break;
		case eOrbType.SR_SSR:
			str = "SR";
			break;
		case eOrbType.UR:
			str = "UR";
			break;
		}
		return str;
	}

	public static string getIconRarityFrameName(UnitRarity rarity)
	{
		string texName = "None";
		// Pairs of rarities share a frame. GOD uses the frame named UR and LGOD the one named GOD,
		// and unlisted values give "None".
		switch(rarity)
		{
		case UnitRarity.N:
		case UnitRarity.HN:
			texName = "Unit_icon_frame_N";
			break;
			
		case UnitRarity.R:
		case UnitRarity.HR:
			texName = "Unit_icon_frame_R";
			break;
			
		case UnitRarity.SR:
		case UnitRarity.SSR:
			texName = "Unit_icon_frame_SR";
			break;
			
		case UnitRarity.GOD:
			texName = "Unit_icon_frame_UR";
			break;
			
		case UnitRarity.LGOD:
			texName = "Unit_icon_frame_GOD";
			break;
		}
		return texName;
	}

	//・「N」
	//・「R」
	//・「SR」
	//・「UR」
	//・「GOD」


	//テクスチャのnameを返すだけです。
	public static string getFrameRarityName(UnitRarity rarity)
	{
		string setName = "none";
		// Same grouping as getIconRarityFrameName but returns the bare tier name. Unlisted
		// rarities give "none" in lower case.
		switch(rarity)
		{
		case UnitRarity.N:
		case UnitRarity.HN:
			setName = "N";
			break;
			
		case UnitRarity.R:
		case UnitRarity.HR:
			setName = "R";
			break;
			
		case UnitRarity.SR:
		case UnitRarity.SSR:
			setName = "SR";
			break;
			
		case UnitRarity.GOD:
			setName = "UR";
			break;
			
		case UnitRarity.LGOD:
			setName = "GOD";
			break;
		}
		return setName;
	}

	public static string GetRarityBgName( UnitRarity rarity ) {
		string str = null;
		// One background per rarity with no grouping. HR and any unlisted value return null, so
		// callers must check.
		switch( rarity ) {
		case UnitRarity.N:    str = "orb_N"; break;
		case UnitRarity.HN:   str = "orb_HN"; break;
		case UnitRarity.R:    str = "orb_R"; break;
		case UnitRarity.SR:   str = "orb_SR"; break;
		case UnitRarity.SSR:  str = "orb_SSR"; break;
		case UnitRarity.GOD:  str = "orb_GOD"; break;
		case UnitRarity.LGOD: str = "orb_L-GOD"; break;
		}
		return str;
	}

	//ユニットの素材名に見て通常強化用か進化用か判断して返す
	public static string GetMaterialName( eUnitMaterialType e )
	{
		string name = null;
		// Any type other than Merg or Evol gets the generic label.
		if( e == eUnitMaterialType.Merg ) {
			name = "強化素材";
		} else if( e == eUnitMaterialType.Evol ) {
			name = "進化素材";
		} else {
			name = "素材";
		}
		return name;
	}

	public static string GetSkillPsvCategoryName( eSkillPsvCategory e )
	{
		int idx = (int)e;
		// Out-of-range values trip the assert and then fall back to the first name instead of
		// throwing.
		DebugUtils.Assert( 0 <= idx && idx < s_PsvCategoryNameArr.Length, "IndexOutOfRange eSkillPsvCategory=" + idx );
		if( 0 <= idx && idx < s_PsvCategoryNameArr.Length ) {
			return s_PsvCategoryNameArr[idx];
		}
		return s_PsvCategoryNameArr[0];
	}

	public static string GetTribeName( eUnitTribe e )
	{
		int idx = (int)e;
		// Out-of-range tribes return "ERROR" rather than throwing.
		if( 0 <= idx && idx < UnitDefine.s_TribeNameArr.Length ) {
			return UnitDefine.s_TribeNameArr[(int)e];
		}
		return "ERROR";
	}

	//end UnitSceneUtil class
}
