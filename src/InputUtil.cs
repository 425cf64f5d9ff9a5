/*
 * Validates and pads text typed by the user. Each check first strips every '|' character through
 * GetInputString, then tests characters before length. A string failing both tests therefore
 * reports InvalidChara or WhiteSpace rather than InvalidLength.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;

public static class InputUtil
{
	public static string GetInputString( string text )
	{
		text = text.Replace( "|", string.Empty );
		return text;
	}

	public static eInputStatus CheckPasswordCode( string text , int min_length , int max_length )
	{
		eInputStatus eRet = eInputStatus.Ok;
		text = GetInputString( text );
		if( !Regex.Match( text, "^[a-zA-Z0-9]+$" ).Success )
		{
			eRet = eInputStatus.InvalidChara;
		}
		else if( text.Length < min_length || max_length < text.Length)
		{
			eRet = eInputStatus.InvalidLength;
		}
		return eRet;
	}

	public static eInputStatus CheckNumberCode( string text , int min_length , int max_length )
	{
		eInputStatus eRet = eInputStatus.Ok;
		text = GetInputString( text );
		int number;

		// Accepts whatever int.TryParse accepts, so a sign counts toward the length: "-12" passes
		// with length 3, and values outside int range fail as InvalidChara.
		if( int.TryParse( text , out number ) == false )
		{
			eRet = eInputStatus.InvalidChara;
		}
		else if( text.Length < min_length || max_length < text.Length)
		{
			eRet = eInputStatus.InvalidLength;
		}

		return eRet;
	}

	

	public static eInputStatus CheckTextCode( string text , int min_length , int max_length )
	{
		eInputStatus eRet = eInputStatus.Ok;
		text = GetInputString( text );
		if ( string.IsNullOrEmpty(text) || text.Trim().Length == 0) 
		{
			return eInputStatus.WhiteSpace;
		}
		if( text.Contains( " " ) || text.Contains( "　" ) )
		{
			return eInputStatus.WhiteSpace;
		}
		if( text.Length < min_length || max_length < text.Length)
		{
			return eInputStatus.InvalidLength;
		}
		return eRet;
	}

	public static string SupplyNumberLength( string text , int digit )
	{
		int number;
		if( int.TryParse( text , out number ) == false )
		{
			text = "0";
		}
		// Left-pads with zeros up to digit characters, and unparsable text becomes "0" first. So
		// "ab" with digit 3 gives "000", while longer text is left as is.
		for( int idx = text.Length ; idx < digit ; idx++ )
		{
			text = "0" + text;
		}

		return text;
	}
}
