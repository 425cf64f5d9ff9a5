/*
 * Runs the horizontal carousel of battle banners on the field top. SettingTop collects each
 * Battle-type entry of DataManager.home.banner_list and starts its asset bundle load.
 * BannerUpdate, called every frame by FieldTop, starts InitBanner once, and InitBanner waits for
 * every load before it builds the banner objects under the grid. From then on, BannerUpdate turns
 * the page every FieldConst.TopBannerChangeTime seconds of scene time, returns to the first page
 * after the last, and turns flicks into moves while neither IsFlickMask nor an open detail blocks
 * them. RotateProcess tweens the grid and keeps m_cur_no between 1 and the banner count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class FieldTopBanner : MonoBehaviour
{
	//Property
	public bool IsFlickMask { get; set; }
	
	//イベントバナー情報
	public class BannerData
	{
		public ResourceData resource_data = new ResourceData();
		/// <summary>
		/// Index into DataManager.home.banner_list, used when the banner object is built.
		/// </summary>
		public int banne_info_idx = int.MinValue;	// ホームの情報のバナー情報配列の番号
	}

	//変数
	private GameObject		m_webview_root;
	private UIGrid			m_banner_grid;
	private List<BannerData>m_banner_list = new List<BannerData>();
	/// <summary>
	/// Guards RotateProcess so only one tween runs at a time.
	/// </summary>
	private bool			m_is_playing;
	/// <summary>
	/// One-based page currently shown, kept between 1 and m_battle_banner_cnt.
	/// </summary>
	private int				m_cur_no		= 1;
	/// <summary>
	/// Set when a flick or an automatic move starts and cleared once no touches remain; while it is
	/// set, banner taps are ignored.
	/// </summary>
	private bool			m_is_flick;
	private bool			m_disable_flick_right;
	private bool			m_disable_flick_left;
	/// <summary>
	/// Becomes true once every banner resource is ready, which enables rotation and input.
	/// </summary>
	private bool			m_all_ready_rsc;
	/// <summary>
	/// Makes BannerUpdate start InitBanner only once.
	/// </summary>
	private bool			m_is_bnr_init;
	/// <summary>
	/// Number of Battle-type banners, counted by SettingTop.
	/// </summary>
	private int				m_battle_banner_cnt;

	//バナー更新用
	private float m_scene_time = 0f;

	//Public関数
	public void Setup(GameObject webview_root, UIGrid banner_grid)
	{
		m_webview_root	= webview_root;
		m_banner_grid	= banner_grid;
	}

	public void AdvanceSceneTime(float deltatime)
	{
		m_scene_time	= m_scene_time + deltatime;
	}

	public IEnumerator InitBanner(FieldTopDispInfo fieldTopDispInfo)
	{
		bool b_wait = true;
		while( b_wait )
		{
			int ready_rsc_cnt = 0;
			if( m_banner_list != null )
			{
				foreach( BannerData data in m_banner_list )
				{
					if(data.resource_data.m_is_ready) 
					{
						ready_rsc_cnt++;
					}
				}

				// Counts ready resources each frame; with 3 banners the loop keeps yielding until
				// all 3 report m_is_ready.
				if( ready_rsc_cnt >= m_battle_banner_cnt)
				{
					m_all_ready_rsc = true;
				}
			}
			if( m_all_ready_rsc )
			{
				b_wait = false;
				// BannerSetting runs once, on the frame the resources become ready; the loop
				// yields once more and then ends.
				BannerSetting(fieldTopDispInfo);
			}
			yield return null;
		}
	}

	private void BannerSetting(FieldTopDispInfo fieldTopDispInfo)
	{
		fieldTopDispInfo.Banner.SetActive(true);
		foreach (BannerData data in m_banner_list)
		{
			if(data!= null)
			{
				var texture = data.resource_data.m_data as Texture;
				var banner = FieldTopBannerInfo.Create(DataManager.home.banner_list[data.banne_info_idx], 
					delegate (BannerInfo call_back)
					{
						// Taps are ignored during a flick, so a swipe does not open the banner's
						// webview.
						if(!m_is_flick)
						{
							IsFlickMask = true;
							WebviewDialog.CreateWebviewWindow(call_back.url,
								delegate (string cb)
								{
									if(cb.Equals("close")) {
										IsFlickMask = false;
									}
								}, m_webview_root);
						}
					});
				banner.m_texture.mainTexture = texture;

				banner.transform.parent = m_banner_grid.transform;
				// Each banner gets a fixed scale and depth, and repositionNow then lets the grid
				// lay them out.
				banner.transform.localScale = new Vector3(330, 125, 0);
				banner.transform.localPosition = new Vector3(0, 0, -3);
			}
		}
		m_banner_grid.repositionNow = true;
	}

	public void BannerUpdate(FieldTopDispInfo fieldTopDispInfo, bool b_open_detail)
	{
		if(fieldTopDispInfo != null)
		{
			if( m_all_ready_rsc)
			{
				if( m_scene_time >= FieldConst.TopBannerChangeTime) 	// バナー５秒  //
				{ 
					m_scene_time = 0;
					m_is_flick = true; 
					// With 3 banners, pages go 1→2→3 through OnClickRight; at page 3 the grid
					// tweens back to x=0 and m_cur_no returns to 1.
					if( m_cur_no >= m_battle_banner_cnt )
					{
						StartCoroutine(RotateProcess(false, true)); // 最後でトップに移動
					}
					else
					{
						OnClickRight();
					}
				}

				//操作
				if (!IsFlickMask && !b_open_detail) {
					// The flick area and the move thresholds come from FieldConst.
					eFlickState state = FlickController.CheckFlickState(FieldConst.TopBannerFlickXBgn, FieldConst.TopBannerFlickXEnd, FieldConst.TopBannerFlickYBgn, FieldConst.TopBannerFlickYEnd, FieldConst.TopBannerFlickMoveRight, FieldConst.TopBannerFlickMoveLeft);
					if (state == eFlickState.Right && !m_is_flick && !m_disable_flick_right)
					{
						m_is_flick = true;
						OnClickRight();
					}
					if (state == eFlickState.Left && !m_is_flick && !m_disable_flick_left)
					{
						m_is_flick = true;
						OnClickLeft();
					}
					// Lifting every finger re-arms flicks, so a held swipe moves only one page.
					if (Input.touchCount <= 0)
					{
						m_is_flick = false;
					}
				}
			}

			// InitBanner starts only when at least one Battle banner exists; with none, the timer
			// and flicks never become active.
			if(!m_all_ready_rsc && !m_is_bnr_init)
			{
				if( m_battle_banner_cnt > 0 ){
					m_is_bnr_init = true;
					StartCoroutine( InitBanner(fieldTopDispInfo) );
				}
			}
			// Arrows refresh every frame even before banners are ready; with 0 banners both are
			// hidden, because page 1 is both >= 0 and <= 1.
			ArrowUpdate(fieldTopDispInfo);
		}
	}

	public void SettingTop()
	{
		m_cur_no = 1;
		// Without home data no banners load and the count stays 0.
		if(DataManager.home == null) {
			Debug.Log("DataManager.home is null "); return;
		}

		for (int i = 0; i< DataManager.home.banner_list.Length; i++)
		{
			if(DataManager.home.banner_list[i].banner_type == eBannerType.Battle)
			{
				m_battle_banner_cnt = m_battle_banner_cnt + 1;
				// Loading starts here, and InitBanner polls m_is_ready later.
				var resourceData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle("Image/" + DataManager.home.banner_list[i].resource_name);
				BannerData data = new BannerData();
				data.resource_data = resourceData;
				data.banne_info_idx = i;
				m_banner_list.Add( data );
			}
		}
	}

	public void OnClickRight()
	{
		StartCoroutine(RotateProcess(true, false)); 
	}
	public void OnClickLeft()
	{
		StartCoroutine(RotateProcess(false, false)); 
	}

	public IEnumerator RotateProcess(bool b_right, bool b_top_move)
	{
		// A call made during a running tween is dropped, and m_cur_no does not change.
		if (m_is_playing) {
			yield break;
		}
		m_is_playing = true;

		// Right and left moves are relative to the grid's current x, while a top move goes to x=0.
		float move = m_banner_grid.transform.localPosition.x + FieldConst.TopBannerLeftMoveDist;
		if(b_right) move = m_banner_grid.transform.localPosition.x + FieldConst.TopBannerRightMoveDist;

		if(b_top_move) move = 0;

		TweenPosition.Begin(m_banner_grid.gameObject, 0.22f, new Vector3(move, m_banner_grid.transform.localPosition.y, m_banner_grid.transform.localPosition.z));
		if(b_right) {
			m_cur_no = m_cur_no + 1;
		} else { 
			m_cur_no = m_cur_no - 1;
		}
		
		// Clamped to the range 1..m_battle_banner_cnt, and a top move always resets the page to 1.
		if(m_cur_no >= m_battle_banner_cnt) m_cur_no = m_battle_banner_cnt;

		if(m_cur_no < 1 || b_top_move) m_cur_no = 1;

		// Waits slightly longer than the 0.22 s tween before another move is allowed.
		yield return new WaitForSeconds(0.25f);
		m_is_playing = false;
	}

	public void ArrowUpdate(FieldTopDispInfo fieldTopDispInfo)
	{
		// Arrows and flicks share this state: page 1 disables left, and the last page disables
		// right.
		m_disable_flick_right = (m_cur_no >= m_battle_banner_cnt);
		m_disable_flick_left = (m_cur_no <= 1);

		fieldTopDispInfo.SetArrowEnable("right",  !m_disable_flick_right);		// 右
		fieldTopDispInfo.SetArrowEnable("left",  !m_disable_flick_left);		// 左
	}
}
