/*
 * Keeps two labels about the user's virtual_money: the amount owned, reread from DataManager on
 * every call, and a change line. Init sets the mode and the selection source and blanks the change
 * line. Refresh shows the summed sale price of the selected heroes in white, while RefreshForMerge
 * and RefreshForEvo show a cost with a minus sign.
 */
using UnityEngine;

/// <summary>
/// ユニット画面の所持金と増減. 売却: 選択したヒーローの売却額を足す, 合成・進化: 費用を引く.
/// </summary>
public class UnitMoneyController : MonoBehaviour
{
	public enum Mode
	{
		Sell,
		Merge,
		Evo,
	}

	public UILabel m_labelOwnMoney;		// 所持金
	public UILabel m_labelAddMoney;		// 増減
	public GameObject m_nullOwn;		// 所持金の欄
	public GameObject m_nullAdd;		// 増減の欄

	private Mode m_eMode;
	private UnitHeroSelectController m_HeroSelCtr;

	public void Init( Mode e, UnitHeroSelectController ctr )
	{
		m_eMode = e;
		m_HeroSelCtr = ctr;
		SetOwnMoney();
		m_labelAddMoney.text = "";
	}

	public void EnableAddMoney( bool b )
	{
		m_nullAdd.SetActive( b );
	}

	// 売却: 選択したヒーローの売却額の合計
	public void Refresh()
	{
		int total = 0;
		// Outside Sell mode, or with no selection controller, the total stays 0 and the line reads
		// +0.
		if( m_eMode == Mode.Sell && m_HeroSelCtr != null ) {
			foreach( long id in m_HeroSelCtr.GetSelectedHeroIDArr() ) {
				UnitDataInfo info = DataManager.user.GetUnitDataByDataId( id );
				if( info != null ) {
					total += info.price;
				}
			}
		}
		SetOwnMoney();
		m_labelAddMoney.text = "＋" + total.ToString();
		m_labelAddMoney.color = UnitDefine.kColorWhite;
	}

	// 合成: 確認結果の費用 (無ければ空欄)
	public void RefreshForMerge( HttpUnitMergeConfirmRes response )
	{
		SetOwnMoney();
		// With no confirm response there is no cost, so the label is cleared and no earlier cost
		// stays on screen.
		if( response == null ) {
			m_labelAddMoney.text = "";
			return;
		}
		SetCost( response.merg_money );
	}

	// 進化: 費用
	public void RefreshForEvo( int useMoney )
	{
		SetOwnMoney();
		SetCost( useMoney );
	}

	private void SetCost( int cost )
	{
		m_labelAddMoney.text = "－" + cost.ToString();
		// 足りなければ赤
		m_labelAddMoney.color = (cost > DataManager.user.virtual_money) ? UnitDefine.kColorRed : UnitDefine.kColorWhite;
	}

	private void SetOwnMoney()
	{
		m_labelOwnMoney.text = DataManager.user.virtual_money.ToString();
	}
}
