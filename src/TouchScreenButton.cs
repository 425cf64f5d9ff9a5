/*
 * Keeps the sprite and its collider hidden until more than one second of frame time has passed,
 * then shows them; the count never resets.
 */
using UnityEngine;

public class TouchScreenButton : MonoBehaviour
{
	public UISprite m_spr;
	public BoxCollider m_colli;
	private const float CountInterval = 1.0f;
	private float m_Count = 0.0f;

	void Awake()
	{
		m_spr.gameObject.SetActive( false );
		m_colli.enabled = false;
	}

	void Update()
	{
		m_Count += Time.deltaTime;
		bool bFlag = CountInterval < m_Count;
		m_spr.gameObject.SetActive( bFlag );
		m_colli.enabled = bFlag;
	}
}
