/*
 * Encrypts and decrypts byte arrays with Rijndael in CBC mode with PKCS7 padding, keyed by the
 * UTF-8 bytes of a string, and adds Base64 wrappers for text transport. The key's character count
 * sets both the key and block sizes, so a 16-character key gives 128 bits for each. With an empty
 * key, the Base64 methods pass data through without encryption.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using UnityEngine;

/// <summary>
/// 暗号化用のユーティリティクラス
/// </summary>
public class CryptUtil
{
    private int    m_block_size = 256;
	private int    m_bit_size   = 256;
    private string m_key        = string.Empty;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    private CryptUtil(){}
    public CryptUtil( string key ){
        if( !string.IsNullOrEmpty( key ) )
        {
            m_key	   = key;
			m_bit_size = key.Length  * 8;
            m_block_size = key.Length * 8;
        }
    }

	/// <summary>
	/// 符号化してデータをBASE64文字列にする
	/// </summary>
	public string EncodeToBase64( byte[] data )
	{
		if( ! string.IsNullOrEmpty( m_key ) )
		{
			data = Encode( data );
		}
		return Convert.ToBase64String( data );
	}

    /// <summary>
    /// 符号化
    /// </summary>
	public byte[] Encode( byte[] data )
	{
		RijndaelManaged rijndael = new RijndaelManaged();

		// RijndaelManagedオブジェクトのブロックサイズ、鍵のサイズ、初期化ベクトル (IV)、および秘密鍵を設定する 
		rijndael.BlockSize = m_block_size;
		rijndael.KeySize   = m_bit_size;
		rijndael.Mode      = CipherMode.CBC;
		rijndael.Padding   = PaddingMode.PKCS7;

		// IV (初期化ベクトル) で、アルゴリズムの開始ブロックを暗号化する 
		rijndael.GenerateIV();

		rijndael.Key = Encoding.UTF8.GetBytes( m_key );
		var iv = rijndael.IV;

		// A fresh random IV is prepended to the plaintext and encrypted along with it, so the
		// output starts with one extra block and the IV is not stored separately.
		var encryptData = iv.Concat( data ).ToArray();

		using ( var encryptor = rijndael.CreateEncryptor() )
		{
			try
			{
				return encryptor.TransformFinalBlock( encryptData, 0, encryptData.Length );
			}
			catch ( Exception )
			{
				// Failures are logged and turned into an empty array instead of being thrown.
				Debug.LogWarning( "fail to encrypt!!" );
				return new byte[0];
			}
		}
	}

	/// <summary>
	/// BASE64と符号化されたデータを文字列でかえす
	/// </summary>
	public byte[] DecodeFromBase64( string data )
	{
		byte[] enc_data = Convert.FromBase64String( data );
		if( ! string.IsNullOrEmpty( m_key ) )
		{
			enc_data = Decode( enc_data );
		}
		return enc_data;
	}

    /// <summary>
    /// 複合した後の文字列を返す
    /// </summary>
	public byte[] Decode( byte[] data )
	{
		// The IV length in bytes equals the block size set in the constructor, for example 32 for
		// a 32-character key.
		var iv_byte = m_bit_size / 8;

		var encryptData = data;
		var iv = new byte[iv_byte];
		for ( int i = 0; i < iv_byte; ++i )
		{
			iv[i] = encryptData[i];
		}

		// The first ciphertext block serves as the IV for the rest. In CBC each ciphertext block
		// is the chaining value for the next one, so this yields exactly the plaintext after the
		// prepended IV block.
		var encryptDatalist = new List<byte>( encryptData );
		for ( int i = 0; i < iv_byte; ++i )
		{
			encryptDatalist.RemoveAt( 0 );
		}

		encryptData = encryptDatalist.ToArray();

        var rijndael = new RijndaelManaged();
        // RijndaelManagedオブジェクトのブロックサイズ、鍵、初期化ベクトルを設定する 
        rijndael.BlockSize = m_block_size;
        rijndael.KeySize = m_bit_size;
		rijndael.IV = iv;
		rijndael.Key = Encoding.UTF8.GetBytes( m_key );
		rijndael.Mode = CipherMode.CBC;
        rijndael.Padding = PaddingMode.PKCS7;

		using ( var decryptor = rijndael.CreateDecryptor() )
		{
			try
			{
				return decryptor.TransformFinalBlock( encryptData, 0, encryptData.Length );
			}
			catch ( Exception )
			{
				Debug.LogWarning( "fail to decript!!" );
				return new byte[0];
			}
		}
	}

    /// <summary>
    /// Daldatraで使うUUindキーを符号化する
    /// </summary>
    /// <param name="uuid"></param>
    /// <returns></returns>
    static public string EncodeDaldatraUUID( string uuid ){
        // Returns the UUID unchanged.
        return uuid;
    }
}
