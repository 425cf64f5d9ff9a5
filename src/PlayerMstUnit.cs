/*
 * Player unit master: wraps a UnitMstInfo and adds rarity, mana cost, type, EX flag, voice names,
 * evolution target and materials, and per-screen image position and scale. Rarity picks max level
 * and max affection from fixed tables. The resource name is turned into image, model and voice
 * paths by adding a folder prefix and a suffix; a name holding a slash is split into folder and
 * file. Clone copies another unit, giving the copy its own UnitMstInfo.
 */
using UnityEngine;

// プレイヤーユニットマスタ情報．
public class PlayerMstUnit {
	// データ．
	public int unit_player_mst_id = int.MinValue;
	public UnitMstInfo unit_info;
	public int rarity = int.MinValue;
	public int mana_cost = int.MinValue;
	public int type = int.MinValue;
	/// <summary>
	/// An int flag; UnitDataInfo treats the value 1 as the EX case.
	/// </summary>
	public int is_ex = int.MinValue;
	public string voice_name;
	public string character_voice;
	public int evol_unit_mst_id = int.MinValue;
	public int evol_material_mst_id_1 = int.MinValue;
	public int evol_material_mst_id_2 = int.MinValue;
	public int evol_material_mst_id_3 = int.MinValue;
	public int evol_material_mst_id_4 = int.MinValue;
	public int evol_material_mst_id_5 = int.MinValue;
	public int merg_pos_x = int.MinValue;
	public int merg_pos_y = int.MinValue;
	public float merg_scale = float.MinValue;
	public int evol_pos_x = int.MinValue;
	public int evol_pos_y = int.MinValue;
	public float evol_scale = float.MinValue;
	public int detail_pos_x = int.MinValue;
	public int detail_pos_y = int.MinValue;
	public float detail_scale = float.MinValue;
	public int event_pos_x = int.MinValue;
	public int event_pos_y = int.MinValue;
	public float event_scale = float.MinValue;

	// 最大Lv取得
	public int GetMaxLv() {
		// rarity is cast straight to the enum; a value matching no case, such as the unset
		// int.MinValue, skips every case.
		UnitRarity ur = (UnitRarity)rarity;
		
		// Stays 0 when no case matches; otherwise, e.g. SR gives 50 and LGOD gives 100.
		int maxLv = 0;
		switch( ur ) {
			case UnitRarity.N	:
				maxLv = 20;
				break;
			case UnitRarity.HN	:
				maxLv = 30;
				break;
			case UnitRarity.R	:
				maxLv = 40;
				break;
			case UnitRarity.SR  :
				maxLv = 50;
				break;
			case UnitRarity.SSR	:
				maxLv = 60;
				break;
			case UnitRarity.GOD        :
				maxLv = 70;
				break;
			case UnitRarity.LGOD    :
				maxLv = 100;
				break;
		}
		return maxLv;
	}

	// 最大親愛度取得
	public int GetMaxHappiness() {
		UnitRarity ur = (UnitRarity)rarity;
		
		// Same fallback: unknown rarity gives 0; SSR gives 70 here, while its max level is 60.
		int maxHappiness = 0;
		switch( ur ) {
			case UnitRarity.N	:
				maxHappiness = 10;
				break;
			case UnitRarity.HN	:
				maxHappiness = 20;
				break;
			case UnitRarity.R	:
				maxHappiness = 30;
				break;
			case UnitRarity.SR:
				maxHappiness = 50;
				break;
			case UnitRarity.SSR	:
				maxHappiness = 70;
				break;
			case UnitRarity.GOD:
				maxHappiness = 90;
				break;
			case UnitRarity.LGOD    :
				maxHappiness = 100;
				break;
		}
		return maxHappiness;
	}

	// リソース取得．

	public string GetImageAllName() {
		// With resource_name abc this yields Image/abc_all; the deck, deck_b and icon variants
		// differ only in suffix.
		return "Image/"+unit_info.resource_name+"_all";
	}

	public string GetImageDeckName() {
		return "Image/"+unit_info.resource_name+"_deck";
	}

	public string GetImageDeckBName() {
		return "Image/"+unit_info.resource_name+"_deck_b";
	}

	public string GetImageIconName() {
		return "Image/"+unit_info.resource_name+"_icon";
	}

	public string GetModelName() {
		// A resource_name holding a folder, like x/y, gives Player/x/y here, while GetComPath and
		// GetComName split it.
		return "Player/"+unit_info.resource_name;
	}

	public string GetVoiceSpName() {
		// A null or empty voice_name is returned as is, with no Voice/ prefix, so GetAllVoiceList
		// can skip such units by IsNullOrEmpty.
		if( string.IsNullOrEmpty( voice_name ) ) {
			return voice_name;
		}
		return "Voice/"+voice_name+"_sp";
	}

	public string GetVoiceIntroName() {
		if( string.IsNullOrEmpty( voice_name ) ) {
			return voice_name;
		}
		return "Voice/"+voice_name+"_intro";
	}

	// 特殊リソース確認．
	public bool IsComUnit() {
		// /を含む場合はリソース名にフォルダが含まれるため．
		return unit_info.resource_name.Contains( "/" );
	}

	// 特殊リソースフォルダ取得．
	public string GetComPath() {
		// リソース名のフォルダ部分に"Player/"をつける．
		return "Player/"+unit_info.resource_name.Substring( 0, unit_info.resource_name.IndexOf( '/' ) );
	}


	// 特殊リソース名取得．
	public string GetComName() {
		// リソース名はフォルダ名が含まれているので"/"以降をここで取り出す．
		return unit_info.resource_name.Substring( unit_info.resource_name.IndexOf( '/' ) + 1 );
	}

	/// <summary>
	/// A new UnitMstInfo is filled from pCopy's, so the copy does not share it; pCopy.unit_info
	/// must be non-null.
	/// </summary>
	public void Clone( PlayerMstUnit pCopy ) {
		unit_info = new UnitMstInfo();
		unit_info.Clone( pCopy.unit_info );
		unit_player_mst_id = pCopy.unit_player_mst_id;
		rarity = pCopy.rarity;
		mana_cost = pCopy.mana_cost;
		type = pCopy.type;
		is_ex = pCopy.is_ex;		
		voice_name = pCopy.voice_name;
		character_voice = pCopy.character_voice;
		evol_unit_mst_id = pCopy.evol_unit_mst_id;
		evol_material_mst_id_1 = pCopy.evol_material_mst_id_1;
		evol_material_mst_id_2 = pCopy.evol_material_mst_id_2;
		evol_material_mst_id_3 = pCopy.evol_material_mst_id_3;
		evol_material_mst_id_4 = pCopy.evol_material_mst_id_4;
		evol_material_mst_id_5 = pCopy.evol_material_mst_id_5;
		merg_pos_x = pCopy.merg_pos_x;
		merg_pos_y = pCopy.merg_pos_y;
		merg_scale = pCopy.merg_scale;
		evol_pos_x = pCopy.evol_pos_x;
		evol_pos_y = pCopy.evol_pos_y;
		evol_scale = pCopy.evol_scale;
		detail_pos_x = pCopy.detail_pos_x;
		detail_pos_y = pCopy.detail_pos_y;
		detail_scale = pCopy.detail_scale;
		event_pos_x = pCopy.event_pos_x;
		event_pos_y = pCopy.event_pos_y;
		event_scale = pCopy.event_scale;		
	}
}
