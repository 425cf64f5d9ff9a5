// Stand-in for MiniJSON (MiniJSON.Json, with the object-mapping calls ToObject / ToObjectArray that the
// scripts use): every call hands on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Public fields and read/write properties, names as the data classes write them.
		private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions
		{
			IncludeFields = true,
			IgnoreReadOnlyProperties = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,	// non-ASCII text as it is, as MiniJSON writes it
		};

		/// <summary>
		/// JSON text to Dictionary&lt;string,object&gt; / List&lt;object&gt; / string / long / double / bool / null.
		/// Text that is not JSON gives null.
		/// </summary>
		public static object Deserialize( string json )
		{
			if( json == null )
				return null;

			try
			{
				using( JsonDocument doc = JsonDocument.Parse( json ) )
				{
					return ToPlain( doc.RootElement );
				}
			}
			catch( JsonException )
			{
				return null;
			}
		}

		private static object ToPlain( JsonElement e )
		{
			switch( e.ValueKind )
			{
			case JsonValueKind.Object:
				{
					Dictionary< string, object > dict = new Dictionary< string, object >();
					foreach( JsonProperty p in e.EnumerateObject() )
					{
						dict[ p.Name ] = ToPlain( p.Value );
					}
					return dict;
				}
			case JsonValueKind.Array:
				{
					List< object > list = new List< object >();
					foreach( JsonElement item in e.EnumerateArray() )
					{
						list.Add( ToPlain( item ) );
					}
					return list;
				}
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				{
					long l;
					if( e.TryGetInt64( out l ) )
						return l;
					return e.GetDouble();
				}
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		/// <summary>
		/// An object (data class, dictionary, list, value) to JSON text.
		/// </summary>
		public static string Serialize( object obj )
		{
			if( obj == null )
				return "null";
			return JsonSerializer.Serialize( obj, obj.GetType(), s_options );
		}

		/// <summary>
		/// Fills target from the result of Deserialize (a Dictionary&lt;string,object&gt;): each key sets the public
		/// field or property of that name; keys without one are skipped, members without a key keep their value.
		/// </summary>
		public static void ToObject( object target, object json )
		{
			IDictionary< string, object > dict = json as IDictionary< string, object >;
			if( target == null || dict == null )
				throw new FormatException( "JSON object expected" );

			Type type = target.GetType();
			foreach( KeyValuePair< string, object > pair in dict )
			{
				FieldInfo field = type.GetField( pair.Key, BindingFlags.Public | BindingFlags.Instance );
				if( field != null && !field.IsInitOnly )
				{
					field.SetValue( target, Convert( pair.Value, field.FieldType ) );
					continue;
				}

				PropertyInfo prop = type.GetProperty( pair.Key, BindingFlags.Public | BindingFlags.Instance );
				if( prop != null && prop.CanWrite && prop.GetIndexParameters().Length == 0 )
				{
					prop.SetValue( target, Convert( pair.Value, prop.PropertyType ) );
				}
			}
		}

		/// <summary>
		/// The result of Deserialize (a List&lt;object&gt;) to an array type T, e.g. ToObjectArray&lt;Info[]&gt;( json ).
		/// </summary>
		public static T ToObjectArray< T >( object json )
		{
			return (T)Convert( json, typeof( T ) );
		}

		private static object Convert( object value, Type type )
		{
			if( value == null )
				return type.IsValueType ? Activator.CreateInstance( type ) : null;
			return JsonSerializer.SerializeToElement( value, s_options ).Deserialize( type, s_options );
		}
	}
}
