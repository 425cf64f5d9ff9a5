/// <summary>
/// Static hold timer shared by all callers: after start, each Update call adds frame time,
/// isDisplayDetail becomes true once more than 0.4 seconds have built up, and reset stops and
/// zeroes it.
/// </summary>
public class UnitIconTimer
{
	private static bool m_IsStart;
	private static float m_PressTime = 0;
	
	public static void Update() 
	{
		if(m_IsStart) 
		{
			m_PressTime += UnityEngine.Time.deltaTime;
		}
	}
	
	public static void start()
	{
		m_IsStart = true;
	}
	
	public static void reset()
	{
		m_IsStart = false;
		m_PressTime = 0f;
	}
	
	public static bool isDisplayDetail()
	{
		if(m_IsStart && m_PressTime > 0.4f)
		{
			return true;
		}
		return false;
	}

	public static bool isStart()
	{
		return m_IsStart;
	}
}
