/*
 * Unit master response holding player, CPU, enemy, motion and bullet tables. Clone deep-copies
 * each table entry by entry. The lookups scan arrays in order and return the first id match or
 * null. GetAllVoiceList gathers voice paths, and IsCheckField exempts four field names from
 * version checks.
 */
using System.Collections.Generic;

public class daUnit : WebAPIResponseBase {   
	// Unitマスタ情報．
	public PlayerMstUnit[] player_info;
	public PlayerMstUnit[] cpu_info;
	public EnemyMstUnit[] enemy_info;
	public MotionInfo[] motion_info;
	public BulletInfo[]	bullet_info;

	/// <summary>
	/// Every array on pCopy must be non-null, as each Length is read; bullets use BulletInfo.Clone,
	/// which returns a new object rather than filling one.
	/// </summary>
	public void Clone( daUnit pCopy ) {
		player_info = new PlayerMstUnit[ pCopy.player_info.Length ];
		for( int i = 0; i < player_info.Length; ++i ) {
			player_info[i] = new PlayerMstUnit();
			player_info[i].Clone( pCopy.player_info[i] );
		}
        
		cpu_info = new PlayerMstUnit[ pCopy.cpu_info.Length ];
		for( int i = 0; i < cpu_info.Length; ++i ) {
			cpu_info[i] = new PlayerMstUnit();
			cpu_info[i].Clone( pCopy.cpu_info[i] );
		}
        
		enemy_info = new EnemyMstUnit[ pCopy.enemy_info.Length ];
		for( int i = 0; i < enemy_info.Length; ++i ) {
			enemy_info[i] = new EnemyMstUnit();
			enemy_info[i].Clone( pCopy.enemy_info[i] );
		}
        
		motion_info = new MotionInfo[ pCopy.motion_info.Length ];
		for( int i = 0; i < motion_info.Length; ++i ) {
			motion_info[i] = new MotionInfo();
			motion_info[i].Clone( pCopy.motion_info[i] );
		}

		bullet_info = new BulletInfo[ pCopy.bullet_info.Length ];
		for( int i = 0; i < bullet_info.Length; ++i ) {
			bullet_info[i] = pCopy.bullet_info[i].Clone();
		}
	}

	// ユニット情報取得
	public UnitMstInfo GetUnit( eUnitType type, int mst_id ) {
		// For Player, player_info is searched before cpu_info, so an id in both returns the player
		// entry; types other than Player and Enemy give null.
		if( type == eUnitType.Player && player_info != null ) {
			foreach( PlayerMstUnit v in player_info ) {
				if( v.unit_player_mst_id == mst_id ) {
					return v.unit_info;
				}
			}
		}
		if( type == eUnitType.Player && cpu_info != null ) {
			foreach( PlayerMstUnit v in cpu_info ) {
				if( v.unit_player_mst_id == mst_id ) {
					return v.unit_info;
				}
			}
		}
		if( type == eUnitType.Enemy && enemy_info != null ) {
			foreach( EnemyMstUnit v in enemy_info ) {
				if( v.unit_enemy_mst_id == mst_id ) {
					return v.unit_info;
				}
			}
		}
		return null;
	}

	// ユニット情報取得．
	public PlayerMstUnit GetPlayerUnit( int player_mst_id ) {
		// Same order as GetUnit: player entries win over CPU entries with the same id.
		if( player_info != null ) {
			foreach( PlayerMstUnit v in player_info ) {
				if( v.unit_player_mst_id == player_mst_id ) {
					return v;
				}
			}
		}
		if( cpu_info != null ) {
			foreach( PlayerMstUnit v in cpu_info ) {
				if( v.unit_player_mst_id == player_mst_id ) {
					return v;
				}
			}
		}
		return null;
	}
    
	public EnemyMstUnit GetEnemyUnit( int enemy_mst_id ) {
		if( enemy_info != null ) {
			foreach( EnemyMstUnit v in enemy_info ) {
				if( v.unit_enemy_mst_id == enemy_mst_id ) {
					return v;
				}
			}
		}
		return null;
	}

	public MotionInfo GetMotionInfo( int motion_mst_id ) {
		// motion_info, like bullet_info below, must be non-null here, as neither has a null check.
		foreach( MotionInfo v in motion_info ) {
			if( v.motion_mst_id == motion_mst_id ) {
				return v;
			}
		}
		return null;
	}
	public BulletInfo GetBulletInfo( int bullet_mst_id ) {
		foreach( BulletInfo v in bullet_info ) {
			if( v.bullet_mst_id == bullet_mst_id ) {
				return v;
			}
		}
		return null;
	}

	// プレイヤー声優取得．
	public string[] GetAllVoiceList() {
		List<string> ret = new List<string>();
		
		if( player_info != null ) {
			for( int i = 0; i < player_info.Length; ++i ) {
				// Each player unit adds up to two paths, sp then intro; units with no voice_name
				// add none, and cpu_info is not scanned.
				if( !string.IsNullOrEmpty( player_info[i].GetVoiceSpName() ) ) {
					ret.Add( player_info[i].GetVoiceSpName() );
				}
				if( !string.IsNullOrEmpty( player_info[i].GetVoiceIntroName() ) ) {
					ret.Add( player_info[i].GetVoiceIntroName() );
				}
			}
		}

		return ret.ToArray();
	}

	// バージョンチェックしないフィールドを指定する．
	public override bool IsCheckField( string labelName, string fieldName ) {
		// labelName is not used; node, motion, eff_node and se_attack give false wherever they
		// appear, and any other field gives true.
		if( fieldName == "node" ) {
			return false;
		}
		if( fieldName == "motion" ) {
			return false;
		}
		if( fieldName == "eff_node" ) {
			return false;
		}
		if( fieldName == "se_attack" ) {
			return false;
		}
		return true;
	}
}
