/*
 * Fills one area banner from a BattleAreaInfo: textures, the new icon, campaign info, extra-stage
 * tickets, the event's remaining time, a staggered slide-in position and the lock state. SetInfo
 * is the entry point after Create builds the prefab under a parent. For a locked area, LockSetting
 * and OpenSetting switch the banner between a locked look and a time-limited open look, and record
 * which one is shown in m_pre_is_open. UpdateExTicket later activates more of the tickets that
 * SetInfo created, and AreaBannerCallback passes this banner to the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エリアバナークラス
/// </summary>
public class AreaBannerInfo : MonoBehaviour
{
	public UITexture AreaTexture;
	public UITexture ItemTexture;
	public GameObject LockIcon;
	public GameObject m_new_icon;
	public UISprite m_play_type_icon;

	public UISprite		m_area_bg;

	public GameObject m_lock_item;
	public UILabel m_lock_item_need_num;
	public UILabel m_lock_item_possesion;
	/// <summary>
	/// Set to true by OpenSetting and to false by LockSetting, so it tells which locked-area look
	/// is on screen.
	/// </summary>
	public bool m_pre_is_open = false;

	public GameObject m_lock_limit_date_obj;
	public UILabel m_lock_limit_date;
	public GameObject m_area_name_obj;
	public UILabel m_area_name;
	public BattleAreaInfo m_area_info;
	AreaBannerCallback m_callback;



	/// <summary>
	/// Stays -1 until SetInfo copies the area's master id.
	/// </summary>
	public int m_area_mst_id = -1;

	//開催期間表示
	public GameObject m_limit_date_obj;
	public UILabel m_limit_date;

	/// <summary>
	/// Collects the end times of open event quests in SetInfo; it is never cleared, so calling
	/// SetInfo again keeps earlier entries.
	/// </summary>
	private List<long> m_limit_list = new List<long> ();

	//追加：エクストラステージチケット
	public GameObject m_ex_ticket;

	public UIGrid TicketGrid;

	/// <summary>
	/// Filled by SetInfo in grid order, so index i is the i-th ticket, which UpdateExTicket relies
	/// on.
	/// </summary>
	private List<GameObject> m_ticket_obj_list = new List<GameObject>();

	public static AreaBannerInfo Create(GameObject parent)
	{
		// Loads the prefab, adds it as a child of parent and gives it the parent's layer.
		GameObject res = (GameObject)Resources.Load("2D/Prefab/FieldSpArea/AreaBannerInfo");
		res = NGUITools.AddChild(parent, res);
		WidgetUtil.Set.Layer(res.transform, parent.layer);
		AreaBannerInfo info = res.GetComponent<AreaBannerInfo>();
		return info;
	}

	/// <summary>
	/// 各情報設定
	/// </summary>
	/// <param name="list_no">リストの要素</param>
	/// <param name="area_info">エリア情報</param>
	/// <param name="callback">コールバック</param>
	public void SetInfo(
		int list_no,
		BattleAreaInfo area_info, 
		AreaClearInfo area_clear_info,
		ResourceData resource_data,
		ResourceData item_resource_data,
		bool b_tutorial,
		AreaBannerCallback callback
	)
	{
		m_callback = callback;
		m_area_info = area_info;

		m_area_mst_id = area_info.area_mst_id;

		AreaTexture.mainTexture = (Texture)resource_data.m_data;
		if( item_resource_data != null )
		{
			ItemTexture.mainTexture = (Texture)item_resource_data.m_data;
		}
		// The new icon shows only when there is no clear info for the area.
		this.m_new_icon.SetActive( area_clear_info == null );


		FieldComm.SetCampaignInfo( area_info.area_mst_id , this.gameObject , 250f , 55f , 1f );

		//エクストラステージ達成？
		var ex_info = DataManager.field.GetExArea( area_info.area_mst_id );
		m_ex_ticket.gameObject.SetActive( ex_info != null );
		if( ex_info != null )
		{
			// Creates ExTicketMaxNum ticket items and activates those whose index is below the
			// user's ex_ticket count; for example, with a maximum of 3 and 1 ticket held, only the
			// first is activated here.
			for( int i = 0 ; i < FieldConst.ExTicketMaxNum ; i++ )
			{
				var tck = TreasureExTicketItemInfo.Create( this.TicketGrid.gameObject );
				this.m_ticket_obj_list.Add( tck.Ticket );
				if( i < DataManager.user.ex_ticket )
				{
					tck.Ticket.SetActive( true );
				}
				tck.transform.localPosition = new Vector3( tck.transform.localPosition.x , tck.transform.localPosition.y , -50f );
				tck.transform.localScale = new Vector3( 0.7f , 0.7f , 1f );
			}
			// Makes the grid lay out the tickets that were just added.
			this.TicketGrid.repositionNow = true;
		}

		//イベント制
		m_limit_date_obj.SetActive (false);

		long max_end = 0;
		if (area_info.is_event) 
		{
			// Finds the latest end time among open quests with an end time above zero; end times
			// 100 and 300 give max_end 300. If none qualify, max_end stays 0 and the date label
			// stays hidden.
			foreach (var d in area_info.quest_list) {
				if (d.IsOpen() && d.end_time > 0) {
					m_limit_list.Add (d.end_time);
				}
			}

			if (m_limit_list.Count > 0) {
				foreach (var s in m_limit_list) {
					if (max_end <= s) {
						max_end = s; 
					}
				}
			}

			if (max_end > 0) 
			{
				m_limit_date.text = "開催期間残り [E9C812]" + CommonUtil.GetRemainTimeString (max_end) + "[-]";
				if( ex_info != null )
				{
					// When an extra stage exists, this text replaces the remaining-time text.
					m_limit_date.text = "エクストラステージ開催中！";
				}
				m_limit_date_obj.SetActive (true);
			}
		}

		//チュートリアルでないならば
		if (area_info.area_mst_id != FieldDefine.ShamBattleAreaMstId && b_tutorial == false)
		{
			// Staggers each banner by its list position: list_no 2 adds 0.08 s of delay and gives
			// y = 280 + 2 * -210 = -140, starting at x -650. Only the tween's y values are set
			// here, and both are the same.
			GetComponent<TweenPosition>().delay += list_no * 0.04f;
			transform.localPosition = new Vector3(-650f, 280f + (list_no * -210f), 0);
			GetComponent<TweenPosition>().from.y = 280f + list_no * -210f;
			GetComponent<TweenPosition>().to.y = 280f + list_no * -210f;
		}

		//チュートリアル中 & チュートリアル用のエリアは押せない
		if (b_tutorial == true)
		{
			// During the tutorial the banner is hidden entirely.
			gameObject.SetActive(false);
		}

		LockIcon.SetActive(area_info.is_lock);
		m_lock_limit_date_obj.SetActive(area_info.is_lock);
		m_lock_item.SetActive(area_info.is_lock);

		if (area_info.is_lock == true)
		{
			m_area_bg.color		= FieldConst.ColorAreaOpen;

			if( area_info.IsMultiArea() )
			{
				m_play_type_icon.spriteName	= "LockArea_Icon_Multi";
			}
			else
			{
				m_play_type_icon.spriteName	= "LockArea_Icon_Solo";
			}

			m_lock_item_need_num.text = area_info.open_item_use_num.ToString();

			// flg becomes true only when a held item matches open_item_id with at least
			// open_item_use_num of it. The possession text starts at "0" so a missing item still
			// shows a count, and it turns red when flg is false.
			bool flg = false;
			//アイテム取得。アイテム一覧から探してアイテム持ってなくてもエラーでないように、初期化しておく
			m_lock_item_possesion.text = "0";					//初期化
			foreach(ItemInfo value in DataManager.user.used_item_info)
			{
				if (value.value == area_info.open_item_id)
				{
					m_lock_item_possesion.text = ""+value.num;	//持っていたら表示
					if (value.num >= area_info.open_item_use_num) {
						flg = true;
					}
				}
			}

			if (flg == false) {
				(m_lock_item_possesion).color = FieldConst.ColorUILabelRed;
			}

			// A positive result from IsOpenEffect is passed to OpenSetting as the end time for the
			// remaining-time text; otherwise the locked look is applied.
			long res = FieldComm.IsOpenEffect( area_info.area_mst_id );
			if( res > 0 )
			{
				OpenSetting( res );
			}
			else
			{
				LockSetting();
			}
		}
		else
		{
			if( area_info.IsMultiArea() )
			{
				m_area_bg.color = FieldConst.ColorMultiArea;
				m_play_type_icon.spriteName	= "SpecialArea_Icon_Multi";
			}
			else
			{
				m_area_bg.color = FieldConst.ColorSoloArea;
				m_play_type_icon.spriteName	= "SpecialArea_Icon_Solo";
			}

			// An unlocked area shows its name instead of a lock date.
			m_lock_limit_date_obj.SetActive(false);
			m_area_name_obj.SetActive(true);
			m_area_name.text = area_info.area_name;
		}

	}


	/// <summary>
	/// Activates the first num tickets; tickets at or past num keep whatever state they already
	/// have.
	/// </summary>
	public void UpdateExTicket( int num )
	{
		int i = 0;
		foreach( var ticket in m_ticket_obj_list )
		{
			if( i < num )
			{
				ticket.SetActive(true);
			}
			++i;
		}
	}

	public void LockSetting()
	{
		m_pre_is_open = false;
		m_lock_limit_date_obj.SetActive(false);
		m_area_name_obj.SetActive( true );
		m_area_name.text = m_area_info.area_name;
		AreaTexture.color = FieldConst.ColorLockTexture;
		LockIcon.SetActive(true);
	}

	public void OpenSetting( long end_time )
	{
		m_pre_is_open = true;
		m_lock_limit_date.text = "エリア開放中！残り [E9C812]"+CommonUtil.GetRemainTimeString(end_time) + "[-]";
		AreaTexture.color = Color.white;
		m_area_name_obj.SetActive( false );
		LockIcon.SetActive(false);
		m_lock_limit_date_obj.SetActive(true);
	}

	/// <summary>
	/// コールバック
	/// </summary>
	void AreaBannerCallback()
	{
		if (m_callback != null)
		{
			m_callback(this);
		}
	}
}
