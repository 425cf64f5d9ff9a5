/*
 * Cycles the home banner through DataManager.home.banner_list. Create builds the banner from the
 * prefab and sends taps to the home controller, and SetStart arms the timer. Update then moves the
 * shared cursor m_iCurIdx every kChangeSec seconds, reloads the picture through SetBannerImage and
 * LoadTexture, and passes the new entry to HomeBannerUnit. The picture, the object name read on
 * tap and the unit all follow that one cursor.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ホームのバナー: DataManager.home.banner_list を5秒毎に切り替えて表示し, バナーのユニット (HomeBannerUnit) にも切り替えを伝える.
/// バナーを押すとホームの OnClickBanner に番号 (オブジェクト名) 付きで届く.
/// </summary>
public class HomeBannerController : MonoBehaviour
{
	// バナーの切り替え間隔(秒)
	private const float kChangeSec = 5.0f;

	public HomeBannerUnit m_BannerUnit;
	public UITexture m_BannerTexture;
	public BoxCollider m_Collider;

	private int m_iCurIdx = 0;
	private float m_fTime = 0.0f;
	private bool m_bStart = false;

	public static HomeBannerController Create( GameObject parent, HomeController home )
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Home/HomeBanner" );
		WidgetUtil.Set.Parent( obj, parent );
		HomeBannerController ctrl = obj.GetComponent<HomeBannerController>();

		// バナーのタップはホームへ送る
		UIButtonMessage btn = ctrl.m_BannerTexture.GetComponent<UIButtonMessage>();
		if( btn != null ) {
			btn.target = home.gameObject;
			btn.functionName = "OnClickBanner";
		}
		return ctrl;
	}

	public void SetEnableColli( bool b )
	{
		m_Collider.enabled = b;
	}

	// 今のバナーの画像を読み込んで貼る
	public void SetBannerImage()
	{
		// No list or an index out of range gives null, and the texture is hidden rather than left
		// showing the previous picture.
		BannerInfo info = GetCurBannerInfo( m_iCurIdx );
		if( info == null ) {
			m_BannerTexture.enabled = false;
			return;
		}
		// ホームの OnClickBanner はオブジェクト名を番号として読む
		m_BannerTexture.gameObject.name = m_iCurIdx.ToString();
		StartCoroutine( LoadTexture( m_iCurIdx, "Image/" + info.resource_name ) );
	}

	private IEnumerator LoadTexture( int idx, string path )
	{
		ResourceData data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( path );
		while( !data.m_is_ready ) {
			yield return null;
		}
		// 読み込み中に切り替わっていたら貼らない
		if( idx != m_iCurIdx ) {
			yield break;
		}
		m_BannerTexture.mainTexture = data.m_data as Texture;
		m_BannerTexture.enabled = true;
	}

	public void SetBannerUnit( bool bInit, HomeMenuController ctrl )
	{
		// The callback switches the tap collider back on; when it fires is decided by
		// HomeBannerUnit.
		m_BannerUnit.Init( GetCurBannerInfo( m_iCurIdx ), bInit, ctrl, () => { SetEnableColli( true ); } );
	}

	// 番号のバナー (無ければ null)
	public BannerInfo GetCurBannerInfo( int idx )
	{
		BannerInfo[] list = DataManager.home.banner_list;
		if( list == null || idx < 0 || idx >= list.Length ) {
			return null;
		}
		return list[idx];
	}

	// 切り替えを始める
	public void SetStart()
	{
		m_bStart = true;
		m_fTime = 0.0f;
		SetEnableColli( true );
	}

	void Update()
	{
		BannerInfo[] list = DataManager.home.banner_list;
		// Nothing rotates before SetStart or while there are fewer than two banners.
		if( !m_bStart || list == null || list.Length <= 1 ) {
			return;
		}
		m_fTime += Time.deltaTime;
		if( m_fTime < kChangeSec ) {
			return;
		}
		// Resetting to zero drops any time past kChangeSec, and the modulo wraps the cursor: with
		// 3 banners, index 2 moves to 0.
		m_fTime = 0.0f;
		m_iCurIdx = (m_iCurIdx + 1) % list.Length;
		SetBannerImage();
		m_BannerUnit.ReqStartBannerUnitChange( list[m_iCurIdx] );
	}
}
