/*
 * Menu screen whose buttons play a click sound and then change scene, using the pressed object's
 * name as the scene name; Start only sets the common background.
 */
using System.Collections.Generic;

using UnityEngine;
using System.Collections;



/// <summary>
/// 英雄の詳細表示
/// </summary>

public class UnitMenu : MonoBehaviour
{
    public GameObject[] m_Button;
    public UITexture m_Bg;




    // Use this for initialization
    IEnumerator Start () 
	{
         CommonUtil.SetCommonBg( m_Bg );
        yield break;
    }
    
        

	void OnClickButton( GameObject sender )
	{
        // サウンド
        SoundManager soundManager = Singleton<SoundManager>.GetInstance();
        soundManager.PlaySE( eSound.BUTTON_1 );

        Singleton<SceneManager>.GetInstance().ChangeScene( sender.name );
	}

}
