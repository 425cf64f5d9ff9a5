/*
 * Logo scene sequencer advanced once per frame. It waits for the screen fade to finish, lets the
 * logo animation play, starts a fade-out of mc_fade_time when the animation stops, then requests
 * the Title scene.
 */
using UnityEngine;

class Logo : MonoBehaviour {

	private const float mc_fade_time	= 1.0f;

	private enum eSeq{
		LogoFadeInWait  ,
		LogoDispWait    ,
		LogoFadeOutWait ,
		End             ,
	};

	/// <summary>
	/// Starts at LogoFadeInWait because that is the enum's first value.
	/// </summary>
	private eSeq m_seq;
	public Animation m_logo_anim;

	private void Update()
	{
		SceneManager controller = Singleton<SceneManager>.GetInstance();

		switch( m_seq )
		{
		case eSeq.LogoFadeInWait:
		
			if( !controller.screen.IsFade() )
			{
				m_seq = eSeq.LogoDispWait;
			}

			break;

		case eSeq.LogoDispWait:

            if (m_logo_anim.isPlaying )
            {
                // A tap skips ahead in the clip: before 0.5 s it jumps to 0.5 s, before 2.5 s it
                // jumps to 2.5 s, and later taps do nothing. For example, a tap at 1.2 s lands at
                // 2.5 s.
                if (Input.GetMouseButtonDown(0) == true)
                {
                    AnimationState animationState = m_logo_anim["Logo"];
                    if (animationState.time < 0.5f)
                    {
                        animationState.time = 0.5f;
                    }
                    else if (animationState.time < 2.5f)
                    {
                        animationState.time = 2.5f;
                    }
                }
            }
            else
            {
                controller.screen.FadeOut(mc_fade_time);
                m_seq = eSeq.LogoFadeOutWait;
            }			
			break;

		case eSeq.LogoFadeOutWait:

			if( !controller.screen.IsFade() )
			{
				m_seq = eSeq.End;
			}

			break;

		case eSeq.End:

			controller.ChangeScene("Title",null);
            break;
		}
	}
}
