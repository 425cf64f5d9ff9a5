// Stand-in for the MessagePack library (MsgPack namespace): writes MessagePack values to a stream, each in the
// smallest form that the specification allows. Strings go out as fixstr / str16 / str32 (the older FixRaw /
// Raw16 / Raw32, which every reader knows), byte arrays as bin.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace MsgPack
{
	public class MsgPackWriter
	{
		private Stream m_stream;
		private byte[] m_buf = new byte[9];

		public MsgPackWriter( Stream stream )
		{
			m_stream = stream;
		}

		public void WriteNil()
		{
			m_stream.WriteByte( (byte)TypePrefixes.Nil );
		}

		public void Write( bool value )
		{
			m_stream.WriteByte( (byte)( value ? TypePrefixes.True : TypePrefixes.False ) );
		}

		public void Write( byte value ) { Write( (ulong)value ); }
		public void Write( ushort value ) { Write( (ulong)value ); }
		public void Write( uint value ) { Write( (ulong)value ); }
		public void Write( sbyte value ) { Write( (long)value ); }
		public void Write( short value ) { Write( (long)value ); }
		public void Write( int value ) { Write( (long)value ); }

		public void Write( ulong value )
		{
			if( value <= 0x7f )
			{
				m_stream.WriteByte( (byte)value );
			}
			else if( value <= byte.MaxValue )
			{
				m_buf[0] = (byte)TypePrefixes.UInt8;
				m_buf[1] = (byte)value;
				m_stream.Write( m_buf, 0, 2 );
			}
			else if( value <= ushort.MaxValue )
			{
				m_buf[0] = (byte)TypePrefixes.UInt16;
				BinaryPrimitives.WriteUInt16BigEndian( m_buf.AsSpan( 1 ), (ushort)value );
				m_stream.Write( m_buf, 0, 3 );
			}
			else if( value <= uint.MaxValue )
			{
				m_buf[0] = (byte)TypePrefixes.UInt32;
				BinaryPrimitives.WriteUInt32BigEndian( m_buf.AsSpan( 1 ), (uint)value );
				m_stream.Write( m_buf, 0, 5 );
			}
			else
			{
				m_buf[0] = (byte)TypePrefixes.UInt64;
				BinaryPrimitives.WriteUInt64BigEndian( m_buf.AsSpan( 1 ), value );
				m_stream.Write( m_buf, 0, 9 );
			}
		}

		public void Write( long value )
		{
			if( value >= 0 )
			{
				Write( (ulong)value );
			}
			else if( value >= -32 )
			{
				m_stream.WriteByte( (byte)(sbyte)value );
			}
			else if( value >= sbyte.MinValue )
			{
				m_buf[0] = (byte)TypePrefixes.Int8;
				m_buf[1] = (byte)(sbyte)value;
				m_stream.Write( m_buf, 0, 2 );
			}
			else if( value >= short.MinValue )
			{
				m_buf[0] = (byte)TypePrefixes.Int16;
				BinaryPrimitives.WriteInt16BigEndian( m_buf.AsSpan( 1 ), (short)value );
				m_stream.Write( m_buf, 0, 3 );
			}
			else if( value >= int.MinValue )
			{
				m_buf[0] = (byte)TypePrefixes.Int32;
				BinaryPrimitives.WriteInt32BigEndian( m_buf.AsSpan( 1 ), (int)value );
				m_stream.Write( m_buf, 0, 5 );
			}
			else
			{
				m_buf[0] = (byte)TypePrefixes.Int64;
				BinaryPrimitives.WriteInt64BigEndian( m_buf.AsSpan( 1 ), value );
				m_stream.Write( m_buf, 0, 9 );
			}
		}

		public void Write( float value )
		{
			m_buf[0] = (byte)TypePrefixes.Float;
			BinaryPrimitives.WriteSingleBigEndian( m_buf.AsSpan( 1 ), value );
			m_stream.Write( m_buf, 0, 5 );
		}

		public void Write( double value )
		{
			m_buf[0] = (byte)TypePrefixes.Double;
			BinaryPrimitives.WriteDoubleBigEndian( m_buf.AsSpan( 1 ), value );
			m_stream.Write( m_buf, 0, 9 );
		}

		public void Write( string value )
		{
			byte[] bytes = Encoding.UTF8.GetBytes( value );
			WriteHeader( bytes.Length, 0x1f, TypePrefixes.FixRaw, TypePrefixes.Raw16, TypePrefixes.Raw32 );
			m_stream.Write( bytes, 0, bytes.Length );
		}

		public void Write( byte[] value )
		{
			if( value.Length <= byte.MaxValue )
			{
				m_buf[0] = (byte)TypePrefixes.Bin8;
				m_buf[1] = (byte)value.Length;
				m_stream.Write( m_buf, 0, 2 );
			}
			else
			{
				WriteHeader( value.Length, -1, TypePrefixes.Bin16, TypePrefixes.Bin16, TypePrefixes.Bin32 );
			}
			m_stream.Write( value, 0, value.Length );
		}

		public void WriteArrayHeader( int count )
		{
			WriteHeader( count, 0x0f, TypePrefixes.FixArray, TypePrefixes.Array16, TypePrefixes.Array32 );
		}

		public void WriteMapHeader( int count )
		{
			WriteHeader( count, 0x0f, TypePrefixes.FixMap, TypePrefixes.Map16, TypePrefixes.Map32 );
		}

		// fix_max: the largest length the fix form holds (-1: no fix form).
		private void WriteHeader( int length, int fix_max, TypePrefixes fix, TypePrefixes prefix16, TypePrefixes prefix32 )
		{
			if( length <= fix_max )
			{
				m_stream.WriteByte( (byte)( (int)fix | length ) );
			}
			else if( length <= ushort.MaxValue )
			{
				m_buf[0] = (byte)prefix16;
				BinaryPrimitives.WriteUInt16BigEndian( m_buf.AsSpan( 1 ), (ushort)length );
				m_stream.Write( m_buf, 0, 3 );
			}
			else
			{
				m_buf[0] = (byte)prefix32;
				BinaryPrimitives.WriteUInt32BigEndian( m_buf.AsSpan( 1 ), (uint)length );
				m_stream.Write( m_buf, 0, 5 );
			}
		}
	}
}
