/*
 * Detects a long press: after OnPressIcon, Update adds frame time and fires the callback once at
 * 0.3 seconds. The hold is dropped if the touch moves 40 or more from where it started, if the
 * pointer leaves this object, or if OnClickIcon arrives first.
 */
using UnityEngine;
using System;

public class UIButtonHoldController : MonoBehaviour
{
	float HOLD_TIME = 0.3f;
	Vector2 m_vLastPos = Vector2.zero;

	float m_fProcessTime = 0.0f;
	Action m_Callback = null;
	bool m_bHolding = false;

	public void Init( Action callback )
	{
		m_Callback = callback;
		m_bHolding = false;
	}

	void ResetTimer()
	{
		m_fProcessTime = 0.0f;
	}

	void Update()
	{
		if( m_bHolding )
		{
			m_fProcessTime += Time.deltaTime;
			if( m_fProcessTime >= HOLD_TIME )
			{
				if ( m_Callback != null )
				{
					m_Callback();
				}
				m_bHolding = false;
			}
			else
			{
				Vector2 pos = UICamera.lastTouchPosition;
				float d = Vector2.Distance( pos, m_vLastPos );
				if( d >= 40f )
				{
					m_bHolding = false;
					return;
				}

				if( UICamera.hoveredObject != gameObject )
				{
					m_bHolding = false;
					return;
				}
			}
		}
	}

	void OnPressIcon()
	{
		m_vLastPos = UICamera.currentTouch.pos;
		m_fProcessTime = 0.0f;
		m_bHolding = true;
	}
	
	void OnClickIcon()
	{
		m_bHolding = false;
	}

}
