/*
 * Shows a promotional pop-up for an interstitial ad and, if the player taps its button, moves to
 * the scene the ad points at. The dialog is built either by Create or reused through OpenDialog.
 * Either way it saves the current back-button handler, installs OnClickClose in its place, picks
 * the button label from a static table keyed by the ad type, and loads the ad image before playing
 * the open animation. Closing or tapping the button plays the animation in reverse.
 * OnFinishTweenScale then hides the dialog, restores the saved handler and runs m_callback, which
 * OnClickAppeal swaps for a scene change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppealDialog : MonoBehaviour
{
	// アドバタイズ種別
	private enum eAdverType
	{
		/// <summary>
		/// Numbering starts at 1, so Gacha..ExStage are 1..6, and SetAdvType casts the ad's integer
		/// type straight onto these values.
		/// </summary>
		Gacha = 1,
		Shop,
		Event,
		Crystal,
		Monthly,
		ExStage,
	}

	public class SceneAdverInfo
	{
		public string _scene_name = string.Empty;	// シーン名
		public string _shop_param = string.Empty;	// ショップパラメータ
		public string _text = string.Empty;			// ボタンテキスト

		public SceneAdverInfo(string scene_name,string shop_param,string text)
		{
			_scene_name = scene_name;	// シーン名
			_shop_param = shop_param;	// ショップパラメータ
			_text = text;			// ボタンテキスト
		}
	};

	/// <summary>
	/// Stays Gacha when no ad info was supplied.
	/// </summary>
	private eAdverType m_type = eAdverType.Gacha;			// 種別
	private UIWindowAnimation m_WindowAnime;				// ダイアログのアニメーション

	/// <summary>
	/// Handler that was active before this dialog took the back button; OnFinishTweenScale puts it
	/// back.
	/// </summary>
	private System.Action m_android_back_callback = null;	// Android戻るボタンコールバック
	private System.Action m_callback;						// 終了コールバック

	private InterstitialAdInfo m_ad_info = null;			// インタースティシャル広告情報
	private string m_image_path = string.Empty;				// 画像パス

	[SerializeField]
	private  UITexture m_texture;							// 画像
	[SerializeField]
	private UILabel m_lblBtnText;							// ボタンテキスト

	// シーンの情報
	private static readonly Dictionary<eAdverType,SceneAdverInfo> s_AdverBtnTextArr = new Dictionary<eAdverType, SceneAdverInfo>()
																	{
																		{eAdverType.Gacha	,	new SceneAdverInfo("Gacha"			,string.Empty				,"ガチャへ"											)},
																		{eAdverType.Shop	,	new SceneAdverInfo("Shop"			,Shop.ShopParamItemDialog	,"アイテムショップへ"								)},
																		{eAdverType.Event	,	new SceneAdverInfo("FieldStage"		,string.Empty				,"楽園へ"											)},
																		{eAdverType.Crystal	,	new SceneAdverInfo("Shop"			,Shop.ShopParamCrystalDialog,"クリスタル購入ページへ"							)},
																		{eAdverType.Monthly	,	new SceneAdverInfo("Shop"			,string.Empty				,"ショップヘ"										)},
																		{eAdverType.ExStage	,	new SceneAdverInfo("FieldStage"		,string.Empty				,"試練の山脈へ"										)},
																	};
	/// <summary>
	/// 生成
	/// </summary>
	public static AppealDialog Create(GameObject parent, InterstitialAdInfo info, System.Action callback)
	{
		GameObject prefab = Resources.Load("2D/Prefab/Home/AppealDialog") as GameObject;
		prefab = NGUITools.AddChild(parent, prefab);
		WidgetUtil.Set.Layer(prefab.transform, parent.layer);

		// Read before SetBackBtnCallback below overwrites it, otherwise the earlier handler would
		// be lost.
		var android_back = ApePlugin.ButtonInterface.GetBackBtnCallback();
		var dialog = prefab.GetComponent<AppealDialog>();
		dialog.m_android_back_callback = android_back;
		dialog.m_callback = callback;
		dialog.m_WindowAnime = prefab.GetComponent<UIWindowAnimation>();
		dialog.m_ad_info = info;
		ApePlugin.ButtonInterface.SetBackBtnCallback(dialog.OnClickClose);

		return dialog;
	}

	/// <summary>
	/// ダイアログを開く
	/// </summary>
	public void OpenDialog(InterstitialAdInfo info, System.Action callback)
	{
		// The texture stays hidden until LoadImage assigns the new image, so a reused dialog does
		// not flash its previous picture.
		m_texture.gameObject.SetActive(false);
		gameObject.SetActive(true);

		var android_back = ApePlugin.ButtonInterface.GetBackBtnCallback();
		m_android_back_callback = android_back;
		m_callback = callback;
		m_ad_info = info;
		ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickClose);

		SetAdvType();

		StartCoroutine(LoadImage());
	}

	/// <summary>
	/// アドバタイズタイプを設定
	/// </summary>
	private void SetAdvType()
	{
		if(m_ad_info != null)
		{
			m_type = (eAdverType)m_ad_info.type;	// 画像は違うがキーは一致している
			// The dictionary indexer throws KeyNotFoundException for a type outside 1..6.
			m_lblBtnText.text = s_AdverBtnTextArr[m_type]._text;
			m_image_path = m_ad_info.image_path;
		}
	}

	// 閉じるボタン
	void OnClickClose()
	{
		// Cleared while the close animation runs; OnFinishTweenScale restores the saved handler.
		ApePlugin.ButtonInterface.SetBackBtnCallback(null);
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);

		m_WindowAnime.setOnFinished(gameObject, "OnFinishTweenScale");
		m_WindowAnime.Play(false);
	}

	// アピールボタン
	void OnClickAppeal()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		m_WindowAnime.setOnFinished(gameObject, "OnFinishTweenScale");
		m_WindowAnime.Play(false);

		// ステージの時はエリアを跨いでエリアに飛べるようにしておく
		if (m_type == eAdverType.Event && m_ad_info.area_mst_id != FieldDefine.ChallengeAreaAreaMstId)
		{
			DataManager.areaMstId = m_ad_info.area_mst_id;
		}

		// クエストエクセスタージなら合わせて設定を変更
		if (m_type == eAdverType.ExStage)
		{
			DataManager.areaMstId = FieldDefine.ChallengeAreaAreaMstId;
			DataManager.questExCampaignMstId = m_ad_info.area_mst_id;
		}

		var adver = s_AdverBtnTextArr[m_type];
		// Replaces the caller's callback, which therefore never runs on this path. The scene
		// change happens only after the close animation ends, through OnFinishTweenScale. Example:
		// for Crystal it calls ChangeScene("Shop", Shop.ShopParamCrystalDialog).
		m_callback = () => 
		{
			Singleton<SceneManager>.GetInstance().ChangeScene(adver._scene_name, adver._shop_param);
		};
	}

	// アニメーションが終了したら呼ばれる想定のコールバック
	void OnFinishTweenScale()
	{
		gameObject.SetActive(false);
		// Restored before the callback runs, so a scene change started by the callback sees the
		// earlier back handler already in place.
		ApePlugin.ButtonInterface.SetBackBtnCallback(m_android_back_callback);

		if(m_callback != null)
		{
			m_callback();
		}
	}

	void Start()
	{
		// Covers the Create path, which neither sets the type nor loads the image itself.
		SetAdvType();

		StartCoroutine(LoadImage());
	}

	IEnumerator LoadImage()
	{
		ResourceManager resMgr = Singleton<ResourceManager>.GetInstance ();
		// With no ad info, m_image_path is still empty and the bare "Image/" path is requested.
		ResourceData bg = resMgr.LoadAssetbundle("Image/" + m_image_path, null, eResourceTag.None, true);
		while (!bg.m_is_ready)
		{
			yield return 0;
		}

		m_texture.mainTexture = bg.m_data as Texture;
		m_texture.gameObject.SetActive(true);

		// An empty method name clears the finish callback, so the opening animation does not
		// trigger OnFinishTweenScale.
		m_WindowAnime.setOnFinished(gameObject, string.Empty);
		m_WindowAnime.Play(true);
	}
}
