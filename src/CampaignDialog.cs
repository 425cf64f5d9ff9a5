/*
 * Shows a campaign dialog that loads its image, displays the campaign end time, and on close
 * either runs the caller's callback or switches to the shop. Create swaps the platform back-button
 * handler for OnClickClose and keeps the old one. Both close paths play the window's closing
 * animation, whose finish handler hides the dialog, restores that saved handler and runs the
 * stored callback.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CampaignDialog : MonoBehaviour 
{
	private UIWindowAnimation m_WindowAnime;

	private System.Action m_android_back_callback = null;

	private System.Action m_callback;

	public UILabel m_remainTime;

	public UITexture m_texture;

	public static CampaignDialog Create( GameObject parent, System.Action callback )
	{
		GameObject prefab = Resources.Load( "2D/Prefab/Home/CampaignDialog" ) as GameObject;
		prefab = NGUITools.AddChild( parent, prefab );
		
		// レイヤー
		WidgetUtil.Set.Layer( prefab.transform, parent.layer );
		
		System.Action android_back = ApePlugin.ButtonInterface.GetBackBtnCallback();
		CampaignDialog dialog = prefab.GetComponent<CampaignDialog>();
		dialog.m_android_back_callback = android_back;
		dialog.m_callback = callback;
		dialog.m_WindowAnime = prefab.GetComponent<UIWindowAnimation>();

		ApePlugin.ButtonInterface.SetBackBtnCallback(dialog.OnClickClose);
		return dialog;
	}

	public static bool isCampaignEnable()
	{
		int bought = DataManager.user.GetNumBuyPurchaseSaleItem( 1000001 );

		// Enabled only while the user has bought none of that sale item.
		if( bought == 0 ){
			return true;
		}
		else
		{
			return false;
		}
	}

	void OnClickClose()
	{
		ApePlugin.ButtonInterface.SetBackBtnCallback(null);
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		m_WindowAnime.setOnFinished(gameObject, "OnFinishTweenScale");
		m_WindowAnime.Play (false);
	}

	void OnClickCampaign()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		m_WindowAnime.setOnFinished(gameObject, "OnFinishTweenScale");
		m_WindowAnime.Play (false);

		// Replaces the caller's callback, so choosing the campaign runs the shop scene change
		// instead of it when the closing animation ends.
		m_callback = delegate {
			Singleton<SceneManager>.GetInstance().ChangeScene( "Shop" ,Shop.ShopParamCrystalDialog);
		};
	}

	void OnFinishTweenScale()
	{
		gameObject.SetActive(false);

		ApePlugin.ButtonInterface.SetBackBtnCallback (m_android_back_callback);

		if( m_callback != null ){
			m_callback();
		}
	}

	void Start()
	{
		StartCoroutine ( LoadImage() );
	}

	private IEnumerator LoadImage()
	{
		ResourceManager resMgr = Singleton<ResourceManager>.GetInstance();
		string campaign_img = "campaign_beginner002";
		ResourceData bg = resMgr.LoadAssetbundle("Image/"+campaign_img, null, eResourceTag.None, true);

		// Polled once per frame; the opening animation plays only after the texture has arrived.
		while(bg.m_is_ready == false){
			yield return 0;
		}

		m_texture.mainTexture = bg.m_data as Texture;
		m_WindowAnime.Play (true);
	}

	void Update()
	{
		if (DataManager.home != null) {
			long unixTime = DataManager.home.getPurchaseCampaignTime ();
			DateTime date = TimeUtil.GetDateFromUnixtime (unixTime) ;
			// Rebuilt every frame; minutes are not zero-padded, so minute 7 is written as 7, not
			// 07.
			m_remainTime.text = date.Month + "月" + date.Day + "日" + date.Hour + "時" + date.Minute + "分まで";
		}
	}
}
