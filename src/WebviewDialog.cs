/*
 * Shows an in-game web page inside a dialog prefab. CreateWebviewWindow instantiates the prefab
 * under a parent, sizes the native Webview to fit the dialog frame and takes over the back-button
 * callback of ApePlugin.ButtonInterface. The page loads only when TweenEventReceiver gets the
 * forward report from the tween. Web events then toggle the back and close buttons and are passed
 * on to the caller's callback. Closing reverses the tween and hides the web view, and when the
 * reverse finishes the saved back callback is restored, "close" is sent to the callback and the
 * dialog is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// インゲームのWEB表示を行うプレハブ
/// </summary>
[RequireComponent (typeof (Webview))]
public class WebviewDialog : MonoBehaviour 
{
	Webview m_webview;
	/// <summary>
	/// Receives every web event, plus "close" once the dialog has finished closing.
	/// </summary>
	System.Action<string> m_callback;
	string m_url;
	/// <summary>
	/// The back-button callback that was active before the dialog opened, restored when it closes.
	/// </summary>
	System.Action m_save_backbtn_callback;

	public Transform winTransform = null;
	public UIButton btnClose = null;
	public UIButton btnBack = null;
	
	// 起動、終了時の演出制御用
	public UITweener tweenScale = null;
		
	static Dictionary<string, int> wr;
	
	void Awake()
	{
		// Outside the editor, the close button stays hidden until the first StartLoad event.
		if (!Application.isEditor)
		{
			btnClose.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 指定URLをWEBビュー表示
	/// </summary>
	public static Webview CreateWebviewWindow(string url, System.Action<string> callback, GameObject parent)
	{
		// The prefab is loaded from Resources and added as a child of parent.
		GameObject copy_async_task = NGUITools.AddChild(parent , Resources.Load("2D/Prefab/WebViewDialog") as GameObject);
		WebviewDialog wv_dialog = copy_async_task.GetComponent<WebviewDialog>();
		wv_dialog.m_webview = copy_async_task.GetComponent<Webview>();
		wv_dialog.m_callback = callback;
		wv_dialog.m_url = url;
		
		int layer = parent.layer;
		// The dialog takes the parent's layer so that the same camera renders it.
		WidgetUtil.Set.Layer(wv_dialog.transform, layer );
		
		// ドロイドくん終了ボタン押下タイミング制御
		wv_dialog.m_save_backbtn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
		ApePlugin.ButtonInterface.SetBackBtnCallback(wv_dialog.OnClickClose);
		
		// ダイアログサイズのスケールデータ読み出し
		Vector2 center = Vector2.zero;
		// winTransform's local scale is used as the dialog's width and height in layout units.
		Vector3 scale = wv_dialog.winTransform.localScale;
		Vector2 ui_dialog_scale = new Vector2(scale.x, scale.y);
		wv_dialog.m_webview.Setup(center, ui_dialog_scale, wv_dialog.EventWebview);
		wv_dialog.SetupDialogBounds(center, ui_dialog_scale);

		// ウインドウ開く音
		SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
		sound_manager.PlaySE(eSound.WINDOW_OPEN01);

		return wv_dialog.m_webview;
	}

	/// <summary>
	/// ダイアログと連動してWebviewの表示範囲を更新
	/// </summary>
	void SetupDialogBounds(Vector2 center, Vector2 scale)
	{
		float margin = 10f; // ダイアログとWebView表示のマージン(pixel)
		float title_height = 52f; // タイトルバーの高さ(pixel)

		// 戻るボタンはとりあえず隠しておく
		btnBack.gameObject.SetActive(false);

		// 検証用の特殊なiPhone向け調整(iPhone4など)
		float adjust = 1f;
		// Any device name containing "iPhone4" gets the 0.8 factor.
		if (DataManager.login.device_name.IndexOf("iPhone4") >= 0)
		{
			// 内容物が大きく画面外にはみ出すので仕方なく縮小
			adjust = 0.8f;
		}

		// y軸は反転しないと位置がずれます！
		float screen_width = Screen.width;
		float screen_height = Screen.height;
		// The ratio scales a layout 1136 units tall to the real screen height.
		float ratio = screen_height / 1136f;
		// Example: on a 640 by 1136 screen with a centered 600 by 800 dialog, left and right come
		// to 30, top to 230 and bottom to 178.
		int pos_left = (int)(screen_width / 2f + (center.x - scale.x / 2f + margin) * ratio);
		int pos_top = (int)(screen_height / 2f + (-center.y - scale.y / 2f + margin + title_height) * ratio);
		int pos_right = (int)(screen_width / 2f + (-center.x - scale.x / 2f + margin) * ratio);
		int pos_bottom = (int)(screen_height / 2f + (center.y - scale.y / 2f + margin) * ratio);

		// 検証用の特殊なiPhone向け調整(iPhone4など)
		pos_left = (int)(pos_left / adjust);
		pos_top = (int)(pos_top / adjust);
		pos_right = (int)(pos_right / adjust);
		pos_bottom = (int)(pos_bottom / adjust);

		m_webview.SetMargins(pos_left, pos_top, pos_right, pos_bottom);
	}

	/// <summary>
	/// WEBへのイベントコールバック
	/// </summary>
	void EventWebview(string arg)
	{
		// Any load, even one that later fails, reveals the close button.
		if (arg == "StartLoad")
		{
			// 何らかの読み込みを始めたら閉じるボタンを復活しておく
			btnClose.gameObject.SetActive(true);
		}

		// 画面更新系のイベントを処理する
		switch (arg)
		{
			// CanGoBack falls through to the same handling as FinishLoad.
			case "CanGoBack":
			case "FinishLoad":
			{
				// 何か読み込んだら戻るボタンの復活判定をして戻るボタンの復活
				bool active = m_webview.CheckEnableBack();
				btnBack.gameObject.SetActive(active);
				if (active)
				{
					// While the page has history, the hardware back button steps back in it, and
					// otherwise it closes the dialog.
					ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickBack);
				}
				else
				{
					ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickClose);
				}
				break;
			}
		}

		// Every event is passed on, including ones already handled above.
		if (m_callback != null)
		{
			m_callback(arg);
		}
	}

	/// <summary>
	/// 戻るボタン押下時の1タップ抑制
	/// </summary>
	void OnClickBack()
	{
		// Hiding the button blocks a second tap until the next FinishLoad or CanGoBack shows it
		// again.
		btnBack.gameObject.SetActive(false);

		m_webview.Back();
	}

	/// <summary>
	/// 表示閉じるボタン押下時の1タップ抑制
	/// </summary>
	void OnClickClose()
	{
		// Ignoring clicks while the tween runs keeps the close from starting twice or during the
		// opening.
		if (tweenScale.enabled)
		{
			// tween再生中はスルー
			return;
		}

		// ウインドウ閉じる音
		SoundManager sound_manager = Singleton<SoundManager>.GetInstance();
		sound_manager.PlaySE(eSound.WINDOW_CLOSE);

		// Clearing the callback stops the back button from firing again while the dialog closes.
		ApePlugin.ButtonInterface.SetBackBtnCallback(null);

		// 演出が終わったら閉じる
		tweenScale.Play(false);

		// Native側をフェード用のライブラリなどを持ってくるまではNGUIのアニメーション終了の合図でNativeのWWWビューを閉じる
		m_webview.SetVisible(false);
	}
	
	/// <summary>
	/// UITweenerのアニメーションからのコールバック
	/// </summary>
	void TweenEventReceiver(UITweener sender)
	{
		// UIのScale演出が終わったら非アクティブにしてコールバック
		if (sender.direction == AnimationOrTween.Direction.Reverse)
		{
			// This runs only when the reverse tween ends, so the earlier callback returns only
			// after the close has completed.
			ApePlugin.ButtonInterface.SetBackBtnCallback(m_save_backbtn_callback);

			// わざとレシーバ名を変えて呼び出し
			if (m_callback != null)
			{
			    // "close" is passed as an event argument, so the caller tells it apart from web
			    // events by the string alone.
			    m_callback("close");
			}
			
			// kill mine.
			GameObject.Destroy(this.gameObject);	
		}
		else
		{
			// Native側をフェード用のライブラリなどを持ってくるまではNGUIのアニメーション開始の合図でNativeのWWWビューを開く
			m_webview.Load(m_url);
		}
	}
}
