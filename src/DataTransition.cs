/*
 * Data-transfer scene where the player types an ID and password. The start button is enabled only
 * while both inputs pass validation. Pressing it runs Execute, which refreshes login info and then
 * posts the ID, password and device uuid to "data_shift/do_data_shift". Scene input is turned off
 * before Execute starts, and every outcome either turns it back on in a dialog callback or moves
 * to the Title scene.
 */
using UnityEngine;
using System.Collections;

public class DataTransition : MonoBehaviour {

	public UIInput m_id;
    public UIInput m_password;

    public UITexture m_bg;
    public UIButton m_button;
    public CommonReturn m_Return;

    private void Start()
    {
        CommonUtil.SetCommonBg(m_bg);
        m_button.isEnabled = false;
        m_Return.SetText(SceneDefine.GetSceneTitle("DataTransition", 0), 1.0f);
        m_Return.setCallback(OnClickReturn);
        m_Return.SetAnimation(true);

        ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickReturn);
    }

    private void Update()
    {
		// Validation runs every frame, so the start button follows the inputs as they are typed;
		// the returned bool is not used here.
		checkNumber();
    }

	public IEnumerator Execute()
	{
		LoginManager controller = Singleton<LoginManager>.GetInstance();
		controller.SetupLoginInfo();

		while( controller.GetLoginInfoStatus()== eLoginInfo.IsReady ){
			yield return 0;
		}

		if(controller.GetLoginInfoStatus()==eLoginInfo.Fail){
			// Scene input, turned off by OnClickStart, is turned back on once the error dialog
			// closes.
			MessageHandle.Handle(eMessageCode.FailToDataTransition,(result)=>{
				Singleton<SceneManager>.GetInstance().EnableInput(true);
			});
			yield break;
		}

		HttpDataMigrationReq req_data = new HttpDataMigrationReq();
		req_data.password = m_password.text;
		req_data.my_id = m_id.text;
		req_data.uuid = DataManager.login.id_info.uuid;

		WebAPIRequest.Request<HttpUserDataTransitionRes>("data_shift/do_data_shift",req_data,(response)=>{
			HttpUserDataTransitionRes res = response as HttpUserDataTransitionRes;
			if( res.IsOk() ){
				MessageHandle.Handle(eMessageCode.DataTransitionOk,(result)=>{
					Singleton<SceneManager>.GetInstance().ChangeScene("Title");
				});
			}
			else{
				WebAPIResultHandle.Handle(res,(result)=>{
					Singleton<SceneManager>.GetInstance().EnableInput(true);
				});
			}
		});
	}

    private void OnClickStart()
    {
        SoundManager controller = Singleton<SoundManager>.GetInstance();
		controller.PlaySE(eSound.BUTTON_1);
		Singleton<SceneManager>.GetInstance().EnableInput(false);
        StartCoroutine(Execute());
    }

    private void OnClickReturn()
    {
        SoundManager controller = Singleton<SoundManager>.GetInstance();
        controller.PlaySE(eSound.BUTTON_6);
        // The hardware back callback is cleared before leaving, so it no longer points at this
        // scene's handler.
        ApePlugin.ButtonInterface.SetBackBtnCallback(null);
        SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
        scene_mgr.ChangeScene("Title");
    }

	/// <summary>
	/// The ID must pass CheckNumberCode with both length bounds set to the field's maxChars, so
	/// only an ID of exactly that length is accepted. The password must pass CheckPasswordCode with
	/// 6 to 12 characters, and both checks must report Used.
	/// </summary>
	private bool checkNumber()
	{
		bool result = false;

		if(m_password.selected)
        {
            // Masking is switched on the first time the password field is selected and is never
            // switched off here.
            m_password.isPassword = true;
            m_password.label.password = true;
        }
        
        eInputStatus id_code = InputUtil.CheckNumberCode(m_id.text, m_id.maxChars, m_id.maxChars);
        eInputStatus password_code = InputUtil.CheckPasswordCode(m_password.text, 6, 12);

		if( id_code==eInputStatus.Used && password_code==eInputStatus.Used )
		{
			result = true;
		}

        m_button.isEnabled = result;

		return result;
	}
}
