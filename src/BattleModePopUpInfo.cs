/*
 * Shows a popup for choosing solo or multi battle mode. Create installs OnClickClose as the
 * back-button handler after saving the previous handler, and plays the open sound. Awake plays the
 * open tween. Closing plays the tween in reverse, and when it finishes the saved back handler is
 * restored and the popup is destroyed.
 */
using UnityEngine;
using System;
using ApePlugin;

public class BattleModePopUpInfo : MonoBehaviour {

	public UITweener m_tw;
	public GameObject m_close_btn;

	private Action m_android_back_callback;
	private bool m_is_playing = false; //演出中かどうか

	//
	// バトルモードポップアップ生成
	//
	public static BattleModePopUpInfo Create(GameObject parent)
	{
		GameObject res = (GameObject)Resources.Load("2D/Prefab/FieldTop/BattleModePopupInfo");
		GameObject obj = NGUITools.AddChild(parent, res);
		BattleModePopUpInfo info = obj.GetComponent<BattleModePopUpInfo>();

		// Saved so that the close path can put the earlier back-button handler back.
		info.m_android_back_callback = ButtonInterface.GetBackBtnCallback();
		ButtonInterface.SetBackBtnCallback(info.OnClickClose);

		SoundManager sm = Singleton<SoundManager>.GetInstance();
		sm.PlaySE(eSound.WINDOW_OPEN01);
		return info;
	}

	private void Awake()
	{
		DispModePopup (true);
	}

	public bool IsPlaying()
	{
		return m_is_playing;
	}
		
	//
	// 遷移
	//
	private void OnClickBattleMode(GameObject sender)
	{
		SoundManager sm = Singleton<SoundManager>.GetInstance();
		sm.PlaySE(eSound.BUTTON_5);
		// The battle mode comes from the sender's name; any other name leaves battleMode
		// unchanged, but the scene still changes.
		switch (sender.name)
		{
			case "Solo":
				DataManager.battleMode = eSpecialBattleMode.Solo;
				break;

			case "Multi":
				DataManager.battleMode = eSpecialBattleMode.Multi;
				break;
		}
		SceneManager sceneMgr = Singleton<SceneManager>.GetInstance();
		sceneMgr.ChangeScene("FieldSpArea");
	}

	//
	// 閉じる
	//
	public void OnClickClose()
	{
		SoundManager sm = Singleton<SoundManager>.GetInstance();
		sm.PlaySE(eSound.BUTTON_2);
		DispModePopup (false);
	}

	private void DispModePopup(bool b_disp)
	{
		// Requests made while the tween is still running are ignored, so repeated close taps
		// during the animation do nothing.
		if (m_tw.enabled)
		{
			return;
		}
		m_tw.Play(b_disp);
		m_tw.onFinished = (result) =>
		{
			if (!b_disp)
			{
				SoundManager sound = Singleton<SoundManager>.GetInstance();
				sound.PlaySE(eSound.WINDOW_CLOSE);
				ButtonInterface.SetBackBtnCallback(m_android_back_callback);
				Destroy(gameObject);
			}
		};
	}
}
