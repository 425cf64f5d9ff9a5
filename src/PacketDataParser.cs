/*
 * Converts packets to and from the Base64 text sent over the socket, using JSON or MessagePack
 * depending on NetworkConfig.SocketUseMessagePack, with encryption when a key is given. Receiving
 * takes two stages. CmdParse decodes a message, reads only its command key into a SocketResponse
 * and keeps the decoded body in m_data; Parse later turns that body into a typed PacketBase. The
 * ParseByThread, GetCmdByThread and GetSendData entry points queue work on the PacketDataParser
 * worker when threading is enabled and the socket is connected. Otherwise they run the synchronous
 * method and call back at once.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using MsgPack;
using MiniJSON;

/// <summary>
/// サーバーと通信するために必要な形式への変換を行います.
/// SocketResponseにコマンドとデータが分かれて格納されます.
/// </summary>
public static class PacketDataParser
{
    /// <summary>
    /// サーバから返されるデータをパースします.
    /// </summary>
    /// <param name="raw_data">Raw_data.</param>
    /// <param name="type">Type.</param>
    /// <param name="callback">Callback.</param>
    public static void ParseByThread( object raw_data, Type type, PacketParseEndCallback callback )
    {
        // Both conditions must hold for the worker path; the callback then arrives later through
        // PacketDataThread instead of before this method returns.
        if( NetworkConfig.UsePacketParseThread && Singleton< NetworkManager >.GetInstance().SocketConnection == true )
        {
            PacketDataThread th = WorkerThread.Create( eThreadType.PacketDataParser ) as PacketDataThread;
            th.Set( type, raw_data, callback );
        }
        else
        {
            PacketBase packet = Parse( type, raw_data );
            if( callback != null )
                callback( packet );
        }
    }
    
    /// <summary>
    /// サーバから返されるデータをパースします.
    /// </summary>
    /// <returns>The handle.</returns>
    /// <param name="type">Type.</param>
    /// <param name="data">Data.</param>
    public static PacketBase Parse( Type type, object raw_data )
    {
        PacketBase packet = null;
        if( NetworkConfig.SocketUseMessagePack == false )
        {
            // In JSON mode raw_data is expected to be the dictionary CmdParse stored, which fills
            // a new instance of type; type needs a parameterless constructor.
            packet = Activator.CreateInstance( type ) as PacketBase;
            Json.ToObject( packet, raw_data );
        }
        else
        {
            ObjectPacker pack = new ObjectPacker();
            // In MessagePack mode raw_data is expected to be the byte array CmdParse stored in
            // m_data.
            packet = pack.Unpack( type, raw_data as byte[] ) as PacketBase;
        }
        return packet;
    }
    
    /// <summary>
    /// コマンドをパースします(レスポンス処理).
    /// </summary>
    /// <param name="data">Data.</param>
    public static void GetCmdByThread( object data, string private_key, PacketParseEndCallback callback )
    {
        if( NetworkConfig.UsePacketParseThread && Singleton< NetworkManager >.GetInstance().SocketConnection == true )
        {
            string din_data = data as string;
            // Empty input is answered at once with a null result instead of queuing a task.
            if( din_data == null || din_data == string.Empty )
            {
                Debug.LogWarning( "Receive null socket data" );
                callback( null );
                return;
            }
            
            // 他はすべてスレッドで実装
            PacketDataThread th = WorkerThread.Create( eThreadType.PacketDataParser ) as PacketDataThread;
            th.SetForParseCmd( data, private_key, callback );
        }
        else
        {
            SocketResponse response = GetCmd( data, private_key );
            if( callback != null )
                callback( response );
        }
    }
    
    /// <summary>
    /// コマンドをパースします(レスポンス処理).
    /// </summary>
    /// <param name="data">Data.</param>
    public static SocketResponse GetCmd( object data, string private_key )
    {
        string din_data = data as string;
        if( din_data == null || din_data == string.Empty )
        {
            DebugUtils.Assert( false, "Receive null socket data" );
            return null;
        }
        
        SocketResponse response = null;
        // CmdParse does not set the raw text, so it is attached here; a null result from a failed
        // parse is passed through unchanged.
        response = CmdParse( data, private_key );
        if( response != null )
            response.m_original_data = din_data;
        return response;
    }
    
    /// <summary>
    /// 送信用の文字列に変換します.
    /// </summary>
    /// <returns>The send format.</returns>
    /// <param name="data">Data.</param>
    /// <param name="key">Key.</param>
    public static void GetSendData( PacketBase data, string key, Action< string > callback )
    {
        if( NetworkConfig.UsePacketParseThread && Singleton< NetworkManager >.GetInstance().SocketConnection == true )
        {
            PacketDataThread th = WorkerThread.Create( eThreadType.PacketDataParser ) as PacketDataThread;
            // The worker hands back an object, so it is cast back to string before reaching the
            // caller.
            th.SetForSendFormat( data, key, ( ret )=>
                                 {
                string send_data = ret as string;
                if ( callback != null )
                    callback( send_data );
            } );
        }
        else
        {
            string send_data = SendFormat( data, key );
            if ( callback != null )
                callback( send_data );
        }
    }
    
    /// <summary>
    /// 送信用の文字列に変換します.
    /// </summary>
    /// <returns>The send format.</returns>
    /// <param name="data">Data.</param>
    /// <param name="key">Key.</param>
    public static string SendFormat( PacketBase data, string key )
    {
        string send_data = string.Empty;
        byte[] byte_array = null;
        CryptUtil crypt = new CryptUtil( key );
        
        if( NetworkConfig.SocketUseMessagePack == false )
        {
            // Both formats end as bytes, so the same Base64 step below serves either one.
            byte_array = Encoding.UTF8.GetBytes( data.GetJson() );
         }
        else
        {
            ObjectPacker pack = new ObjectPacker();
            byte_array = pack.Pack( data );
        }
        
        // 暗号化キーの設定がある場合、暗号化する
        if( string.IsNullOrEmpty( key ) == false )
        {
            // With a key, CryptUtil produces the Base64 text, and CmdParse reverses it with
            // DecodeFromBase64 when its own key is non-empty.
            send_data = crypt.EncodeToBase64( byte_array );
        }
        else
        {
            // Without a key the bytes are only Base64 encoded, e.g. the UTF-8 bytes of {} become
            // e30=.
            send_data = Convert.ToBase64String( byte_array );
        }
        
        return send_data;
    }
    
    /// <summary>
    /// コマンドをパースします(レスポンス処理).
    /// </summary>
    /// <returns>The cmd.</returns>
    /// <param name="data">Data.</param>
    public static SocketResponse CmdParse( object data, string private_key )
    {
        string din_data = data as string;
        
        SocketResponse response = new SocketResponse();
        
        // Any failure inside, such as bad Base64, failed decryption, a body that is not a JSON
        // object or a missing cmdKey entry, is caught and the result becomes null.
        try
        {
            if( NetworkConfig.SocketUseMessagePack == false )
            {
                string create_data = string.Empty;
                
                // 暗号化キーの設定がある場合、複合化する
                if( string.IsNullOrEmpty( private_key ) == false )
                {
                    CryptUtil crypt = new CryptUtil( private_key );
                    byte[] byte_data = crypt.DecodeFromBase64( din_data );
                    create_data = Encoding.UTF8.GetString( byte_data );
                }
                else
                {
                    byte[] byte_data = Convert.FromBase64String( din_data );
                    create_data = Encoding.UTF8.GetString( byte_data );
                }
                
                Dictionary< string, object > dict = Json.Deserialize( create_data ) as Dictionary< string, object >;
                // The whole dictionary, cmdKey included, is kept as m_data for the later Parse
                // call.
                response.m_cmd = dict[ "cmdKey" ] as string;
                response.m_data = dict;
            }
            else
            {
                byte[] byte_data = null;
                
                // 暗号化キーの設定がある場合、複合化する
                if( string.IsNullOrEmpty( private_key ) == false )
                {
                    CryptUtil crypt = new CryptUtil( private_key );
                    byte_data = crypt.DecodeFromBase64( din_data );
                }
                else
                {
                    byte_data = Convert.FromBase64String( din_data );
                }
                
                ObjectPacker pack = new ObjectPacker();
                // Unpacking as the base type only serves to read cmdKey; the raw bytes are kept
                // instead of this object so Parse can unpack them again as the concrete type.
                PacketBase packet = pack.Unpack< PacketBase >( byte_data );
                response.m_cmd = packet.cmdKey;
                response.m_data = byte_data;
            }
        }
        catch( Exception )
        {
            response = null;
        }
        
        return response;
    }
}
