/*
 * Turns a left-button press on a home banner into either a tap or a horizontal flick. Update runs
 * a small step machine each frame in three passes: it applies any queued step and its entry work,
 * runs the current step's logic, then reads mouse input for that step. A press starts only when a
 * ray from the current UI camera hits a collider carrying HomeBannerInfo. A release before any
 * real drag becomes a tap reported with the banner index, and a drag fires the left or right
 * callback once.
 */
using UnityEngine;

public class BannerDragController : MonoBehaviour
{
	public enum eDirection
	{	
		NONE = -1,
		RIGHT,
		LEFT,
	}

	private enum eStep
	{
		NONE = -1,
		IDLE,
		PRESS,
		RELEASE,
		FLICK,
	}

	private bool m_bTouch = false;

	private eDirection m_Direction = eDirection.NONE;
	
	private eStep m_Step = eStep.IDLE;
	private eStep m_StepNext = eStep.NONE;

	private float m_fMove = 0.0f;
	private Vector2 m_v2TouchPos = Vector2.zero;

	private float m_fOnPressCount = 0.0f;
	
	
	private int  m_TouchIndex = 0;

	public eDirection GetDirection()
	{
		return m_Direction;
	} 
	
	private BoxCollider m_Collider = null;

	private Transform m_Transform = null;

	private Camera m_Camera = null;

	public void SetTransform( Transform transform )
	{
		m_Transform = transform;
		m_Collider = m_Transform.GetComponent<BoxCollider>();
		
	}

	public void SetCamera( Camera camera )
	{
		m_Camera = camera;
	}

	public void SetCallback( System.Action left , System.Action right )
	{
		m_LeftCallback = left;
		m_RightCallback = right;
	}

	public void SetOnPressCallback( System.Action<int> callback )
	{
		m_OnPressCallback = callback;
	}

	private System.Action<int> m_OnPressCallback = null;
	private System.Action m_LeftCallback = null;
	private System.Action m_RightCallback = null;
	void Update()
	{
		// ステップ変更
		while( m_StepNext != eStep.NONE )
		{
			m_Step = m_StepNext;
			m_StepNext = eStep.NONE;
			
			switch( m_Step )
			{
			case eStep.PRESS:
				m_v2TouchPos = new Vector2( Input.mousePosition.x,Input.mousePosition.y );
				break;
			// Entering IDLE clears the direction, the drag and the touch flag, so GetDirection
			// reports a flick only until the following frame's return to IDLE.
			case eStep.IDLE:
				m_Direction = eDirection.NONE;
				m_fMove = 0.0f;
				m_fOnPressCount = 0.0f;
				m_bTouch = false;
				break;
			}
		}
		
		switch( m_Step ) {
		case eStep.IDLE:
			if( m_bTouch == true )
			{
				m_StepNext = eStep.PRESS;
			}
			break;
		case eStep.PRESS:
			
			// Drag is measured as a fraction of screen width: on a 1000-pixel screen, moving 15
			// pixels left gives -0.015, past the 0.01 threshold, so the next frame enters FLICK.
			m_fMove = ( Input.mousePosition.x - m_v2TouchPos.x ) / Screen.width;
			if( Mathf.Abs( m_fMove ) > 0.01f )
			{
				m_StepNext = eStep.FLICK;
			}
			break;
		case eStep.RELEASE:
			m_StepNext = eStep.IDLE;
			break;
			
		case eStep.FLICK:
			// A leftward drag counts as RIGHT. Both callbacks are invoked without a null check, so
			// SetCallback must supply them before a flick is possible.
			if( m_fMove < 0.0f )
			{
				m_Direction = eDirection.RIGHT;
				if ( DLEF.Banner ) Debug.Log( "RIGHT" );
				m_RightCallback();
			}
			else
			{
				m_Direction = eDirection.LEFT;
				m_LeftCallback();
				if ( DLEF.Banner ) Debug.Log( "LEFT" );
			}
			m_StepNext = eStep.IDLE;
			break;
		}
		
		switch( m_Step )
		{
		case eStep.IDLE:
            // タッチ判定
            if ( GetTouchDown() && UICamera.currentCamera != null )
            {
                // タッチ判定　Front3Dレイヤーだけにレイを飛ばす
                int Front3DCullingMask = 1 << LayerMask.NameToLayer( "Front3D" );
                // Rays are cast only when the current UI camera renders exactly the Front3D layer
                // and nothing else.
                if ( UICamera.currentCamera.cullingMask == Front3DCullingMask )
                {
                    Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if( Physics.Raycast( ray , out hit , float.MaxValue , Front3DCullingMask ))
                    {
                        HomeBannerInfo bannerInfo = hit.collider.GetComponent<HomeBannerInfo>();
                        if( bannerInfo != null )
                        {
                            m_bTouch = true;
                            int buf;
                            string touchName = hit.collider.name;
                            // Banner colliders are expected to be named by their index; a
                            // non-numeric name leaves the previous index in place.
                            if ( int.TryParse( touchName, out buf ) )
                            {
                                m_TouchIndex = buf;
                            }
                        }
                    }
                }
            }
            break;
		case eStep.PRESS:
			// The FLICK check keeps a release in the same frame from overriding a flick already
			// chosen by the step logic above.
			if( GetTouchUp() == true && m_StepNext != eStep.FLICK)
			{
				m_StepNext = eStep.RELEASE;
			}
			break;
		case eStep.RELEASE:
			// RELEASE lasts one frame: the tap callback fires here while IDLE is already queued by
			// the step logic.
			if( m_OnPressCallback != null )
			{
				m_OnPressCallback( m_TouchIndex );
			}
			break;
		case eStep.FLICK:
			if( GetTouchUp() == true )
			{
				m_StepNext = eStep.IDLE;
			}
			break;
		}
	}

	bool GetTouchDown()
	{
		return Input.GetMouseButtonDown(0);
	}
	bool GetTouchUp()
	{
		return Input.GetMouseButtonUp(0);
	}
}
