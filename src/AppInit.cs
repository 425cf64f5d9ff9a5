/*
 * First-scene startup: fixes 30 fps, starts TimeUtil, and creates each persistent manager by
 * asking its Singleton for the instance. It then polls the option load once per frame, and only
 * after it is ready calls DataManager.SetSaveData and changes to the logo scene.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 最初のシーン(AppInit)のスクリプト.
/// 常駐マネージャ(ManagerRoot の下に作られ、シーンを跨いで残る)を生成し、
/// 端末に保存したオプションを読み込んでからロゴシーンへ遷移する.
/// </summary>
public class AppInit : MonoBehaviour
{
	/// <summary>
	/// 調査用のログをサーバログに送る
	/// </summary>
	public static void debugSendServerLog( string log )
	{
		LogManager.debugServerLogLine( log );
	}

	private IEnumerator Start()
	{
		Application.targetFrameRate = 30;

		// 時刻(サーバ時刻に合わせるまでは端末時刻)
		TimeUtil.Init();

		// 常駐マネージャの生成
		Singleton<SceneManager>.GetInstance();
		Singleton<ThreadManager>.GetInstance();
		Singleton<NetworkManager>.GetInstance();
		Singleton<ResourceDownloader>.GetInstance();
		Singleton<ResourceManager>.GetInstance();
		Singleton<SoundManager>.GetInstance();
		Singleton<LoginManager>.GetInstance();
		Singleton<NotificationManager>.GetInstance();
		Singleton<PurchaseManager>.GetInstance();
		Singleton<SocialManager>.GetInstance().GetNoahIf().Init();

		// 端末に保存したオプション(ID, 音量など)の読み込み
		LoadData option = DataLoader.LoadOptionData();
		// A frame-by-frame wait; if the load never becomes ready, the logo scene is never reached.
		while( !option.m_is_ready )
		{
			yield return 0;
		}
		DataManager.SetSaveData();

		// ロゴへ
		Singleton<SceneManager>.GetInstance().ChangeScene( SceneDefine.SceneLogo );
	}
}
