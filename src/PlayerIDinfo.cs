/*
 * Fills a label with a player ID on start: m_OtherPlayerId when it is positive, otherwise the
 * user's own ID. The copy action puts the user's own ID on the clipboard as plain digits.
 */
using UnityEngine;

public class PlayerIDinfo : MonoBehaviour
{
	public UILabel m_PlayerID;
	public int m_OtherPlayerId = int.MinValue;

	private void Start()
	{
		if (m_PlayerID)
		{
			if (m_OtherPlayerId > 0)
			{
				m_PlayerID.text = CommonUtil.GetMyIdString(m_OtherPlayerId);
			}
			else
			{
				m_PlayerID.text = CommonUtil.GetMyIdString(DataManager.user.my_id);
			}
		}
	}

	private void Update()
	{
	}
	
	private void OnClickCopy()
	{
		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlaySE( eSound.BUTTON_1 );
		
		// Copies DataManager.user.my_id whatever m_OtherPlayerId holds.
		NativePlugin.SetTextToClipboad(DataManager.user.my_id.ToString());
		
		MessageHandle.Handle(eMessageCode.MyIDCopy);
	}
}
