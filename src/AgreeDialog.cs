/*
 * Shows a terms-agreement dialog. Its OK button reports agreement to the server through
 * "tutorial/intro". On success it stores the returned tutorial step, runs the caller's callback
 * and plays the scale tween backwards. When that reverse tween finishes, TweenEventReceiver
 * destroys the dialog, so the callback runs before the dialog disappears. Declining only shows a
 * message and leaves the dialog open.
 */
using UnityEngine;

public class AgreeDialog : MonoBehaviour {

	public GameObject objWebView;
	public UIButton btnOK = null;
	public UIButton btnNG = null;
	public UIButton btnWebView = null;
	public UITweener tweenScale = null;
	private System.Action callbackFunc = null;

	public static void CreateDialog(GameObject parent, System.Action callback)
	{
		GameObject prefab = Resources.Load("2D/Prefab/AgreeDialog") as GameObject;

		GameObject obj = NGUITools.AddChild(parent, prefab);
		AgreeDialog view = obj.GetComponent<AgreeDialog>();
		view.Initialize(callback);

		SoundManager controller = Singleton<SoundManager>.GetInstance();
		controller.PlaySE(eSound.WINDOW_OPEN01);
	}

	public void Initialize(System.Action callback)
	{
		callbackFunc = callback;
	}
	
	private void OnClickOK()
	{
		SoundManager controller = Singleton<SoundManager>.GetInstance();
		controller.PlaySE(eSound.BUTTON_1);
		// All three buttons stay disabled while the request is in flight, so a second tap cannot
		// send another request; the failure branch turns them back on.
		btnOK.isEnabled = false;
		btnNG.isEnabled = false;
		btnWebView.isEnabled = false;
		WebAPIRequest.Request<HttpTutorialIntroRes>("tutorial/intro", null, (response)=>{
			HttpTutorialIntroRes res = response as HttpTutorialIntroRes;
			if(res.IsOk()){
				DataManager.user.tutorial_step = res.tutorial_step;
				callbackFunc();
				tweenScale.Play(false);
			}
			else{
				WebAPIResultHandle.Handle(response);
				btnOK.isEnabled = true;
				btnNG.isEnabled = true;
				btnWebView.isEnabled = true;
			}
		});
	}

	private void OnClickNG()
	{
		SoundManager controller = Singleton<SoundManager>.GetInstance();
		controller.PlaySE(eSound.BUTTON_6);
		MessageHandle.Handle(eMessageCode.NeedAgreeForAppExecute);
	}

	private void OnClickWebView()
	{
		WebviewDialog.CreateWebviewWindow("legal_document/apptermsjpios",(sender)=>{}, objWebView);
	}

	private void TweenEventReceiver(UITweener sender)
	{
		if(sender.direction == AnimationOrTween.Direction.Reverse){
			Object.Destroy(gameObject);
		}else{
		}
	}
}
