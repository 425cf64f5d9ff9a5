/*
 * Controls the default clip of this object's Animation: Play restarts it at speed 1, Pause and
 * Resume set speed 0 or 1, and Seek sets its time.
 */
using UnityEngine;

/// <summary>
/// 演出アニメーション(同じ GameObject の Animation)の再生・一時停止・再開・時間指定.
/// </summary>
public class EventAnimationWrapper : MonoBehaviour
{
	private Animation m_Animation = null;

	void Awake()
	{
		m_Animation = GetComponent<Animation>();
	}

	private AnimationState GetState()
	{
		// Requires a default clip, looked up by its name.
		return m_Animation[m_Animation.clip.name];
	}

	public void Play()
	{
		m_Animation.Play();
		GetState().speed = 1.0f;
	}

	public void Pause()
	{
		GetState().speed = 0.0f;
	}

	public void Resume()
	{
		GetState().speed = 1.0f;
	}

	/// <summary>
	/// 再生位置を time 秒にする.
	/// </summary>
	public void Seek( float time )
	{
		GetState().time = time;
	}
}
