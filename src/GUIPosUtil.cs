/*
 * Maps points, sizes and rectangles from a design resolution (640 by 1136 until Width or Height is
 * set) to screen pixels. The design size and its width-to-height ratio are shared static state.
 * Each mapping compares the screen's shape with that ratio; on a wider or taller screen it fits
 * the other axis and centres the design area between equal margins.
 */
using UnityEngine;

public static class GUIPosUtil
{
	private static  float m_width = 640;
	private static  float m_height = 1136;
	private static  float m_ratio = m_width / m_height;

	public static float Width
	{
		set
		{
			m_width = value;
			// Values of zero or below become 1, so the ratio and the divisions in the mapping
			// methods never divide by zero.
			if( m_width <=  	0 )
			{
				m_width = 1;
			}
			m_ratio = m_width / m_height;
		}
		get
		{
			return m_width;
		}
	}
	public static float Height
	{
		set
		{
			m_height = value;
			if( m_height <=  	0 )
			{
				m_height = 1;
			}
			m_ratio = m_width / m_height;
		}
		get
		{
			return m_height;
		}
	}

	public static float GetPosX( float x )
	{
		float ret = x / m_width * Screen.width;

		// When the screen is wider than the design, the mapping scales by height and centres
		// horizontally. On a 1280x1136 screen the design spans 640 pixels with an offset of 320,
		// so x=100 maps to 420.
		if( (float)Screen.width / m_ratio > Screen.height )
		{
			float offset_ratio = ( (float)Screen.width - (float)Screen.height * m_ratio ) / 2;
			float ratio = (  (float)Screen.height * m_ratio ) / m_width;
			ret = offset_ratio + ( x * ratio );
		}

		return ret;
	}
	public static float GetPosY( float y )
	{
		float ret = y / m_height * Screen.height;

		if( (float)Screen.height * m_ratio > Screen.width	)
		{
			float offset_ratio = ( (float)Screen.height - ( Screen.width / m_ratio ) ) / 2;
			float ratio = ( Screen.width / m_ratio ) / m_height;
			ret = offset_ratio + ( y * ratio );
		}

		return ret;
	}
	public static void GetPos( ref float x , ref float y )
	{
		x = GetPosX( x );
		y = GetPosY( y );
	}

	public static float GetScaleX( float scale_x )
	{
		float ret = (scale_x * (((float)Screen.width / m_width)));
		if( (float)Screen.width / m_ratio > Screen.height )
		{
			float ratio = ( (  (float)Screen.height * m_ratio ) / m_width );
			ret = ( scale_x * ratio ); 
		}
		return ret;
	}

	public static float GetScaleY( float scale_y )
	{
		float ret = (scale_y * (((float)Screen.height / m_height)));
		if( (float)Screen.height * m_ratio > Screen.width	)
		{
			float ratio = ( ( Screen.width / m_ratio ) / m_height );
			ret = ( scale_y * ratio ); 
		}
		return ret;
	}
	public static void GetScale( ref float scale_x , ref float scale_y )
	{
		scale_x = GetScaleX( scale_x );
		scale_y = GetScaleY( scale_y );
	}

	public static Rect GetRect( Rect rect )
	{
		float x = rect.x,y=rect.y;
		GetPos( ref x , ref y );
		rect.x = x;
		rect.y = y;

		float scale_x = 1.0f,scale_y=1.0f;
		GetScale( ref scale_x , ref scale_y ); 
		rect.width  *= scale_x;
		rect.height *= scale_y;


		return rect;
	}
}
