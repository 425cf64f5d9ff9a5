// Stand-in for the MessagePack library (MsgPack namespace): packs objects to MessagePack and back. A data class
// (or struct) is a map of its public instance fields by name; arrays and lists are arrays, dictionaries are maps,
// enums their number, strings str, byte arrays bin. Unpacking creates the object with its own constructor, sets
// the fields whose names are keys of the map and skips the other keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace MsgPack
{
	public class ObjectPacker
	{
		#region packer
		public byte[] Pack( object o )
		{
			using( MemoryStream strm = new MemoryStream() )
			{
				Pack( new MsgPackWriter( strm ), o );
				return strm.ToArray();
			}
		}

		private void Pack( MsgPackWriter writer, object o )
		{
			if( o == null )
			{
				writer.WriteNil();
				return;
			}

			Type type = o.GetType();
			if( type.IsEnum )
			{
				o = Convert.ChangeType( o, Enum.GetUnderlyingType( type ) );
				type = o.GetType();
			}

			switch( Type.GetTypeCode( type ) )
			{
			case TypeCode.Boolean: writer.Write( (bool)o ); return;
			case TypeCode.Byte: writer.Write( (byte)o ); return;
			case TypeCode.SByte: writer.Write( (sbyte)o ); return;
			case TypeCode.Int16: writer.Write( (short)o ); return;
			case TypeCode.UInt16: writer.Write( (ushort)o ); return;
			case TypeCode.Int32: writer.Write( (int)o ); return;
			case TypeCode.UInt32: writer.Write( (uint)o ); return;
			case TypeCode.Int64: writer.Write( (long)o ); return;
			case TypeCode.UInt64: writer.Write( (ulong)o ); return;
			case TypeCode.Single: writer.Write( (float)o ); return;
			case TypeCode.Double: writer.Write( (double)o ); return;
			case TypeCode.Char: writer.Write( (int)(char)o ); return;
			case TypeCode.String: writer.Write( (string)o ); return;
			}

			byte[] bytes = o as byte[];
			if( bytes != null )
			{
				writer.Write( bytes );
				return;
			}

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

			IList list = o as IList;
			if( list != null )
			{
				writer.WriteArrayHeader( list.Count );
				foreach( object item in list )
				{
					Pack( writer, item );
				}
				return;
			}

			FieldInfo[] fields = type.GetFields( BindingFlags.Public | BindingFlags.Instance );
			writer.WriteMapHeader( fields.Length );
			foreach( FieldInfo field in fields )
			{
				writer.Write( field.Name );
				Pack( writer, field.GetValue( o ) );
			}
		}
		#endregion

		#region unpacker
		public T Unpack< T >( byte[] buf )
		{
			return (T)Unpack( typeof( T ), buf );
		}

		public object Unpack( Type type, byte[] buf )
		{
			using( MemoryStream strm = new MemoryStream( buf ) )
			{
				return Unpack( new MsgPackReader( strm ), type );
			}
		}

		private object Unpack( MsgPackReader reader, Type type )
		{
			if( !reader.Read() )
				throw new FormatException( "MessagePack data ended" );

			if( reader.Type == TypePrefixes.Nil )
				return type.IsValueType ? Activator.CreateInstance( type ) : null;

			Type nullable = Nullable.GetUnderlyingType( type );
			if( nullable != null )
				type = nullable;

			if( type == typeof( object ) )
				return UnpackBoxed( reader );

			if( type.IsEnum )
				return Enum.ToObject( type, ReadNumber( reader ) );

			switch( Type.GetTypeCode( type ) )
			{
			case TypeCode.Boolean:
				if( reader.Type == TypePrefixes.True ) return true;
				if( reader.Type == TypePrefixes.False ) return false;
				return Convert.ToBoolean( ReadNumber( reader ) );
			case TypeCode.String:
				return Encoding.UTF8.GetString( ReadRaw( reader ) );
			case TypeCode.Char:
			case TypeCode.Byte:
			case TypeCode.SByte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
			case TypeCode.Single:
			case TypeCode.Double:
				return Convert.ChangeType( ReadNumber( reader ), type );
			}

			if( type == typeof( byte[] ) )
				return ReadRaw( reader );

			if( type.IsArray )
			{
				Type elem = type.GetElementType();
				Array arry = Array.CreateInstance( elem, (int)ArrayLength( reader ) );
				for( int i = 0 ; i < arry.Length ; ++i )
				{
					arry.SetValue( Unpack( reader, elem ), i );
				}
				return arry;
			}

			if( typeof( IDictionary ).IsAssignableFrom( type ) )
			{
				Type[] args = type.IsGenericType ? type.GetGenericArguments() : new Type[] { typeof( object ), typeof( object ) };
				IDictionary dict = (IDictionary)Activator.CreateInstance( type );
				uint len = MapLength( reader );
				for( uint i = 0 ; i < len ; ++i )
				{
					object key = Unpack( reader, args[0] );
					dict[ key ] = Unpack( reader, args[1] );
				}
				return dict;
			}

			if( typeof( IList ).IsAssignableFrom( type ) )
			{
				Type elem = type.IsGenericType ? type.GetGenericArguments()[0] : typeof( object );
				IList list = (IList)Activator.CreateInstance( type );
				uint len = ArrayLength( reader );
				for( uint i = 0 ; i < len ; ++i )
				{
					list.Add( Unpack( reader, elem ) );
				}
				return list;
			}

			{
				object obj = Activator.CreateInstance( type, true );
				uint len = MapLength( reader );
				for( uint i = 0 ; i < len ; ++i )
				{
					string name = (string)Unpack( reader, typeof( string ) );
					FieldInfo field = type.GetField( name, BindingFlags.Public | BindingFlags.Instance );
					if( field == null || field.IsInitOnly )
					{
						UnpackBoxed( reader, true );
						continue;
					}
					field.SetValue( obj, Unpack( reader, field.FieldType ) );
				}
				return obj;
			}
		}

		// A value for an object-typed target (long / ulong / double / float / bool / string / byte[] / object[] /
		// Dictionary<object, object>); with read_header also used to skip a value whose key has no field.
		private object UnpackBoxed( MsgPackReader reader, bool read_header = false )
		{
			if( read_header && !reader.Read() )
				throw new FormatException( "MessagePack data ended" );

			switch( reader.Type )
			{
			case TypePrefixes.Nil:
				return null;
			case TypePrefixes.True:
				return true;
			case TypePrefixes.False:
				return false;
			case TypePrefixes.Float:
			case TypePrefixes.Double:
			case TypePrefixes.UInt64:
			case TypePrefixes.PositiveFixNum:
			case TypePrefixes.NegativeFixNum:
			case TypePrefixes.UInt8:
			case TypePrefixes.UInt16:
			case TypePrefixes.UInt32:
			case TypePrefixes.Int8:
			case TypePrefixes.Int16:
			case TypePrefixes.Int32:
			case TypePrefixes.Int64:
				return ReadNumber( reader );
			case TypePrefixes.FixRaw:
			case TypePrefixes.Str8:
			case TypePrefixes.Raw16:
			case TypePrefixes.Raw32:
				return Encoding.UTF8.GetString( ReadRaw( reader ) );
			case TypePrefixes.FixArray:
			case TypePrefixes.Array16:
			case TypePrefixes.Array32:
				{
					object[] arry = new object[ reader.Length ];
					for( int i = 0 ; i < arry.Length ; ++i )
					{
						arry[i] = UnpackBoxed( reader, true );
					}
					return arry;
				}
			case TypePrefixes.FixMap:
			case TypePrefixes.Map16:
			case TypePrefixes.Map32:
				{
					Dictionary< object, object > dict = new Dictionary< object, object >();
					uint len = reader.Length;
					for( uint i = 0 ; i < len ; ++i )
					{
						object key = UnpackBoxed( reader, true );
						dict[ key ] = UnpackBoxed( reader, true );
					}
					return dict;
				}
			default:
				// bin, ext
				return ReadRaw( reader );
			}
		}

		private static object ReadNumber( MsgPackReader reader )
		{
			switch( reader.Type )
			{
			case TypePrefixes.Float:
				return reader.ValueFloat;
			case TypePrefixes.Double:
				return reader.ValueDouble;
			case TypePrefixes.UInt64:
				return reader.ValueUnsigned64;
			case TypePrefixes.PositiveFixNum:
			case TypePrefixes.NegativeFixNum:
			case TypePrefixes.UInt8:
			case TypePrefixes.UInt16:
			case TypePrefixes.UInt32:
			case TypePrefixes.Int8:
			case TypePrefixes.Int16:
			case TypePrefixes.Int32:
			case TypePrefixes.Int64:
				return reader.ValueSigned64;
			case TypePrefixes.True:
				return 1L;
			case TypePrefixes.False:
				return 0L;
			default:
				throw new FormatException( "MessagePack number expected, found " + reader.Type );
			}
		}

		private static byte[] ReadRaw( MsgPackReader reader )
		{
			switch( reader.Type )
			{
			case TypePrefixes.FixRaw:
			case TypePrefixes.Str8:
			case TypePrefixes.Raw16:
			case TypePrefixes.Raw32:
			case TypePrefixes.Bin8:
			case TypePrefixes.Bin16:
			case TypePrefixes.Bin32:
			case TypePrefixes.Ext8:
			case TypePrefixes.Ext16:
			case TypePrefixes.Ext32:
			case TypePrefixes.FixExt1:
			case TypePrefixes.FixExt2:
			case TypePrefixes.FixExt4:
			case TypePrefixes.FixExt8:
			case TypePrefixes.FixExt16:
				{
					byte[] bin = new byte[ reader.Length ];
					reader.ReadValueRaw( bin, 0, bin.Length );
					return bin;
				}
			default:
				throw new FormatException( "MessagePack str or bin expected, found " + reader.Type );
			}
		}

		private static uint ArrayLength( MsgPackReader reader )
		{
			if( reader.Type != TypePrefixes.FixArray && reader.Type != TypePrefixes.Array16 && reader.Type != TypePrefixes.Array32 )
				throw new FormatException( "MessagePack array expected, found " + reader.Type );
			return reader.Length;
		}

		private static uint MapLength( MsgPackReader reader )
		{
			if( reader.Type != TypePrefixes.FixMap && reader.Type != TypePrefixes.Map16 && reader.Type != TypePrefixes.Map32 )
				throw new FormatException( "MessagePack map expected, found " + reader.Type );
			return reader.Length;
		}
		#endregion
	}
}
