/*
 * Shows a name-entry popup for creating a guild. Every frame, the create button is enabled only
 * while the typed name passes InputUtil.CheckTextCode. Sending calls GuildComm.Create, and once
 * the success message is dismissed, the popup closes and the guild top switches to its joined
 * state. While open it replaces the back-button handler and footer marquee, and it restores both
 * when the close tween finishes.
 */
using UnityEngine;

public class GuildCreatePopUpInfo : MonoBehaviour
{
	GuildTopDispInfo m_guild_top_disp_info;
	System.Action m_btn_callback;

	public UITweener m_tw;
	public UIInput m_input_name;
	public UIButton m_btn_create;
	/// <summary>
	/// Set after a successful create, so further clicks cannot send a second create request.
	/// </summary>
	bool m_is_create_finish = false;

	static public GuildCreatePopUpInfo Create(GuildTopDispInfo guild_disp_info)
	{
		GameObject go_base = guild_disp_info.PanelPopUp;
		GameObject prefab = Resources.Load("2D/Prefab/guild/GuildCreatePopUpInfo") as GameObject;
		GameObject go = NGUITools.AddChild(go_base, prefab);
		GuildCreatePopUpInfo info = go.GetComponent<GuildCreatePopUpInfo> ();

		info.m_btn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
		ApePlugin.ButtonInterface.SetBackBtnCallback(info.OnClickClose);
		info.m_guild_top_disp_info = guild_disp_info;
		info.m_guild_top_disp_info.m_guild_top.m_create_pop = info;

		FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.create_guild_maquee_id));
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);
		return info;
	}

	/// <summary>
	/// Re-checks the name every frame so the button tracks the input as it changes.
	/// </summary>
	void Update()
	{
		CheckText ();
	}

	private void OnClickClose()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);
		DispPopup(false);
		ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);
	}

	/// <summary>
	/// GuildComm.Create only calls this lambda on an OK reply, so errors never reach the message
	/// below.
	/// </summary>
	private void OnClickSendGuildCreate()
	{
		if (!m_is_create_finish)
		{
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1);
			GuildComm.Create (m_input_name.label.text, (callback) => 
			                   {
				if (callback.IsOk()){
					m_is_create_finish = true;
				}
				MessageHandle.Handle (eMessageCode.GuildCreateOK, delegate(bool result) {
					OnClickClose ();
					// The popup closes first; then the guild top is switched to the joined view
					// and its badge refreshed.
					m_guild_top_disp_info.m_guild_top.GuildJoin(true);
					m_guild_top_disp_info.m_guild_top.UpdateBadgeIcon();
				});

			});
		}
	}

	void CheckText()
	{
		bool b_ok = false;
		// The name is valid for lengths 1 up to the input's maxChars, so an empty field disables
		// the button.
		if(InputUtil.CheckTextCode(m_input_name.text, 1, m_input_name.maxChars)==eInputStatus.OK)
		{
			b_ok=true;
		}
		m_btn_create.isEnabled = b_ok;
	}

	void DispPopup(bool b_disp)
	{
		if (m_tw != null)
		{
			m_tw.Play(b_disp);
			m_tw.onFinished = delegate(UITweener result) 
			{
				if(!b_disp)
				{
					// Puts the footer marquee back to the guild top's initial screen after the create
					// screen set its own.
					FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.init_guild_top_maquee_id));
					ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);
					Destroy(this.gameObject);
				}
			};
		}
	}

	/// <summary>
	/// Passes the name through ToZenkaku and then TrimWhiteSpace, and writes the result back into
	/// the input field.
	/// </summary>
	void CheckGuildName(string text)
	{
		text = StringUtil.ToZenkaku(text);
		text = StringUtil.TrimWhiteSpace(text);
		m_input_name.text = text;
	}

}
