/*
 * Freezes battle time while a dialog is open. Update, run each frame, detects the closed-to-open
 * change and saves Time.timeScale, setting it to 0 only without a socket connection. On the
 * open-to-closed change it restores the saved scale, but only if time is still stopped.
 */
using UnityEngine;

public class DialogChecker
{
	private bool lastOpen = false;
	private float lastTimeScale = 1f;

	public DialogChecker(){}

	public void Update( bool isCheck )
	{
		bool isOpen = Singleton<SceneManager>.GetInstance().IsOpenDialog();

		// 前回バトル画面、今ダイアログ
		if( isCheck && isOpen && !lastOpen )
		{
			// TimeScale保存して0にする
			lastOpen = Singleton<SceneManager>.GetInstance().IsOpenDialog();
			lastTimeScale = Time.timeScale;
			if( !Singleton<NetworkManager>.GetInstance().SocketConnection ){
				BattleManager.Get().SetTimeScale( 0f );
			}
			lastOpen = isOpen;
		}
		// 前回ダイアログ、今バトル画面
		if( !isOpen && lastOpen )
		{
			if( Time.timeScale == 0f )
			{
				BattleManager.Get().SetTimeScale( lastTimeScale );
			}
			lastOpen = isOpen;
		}
	}
}
