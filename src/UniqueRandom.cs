/*
 * Returns each integer of min..max once, in random order, by removing every picked value from
 * m_rest. When the list is empty, urand refills it with the whole range and a new round begins.
 */
using System.Collections.Generic;

/// <summary>
/// min～max(両端含む)の値を重複なしで1つずつ引く乱数.
/// 全て引き終わったら最初から引き直す.
/// </summary>
public class UniqueRandom
{
	private int			m_min;
	private int			m_max;
	private List<int>	m_rest = new List<int>();

	public UniqueRandom( int min, int max )
	{
		m_min = min;
		m_max = max;
	}

	public int urand()
	{
		if( m_rest.Count == 0 )
		{
			for( int i = m_min; i <= m_max; i++ )
			{
				m_rest.Add( i );
			}
		}
		// The int overload of Range excludes its upper bound, so index is always a valid position
		// in m_rest.
		int index = UnityEngine.Random.Range( 0, m_rest.Count );
		int value = m_rest[index];
		m_rest.RemoveAt( index );
		return value;
	}
}
