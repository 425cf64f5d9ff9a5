/*
 * Lets the player set a data-transfer password. Start fills in the title, background, formatted
 * user id and current expiry text, then sets m_init so Update begins checking both input fields
 * every frame. checkNumber enables the button only when both fields pass the 6 to 12 character
 * check and match. OnClickSetPassword checks the input again, sends the password to the server,
 * stores the returned expiry on the user data and shows a confirmation popup, or picks an error
 * message when the check fails.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class DataPassword : MonoBehaviour
{
    public UITexture            m_bg            = null;
    public GameObject           m_popup         = null;
    public UILabel              m_id            = null;
    public UIInput              m_password1     = null;
    public UIInput              m_password2     = null;
    public UILabel              m_limit         = null;
    public UIButton             m_Button        = null;

    public CommonReturn m_Return = null;

    /// <summary>
    /// Stays false until Start has filled the screen, so Update does no field checks before then.
    /// </summary>
    private bool m_init = false;

    private IEnumerator Start()
    {
        m_Return.SetText(SceneDefine.GetSceneTitle(global::SceneDefine.sceneTable.UserPassword), 0.9f);
        m_Return.SetAnimation(true);

        CommonUtil.SetCommonBg( m_bg );
        // The "#,0" format adds group separators, so an id of 1234567 shows as 1,234,567.
        m_id.text = DataManager.user.my_id.ToString("#,0");
        
        // The button starts disabled, and checkNumber re-enables it on any frame where the input
        // is valid.
        m_Button.isEnabled = false;
       

        long limit_date = DataManager.user.data_shift_limit_date;

        // A limit of zero or less counts as no password issued, so the label is cleared.
        if (limit_date > 0)
        {
            m_limit.text = CommonUtil.GetRemainTimeString(limit_date);
			m_limit.text = "現在パスワードは" + CommonUtil.GetDateString(limit_date) + "まで有効です";
		}
        else
        {
            m_limit.text = string.Empty;
        }

        m_init = true;

        yield break;
    }

    private void Update()
    {
        if(m_init == false)
        {
            return;
        }

        // 数字チェック
        checkNumber();
    }


    private void OnClickSetPassword()
    {
        SoundManager soundMgr = Singleton<SoundManager>.GetInstance();
        soundMgr.PlaySE( eSound.BUTTON_1 );

        bool isOk = false;

        // Both fields must match, contain only ASCII letters and digits, and be 6 to 12 characters
        // long. For example, "abc12" fails on length and "abc-123" fails the pattern.
        isOk = m_password1.text == m_password2.text &&
                Regex.Match(m_password1.text, "^[a-zA-Z0-9]+$").Success && 
                m_password1.text.Length >= 6 && 
                m_password1.text.Length <= 12;
        if(isOk == true)
        {
			//パスワード発行
			HttpUserPasswordReq req = new HttpUserPasswordReq();
			req.password = m_password1.text;
			WebAPIRequest.Request<HttpUserPasswordRes>("data_shift/regist_data_shift", req, (WebAPIResponseBase response) => {
				HttpUserPasswordRes res = response as HttpUserPasswordRes;

				if(res.IsOk() == true){
					Debug.Log ("iv:" + res.iv);
	                Debug.Log ("enc:" + res.ex_id_encrypted);
	               
					// Storing the server's expiry on the shared user data lets the next Start of
					// this screen show it.
					DataManager.user.data_shift_limit_date = res.limit_date;

					long limit_date = DataManager.user.data_shift_limit_date;

					m_limit.text = "現在パスワードは" + CommonUtil.GetDateString(limit_date) + "まで有効です";

					MessageExDesc desc = new MessageExDesc();
					desc.param_7 = CommonUtil.GetDateString(limit_date);
					MessageHandle.Handle( eMessageCode.DataPasswordConfirm, null, desc, m_popup );
					
				}else{
					WebAPIResultHandle.Handle( res );
				}
			} );
     
        }
        else
        {
            // Stays None if the fields match and CheckPasswordCode returns a status other than the
            // two handled below, and then no message is shown.
            eMessageCode messageCode = eMessageCode.None;
			// The mismatch check comes first, so it hides any character or length error.
			if(m_password1.text != m_password2.text){
				messageCode = eMessageCode.PasswordMissError;
			}else{  
				eInputStatus status = InputUtil.CheckPasswordCode(m_password1.text,6,12);

				switch( status )
	            {
	                case eInputStatus.InvalidChara:
	                    messageCode = eMessageCode.PasswordNotAlphanumeric;
	                    break;
	                case eInputStatus.InvalidLength:
	                    messageCode = eMessageCode.PasswordLengthNotEnough;
	                    break;
	            }
			}

            if(messageCode != eMessageCode.None)
            {
                MessageHandle.Handle( messageCode );
            }
        }
    }

    private bool checkNumber()
    {
        bool isOk = false;

        // Masking is turned on once a field gains focus, and nothing here turns it back off.
        if(m_password1.selected == true)
        {
            m_password1.isPassword = true;
            m_password1.label.password = true;
        }
        if(m_password2.selected == true)
        {
            m_password2.isPassword = true;
            m_password2.label.password = true;
        }
        
        eInputStatus status1 = InputUtil.CheckPasswordCode( m_password1.text ,6,12);
        eInputStatus status2 = InputUtil.CheckPasswordCode( m_password2.text ,6,12);

        // Uses CheckPasswordCode rather than the pattern in OnClickSetPassword, so the two checks
        // can disagree on some input.
        if((status1 == eInputStatus.Normal) && (status2 == eInputStatus.Normal) && m_password1.text == m_password2.text){
            isOk = true;
        }

        m_Button.isEnabled = isOk;

        return isOk;
    }
}
