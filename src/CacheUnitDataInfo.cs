/*
 * Builds the unit list for a selection screen in four cached stages. First it removes units by
 * mode and already-selected IDs, then filters by hero or item type and mana cost, then sorts, and
 * finally adds a Party placeholder and filters by job. Callers set the _eNew… and _New… properties
 * and then call GetList. Each stage reruns from the previous stage's list only when its own inputs
 * changed or an earlier stage reran. GetList always returns the same m_returnList instance, so its
 * contents change on the next call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 前計算。ユニット達の取得。フィルタリング。ソート等を行いキャッシュする
/// </summary>
public class CacheUnitDataInfo {
	const int ELEM_TOTAL = 256;
	/// <summary>
	/// Shared by every instance. Clear empties it for all of them, while ClearWithoutPlayerMst
	/// leaves it alone.
	/// </summary>
	static Dictionary<int, PlayerMstUnit> s_cachedPlayerMstHash    = new Dictionary<int, PlayerMstUnit> (ELEM_TOTAL);

	List<UnitDataInfo> m_ignoredList          = new List<UnitDataInfo> (ELEM_TOTAL);
	List<UnitDataInfo> m_filteredList         = new List<UnitDataInfo> (ELEM_TOTAL);
	List<UnitDataInfo> m_sortedList           = new List<UnitDataInfo> (ELEM_TOTAL);
	List<UnitDataInfo> m_returnList           = new List<UnitDataInfo> (ELEM_TOTAL);

	// 変更がかかっているので,更新の必要あり
	public bool							_NeedRefresh			{ private get; set; }


	// 現在, 動いている値
	UnitHeroSelectController.Mode		m_eMode					= UnitHeroSelectController.Mode.Max;
	/// <summary>
	/// Compared with _NewIgnoreHeroIdArr by reference. Only assigning a different array, or null,
	/// triggers a rebuild; changing elements in place does not.
	/// </summary>
	long[]								m_IgnoreHeroIdArr		= null;
	
	UnitSortController.FilterHero		m_eFilterHero			= UnitSortController.FilterHero.Max;
	int									m_iFilterMana			= -1;	// 0 は すべて の意味

	UnitSortController.Sort				m_eSort					= UnitSortController.Sort.Max;

	int									m_iJobType				= -1;

	// 変更予約値
	public UnitHeroSelectController.Mode _eNewMode					{ private get; set; }
	public long[]						_NewIgnoreHeroIdArr			{ private get; set; }

	public UnitSortController.FilterHero _eNewFilterHero				{ get; set; }
	public int							_iNewFilterMana				{ get; set; }

	public UnitSortController.Sort		_eNewSort					{ get; set; }

	public int							_iNewJobType				{ get; set; }

	public bool							_DisactiveRemoveStrip		{ private get; set; }	// 行を消さないようにする

	public CacheUnitDataInfo(){
		_NeedRefresh = true;	// 始めは当然, 動き出す.
		_NewIgnoreHeroIdArr = null;

		_eNewFilterHero = UnitSortController.FilterHero.All;
		_iNewFilterMana = 0;

		_eNewSort       = UnitSortController.Sort.New;
		_iNewJobType    = 0;
	}

	
	public void Clear(){
		s_cachedPlayerMstHash  .Clear();

		ClearWithoutPlayerMst ();
	}

	public void ClearWithoutPlayerMst (){
		m_ignoredList  .Clear();
		m_filteredList .Clear();
		m_sortedList   .Clear();
		m_returnList   .Clear();

		_NeedRefresh = true;
	}

	public List<UnitDataInfo> GetList(){
		bool bModeOrIgnoreChanged = false;
		// ※先に更新されるのは, _eMode, _IgnoreHeroIdArr, _eFilterHero, _filteredIdArr の順.
		if( _NeedRefresh || _eNewMode != m_eMode || _NewIgnoreHeroIdArr != m_IgnoreHeroIdArr){
			_NeedRefresh = false;
			bModeOrIgnoreChanged = true;
			
			// Ignoreを元に組み変える
			m_ignoredList.Clear();
			// This stage always starts again from the user's full unit list.
			m_ignoredList.AddRange(DataManager.user.unit_info);

			// mode 切替
			m_eMode = _eNewMode;
			m_IgnoreHeroIdArr = _NewIgnoreHeroIdArr;
			
			// mode によって例外として振り分けるルールができる
			if( m_eMode == UnitHeroSelectController.Mode.Evo ){
				m_ignoredList.RemoveAll(p => {
					PlayerMstUnit unitMst = GetPlayerMstUnit(p.unit_player_mst_id);

					return unitMst.evol_unit_mst_id == 0;		// 進化先がないものは除外
				});
			}

			// MergeItem(能力継承) は通常時の合成や進化素材と違って特別なルール.
			// ベースとなる要素を除いて, メモリストーン経験値Boxは選択できない. そのための処理.
			if( m_eMode == UnitHeroSelectController.Mode.MergeItem ){
				m_ignoredList.RemoveAll(p => {
					PlayerMstUnit unitMst = GetPlayerMstUnit(p.unit_player_mst_id);

					// 基準となるベースユニット
					UnitDataInfo unitInfoBase = DataManager.user.GetUnitDataByDataId(DataManager.mergeBaseUnitID);
					PlayerMstUnit baseUnitMst = GetPlayerMstUnit(unitInfoBase.unit_player_mst_id);


					return unitMst.type == 2 ||									// メモリーストーン経験値boxなら除外 (リストに出さない)
						   ( baseUnitMst.is_ex  > 0 && p.is_ex() <= 0 && p.IsPlus() ) ||	// ベースがやってはいけないことをしようとしたら除外 (明示的でない)
				           ( baseUnitMst.is_ex <= 0 && unitInfoBase.IsPlus() && p.is_ex() > 0 );				
				});
			}

			// モードがなんであれ, すでに選択済みのユニットはIgnoreする
			if( m_IgnoreHeroIdArr != null ){
				// Makes one RemoveAll pass per ignored ID, so k IDs mean k scans of the list.
				for( int i=0 ; i<m_IgnoreHeroIdArr.Length ; ++i ){
					long ignoreID = m_IgnoreHeroIdArr[i];

					m_ignoredList.RemoveAll(p => {
						return p.unit_player_data_id == ignoreID;
					});
				}
			}
		}
		

		// ignoredList を元に hero/item, mana によるフィルタリングを行う。リスト製作。
		bool bFilterChanged = false;
		// Restarts from m_ignoredList, so changing only the hero or mana filter does not repeat
		// the mode and ignore work.
		if( bModeOrIgnoreChanged || _eNewFilterHero != m_eFilterHero || _iNewFilterMana != m_iFilterMana ){
			bFilterChanged = true;

			m_filteredList.Clear();
			m_filteredList.AddRange(m_ignoredList);

			m_eFilterHero = _eNewFilterHero;
			if( m_eFilterHero == UnitSortController.FilterHero.Hero ){
				m_filteredList.RemoveAll(p => {
					PlayerMstUnit unitMst = GetPlayerMstUnit(p.unit_player_mst_id);

					return !(unitMst.type == 0);		// unit only
				});
			}
			else if( m_eFilterHero == UnitSortController.FilterHero.Item ){
				m_filteredList.RemoveAll(p => {
					PlayerMstUnit unitMst = GetPlayerMstUnit(p.unit_player_mst_id);

					return unitMst.type == 0;		// unit なら除去
				});
			}

			// The field is updated before the lambda runs because the lambda reads m_iFilterMana,
			// not _iNewFilterMana.
			m_iFilterMana = _iNewFilterMana;
			if( _iNewFilterMana != 0 ){
				m_filteredList.RemoveAll(p => {
					PlayerMstUnit unitMst = GetPlayerMstUnit(p.unit_player_mst_id);

					return !(unitMst.mana_cost==m_iFilterMana);		// mana のフィルター
				});
			}
		}


		// ソート前だが, idリスト,Mgrデータリストを作る
		bool bSortChanged = false;
		if( bFilterChanged || _eNewSort != m_eSort ){
			bSortChanged = true;

			m_sortedList.Clear();
			m_sortedList.AddRange(m_filteredList);

			m_eSort = _eNewSort;
			int lastDeckDataId = DataManager.user.last_deck_data_id;
			int lastDeckNo     = DataManager.user.GetDeckNo(lastDeckDataId);
			// Keeps whatever list sortUnitList returns. The sort key is passed along with the deck
			// number of the user's last deck.
			m_sortedList = UnitSceneUtil.sortUnitList(m_sortedList, m_eSort, lastDeckNo);
		}

		// ソート
		{
			// With this flag forced true, the return list is rebuilt from m_sortedList on every
			// call. The job filter below therefore always works on a fresh copy and never stacks
			// on an earlier result.
			bSortChanged = true;	// 下で色々な理由(job変更など)で setTextureList などを行っているが, 軽液するremoveが続く分, spriteReload頻度が高くなってる（めんどくさい)
			
			if( bSortChanged || _iNewJobType != m_iJobType ){
				m_iJobType = _iNewJobType;

				m_returnList.Clear();

				// 「選択解除」 であれば, 予約最上部に FieldId = -1 のデータを挿入させる ( id がベース作成に使われているだけであり、 Fの有無などとは無関係)
				if( m_eMode == UnitHeroSelectController.Mode.Party ) {
					UnitDataInfo unitDataInfo       = new UnitDataInfo ();
					// The placeholder's data ID and master ID are -2 when _DisactiveRemoveStrip is
					// set, otherwise -1.
					long invalidId = _DisactiveRemoveStrip ? -2 : -1;
					unitDataInfo.unit_player_mst_id = (int)invalidId;	// mstを-1にしておけば, 各mode(Party)でのsetTexture でライン選択するカメラ位置にも反映される。 -1 は フォローレイアウトを参照できてもするかどうかは no （同じく取りたくないのでやむなし)
					unitDataInfo.unit_player_data_id = invalidId;

					m_returnList.Add(unitDataInfo);
				}

				m_returnList.AddRange(m_sortedList);	// フィルターされた結果は ここで初めて 表に見れる形になる
			}

			// NOTE: filterの前にソートしたいが, job_typeを得るのにmst参照が必要がなのでここでフィルタする
			if( _iNewJobType != 0 ){
				int job = _iNewJobType;
				
				m_returnList.RemoveAll(p=>{
					if( p.unit_player_mst_id >= 0 ){
						PlayerMstUnit unitInfo = GetPlayerMstUnit (p.unit_player_mst_id);
						UnitMstInfo unitData = unitInfo.unit_info;

						return unitData.job != job;
					}

					return false;
				});
			}
		}

		
		return m_returnList;
	}
	
	/// <summary>
	/// On a cache miss, searches DataManager.unit.player_info one entry at a time. The result is
	/// cached even when nothing matches, so later calls for that ID get null straight from the
	/// cache.
	/// </summary>
	PlayerMstUnit GetPlayerMstUnit(int mstId){
		if( s_cachedPlayerMstHash.ContainsKey(mstId) == true ){
			return s_cachedPlayerMstHash[mstId];
		}


		PlayerMstUnit[] unitListMst = DataManager.unit.player_info;
		int totalCount              = unitListMst.Length;
		
		PlayerMstUnit mstInfo = null;
		for( int i=0 ; i<totalCount ; ++i ){
			if( unitListMst[i].unit_player_mst_id == mstId ){
				mstInfo = unitListMst [i];
				break;
			}
		}

		s_cachedPlayerMstHash[mstId] = mstInfo;
		return mstInfo;
	}

	/// <summary>
	/// Edits the passed list in place and returns that same list. Type 0 units below rarity 20 are
	/// removed, as are types 1 and 2 below rarity 40. Any unit of these types with
	/// memory_stone_by_exchange of 0 is also removed, and all other types are kept.
	/// </summary>
	public List<UnitDataInfo> FilterUnitListForExchangeScene(List<UnitDataInfo> unitList)
	{
		unitList.RemoveAll( x =>
		{
		    PlayerMstUnit unitMst  = GetPlayerMstUnit (x.unit_player_mst_id);
			bool isRemove = false;
			switch(unitMst.type)
			{
			case 0 : // ユニット
				if(unitMst.rarity < 20)
				{
					isRemove = true;
				}
				if(x.memory_stone_by_exchange == 0)
				{
					isRemove = true;
				}
			    break;

			case 1 : // 素材
			case 2 : // メモリーストーン経験値de素材
				if(unitMst.rarity < 40)
				{
					isRemove = true;
				}
				
				if(x.memory_stone_by_exchange == 0)
				{
					isRemove = true;
				}
			    break;
			}
			return isRemove;
		} );
		return unitList;
	}
}
