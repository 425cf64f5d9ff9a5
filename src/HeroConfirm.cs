/*
 * The caller sets Mode and the id fields that this mode reads, then calls CreateWindow.
 * CreateWindow reads those fields once and builds the title and message from DataManager lookups,
 * so fields changed later are not shown. Sell and exchange read _ItemUnitIDArr. Merge reads
 * _BeforeUnitID, the array length and _MergeMoney. Evolution reads _BeforeUnitID as a master id
 * plus _EvoItemIDArr, and share reads both unit ids. Yes and No only forward to their callbacks.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// ユニットの売却・合成・進化・交換・支援の確認ダイアログ.
/// 値を入れてから CreateWindow で中身を作り, はい/いいえでコールバックを呼ぶ. 閉じるのは呼び出し側 (DestroyWindow).
/// </summary>
public class HeroConfirm : MonoBehaviour
{
	public enum Mode
	{
		Sell,
		Merge,
		Evo,
		Exchange,
		Share,
	}

	public UILabel m_labelTitle;
	public UILabel m_labelMessage;

	public Mode _Mode { get; set; }
	// 合成・支援: 元のヒーローのデータID, 進化: 進化前のマスタID
	public long _BeforeUnitID { get; set; }
	// 支援: 新しいヒーローのデータID
	public long _AfterUnitID { get; set; }
	// 売却・合成・交換: 対象(素材)のデータID
	public long[] _ItemUnitIDArr { get; set; }
	// 進化: 素材のマスタID (0 は空き)
	public int[] _EvoItemIDArr { get; set; }
	// 合成: 費用
	public int _MergeMoney { get; set; }

	public System.Action _yesCallback { get; set; }
	public System.Action _noCallback { get; set; }

	public static HeroConfirm Create()
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Unit/HeroConfirm" );
		return obj.GetComponent<HeroConfirm>();
	}

	public void CreateWindow()
	{
		StringBuilder sb = new StringBuilder();
		switch( _Mode ) {
		case Mode.Sell: {
				int price = 0;
				// A unit not found in the user data adds nothing to the price but is still counted
				// in the unit total shown.
				foreach( long id in _ItemUnitIDArr ) {
					UnitDataInfo info = DataManager.user.GetUnitDataByDataId( id );
					if( info != null ) {
						price += info.price;
					}
				}
				m_labelTitle.text = "売却確認";
				sb.AppendFormat( "{0}体を売却します\n売却額: {1}", _ItemUnitIDArr.Length, price );
			}
			break;
		case Mode.Merge:
			m_labelTitle.text = "合成確認";
			sb.AppendFormat( "{0}に{1}体を合成します\n費用: {2}", GetDataName( _BeforeUnitID ), _ItemUnitIDArr.Length, _MergeMoney );
			break;
		case Mode.Evo:
			m_labelTitle.text = "進化確認";
			// Here _BeforeUnitID holds a master id, so it is cast to int and looked up as a
			// master, not as unit data.
			sb.AppendFormat( "{0}を進化させます", GetMstName( (int)_BeforeUnitID ) );
			foreach( int id in _EvoItemIDArr ) {
				// Ids of 0 or less are empty slots and are left out; for example {101, 0, 205}
				// lists two material names.
				if( id > 0 ) {
					sb.Append( "\n" ).Append( GetMstName( id ) );
				}
			}
			break;
		case Mode.Exchange:
			m_labelTitle.text = "交換確認";
			sb.AppendFormat( "{0}体を交換します", _ItemUnitIDArr.Length );
			break;
		case Mode.Share:
			m_labelTitle.text = "支援ヒーロー変更確認";
			sb.AppendFormat( "{0}\n↓\n{1}", GetDataName( _BeforeUnitID ), GetDataName( _AfterUnitID ) );
			break;
		}
		m_labelMessage.text = sb.ToString();
	}

	public void DestroyWindow()
	{
		// Deactivated first so it disappears at once, because Destroy only takes effect at the end
		// of the frame.
		gameObject.SetActive( false );
		Destroy( gameObject );
	}

	void OnClickYes()
	{
		if( _yesCallback != null ) {
			_yesCallback();
		}
	}

	void OnClickNo()
	{
		if( _noCallback != null ) {
			_noCallback();
		}
	}

	private static string GetDataName( long dataID )
	{
		UnitDataInfo info = DataManager.user.GetUnitDataByDataId( dataID );
		// A missing unit or master gives an empty name rather than an error.
		return (info != null) ? GetMstName( info.unit_player_mst_id ) : "";
	}

	private static string GetMstName( int mstID )
	{
		PlayerMstUnit mst = DataManager.unit.GetPlayerUnit( mstID );
		return (mst != null) ? mst.unit_info.name : "";
	}
}
