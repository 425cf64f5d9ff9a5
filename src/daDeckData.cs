/// <summary>
/// A deck lists unit data ids; DeckDataInfo sums the happiness of those units found through
/// DataManager.user, optionally leaving out one slot, and a static overload sums happiness over a
/// unit array.
/// </summary>
public class DeckUnitInfo {
	// データ．
	public int deck_unit_data_id = int.MinValue;
	public long unit_player_data_id = long.MinValue;	
}

public class DeckDataInfo {
	// データ．	
	public int deck_data_id = int.MinValue;
	public DeckUnitInfo[] deck_unit_list;
	
	// デッキの幸福度を計算（スキップ位置設定可能）
	public int GetHappiness( int skip = -1 ) {
		int index = 0;
		int happiness = 0;
		foreach( DeckUnitInfo v in deck_unit_list ) {
			UnitDataInfo unitDataInfo = DataManager.user.GetUnitDataByDataId( v.unit_player_data_id );
			// Units not found add nothing; skip is a slot index, so -1 skips none and 2 leaves out
			// the third slot.
			if( unitDataInfo != null && skip != index ) {
				happiness += unitDataInfo.happiness;
			}
			index += 1;
		}
		return happiness;
	}
	
	// デッキの幸福度を計算
	public static int GetHappiness( UnitDataInfo[] unit_list ) {
		int happiness = 0;
		if( unit_list != null ) {
			for( int i = 0; i < unit_list.Length; ++i ) {
				if( unit_list[i] != null ) {
					happiness += unit_list[i].happiness;
				}
			}
		}
		return happiness;
	}
}
