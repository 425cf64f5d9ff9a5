/*
 * Maps each eSound value to the file name of its sound effect, and builds the resource paths used
 * to load sound effects and background tracks. A value's name and its file name often match in
 * lower case, but not always (HEAVY_BLOW maps to heavyblow and SHOOT maps to sound_shoot), so
 * every lookup goes through the table. GetFileName and GetSoundType translate in each direction.
 * IsLocalFile marks the sounds that are loaded from the local Sound/ folders instead of an asset
 * bundle. The two path builders choose their prefix from that flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// サウンド種別
/// </summary>
public enum eSound
{
	/// <summary>
	/// GetSoundType returns this when no file name matches. It has no table entry, so
	/// GetFileName(None) asserts and returns null.
	/// </summary>
	None,

	/// <summary>
	/// Members take implicit sequential values starting from None = 0, so inserting a member in the
	/// middle renumbers every member after it. Each member's file name in the table is independent
	/// of its name; this one maps to 'attack'.
	/// </summary>
	SE_BGN,
	ATTACK_BITE,
	AREA_OPEN,
	BOSS_APPEAR_2,
	BOW,
	BOX_FLY,
	BOX_GOLD,
	BOX_SET,
	BOX_SILVER,
	BOX_WOOD,
	BUTTON_1,
	BUTTON_2,
	BUTTON_3,
	BUTTON_4,
	BUTTON_5,
	BUTTON_6,
	BUTTON_7,
	BUY,
	COUNT_DOWN,
	COUNT_UP01,
	COUNT_UP02,
	CROSS_BOW,
	CRYSTAL_DAMAGE_01,
	CRYSTAL_DAMAGE_02,
	CRYSTAL_DAMAGE_03,
	CUT_IN,
	CUTIN_CHARA_IN,
	CUTIN_CHARA_OUT,
	CUTIN_FRAME_IN,
	CUTIN_WORD_IN,
	DEFEAT,
	DEMO_FOG_CLEAR,
	DEMO_FOG_EJECT,
	DEMO_HERMES_IN,
	DEMO_HERMES_OUT,
	DEMO_LIGHT,
	DRUM_ACCENT01,
	DRUM_ROLL,
	ENEMY,
	EVOLUTION,
	FIRE_WORKS,
	GACHA_1,
	GACHA_1A,
	GACHA_1B,
	GACHA_2,
	GACHA_3,
	GACHA_4,
	GACHA_RESULT,
	GO,
	GRADE_UP,
	GUARD,
	GUN_01,
	HEAVY_BLOW,
	HERO_DOWN,
	HOWLING01,
	HOWLING02,
	HOWLING03,
	HOWLING04,
	INTRO_THUNDER,
	INTRO_LIGHT,
	INTRO_ORB,
	INTRO_WORD,
	JINGLE_BATTLE_CLEAR,
	JINGLE_BONUS,
	JINGLE_CONTINUE,
	JINGLE_GAME_OVER,
	JINGLE_LOG_IN,
	JINGLE_LV_UP,
	JINGLE_QUEST_CLEAR,
	JINGLE_SPARE_01,
	JINGLE_SPARE_02,
	KNOCK_OUT,
	KYOUKA_1,
	KYOUKA_2,
	KYOUKA_3,
	MAHOU_HIT,
	MAHOUJIN,
	MANA_DOWN,
	MANA_FLY,
	MANA_SET,
	MISS,
	MOVE_BEAST,
	MOVE_BONE,
	MOVE_FLY,
	MOVE_GIANT,
	MOVE_KNIGHT,
	MOVE_SLIME,
	MOVE_SNAKE,
	POITTO_CATCH,
	POITTO_LANDING,
	POITTO_VOICE,
	PUNCH_02,
	RECOVER,
	SALE,
	SKILL,
	SKILL_BEAM,
	SKILL_BOMB,
	SKILL_BREATH,
	SKILL_DRAGON,
	SKILL_LIGHTNING,
	SKILL_RISE,
	SKILL_SHOCK_FIRE,
	SKILL_SHOOT,
	SKILL_SPARK,
	SKILL_SPIRAL,
	SKILL_WIND,
	STAB,
	STAB02,
	STATE_DARKNESS,
	STATE_PIYORI,
	STATE_POISON,
	STATE_SILENCE,
	STATE_DONKA,
	STATE_KOUFUN,
	STATE_CHIYU,
	STATUS_DOWN,
	STATUS_UP,
	TUTORIAL_EXCLAMATION,
	UNIT_DETAIL,
	UNIT_LV_UP,
	UNIT_SET,
	VOICE,
	VOICE_IIYO,
	VOICE_PINCH,
	VOICE_YOROSHIKU,
	WIPE,
	WARNING_BOSS,
	WARNING_DANGER,
	WAVE_ENEMYDOOR,
	WAVE_ENEMYDOOR_CLOSE,
	WAVE_ENEMYDOOR_OPEN,
	JUMP,
	WINDOW_CLOSE,
	WINDOW_OPEN01,
	WINDOW_OPEN02,

	// 追加
	AURA,
	/// <summary>
	/// Each member added here also needs an entry in m_se_list. GetFileName asserts, and returns
	/// null, for any value that has no entry.
	/// </summary>
	BIG_BURST,
	CHARGE,
	HANETOBASHI,
	HANYOU01,
	HANYOU02,
	HANYOU03,
	ICE,
	KYUKETSU,
	KYUKETSU_ATTACK,
	RENZOKU_ATTACK,
	SHOOT,
	WAVE,
	SE02_NEW01,
	SE04_NEW01,
	SE04_NEW02,
	SE05_NEW01,
	SE05_NEW02,

	/// <summary>
	/// Like the members around it, this one is looked up only through its table entry, which is
	/// 'battle_start'.
	/// </summary>
	BATTLE_START,	// 戦闘開始

	LOBBY_ENTER,	// ロビー侵入

	/// <summary>
	/// The file names for these three members use hyphens, for example 'success02-1', unlike the
	/// underscores used in most other entries.
	/// </summary>
	SUCCESS02_1,
	SUCCESS02_2,
	SUCCESS02_3,

	CHALLENGE_HOUSYU,
	CHALLENGE_EVOLUTION,
	CHALLENGE_FIX,
}

/// <summary>
/// サウンドリスト
/// </summary>
public static class SoundList
{
    //--------------------------------
    static Dictionary<eSound, string> m_se_list = new Dictionary<eSound, string>()
	{
		{ eSound.SE_BGN , "attack" },
		{ eSound.ATTACK_BITE , "attack_bite" },
		{ eSound.AREA_OPEN , "area_open" },
		{ eSound.BOSS_APPEAR_2 , "boss_appear_2" },
		{ eSound.BOW , "bow" },
		{ eSound.BOX_FLY , "box_fly" },
		{ eSound.BOX_GOLD , "box_gold" },
		{ eSound.BOX_SET , "box_set" },
		{ eSound.BOX_SILVER , "box_silver" },
		{ eSound.BOX_WOOD , "box_wood" },
		{ eSound.BUTTON_1 , "button_1" },
		{ eSound.BUTTON_2 , "button_2" },
		{ eSound.BUTTON_3 , "button_3" },
		{ eSound.BUTTON_4 , "button_4" },
		{ eSound.BUTTON_5 , "button_5" },
		{ eSound.BUTTON_6 , "button_6" },
		{ eSound.BUTTON_7 , "button_7" },
		{ eSound.BUY , "buy" },
		{ eSound.COUNT_DOWN , "count_down" },
		{ eSound.COUNT_UP01 , "count_up01" },
		{ eSound.COUNT_UP02 , "count_up02" },
		{ eSound.CROSS_BOW , "cross_bow" },
		{ eSound.CRYSTAL_DAMAGE_01 , "crystal_damage_01" },
		{ eSound.CRYSTAL_DAMAGE_02 , "crystal_damage_02" },
		{ eSound.CRYSTAL_DAMAGE_03 , "crystal_damage_03" },
		{ eSound.CUT_IN , "cut_in" },
		{ eSound.CUTIN_CHARA_IN , "cutin_chara_in" },
		{ eSound.CUTIN_CHARA_OUT , "cutin_chara_out" },
		{ eSound.CUTIN_FRAME_IN , "cutin_frame_in" },
		{ eSound.CUTIN_WORD_IN , "cutin_word_in" },
		{ eSound.DEFEAT , "defeat" },
		{ eSound.DEMO_FOG_CLEAR , "demo_fog_clear" },
		{ eSound.DEMO_FOG_EJECT , "demo_fog_eject" },
		{ eSound.DEMO_HERMES_IN , "demo_hermes_in" },
		{ eSound.DEMO_HERMES_OUT , "demo_hermes_out" },
		{ eSound.DEMO_LIGHT , "demo_light" },
		{ eSound.DRUM_ACCENT01 , "drum_accent01" },
		{ eSound.DRUM_ROLL , "drum_roll" },
		{ eSound.ENEMY , "enemy" },
		{ eSound.EVOLUTION , "evolution" },
		{ eSound.FIRE_WORKS , "fire_works" },
		{ eSound.GACHA_1 , "gacha_1" },
		{ eSound.GACHA_1A , "gacha_1a" },
		{ eSound.GACHA_1B , "gacha_1b" },
		{ eSound.GACHA_2 , "gacha_2" },
		{ eSound.GACHA_3 , "gacha_3" },
		{ eSound.GACHA_4 , "gacha_4" },
		{ eSound.GACHA_RESULT , "gacha_result" },
		{ eSound.GO , "go" },
		{ eSound.GRADE_UP , "grade_up" },
		{ eSound.GUARD , "guard" },
		{ eSound.GUN_01 , "gun_01" },
		{ eSound.HEAVY_BLOW , "heavyblow" },
		{ eSound.HERO_DOWN , "hero_down" },
		{ eSound.HOWLING01 , "howling_01" },
		{ eSound.HOWLING02 , "howling_02" },
		{ eSound.HOWLING03 , "howling_03" },
		{ eSound.HOWLING04 , "howling_04" },
		{ eSound.INTRO_THUNDER , "intro_thunder" },
		{ eSound.INTRO_LIGHT , "intro_light" },
		{ eSound.INTRO_ORB , "intro_orb" },
		{ eSound.INTRO_WORD , "intro_word" },
		{ eSound.JINGLE_BATTLE_CLEAR , "jingle_battle_clear" },
		{ eSound.JINGLE_BONUS , "jingle_bonus" },
		{ eSound.JINGLE_CONTINUE , "jingle_continue" },
		{ eSound.JINGLE_GAME_OVER , "jingle_game_over" },
		{ eSound.JINGLE_LOG_IN , "jingle_log_in" },
		{ eSound.JINGLE_LV_UP , "jingle_lv_up" },
		{ eSound.JINGLE_QUEST_CLEAR , "jingle_quest_clear" },
		{ eSound.JINGLE_SPARE_01 , "jingle_spare_01" },
		{ eSound.JINGLE_SPARE_02 , "jingle_spare_02" },
		{ eSound.KNOCK_OUT , "knock_out" },
		{ eSound.KYOUKA_1 , "kyouka_1" },
		{ eSound.KYOUKA_2 , "kyouka_2" },
		{ eSound.KYOUKA_3 , "kyouka_3" },
		{ eSound.MAHOU_HIT , "mahou_hit" },
		{ eSound.MAHOUJIN , "mahoujin" },
		{ eSound.MANA_DOWN , "mana_down" },
		{ eSound.MANA_FLY , "mana_fly" },
		{ eSound.MANA_SET , "mana_set" },
		{ eSound.MISS , "miss" },
		{ eSound.MOVE_BEAST , "move_beast" },
		{ eSound.MOVE_BONE , "move_bone" },
		{ eSound.MOVE_FLY , "move_fly" },
		{ eSound.MOVE_GIANT , "move_giant" },
		{ eSound.MOVE_KNIGHT , "move_knight" },
		{ eSound.MOVE_SLIME , "move_slime" },
		{ eSound.MOVE_SNAKE , "move_snake" },
		{ eSound.POITTO_CATCH , "poitto_catch" },
		{ eSound.POITTO_LANDING , "poitto_landing" },
		{ eSound.POITTO_VOICE , "poitto_voice" },
		{ eSound.PUNCH_02 , "punch_02" },
		{ eSound.RECOVER , "recover" },
		{ eSound.SALE , "sale" },
		{ eSound.SKILL , "skill" },
		{ eSound.SKILL_BEAM , "skill_beam" },
		{ eSound.SKILL_BOMB , "skill_bomb" },
		{ eSound.SKILL_BREATH , "skill_breath" },
		{ eSound.SKILL_DRAGON , "skill_dragon" },
		{ eSound.SKILL_LIGHTNING , "skill_lightning" },
		{ eSound.SKILL_RISE , "skill_rise" },
		{ eSound.SKILL_SHOCK_FIRE , "skill_shock_fire" },
		{ eSound.SKILL_SHOOT , "skill_shoot" },
		{ eSound.SKILL_SPARK , "skill_spark" },
		{ eSound.SKILL_SPIRAL , "skill_spiral" },
		{ eSound.SKILL_WIND , "skill_wind" },
		{ eSound.STAB , "stab" },
		{ eSound.STAB02 , "stab02" },
		{ eSound.STATE_DARKNESS , "state_darkness" },
		{ eSound.STATE_PIYORI , "state_piyori" },
		{ eSound.STATE_POISON , "state_poison" },
		{ eSound.STATE_SILENCE , "state_silence" },
		{ eSound.STATE_DONKA , "state_donka" },
		{ eSound.STATE_KOUFUN , "state_koufun" },
		{ eSound.STATE_CHIYU , "state_chiyu" },
		{ eSound.STATUS_DOWN , "status_down" },
		{ eSound.STATUS_UP , "status_up" },
		{ eSound.TUTORIAL_EXCLAMATION , "tutorial_exclamation" },
		{ eSound.UNIT_DETAIL , "unit_detail" },
		{ eSound.UNIT_LV_UP , "unit_lv_up" },
		{ eSound.UNIT_SET , "unit_set" },
		{ eSound.VOICE , "voice" },
		{ eSound.VOICE_IIYO , "voice_iiyo" },
		{ eSound.VOICE_PINCH , "voice_pinch" },
		{ eSound.VOICE_YOROSHIKU , "voice_yoroshiku" },
		{ eSound.WIPE , "wipe" },
		{ eSound.WARNING_BOSS , "warning_boss" },
		{ eSound.WARNING_DANGER , "warning_danger" },
		{ eSound.WAVE_ENEMYDOOR , "wave_enemydoor" },
		{ eSound.WAVE_ENEMYDOOR_CLOSE , "wave_enemydoor_close" },
		{ eSound.WAVE_ENEMYDOOR_OPEN , "wave_enemydoor_open" },
		{ eSound.JUMP , "jump" },
		{ eSound.WINDOW_CLOSE , "window_close" },
		{ eSound.WINDOW_OPEN01 , "window_open01" },
		{ eSound.WINDOW_OPEN02 , "window_open02" },
		
		// 追加
		{ eSound.AURA , "aura" },
		{ eSound.BIG_BURST , "big_burst" },
		{ eSound.CHARGE , "charge" },
		{ eSound.HANETOBASHI , "hanetobashi" },
		{ eSound.HANYOU01 , "hanyou_01" },
		{ eSound.HANYOU02 , "hanyou_02" },
		{ eSound.HANYOU03 , "hanyou_03" },
		{ eSound.ICE , "ice" },
		{ eSound.KYUKETSU , "kyuketsu" },
		{ eSound.KYUKETSU_ATTACK , "kyuketsu_attack" },
		{ eSound.RENZOKU_ATTACK , "renzoku_attack" },
		{ eSound.SHOOT , "sound_shoot" },
		{ eSound.WAVE  , "sound_wave" },
		{ eSound.SE02_NEW01  , "SE02_new01" },
		{ eSound.SE04_NEW01  , "SE04_new01" },
		{ eSound.SE04_NEW02  , "SE04_new02" },
		{ eSound.SE05_NEW01  , "SE05_new01" },
		{ eSound.SE05_NEW02  , "SE05_new02" },

		{ eSound.BATTLE_START , "battle_start" },	// 戦闘開始

		{ eSound.LOBBY_ENTER , "lobby_enter" },		// ロビー侵入

		{ eSound.SUCCESS02_1 , "success02-1" },
		{ eSound.SUCCESS02_2 , "success02-2" },
		{ eSound.SUCCESS02_3 , "success02-3" },

		{ eSound.CHALLENGE_HOUSYU , "challenge_housyu" },
		{ eSound.CHALLENGE_EVOLUTION , "challenge_evolution" },
		{ eSound.CHALLENGE_FIX , "challenge_fix" },
	};
    //--------------------------------
    // ファイル名から種別取得
    public static eSound GetSoundType(string file_name)
    {
        // Scans every entry in turn and compares with ==, so matching is exact and case-sensitive.
        // For example, 'heavy_blow' finds nothing and yields None, while 'heavyblow' yields
        // HEAVY_BLOW. If two entries shared a file name, whichever one the enumeration reached
        // first would be returned.
        eSound ret = eSound.None;
        foreach(var key in m_se_list.Keys)
        {
            if(m_se_list[key] == file_name)
            {
                ret = key;
                break;
            }
        }
        return ret;
    }
    //--------------------------------
    // 種別からファイル名取得
    public static string GetFileName(eSound type)
    {
        string ret = null;
		// For a missing key, the method asserts through DebugUtils and returns null. That null
		// then flows on as the file name into callers such as SoundManager.PlaySE.
		if(m_se_list.ContainsKey(type))
		{
			ret = m_se_list[type];
		}
		else
		{
			DebugUtils.Assert(false, "Not found sound file path [eSound:" + type + "]");
		}
        return ret;
    }

    //--------------------------------
    // ローカルファイルかどうか
    public static bool IsLocalFile(string file_name)
    {
        // A file name that is not in the table maps to None, which is not in the local list, so
        // that name is treated as not local.
        return IsLocalFile(GetSoundType(file_name));
    }
    /// <summary>
    /// Only the twenty values listed in this switch count as local; every other value, including
    /// None, returns false. Callers use this flag to choose between the Sound/SE/ path with a
    /// bundled load and the SE/ path with a bundle download.
    /// </summary>
    public static bool IsLocalFile(eSound type)
    {
        bool ret = false;
        switch (type)
        {
            // local list
            case eSound.BOX_SET:
            case eSound.BUTTON_1:
            case eSound.BUTTON_2:
            case eSound.BUTTON_3:
            case eSound.BUTTON_4:
            case eSound.BUTTON_5:
            case eSound.BUTTON_6:
            case eSound.BUTTON_7:
            case eSound.CUT_IN:
            case eSound.CUTIN_CHARA_IN:
            case eSound.CUTIN_CHARA_OUT:
            case eSound.CUTIN_FRAME_IN:
            case eSound.CUTIN_WORD_IN:
            case eSound.WIPE:
            case eSound.WINDOW_CLOSE:
            case eSound.WINDOW_OPEN01:
            case eSound.WINDOW_OPEN02:
            case eSound.GACHA_RESULT:
            case eSound.POITTO_LANDING:
            case eSound.SE05_NEW01:
                ret = true;
                break;
        }
        return ret;
    }
    //--------------------------------
    // 全リスト取得
    public static List<string> GetSEList()
    {
        // Returns a new list that copies every file name, so callers can change it without
        // affecting the table. Its order follows the dictionary's enumeration order.
        return new List<string>(m_se_list.Values);
    }

    //--------------------------------
    // ファイルパス取得
    public static string GetSeFilePath(string file , bool local)
    {
        // Local paths sit under Sound/SE/ and bundle paths under SE/. For example, button_1 with
        // local set to true becomes Sound/SE/button_1. The flag passed in should be the result of
        // IsLocalFile for the same sound.
        string path = string.Empty;
        if (local)
        {
            path = "Sound/SE/" + file;
        }
        else
        {
            path = "SE/" + file;
        }
        return path;
    }
    public static string GetBgmFilePath(string file , bool local)
    {
        string path = string.Empty;
        if (local)
        {
            path = "Sound/BGM/" + file;
        }
        else
        {
            path = "BGM/" + file;
        }
        return path;
    }
}
