/*
 * Decides how a WebSocket error code ends the connection: either silently, or after the player
 * confirms a system dialog. Either way the socket ends up with its code cleared and Close called,
 * through HandleWebSocket.
 */
using UnityEngine;

public class WebSocketErrorHandle
{
    /// <summary>
    /// ハンドル
    /// </summary>
    /// <param name="error_code"></param>
    public static void Handle( eWebSocketCode error_code, string error_message, WebSocket socket )
    {
        // 変なところから通知が入っている、一度止まろうか
        socket.SetUpdateFlag( false );

        switch( error_code )
        {
            // データの中身がない際は、そのまま処理を続ける
            // ※StatusCode 500で来た際にサーバーからはデータは帰ってこない
            case eWebSocketCode.Code_0:
            // Code_0 and Code_1000 with an empty message close without a dialog; with a message
            // they fall through to the dialog.
            case eWebSocketCode.Code_1000:
                {
                    if( string.IsNullOrEmpty( error_message ) == true )
                    {
                        HandleWebSocket( error_code, socket );
                        return;
                    }
                } break;
        }

        // 内部エラーはここでメッセージボックスが表示されて、処理が終わる
        string title   = string.Empty;
        string message = string.Empty;
        string ok      = string.Empty;
        string no      = string.Empty;

        GetErrorDialogMessage( error_code, ref title, ref message, ref ok, ref no );
        
        if( string.IsNullOrEmpty( message) == true )
            message = error_message;

        // The dialog result is ignored, so any answer closes the socket.
        Singleton<SceneManager>.GetInstance().RequestSystemDialog( ( result )=>
        {
            HandleWebSocket( error_code, socket );
        } , title, message, ok, no );
    }

    // エラー内容の表示
    public static void GetErrorDialogMessage( eWebSocketCode error_code, ref string title, ref string message, ref string ok, ref string no ) 
    {
        title = string.Empty;
        message = "通信環境が不安定なため、\n";
        message += "通信が切断されました";
        
        ok = "OK";
        no = null;
    }

    // 独自の処理
    private static void HandleWebSocket( eWebSocketCode error_code, WebSocket socket )
    {
        if( socket != null )
        {
            // Resetting the code first means the error no longer reads as pending; Close then
            // stops updates and destroys the socket object.
            socket.ClearCodeMessage();
            socket.Close();
        }
    }
}
