/*
 * Shows a one-off mission announcement dialog. Create loads the prefab under parent, matches its
 * layer, saves the current back-button callback and installs its own close handler. Setup fills a
 * grid with daily and weekly missions and plays the open animation. Closing plays the animation in
 * reverse, and OnFinishTweenScale then hides the dialog, restores the saved back callback and runs
 * the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionAnnounceDialog : MonoBehaviour
{
	public UIGrid m_Grid;

	private MissionAnnounceInfo m_weeklyMissionInfo;
	
	private UIWindowAnimation m_WindowAnime;
	private System.Action m_android_back_callback;
	private System.Action m_callback;

	public static MissionAnnounceDialog Create(GameObject parent, System.Action callback)
	{
		GameObject gameObject = Resources.Load("2D/Prefab/Home/MissionAnnounceDialog") as GameObject;
		gameObject = NGUITools.AddChild(parent, gameObject);
		WidgetUtil.Set.Layer(gameObject.transform, parent.layer);
		
		// The back handler is saved before it is replaced, so OnFinishTweenScale can put it back.
		System.Action backAction = ApePlugin.ButtonInterface.GetBackBtnCallback();
		MissionAnnounceDialog instance = gameObject.GetComponent<MissionAnnounceDialog>();
		instance.m_android_back_callback = backAction;
		instance.m_callback = callback;
		instance.m_WindowAnime = gameObject.GetComponent<UIWindowAnimation>();
		ApePlugin.ButtonInterface.SetBackBtnCallback(instance.OnClickClose);
		
		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlaySE(eSound.WINDOW_OPEN01);
		return instance;
	}
	
	public void Setup( List<daMission> dailys, daMission weekly )
	{
		gameObject.SetActive(true);
		
		if(dailys != null){
			int Cnt = 0;
			foreach( daMission daily in dailys ){
				// Only the first daily entry is created with true; the rest get false. The weekly
				// entry also gets true.
				if( Cnt == 0 ) {
					MissionAnnounceInfo.Create( daily, m_Grid.gameObject, true );
				} else {
					MissionAnnounceInfo.Create( daily, m_Grid.gameObject, false );
				}
				Cnt++;
			}
		}
		
		if( weekly != null ) {
			m_weeklyMissionInfo = MissionAnnounceInfo.Create( weekly, m_Grid.gameObject, true );
		}
		
		m_Grid.Reposition();
		
		m_WindowAnime.m_Window.gameObject.SetActive( true );

		m_WindowAnime.setOnFinished( gameObject, string.Empty );
		m_WindowAnime.Play(true);
	}
	
	private void OnClickClose()
	{
		ApePlugin.ButtonInterface.SetBackBtnCallback(null);
		
		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlaySE(eSound.BUTTON_2);

		// Deativeが呼ばれるタイミングでコールしてあげますッ！
		m_WindowAnime.setOnFinished( gameObject, "OnFinishTweenScale" );
		m_WindowAnime.Play(false);
	}

	/// <summary>
	/// Runs through the window animation's finish hook that OnClickClose sets, not directly from
	/// the click.
	/// </summary>
	void OnFinishTweenScale(){
		gameObject.SetActive(false);
		
		ApePlugin.ButtonInterface.SetBackBtnCallback(m_android_back_callback);

		if( m_callback != null ) {
			m_callback();
		}
	}
}
