/*
 * Shared constants for the unit screens: deck count and slots per deck, sort keys and their
 * display labels, evolution costs, colours, id-indexed name tables for tribes and job icons, and
 * GUI Y positions looked up by element type.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UnitDefine
{
	/// <summary>
	/// Five decks of five slots each, so slot indices run 0 to 4.
	/// </summary>
	public const int UnitDeckNum = 5;

	public const int HeroNumInDeck = 5;

	public const float UnitPlusRate = 0.01f;

	public const float UnitExMulRate = 0.0033f;

	public const float DECKSCENE_STRIPHEIGHT = 162f;

	/// <summary>
	/// Child object names that the deck scene looks up to attach the hero list and the title
	/// header.
	/// </summary>
	public const string kNullHeroList = "null_HeroList";

	public const string kNullUnitHeader = "null_UnitHeader";

	/// <summary>
	/// Sort keys. Each one has a matching display label in the Name constants below.
	/// </summary>
	public const string SortAttackHigh = "AttackHigh";

	public const string SortAttackLow = "AttackLow";

	public const string SortCostHigh = "CostHigh";

	public const string SortCostLow = "CostLow";

	public const string SortHPHigh = "HPHigh";

	public const string SortHPLow = "HPLow";

	public const string SortLvHigh = "LvHigh";

	public const string SortLvLow = "LvLow";

	public const string SortManaHigh = "ManaHigh";

	public const string SortManaLow = "ManaLow";

	public const string SortRareHigh = "RareHigh";

	public const string SortRareLow = "RareLow";

	public const string SortMateria = "Materia";

	public const string SortGetOld = "GetOld";

	public const string SortGetNew = "GetNew";

	public const string SortSkillLv = "SkillLv";

	public const string SortSkillElement = "SkillElement";

	public const string SortMateriaEquip = "MateriaEquip";

	public const string SortMateriaSlot = "MateriaSlot";

	public const string SortMaterialUnitType = "MaterialUnitType";

	public const string SortCatalogDefine = "CatalogDefine";

	public const string SortEvent = "EventDefine";

	public const string SortHappiness = "Happiness";

	public const string SortParty = "Party";

	/// <summary>
	/// Display labels for the sort options, shown to the player as written.
	/// </summary>
	public const string SortAttackHighName = "攻撃力";

	public const string SortAttackLowName = "攻撃力低い順";

	public const string SortCostHighName = "コスト高い順";

	public const string SortCostLowName = "コスト低い順";

	public const string SortHPHighName = "HP";

	public const string SortHPLowName = "HP低い順";

	public const string SortLvHighName = "Lv高い順";

	public const string SortLvLowName = "Lv低い順";

	public const string SortManaHighName = "消費マナ高い順";

	public const string SortManaLowName = "消費マナ低い順";

	public const string SortRareHighName = "レア度高い順";

	public const string SortRareLowName = "レア度低い順";

	public const string SortMateriaName = "マテリア装備数";

	public const string SortGetOldName = "古い順";

	public const string SortGetNewName = "新しい順";

	public const string SortSkillLvName = "スキルレベル";

	public const string SortSkillElementName = "スキル属性順";

	public const string SortMateriaEquipName = "マテリア装備数順";

	public const string SortMateriaSlotName = "マテリア装備枠順";

	public const string SortMaterialUnitTypeName = "素材ユニット順";

	public const string SortHappinessName = "ハピネス";

	public const string SortPartyName = "パーティ順";

	public const int MergeID = 0;

	public const int EvolID = 1;

	/// <summary>
	/// Evolution cost by rarity. Each step doubles the previous one, except HR and SR, which share
	/// 19200.
	/// </summary>
	public const int EvolCost_N = 2400;

	public const int EvolCost_HN = 4800;

	public const int EvolCost_R = 9600;

	public const int EvolCost_HR = 19200;

	public const int EvolCost_SR = 19200;

	public const int EvolCost_SSR = 38400;

	public const int EvolCost_UR = 76800;

	/// <summary>
	/// Aliases of Unity's built-in colours.
	/// </summary>
	public static readonly Color kColorRed = Color.red;

	public static readonly Color kColorGreen = Color.green;

	public static readonly Color kColorBlue = Color.blue;

	public static readonly Color kColorYellow = Color.yellow;

	public static readonly Color kColorWhite = Color.white;

	public static readonly Color kColorBlack = Color.black;

	/// <summary>
	/// Shadow offset of 3 units right and 3 units down, since negative Y points down.
	/// </summary>
	public static readonly Vector3 kShadowOffset = new Vector3(3f, -3f, 0f);

	public static readonly int kMaxArousalLevel = 4;

	/// <summary>
	/// Indexed directly by tribe id, 25 entries. Entries 0 and 20 are null, so a lookup can return
	/// null.
	/// </summary>
	public static readonly string[] s_TribeNameArr = new string[25]
	{
		null,
		"人",
		"ムニューン族",
		"骨魔族",
		"獣魔族",
		"飛行魔族",
		"蛇魔族",
		"巨人族",
		"鎧族",
		"ドラゴン族",
		"古代人",
		"ワオン族",
		"ニャット族",
		"ドワーフ",
		"ドラーガ族",
		"ゴーレム",
		"エルフ",
		"アンドロイド",
		"GOD",
		"獣人族",
		null,
		"エンシェント",
		"パンテオン",
		"ワイルド",
		"影魔族"
	};

	/// <summary>
	/// Indexed by job id 1 to 5. Entry 0 is null.
	/// </summary>
	public static readonly string[] s_JobIconNameArr = new string[6]
	{
		null,
		"tab_icon_01",
		"tab_icon_02",
		"tab_icon_03",
		"tab_icon_04",
		"tab_icon_05"
	};

	public static readonly string[] s_JobIconBigNameArr = new string[6]
	{
		null,
		"job_icon_big_01",
		"job_icon_big_02",
		"job_icon_big_03",
		"job_icon_big_04",
		"job_icon_big_05"
	};

	/// <summary>
	/// Base Y position for each GUI element type.
	/// </summary>
	private static readonly Dictionary<eUnitGUIType, int> s_GUIPosYArr = new Dictionary<eUnitGUIType, int>
	{
		{
			eUnitGUIType.deck_state,
			30
		},
		{
			eUnitGUIType.mover_state,
			100
		},
		{
			eUnitGUIType.sub_state,
			110
		}
	};

	/// <summary>
	/// Reads the dictionary by key, so Invalid or Max throws KeyNotFoundException.
	/// </summary>
	public static int GetPosY(eUnitGUIType type)
	{
		return s_GUIPosYArr[type];
	}

	/// <summary>
	/// Invalid and Max bound the range and have no entry in the position table.
	/// </summary>
	public enum eUnitGUIType
	{
		Invalid = -1,
		deck_state = 0,
		mover_state = 1,
		sub_state = 2,
		Max = 3
	}
}
