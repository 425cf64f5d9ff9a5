/*
 * Counts down to an end time on TimeUtil.Now. It starts ended, so GetRemainTime returns 0 until
 * SetTimer is called. Once Update sees no time left, the timer stays ended until the next
 * SetTimer.
 */
using System;
using UnityEngine;

/// <summary>
/// タイマー
/// </summary>
public class Timer : MonoBehaviour
{
	private void Awake()
	{
        gameObject.name = this.GetType().ToString();
	}

    public void SetTimer(DateTime end_time)
    {
        m_end_time = end_time;
        mb_end = false;
    }

    public void SetTimer(int after_time)
    {
        m_end_time = TimeUtil.Now.AddSeconds(after_time);
        mb_end = false;
    }

    /// <summary>
    /// 残り時間を秒で取得する
    /// </summary>
    public int GetRemainTime()
    {
        if (mb_end)
        {
            return 0;
        }

        // Rounds up, so 0.2 seconds left reads as 1, and the timer ends only when no time remains.
        return (int)Math.Ceiling((m_end_time - TimeUtil.Now).TotalSeconds);
    }

    void Update()
    {
        if (0 >= GetRemainTime())
        {
            mb_end = true;
        }
    }

	private DateTime m_end_time = TimeUtil.Now;
	private bool mb_end = true;
}
