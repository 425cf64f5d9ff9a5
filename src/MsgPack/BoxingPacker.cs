/*
 * Converts object graphs to and from MessagePack by inspecting runtime types rather than using a
 * fixed schema. Packing walks the object recursively through MsgPackWriter: null, primitive
 * numbers and booleans, dictionaries and arrays are written, and anything else raises
 * NotSupportedException. Unpacking pulls one value from MsgPackReader and builds boxed results,
 * recursing for containers so that each call consumes exactly one complete value. Maps come back
 * as Dictionary<object, object>, arrays as object[] and raw data as byte[].
 */
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MsgPack
{
	public class BoxingPacker
	{
		/// <summary>
		/// Holds the open generic KeyValuePair&lt;,&gt; so that a KeyValuePair array of any key and
		/// value types matches it.
		/// </summary>
		private static Type KeyValuePairDefinitionType;

		static BoxingPacker()
		{
			KeyValuePairDefinitionType = typeof( KeyValuePair<object, object> ).GetGenericTypeDefinition();
		}

		#region packer
		public void Pack( Stream strm, object o )
		{
			// The writer is created here and is not flushed or disposed, so the stream stays open
			// for the caller.
			MsgPackWriter writer = new MsgPackWriter( strm );
			Pack( writer, o );
		}

		public byte[] Pack( object o )
		{
			using( MemoryStream strm = new MemoryStream() )
			{
				Pack( strm, o );
				return strm.ToArray();
			}
		}

		/// <summary>
		/// Recursive worker. It writes one complete value per call, so container headers are
		/// followed by exactly the number of element calls they announce.
		/// </summary>
		private void Pack( MsgPackWriter writer, object o )
		{
			if( o == null )
			{
				writer.WriteNil();
				return;
			}

			Type targ_type = o.GetType();

			if( targ_type.IsPrimitive )
			{
				if( targ_type.Equals( typeof( System.Int32 ) ) )
				{
					writer.Write( (int)o );
				}
				else if( targ_type.Equals( typeof( System.UInt32 ) ) )
				{
					writer.Write( (uint)o );
				}
				else if( targ_type.Equals( typeof( System.Single ) ) )
				{
					writer.Write( (float)o );
				}
				else if( targ_type.Equals( typeof( System.Double ) ) )
				{
					writer.Write( (double)o );
				}
				else if( targ_type.Equals( typeof( System.Int64 ) ) )
				{
					writer.Write( (long)o );
				}
				else if( targ_type.Equals( typeof( System.UInt64 ) ) )
				{
					writer.Write( (ulong)o );
				}
				else if( targ_type.Equals( typeof( System.Boolean ) ) )
				{
					writer.Write( (bool)o );
				}
				else if( targ_type.Equals( typeof( System.Byte ) ) )
				{
					writer.Write( (byte)o );
				}
				else if( targ_type.Equals( typeof( System.SByte ) ) )
				{
					writer.Write( (sbyte)o );
				}
				else if( targ_type.Equals( typeof( System.Int16 ) ) )
				{
					writer.Write( (short)o );
				}
				else if( targ_type.Equals( typeof( System.UInt16 ) ) )
				{
					writer.Write( (ushort)o );
				}
				else
				{
					throw new NotSupportedException();
				}
				return;
			}

			// A dictionary is tested before arrays. Its Count goes in the header, then key and
			// value are written alternately, so a map of two entries gives a header of 2 followed
			// by four values.
			IDictionary dict = o as IDictionary;
			if( dict != null )
			{
				writer.WriteMapHeader( dict.Count );
				foreach( DictionaryEntry pair in dict )
				{
					Pack( writer, pair.Key );
					Pack( writer, pair.Value );
				}
				return;
			}

			if( targ_type.IsArray )
			{
				Array arry = (Array)o;

				Type elem_type = targ_type.GetElementType();
				// An array of KeyValuePair has no IDictionary interface, so reflection reads each
				// Key and Value and the array is written as a map instead of a list.
				if( elem_type.IsGenericType && elem_type.GetGenericTypeDefinition().Equals( KeyValuePairDefinitionType ) )
				{
					PropertyInfo keyProp = elem_type.GetProperty( "Key" );
					PropertyInfo valueProp = elem_type.GetProperty( "Value" );
					writer.WriteMapHeader( arry.Length );
					for( int i = 0 ; i < arry.Length ; ++i )
					{
						object pair = arry.GetValue( i );
						Pack( writer, keyProp.GetValue( pair, null ) );
						Pack( writer, valueProp.GetValue( pair, null ) );
					}
				}
				else
				{
					writer.WriteArrayHeader( arry.Length );
					for( int i = 0 ; i < arry.Length ; ++i )
					{
						Pack( writer, arry.GetValue( i ) );
					}
				}
				return;
			}

			// Strings, lists and other objects reach this line, because none of the branches above
			// accept them.
			throw new NotSupportedException();
		}
		#endregion

		#region unpacker
		public object Unpack( Stream strm )
		{
			MsgPackReader reader = new MsgPackReader( strm );
			return Unpack( reader );
		}

		public object Unpack( byte[] buf, int offset, int size )
		{
			// Wraps only the slice from offset to offset plus size, so bytes outside it are never
			// read.
			using( MemoryStream strm = new MemoryStream( buf, offset, size ) )
			{
				return Unpack( strm );
			}
		}

		public object Unpack( byte[] buf )
		{
			return Unpack( buf, 0, buf.Length );
		}

		private object Unpack( MsgPackReader reader )
		{
			// A false result means no value could be read, such as at the end of the input, and it
			// is reported as a format error.
			if( !reader.Read() )
				throw new FormatException();

			switch( (TypePrefixes)reader.Type )
			{
			case TypePrefixes.Int8:
			case TypePrefixes.Int16:
			case TypePrefixes.Int32:
			case TypePrefixes.NegativeFixNum:
			case TypePrefixes.PositiveFixNum:
				{
					return reader.ValueSigned;
				}

			case TypePrefixes.Int64:
				{
					return reader.ValueSigned64;
				}

			case TypePrefixes.UInt8:
			case TypePrefixes.UInt16:
			case TypePrefixes.UInt32:
				{
					return reader.ValueUnsigned;
				}

			case TypePrefixes.UInt64:
				{
					return reader.ValueUnsigned64;
				}

			case TypePrefixes.True:
				{
					return true;
				}

			case TypePrefixes.False:
				{
					return false;
				}
			case TypePrefixes.Float:
				{
					return reader.ValueFloat;
				}
			case TypePrefixes.Double:
				{
					return reader.ValueDouble;
				}

			case TypePrefixes.Nil:
				{
					return null;
				}

			case TypePrefixes.Raw16:
			case TypePrefixes.Raw32:
			case TypePrefixes.FixRaw:
				{
					// Raw payloads come back as byte[], not strings, so the caller must decode
					// text.
					byte[] bin = new byte[reader.Length];
					reader.ReadValueRaw( bin, 0, bin.Length );
					return bin;
				}

			case TypePrefixes.Array16:
			case TypePrefixes.Array32:
			case TypePrefixes.FixArray:
				{
					object[] arry = new object[reader.Length];
					for( int i = 0 ; i < arry.Length ; ++i )
					{
						arry[i] = Unpack( reader );
					}
					return arry;
				}

			case TypePrefixes.Map16:
			case TypePrefixes.Map32:
			case TypePrefixes.FixMap:
				{
					IDictionary<object, object> dict = new Dictionary<object, object>( (int)reader.Length );
					var len = (int)reader.Length;
					for( int i = 0 ; i < len ; ++i )
					{
						object key = Unpack( reader );
						object value = Unpack( reader );
						// Add throws on a duplicate key or on a nil key, so such maps fail instead
						// of overwriting an entry.
						dict.Add( key, value );
					}
					return dict;
				}

			default:
				// Any prefix not listed above is rejected rather than skipped.
				throw new FormatException();
			}
		}
		#endregion
	}
}
