/*
 * Packs a fixed number of boolean flags into a byte array, eight per byte, and reads or writes
 * them by index. Every access goes through RangeCheck, so an out-of-range index asserts and is
 * then ignored: Set changes nothing and Get returns false.
 */
using UnityEngine;

/// <summary>
/// ビットフラグ
/// </summary>
public class BitFlag
{
	private byte[] m_bit_flag = null;			// ビットフラグ
	private int m_flag_num = 0;					// 最大のフラグ数

	/// <summary>
	/// コンストラクタ
	/// </summary>
	private BitFlag(){}
	public BitFlag( int flag_num ){
		DebugUtils.Assert( flag_num > 0, "設定ミス" );
		m_flag_num = flag_num;
		// Rounds up to whole bytes: 10 flags give 10 / 8.0 = 1.25, so 2 bytes, and the six spare
		// bits are never addressed.
		int byte_num = (int)System.Math.Ceiling( (float)( flag_num / 8.0f ) );
		m_bit_flag = new byte[byte_num];
		Clear();
	}

	/// <summary>
	/// フラグの最大値を取得
	/// </summary>
	public int GetFlagMax(){ return m_flag_num; }

	/// <summary>
	/// フラグをクリア
	/// </summary>
	public void Clear(){
		for( int i = 0;i < m_bit_flag.Length;i ++ ){
			m_bit_flag[i] = 0;
		}
	}

	/// <summary>
	/// フラグをセット
	/// </summary>
	public void Set( int index,bool flag ){
		if( !RangeCheck( index ) )return;
		int array_index = index / 8;
		// Index 10 maps to byte 1, bit 2 (10 - 8), where bit 0 is the lowest bit of the byte.
		int bit_index = index - ( array_index * 8 );
		if( flag ){
			m_bit_flag[array_index] |= (byte)( 1 << bit_index );
		}else{
			m_bit_flag[array_index] &= (byte)~( 1 << bit_index );
		}
	}

	/// <summary>
	/// フラグの取得
	/// </summary>
	public bool Get( int index ){
		if( !RangeCheck( index ) )return false;
		int array_index = index / 8;
		int bit_index = index - ( array_index * 8 );
		int result = ( m_bit_flag[array_index] & (byte)( 1 << bit_index ) );
		if( result == 0 )return false;
		return true;
	}
	private bool RangeCheck( int index ){
		if( index < 0 || index >= m_flag_num ){
			DebugUtils.Assert( false, "indexの範囲を確認してください" );
			return false;
		}
		return true;
	}
}
