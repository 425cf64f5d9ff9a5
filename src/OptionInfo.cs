/*
 * Runs the options screen. Start takes snapshots of the push settings and local sound options,
 * fills the sliders, and registers UpdateSetting with SceneManager as the function to run before
 * the next scene loads. It then plays the opening animation and sets m_init. Slider handlers apply
 * volumes and push flags at once, but only after m_init is set. UpdateSetting compares the
 * settings with the snapshots, sends the push flags and saves local options only when they
 * changed, and waits for the server reply. Closing plays the window out, calls the Init callback
 * and destroys the object.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Groups each volume slider with its thumb and the label that shows its 0 to 10 value.
/// </summary>
[System.Serializable]
public class OptionSliderData
{
	public UISlider			slider;
	public GameObject		thumb;
	public UILabel			label;
}

public class OptionInfo : MonoBehaviour
{
    [SerializeField] private OptionSliderData	m_sld_bgm			= null;
    [SerializeField] private OptionSliderData	m_sld_se			= null;
    [SerializeField] private OptionSliderData	m_sld_cv			= null;
    [SerializeField] private UISlider			m_sld_push_info		= null;
    [SerializeField] private UISlider			m_sld_push_stamina	= null;
    public CommonReturn m_ReturnObj = null;
    public UITexture m_bg = null;

    private bool m_init = false;
    /// <summary>
    /// Copies taken in Start so that UpdateSetting can tell whether anything changed.
    /// </summary>
    private daLocalSave m_tmp_option = null;
    private UserSettingInfo m_tmp_user_setting = null;

    private UIWindowAnimation m_windowAnime = null;

	private System.Action m_callback;
	
	/// <summary>
	/// Routes the return button to OnClose and keeps the callback to run after the closing
	/// animation.
	/// </summary>
	public void Init(System.Action callback){
		m_callback = callback;
		m_ReturnObj.setCallback(this.OnClose);
	}
	
	void OnClose(){
		// OnFinishTweenScale is registered by name, so the callback and destroy wait until the
		// closing animation ends.
		m_windowAnime.setOnFinished(gameObject,"OnFinishTweenScale");
		m_windowAnime.Play(false);
	}	

	void OnFinishTweenScale(){
		if(m_callback != null){
			m_callback();
		}
		
		DestroyObject(this.gameObject);
	}

    private IEnumerator Start()
    {
		m_ReturnObj.SetText(SceneDefine.GetSceneTitle(global::SceneDefine.sceneTable.Option));
		m_ReturnObj.SetAnimation(true);
		
		CommonUtil.SetCommonBg(m_bg);
		
         //push情報のセットアップ
        SettingPushData();

        //BGMのセットアップ
        SettingVolumeData();

		// Calling UpdateSetting here only creates the iterator. Its body runs when SceneManager
		// steps through it, so it sees the values left after the user's changes.
		Singleton<SceneManager>.GetInstance().SetPreLoadSceneFunc(UpdateSetting());
		
		// The open animation and m_init both wait for this short delay, so handlers ignore events
		// until then.
		yield return new WaitForSeconds(0.1f);
		m_windowAnime = GetComponent<UIWindowAnimation>();
		m_windowAnime.Play(true);
		
		m_init = true;

        yield break;
    }

    private void OnReleaseBgm()
    {
		UISlider slider = m_sld_bgm.slider;
		float value = slider.sliderValue;
		
        // Events that arrive before m_init is set are ignored, so nothing is played or written
        // during setup.
        if(m_init == true)
        {
            SoundManager soundMgr = Singleton<SoundManager>.GetInstance();
            soundMgr.PlaySE( eSound.BUTTON_2 );
            soundMgr.SetBgmVolume( value );
			DataManager.option.bgm_volume = value;
			setSliderValueNum(m_sld_bgm, value);
        }
    }

    private void OnReleaseSe()
    {
		UISlider slider = m_sld_se.slider;
		float value = slider.sliderValue;
		
        if(m_init == true)
        {
            SoundManager soundMgr = Singleton<SoundManager>.GetInstance();
            soundMgr.PlaySE( eSound.BUTTON_2 );
            soundMgr.SetSeVolume( value );
			DataManager.option.se_volume = value;
			setSliderValueNum(m_sld_se, value);
        }
    }

    private void OnReleaseCv()
    {
		UISlider slider = m_sld_cv.slider;
		float value = slider.sliderValue;
		
        if(m_init == true)
        {
            SoundManager soundMgr = Singleton<SoundManager>.GetInstance();
            soundMgr.PlaySE( eSound.BUTTON_2 );
            soundMgr.SetVoiceVolume( value );
			DataManager.option.cv_volume = value;
			setSliderValueNum(m_sld_cv, value);
        }
    }

    private void OnClickCacheClear()
    {
        SoundManager soundMgr = Singleton<SoundManager>.GetInstance();
        soundMgr.PlaySE( eSound.BUTTON_2 );
        
        //メッセージかます
        SceneManager sceneMgr = Singleton<SceneManager>.GetInstance();
        // The caches are deleted only on a yes answer. The second dialog's callback returns to the
        // title whatever its result.
        sceneMgr.RequestSystemDialog(( bool flag ) =>
        {
            if ( flag == true )
            {
                ResourceCache.DeleteCache();
                DataCache.DeleteCache();
                
                sceneMgr.RequestSystemDialog(( bool _flag ) =>
                {
                    //キャッシュ消したら即タイトル戻し
                    sceneMgr.ReturnToTitle();
                }, null, "キャッシュデータを削除しました。\nタイトルに戻ります。" , "OK", null );
                
            }
        }, null, "キャッシュデータを削除し、タイトルに戻りますか？\n[ff0000]※ユーザーデータは削除されません。[-]" , "はい", "いいえ" );
    }

    private void OnSlidePushInfo()
    {
        if(m_init == true)
        {
            SoundManager soundMgr = Singleton<SoundManager>.GetInstance();
            soundMgr.PlaySE( eSound.BUTTON_2 );
            // The slider acts as a switch: only a value of exactly 1 turns the flag on, and any
            // other position turns it off.
            DataManager.user.user_setting.is_push_info = ((m_sld_push_info.sliderValue == 1) ? true : false);
        }
    }

    private void OnSlidePushStamina()
    {
        if(m_init == true)
        {
            SoundManager soundMgr = Singleton<SoundManager>.GetInstance();
            soundMgr.PlaySE( eSound.BUTTON_2 );
            DataManager.user.user_setting.is_push_stamina = ((m_sld_push_stamina.sliderValue == 1) ? true : false);
        }
    }

    private void SettingVolumeData()
    {
        // Taken before any slider can change the live options, so it holds the values from when
        // the screen opened.
        m_tmp_option = DataManager.option.Duplicate();

        SoundManager soundMgr = Singleton<SoundManager>.GetInstance();
        setSliderValue(m_sld_bgm.slider, soundMgr.GetBgmVolume());
        setSliderValue(m_sld_se.slider, soundMgr.GetSeVolume());
        setSliderValue(m_sld_cv.slider, soundMgr.GetCvVolume());
		
        setSliderValueNum(m_sld_bgm, soundMgr.GetBgmVolume());
        setSliderValueNum(m_sld_se, soundMgr.GetSeVolume());
        setSliderValueNum(m_sld_cv, soundMgr.GetCvVolume());
    }

    private void SettingPushData()
    {
        UserSettingInfo userInfo = new UserSettingInfo();
        userInfo = DataManager.user.user_setting;

        m_tmp_user_setting = userInfo.Duplicate();

        m_sld_push_info.sliderValue = (userInfo.is_push_info == true) ? 1 : 0;
        m_sld_push_stamina.sliderValue = (userInfo.is_push_stamina == true) ? 1 : 0;
    }

    private void setSliderValueNum(OptionSliderData osd, float value)
    {
		// Scales 0..1 to a display number from 0 to 10: 1.0 gives 10 and 0.5 gives 5.
		osd.label.text = ((int)(value * 10.2f)).ToString();
    }

    private void setSliderValue(UISlider slider, float value)
    {
        slider.sliderValue = value;
    }
    
    private IEnumerator UpdateSetting()
    {
        daUser user = DataManager.user;
        bool b_connect_wait = true;

        // Compares the live push settings with the snapshot from SettingPushData. Only a change
        // triggers a server call.
        bool modify = user.user_setting.CheckModyfied(m_tmp_user_setting);
        if ( modify == true )
        {
			m_ReturnObj.SetAnimation(true);
			
			
			//プッシュ通知の設定
            HttpUserSettingRequest req = new HttpUserSettingRequest();
            
            req.is_push_stamina = user.user_setting.is_push_stamina;
            req.is_push_info = user.user_setting.is_push_info;

            WebAPIRequest.Request<HttpUserSettingRes>("setting/update_push", req, (WebAPIResponseBase response) =>
            {
                HttpUserSettingRes res = response as HttpUserSettingRes;
                if(res.IsOk() == false)
                {
                    // On a failed reply, the wait ends only after the error handler's callback
                    // runs.
                    WebAPIResultHandle.Handle( res , (bool result) =>
                    {
                        b_connect_wait = false;
                    });
                }
                else
                {
                    b_connect_wait = false;
                }
            });
        }
        else
        {
            b_connect_wait = false;
        }

        //サウンドの設定
        daLocalSave option = DataManager.option;

        //オプションに変更が有ったら保存
        modify = option.CheckModyfied( m_tmp_option );
        // Local options are saved right away, while the push request may still be in flight.
        if ( modify == true )
        {
            option.SaveData();
        }

        //通信での保存完了待ち
        while(b_connect_wait == true)
        {
            yield return 0;
        }

        yield break;
    }
}
