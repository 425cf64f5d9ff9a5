/*
 * Shows the player status panel, rewriting name, rank, EXP, stamina, crystal, unit count, gacha
 * point and money from DataManager.user every frame. OnClickOpen activates the panel, snaps the
 * shown stamina to the real value, takes over the back button and plays the open animation.
 * OnClickClose plays it in reverse, and OnFinishTweenScale then hides the panel and restores the
 * saved back callback.
 */
using System;
using UnityEngine;

public class StatusController : MonoBehaviour
{
	public UILabel m_NameText;
	public UILabel m_RankText;
	public UILabel m_ExpText;
	public UISlider m_ExpSlider;
	public UILabel m_StpText;
	public UILabel m_StpMaxText;
	public UILabel m_StpTimeText;
	public UISlider m_StpSlider;
	public UILabel m_CrystalText;
	public UILabel m_HaveUnit;
	public UILabel m_KizunaPointText;
	public UILabel m_MoneyText;

	private Action m_android_back_callback;
	private UIWindowAnimation m_WindowAnime;

	private int m_DispStamina;

	void Awake()
	{
		m_WindowAnime = gameObject.GetComponentInChildren<UIWindowAnimation>();

		if (DataManager.user != null)
 		{
			StaminaInfo st_info = DataManager.user.GetStaminaInfo();
			m_DispStamina = st_info.m_stamina;
		}
	}

	private void Update()
	{
		UpdateStatusInfo();
	}
	
	public void UpdateStatusInfo() 
	{
		if (DataManager.user == null) { return; }
		
		m_NameText.text = DataManager.user.name;
		m_RankText.text = DataManager.user.level.ToString();
		m_ExpText.text = (DataManager.user.levelup_exp - DataManager.user.exp).ToString();

		if( DataManager.user.levelup_exp != 0 )
		{
			m_ExpSlider.sliderValue = (float)DataManager.user.exp / (float)DataManager.user.levelup_exp;
		}
		else
		{
			m_ExpSlider.sliderValue = 1;
		}

		m_CrystalText.text = DataManager.user.crystal.ToString();
		m_HaveUnit.text = DataManager.user.unit_info.Length.ToString() + "/" + DataManager.user.max_unit_num.ToString();
		m_KizunaPointText.text = DataManager.user.gacha_point.ToString();
		m_MoneyText.text = DataManager.user.virtual_money.ToString();

		UpdateStaminaInfo();
	}
	
	private void UpdateStaminaInfo()
	{
		StaminaInfo st_info = DataManager.user.GetStaminaInfo();

		// The shown count moves one per frame toward the real value. For example, going from 10 to
		// 15 takes five frames.
		if (m_DispStamina > st_info.m_stamina)
		{
			m_DispStamina--;
		}
		else if (m_DispStamina < st_info.m_stamina)
		{
			m_DispStamina++;
		}
		
		if (m_DispStamina > st_info.m_stamina_max)
		{
			m_StpText.color = new Color(255f/255f, 255f/255f, 0/255f);
		}
		
		m_StpMaxText.text = "/" + st_info.m_stamina_max;
		m_StpText.text = string.Format ("{0,4}",m_DispStamina);
		
		int mod = st_info.m_remain_time_until_full % StaminaInfo.GetIntervalTime();
		int minute = mod / 60;
		int second = mod - minute * 60;

		m_StpTimeText.text = minute.ToString("D2") + ":" + second.ToString("D2");

		// The bar uses the real stamina, not the stepped value shown in m_StpText.
		m_StpSlider.sliderValue = (float)(st_info.m_stamina) /(float)st_info.m_stamina_max;
	}

	public void OnClickOpen()
	{
		gameObject.SetActive(true);

		// Snapping here means opening the panel shows the current value at once instead of
		// counting up to it.
		m_DispStamina = DataManager.user.GetStaminaInfo().m_stamina;

		m_android_back_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
		ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickClose);

		m_WindowAnime.setOnFinished( gameObject, string.Empty );
		m_WindowAnime.Play( true );
	}
	
	public void OnClickClose()
	{
		// Deativeが呼ばれるタイミングでコールしてあげますッ！
		m_WindowAnime.setOnFinished( gameObject, "OnFinishTweenScale" );
		m_WindowAnime.Play( false );
	}

	void OnFinishTweenScale(){
		gameObject.SetActive( false );
		
		// Puts back the handler saved in OnClickOpen, such as one installed earlier by another
		// dialog.
		ApePlugin.ButtonInterface.SetBackBtnCallback(m_android_back_callback);
	}

}
