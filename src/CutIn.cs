/*
 * Shows a text cut-in and tracks whether it is playing. Initialize sets the label and either hides
 * it or marks it as playing, and Play wakes a hidden one. While playing, once the animation has
 * stopped, Update clears the cut-in message through the interface manager.
 */
using UnityEngine;

public class CutIn : MonoBehaviour
{
	public UILabel lblMessage;

	enum eMode
	{
		Sleep,
		Play,
	}
	
	Animation myAnim;
	eMode mode;
	
	void Awake()
	{
		myAnim = GetComponent<Animation>();
		mode = eMode.Sleep;
	}
	
	public void Initialize( string msg, bool sleep )
	{
		//メッセージセット
		lblMessage.text = msg;
		if( sleep )
		{
			mode = eMode.Sleep;
			gameObject.SetActive(false);
		}else{
			mode = eMode.Play;
		}
	}
	
	public void Play( )
	{
		if( mode == eMode.Sleep )
		{
			mode = eMode.Play;
			gameObject.SetActive(true);
		}
	}
	
	void Update()
	{
		switch( mode ){
		case eMode.Play:
			if( !myAnim.isPlaying )
			{
				InterfaceManager.Get().SetCutInMessage(null);
			}
			break;
		}
	}
}
