/*
 * Current and max stamina and time to full; GetIntervalTime returns the fixed interval of 300.
 */
using UnityEngine;

public class StaminaInfo {
	public int	m_stamina;             // スタミナ
	public int  m_stamina_max;         // スタミナMax
	private const int StaminaUpdateInterval = 300;	// スタミナ回復間隔
	public int m_remain_time_until_full; // 全回復までの残り時間
	public static int GetIntervalTime()
	{
		return StaminaUpdateInterval;
	}
}
