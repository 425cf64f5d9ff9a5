/*
 * Adds up memory_stone_by_exchange over the heroes currently selected in the given
 * UnitHeroSelectController and shows the total as a plus value. IDs with no unit data are skipped.
 * Outside Sell mode, or with no controller, the label reads +0.
 */
using UnityEngine;

/// <summary>
/// 交換画面: 選択したヒーローを交換して得られるメモリーストーンの合計.
/// </summary>
public class UnitMemoryStoneController : MonoBehaviour
{
	public enum Mode
	{
		Sell,
	}

	public UILabel m_labelAddStone;

	private Mode m_eMode;
	private UnitHeroSelectController m_HeroSelCtr;

	public void Init( Mode e, UnitHeroSelectController ctr )
	{
		m_eMode = e;
		m_HeroSelCtr = ctr;
	}

	public void Refresh()
	{
		int total = 0;
		if( m_eMode == Mode.Sell && m_HeroSelCtr != null ) {
			foreach( long id in m_HeroSelCtr.GetSelectedHeroIDArr() ) {
				UnitDataInfo info = DataManager.user.GetUnitDataByDataId( id );
				if( info != null ) {
					total += info.memory_stone_by_exchange;
				}
			}
		}
		m_labelAddStone.text = "＋" + total.ToString();
	}
}
