/*
 * Holds an integer inside a fixed inclusive range that wraps around when stepped. The constructor
 * clamps the start value into the range. Next and Prev only compute the neighbour and Add or
 * Decrease store it, so stepping past Max returns to Min.
 */
using UnityEngine;



public class LoopInteger
{

	private int m_min_val;
	private int m_max_val;
	private int m_cur_val;

	private LoopInteger(){}
	public LoopInteger( int default_val ,int min , int max )
	{
		DebugUtils.Assert( min <= max , "設定ミス" );
		m_min_val = min;
		m_max_val = max;
		m_cur_val = default_val;

		if( m_cur_val < m_min_val )
		{
			m_cur_val = m_min_val;
		}
		if( m_max_val < m_cur_val )
		{
			m_cur_val = m_max_val;
		}
	}

	public int Current
	{
		get
		{
			return m_cur_val;
		}
	}

	public int Next
	{
		get
		{
			int ret = m_cur_val;
			++ret;
			if( ret > m_max_val )
			{
				ret = m_min_val;
			}
			return ret;
		}
	}
	public int Prev
	{
		get
		{
			int ret = m_cur_val;
			--ret;
			if( ret < m_min_val )
			{
				ret = m_max_val;
			}
			return ret;
		}
	}
	public int Max
	{
		get
		{
			return m_max_val;
		}
	}
	public int Min
	{
		get
		{
			return m_min_val;
		}
	}

	public void Add()
	{
		m_cur_val = Next;
	}
	public void Decrease()
	{
		m_cur_val = Prev;
	}

}
