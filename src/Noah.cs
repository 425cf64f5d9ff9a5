/*
 * Wraps a NoahPlugin.NoahInterface component that is added in Awake, forwarding calls to it. The
 * show calls are skipped when the plugin reports no connection or when its banner or offer flag is
 * off. Init and the other calls need Awake to have run first.
 */
using UnityEngine;

/// <summary>
/// NOAH
/// </summary>
public class Noah : MonoBehaviour
{
	private NoahPlugin.NoahInterface m_noah_plugin = null;

	void Awake()
	{
		gameObject.name = this.GetType().ToString();
		m_noah_plugin = this.gameObject.AddComponent<NoahPlugin.NoahInterface>();
	}

	public void Init()
	{
		m_noah_plugin.Init();
	}

	public void ShowBanner()
	{
		if( IsConnected() == false ) {
			return;
		}

		if( GetBannerFlag() == false ) {
			return;
		}

		m_noah_plugin.ShowBanner();
	}

	public void CloseBanner()
	{
		m_noah_plugin.CloseBanner();
	}

	public void ShowReview()
	{
		if( IsConnected() == false ) {
			return;
		}

		m_noah_plugin.ShowReview();
	}

	public void ShowOffer()
	{
		if( IsConnected() == false ) {
			return;
		}

		if( GetOfferFlag() == false ) {
			return;
		}

		// The offer is tied to the logged-in user's uuid from DataManager.
		string uuid = DataManager.login.id_info.uuid;
		m_noah_plugin.ShowOffer(uuid);
	}

	public bool IsConnected()
	{
		return m_noah_plugin.IsConnected();
	}

	public bool GetBannerFlag()
	{
		return m_noah_plugin.GetBannerFlag();
	}

	public bool GetOfferFlag()
	{
		return m_noah_plugin.GetOfferFlag();
	}
}
