/// <summary>
/// Enemy unit master wrapping a UnitMstInfo; GetModelName puts Enemy/ before its resource name, and
/// Clone copies another enemy.
/// </summary>
public class EnemyMstUnit {
	// データ．
	public int unit_enemy_mst_id = int.MinValue;
	public UnitMstInfo unit_info;
	public string flavor;
	public int reaction_set_mst_id = int.MinValue;

	// リソース取得．
	public string GetModelName() {
		return "Enemy/"+unit_info.resource_name;
	}

	/// <summary>
	/// A new UnitMstInfo is filled from pCopy's, so the copy gets its own collision entries;
	/// pCopy.unit_info must be non-null.
	/// </summary>
	public void Clone( EnemyMstUnit pCopy ) {
		unit_info = new UnitMstInfo();
		unit_info.Clone( pCopy.unit_info );
		unit_enemy_mst_id = pCopy.unit_enemy_mst_id;
		flavor = pCopy.flavor;
		reaction_set_mst_id = pCopy.reaction_set_mst_id;
	}
}
