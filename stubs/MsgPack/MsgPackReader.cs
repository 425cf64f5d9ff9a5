// Stand-in for the MessagePack library (MsgPack namespace): reads MessagePack values from a stream one header at
// a time, per the specification. Read() takes the next value's prefix: numbers come with their value, str / bin /
// ext with Length (their bytes then taken by ReadValueRaw), arrays and maps with Length (element count).
using System;
using System.Buffers.Binary;
using System.IO;

namespace MsgPack
{
	public class MsgPackReader
	{
		private Stream m_stream;
		private byte[] m_buf = new byte[8];

		public MsgPackReader( Stream stream )
		{
			m_stream = stream;
		}

		public TypePrefixes Type { get; private set; }

		public int ValueSigned { get; private set; }
		public long ValueSigned64 { get; private set; }
		public uint ValueUnsigned { get; private set; }
		public ulong ValueUnsigned64 { get; private set; }
		public float ValueFloat { get; private set; }
		public double ValueDouble { get; private set; }

		/// <summary>str / bin / ext: byte count. array / map: element count.</summary>
		public uint Length { get; private set; }

		/// <summary>ext: the application's type number.</summary>
		public sbyte ExtType { get; private set; }

		/// <summary>
		/// Reads the next header. False at the end of the stream.
		/// </summary>
		public bool Read()
		{
			int prefix = m_stream.ReadByte();
			if( prefix < 0 )
				return false;

			if( prefix <= 0x7f )
			{
				Type = TypePrefixes.PositiveFixNum;
				SetInteger( prefix );
			}
			else if( prefix <= 0x8f )
			{
				Type = TypePrefixes.FixMap;
				Length = (uint)( prefix & 0x0f );
			}
			else if( prefix <= 0x9f )
			{
				Type = TypePrefixes.FixArray;
				Length = (uint)( prefix & 0x0f );
			}
			else if( prefix <= 0xbf )
			{
				Type = TypePrefixes.FixRaw;
				Length = (uint)( prefix & 0x1f );
			}
			else if( prefix >= 0xe0 )
			{
				Type = TypePrefixes.NegativeFixNum;
				SetInteger( (sbyte)prefix );
			}
			else
			{
				Type = (TypePrefixes)prefix;
				switch( Type )
				{
				case TypePrefixes.Nil:
				case TypePrefixes.False:
				case TypePrefixes.True:
					break;
				case TypePrefixes.Float:
					ValueFloat = BinaryPrimitives.ReadSingleBigEndian( Take( 4 ) );
					ValueDouble = ValueFloat;
					break;
				case TypePrefixes.Double:
					ValueDouble = BinaryPrimitives.ReadDoubleBigEndian( Take( 8 ) );
					ValueFloat = (float)ValueDouble;
					break;
				case TypePrefixes.UInt8:
					SetInteger( Take( 1 )[0] );
					break;
				case TypePrefixes.UInt16:
					SetInteger( BinaryPrimitives.ReadUInt16BigEndian( Take( 2 ) ) );
					break;
				case TypePrefixes.UInt32:
					SetInteger( BinaryPrimitives.ReadUInt32BigEndian( Take( 4 ) ) );
					break;
				case TypePrefixes.UInt64:
					{
						ulong v = BinaryPrimitives.ReadUInt64BigEndian( Take( 8 ) );
						SetInteger( unchecked( (long)v ) );
						ValueUnsigned64 = v;
					}
					break;
				case TypePrefixes.Int8:
					SetInteger( (sbyte)Take( 1 )[0] );
					break;
				case TypePrefixes.Int16:
					SetInteger( BinaryPrimitives.ReadInt16BigEndian( Take( 2 ) ) );
					break;
				case TypePrefixes.Int32:
					SetInteger( BinaryPrimitives.ReadInt32BigEndian( Take( 4 ) ) );
					break;
				case TypePrefixes.Int64:
					SetInteger( BinaryPrimitives.ReadInt64BigEndian( Take( 8 ) ) );
					break;
				case TypePrefixes.Str8:
				case TypePrefixes.Bin8:
					Length = Take( 1 )[0];
					break;
				case TypePrefixes.Raw16:
				case TypePrefixes.Bin16:
				case TypePrefixes.Array16:
				case TypePrefixes.Map16:
					Length = BinaryPrimitives.ReadUInt16BigEndian( Take( 2 ) );
					break;
				case TypePrefixes.Raw32:
				case TypePrefixes.Bin32:
				case TypePrefixes.Array32:
				case TypePrefixes.Map32:
					Length = BinaryPrimitives.ReadUInt32BigEndian( Take( 4 ) );
					break;
				case TypePrefixes.FixExt1:
				case TypePrefixes.FixExt2:
				case TypePrefixes.FixExt4:
				case TypePrefixes.FixExt8:
				case TypePrefixes.FixExt16:
					Length = 1u << ( prefix - (int)TypePrefixes.FixExt1 );
					ExtType = (sbyte)Take( 1 )[0];
					break;
				case TypePrefixes.Ext8:
					Length = Take( 1 )[0];
					ExtType = (sbyte)Take( 1 )[0];
					break;
				case TypePrefixes.Ext16:
					Length = BinaryPrimitives.ReadUInt16BigEndian( Take( 2 ) );
					ExtType = (sbyte)Take( 1 )[0];
					break;
				case TypePrefixes.Ext32:
					Length = BinaryPrimitives.ReadUInt32BigEndian( Take( 4 ) );
					ExtType = (sbyte)Take( 1 )[0];
					break;
				default:
					// 0xc1 is never used
					throw new FormatException( "invalid MessagePack prefix 0x" + prefix.ToString( "x2" ) );
				}
			}
			return true;
		}

		/// <summary>
		/// Reads count bytes of the current str / bin / ext value.
		/// </summary>
		public int ReadValueRaw( byte[] buf, int offset, int count )
		{
			m_stream.ReadExactly( buf, offset, count );
			return count;
		}

		private void SetInteger( long v )
		{
			ValueSigned64 = v;
			ValueSigned = unchecked( (int)v );
			ValueUnsigned64 = unchecked( (ulong)v );
			ValueUnsigned = unchecked( (uint)v );
		}

		private byte[] Take( int count )
		{
			m_stream.ReadExactly( m_buf, 0, count );
			return m_buf;
		}
	}
}
