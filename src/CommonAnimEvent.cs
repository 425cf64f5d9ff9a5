using UnityEngine;

/// <summary>
/// 共通のアニメーションについて制御するスクリプトです
/// </summary>
public class CommonAnimEvent : MonoBehaviour 
{
	/// <summary>
	/// アニメーションイベントから来た時のSE再生
	/// </summary>
	public void AnimEvent_SoundPlay(string soundName)
	{
		// Called by name from animation events; the clip passes the sound name.
		Singleton<SoundManager>.GetInstance().PlaySE(soundName);
	}
	
	/// <summary>
	/// アニメーションイベントから来たSE停止
	/// </summary>
	public void AnimEvent_SoundStop(string soundName)
	{
		Singleton<SoundManager>.GetInstance().StopSE(soundName);
	}
}
