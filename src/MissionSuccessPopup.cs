/*
 * Shows a reward item after a mission succeeds. Create loads the prefab, fills its RewardItemInfo
 * and keeps the TweenScale. Start disables the OK button's UIButtonMessage, and Update re-enables
 * it once the item's Animation is not playing. OnTweenEnd sets the flag read by IsTwScaleEnd and
 * plays a jingle. OnClickScreen clears the menu mask and destroys the popup.
 */
using UnityEngine;

public class MissionSuccessPopup : MonoBehaviour {

	public RewardItemInfo	m_item;
	public GameObject		m_ok_btn;

	private TweenScale 			m_tween;
	private UIButtonMessage		m_msg;
	private	MissionSuccessPopupCallback		m_callback;
	private bool				m_bTweenEnd;

	void	Update()
	{
		// m_tween is set only by Create, so a popup made any other way never re-enables its OK
		// button.
		if(m_tween!=null){
			var anim = m_item.GetComponent<Animation>();
			if( anim.isPlaying==false	// isPlaying:初回呼び出しでいきなりfalseになる
				){	
				m_msg.enabled = true;
			}
		}
	}

	static public MissionSuccessPopup Create(GameObject parent , ItemInfo item)
	{
		GameObject res = Resources.Load("2D/Prefab/MissionSuccessPopup") as GameObject;
		res = NGUITools.AddChild(parent,res);
		WidgetUtil.Set.Layer( res.transform, parent.layer );
		MissionSuccessPopup info = res.GetComponent<MissionSuccessPopup>();
		info.m_item.SetData(item);
		info.m_tween = res.GetComponent<TweenScale>();
		return info;
	}

	void 	Start()
	{
		m_msg = m_ok_btn.GetComponent<UIButtonMessage>();
		m_msg.enabled = false;
		m_ok_btn.SetActive(true);
	}

	private void OnTweenEnd()
	{
		m_bTweenEnd = true;
		Singleton<SoundManager>.GetInstance().PlaySE( eSound.JINGLE_LV_UP, null );
	}
	public	bool	IsTwScaleEnd()
	{
		return m_bTweenEnd;
	}

	private void OnClickScreen()
	{
		Menu.ReqSetEnableMask(false,null);
		Object.Destroy(this.gameObject);
	}

	public	void	SetCallback( MissionSuccessPopupCallback callback )
	{
		m_callback = callback;
	}

	/// <summary>
	/// Forwards true to the callback registered through SetCallback, if any.
	/// </summary>
	void 	MissionSuccessPopupCallback() 
	{
		if(m_callback!=null){
			m_callback(true);
		}
	}
}
