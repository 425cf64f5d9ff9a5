/*
 * Shows the login bonus dialog. Create instantiates it hidden and takes over the back button.
 * Setup builds the day grid and today's reward text. Start loads the background and character
 * textures, then plays the opening animations. Closing plays the window animation in reverse; when
 * it ends, OnFinishTweenScale hides the object, restores the saved back-button callback, fades the
 * header in and runs the caller's callback.
 */
using UnityEngine;
using System;
using ApePlugin;

public class LoginBonusDialog2 : MonoBehaviour {
	[SerializeField] UITexture m_texBg;
	[SerializeField] UITexture m_texSophy;
	[SerializeField] UILabel m_lblRound;
	[SerializeField] UIGrid m_Grid;
	[SerializeField] UILabel m_lblText;
	[SerializeField] UISprite m_sprBalloon;
	[SerializeField] Collider m_colliButton;

	[SerializeField] TweenScale m_twScale;
	[SerializeField] TweenPosition m_twPos;
	[SerializeField] GameObject m_CampainPanel;

	public static LoginBonusDialog2 Create(GameObject parent, Action callback)
	{
		GameObject child = Resources.Load("2D/Prefab/Home/LoginBonusDialog2") as GameObject;
		child = NGUITools.AddChild(parent, child);
		WidgetUtil.Set.Layer(child.transform, parent.layer);
		Action anti_callback = ButtonInterface.GetBackBtnCallback();
		var dialog = child.GetComponent<LoginBonusDialog2>();
		dialog.m_android_back_callback = anti_callback;
		dialog.m_callback = callback;
		dialog.m_WindowAnime = child.GetComponentInChildren<UIWindowAnimation>();
		// Playing both tweens backward at creation holds them at their start pose until Start
		// plays them forward. The button collider stays off until then, so the dialog can't be
		// closed half-built.
		dialog.m_twScale.Play(false);
		dialog.m_twPos.Play(false);
		dialog.m_colliButton.enabled = false;

		// The callback that was active before is kept in m_android_back_callback, so
		// OnFinishTweenScale can hand the back key back when the dialog closes.
		ApePlugin.ButtonInterface.SetBackBtnCallback(() => dialog.OnClickClose());

		return dialog;
	}

	System.Action m_android_back_callback;
	System.Action m_callback;

	UIWindowAnimation m_WindowAnime;
	int total_login;

	/// <summary>
	/// Relies on Setup having already filled m_items and m_item. It polls once per frame until each
	/// asset bundle reports ready, then assigns its texture.
	/// </summary>
	System.Collections.IEnumerator Start()
	{
		var data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(CommonUtil.GetBgTextureName(eBgType.LoginBonus));
		while(data.m_is_ready == false) yield return 0;
		m_texBg.mainTexture = data.m_data as Texture;

		var chara = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(CommonUtil.GetCharaTextureName(eCharactorType.Sophy));
		while(chara.m_is_ready == false) yield return 0;
		m_texSophy.mainTexture = chara.m_data as Texture;

		// 見える状態にしつつ、ウィンドウアニメーションをおこなう
		m_WindowAnime.setOnFinished(gameObject, "");
		m_WindowAnime.Play(true);

		m_Grid.gameObject.SetActive(true);
		m_lblRound.gameObject.SetActive(true);

		foreach(var item in m_items) {
			item.Play();
		}
		m_item.PlayStamp();

		m_twScale.Play(true);
		m_twPos.Play(true);
		m_colliButton.enabled = true;
	}

	LoginBonusItem[] campa;
	BonusItem m_item;
	/// <summary>
	/// Ten slots, matching the modulo-10 day index that Setup and CreateRoundText use.
	/// </summary>
	BonusItem[] m_items = new BonusItem[10];
	public void Setup(HomeController parent_controller, LoginBonusCalenderItem[] items, int total_login_num,LoginBonusItem[] campa)
	{
		this.total_login = total_login_num;

		ButtonInterface.SetBackBtnCallback(OnClickClose);
		var controller = HeaderController.GetInstance();
		if(controller != null) {
			controller.FadeOut();
		}

		WidgetUtil.Destroy.Children(m_Grid.gameObject);

		DebugUtils.Assert(items != null, "Erroritems");
		for(int i = 0, ie = items.Length; i < ie; ++i) {
			var item = BonusItem.Create(m_Grid.gameObject);
			item.SetItemData(items[i],total_login_num-1,i);
			m_items[i] = item;
			// Picks today's cell. With total_login_num 23, (23-1)%10 is 2, so the third item
			// becomes m_item, and Start plays its stamp.
			if((total_login_num-1)%10 == i) {
				m_item = item;
			}
		}

		m_Grid.Reposition();
		// The grid and the round label stay hidden here; Start shows them once both textures are
		// loaded.
		m_Grid.gameObject.SetActive(false);

		int today = (total_login_num-1)%10;
		m_lblText.text = CreateText(items[today],campa);
		m_lblRound.text = CreateRoundText();
		m_lblRound.gameObject.SetActive(false);
	}

	string CreateRoundText()
	{
		// With total_login 23, (23-1)/10+1 gives round 3. Logins 1 to 10 give round 1.
		int round = (total_login-1)/10+1;
		string ret = round+"周目";
		return ret;
	}

	/// <summary>
	/// Builds NGUI color-tagged text with sections for cumulative, daily and campaign bonuses. Each
	/// section gets its header line only when it has items. It also hides the campaign panel, which
	/// OnTweenEndScale shows again.
	/// </summary>
	string CreateText(LoginBonusCalenderItem item, LoginBonusItem[] campain) 
	{
		string ret = string.Empty;
		if(item.total_bonus.Length>0)
		{
			ret+="\n累積ログインボーナス[BA2222]"+total_login+"[320f00]日目\n";
		}
		foreach(var i in item.total_bonus)
		{
			ret+= "[BA2222]"+ItemUtil.GetItemUnitName(i.item_info)+"\n";
		}

		if(item.daily_bonus.Length>0)
		{
			ret+="[320f00]ログインボーナス\n";
		}

		foreach(var i in item.daily_bonus)
		{
			ret+= "[BA2222]"+ItemUtil.GetItemUnitName(i.item_info)+"\n";
		}

		if(campain.Length>0)
		{
			ret+="[320f00]キャンペーンボーナス\n[ed2222]";
		}

		foreach(var i in campain)
		{
			ret+= "[BA2222]"+ItemUtil.GetItemUnitName(i.item_info)+"\n";
		}

		m_CampainPanel.SetActive(false);
		return ret;
	}

	void OnClickClose()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		// While m_item.PlayCheck() returns true, the close request is ignored, both from the
		// button and from the back key.
		if(m_item.PlayCheck()) {
			return;
		}
		// Pointing the finish target at OnFinishTweenScale makes the reverse window animation end
		// in the teardown below. Start had left it empty.
		m_WindowAnime.setOnFinished(gameObject, "OnFinishTweenScale");
		m_WindowAnime.Play(false);
		m_CampainPanel.SetActive(false);
		m_twScale.Play(false);
		m_twPos.Play(false);
	}

	void OnFinishTweenScale()
	{
		gameObject.SetActive(false);
		ButtonInterface.SetBackBtnCallback(m_android_back_callback);
		var controller = HeaderController.GetInstance();
		if(controller != null) {
			controller.FadeIn();
		}

		if(m_callback != null) {
			m_callback();
		}
	}

	void OnTweenEndScale(UITweener sender)
	{
		// Only a forward finish shows the campaign panel and resets its scroll bounds; the close
		// path hides the panel again.
		if(sender.direction == AnimationOrTween.Direction.Forward)
		{
			m_CampainPanel.SetActive(true);
			var ddp = m_CampainPanel.GetComponent<UIDraggablePanel>();
			ddp.RestrictWithinBounds(false);
		}
	}
}
