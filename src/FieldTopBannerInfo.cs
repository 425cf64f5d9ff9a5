/*
 * Builds one banner from the FieldTop banner prefab and keeps the BannerInfo it shows together
 * with a callback; FieldTopBannerCallback hands that BannerInfo to the callback, which
 * FieldTopBanner uses to open the banner URL in a webview.
 */
using UnityEngine;

public delegate void FieldTopBannerCallback(BannerInfo call_back);

public class FieldTopBannerInfo : MonoBehaviour
{
	//-------
	public UITexture m_texture;				// バナーに使うテクスチャ

	private FieldTopBannerCallback	m_callback;

	private BannerInfo m_banner_info;


	//--- 生成メソッド ---
	public static FieldTopBannerInfo Create(BannerInfo banner_info, FieldTopBannerCallback call_back)
	{
		// Only instantiates the prefab; the caller sets the texture and the parent.
		GameObject prefab = WidgetUtil.Res.Instantiate("2D/Prefab/FieldTop/FieldTopBanner");
		FieldTopBannerInfo result = prefab.GetComponent<FieldTopBannerInfo>();
		result.SetBannerInfo(banner_info, call_back);
		return result;
	}

	private void SetBannerInfo(BannerInfo banner_info, FieldTopBannerCallback call_back)
	{
		m_callback			= call_back;
		m_banner_info	= banner_info;
	}

	private void FieldTopBannerCallback()
	{
		// With no callback, a click does nothing.
		if (m_callback != null) m_callback(m_banner_info);
	}
}
