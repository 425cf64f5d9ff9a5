/*
 * Logs WebSocket open, close and error events to SocketStateLog.txt, adding the code and message
 * only when they are given.
 */
using UnityEngine;

public class SocketStateLogger : Logger {
    public enum State {
        Open,
        Close,
        Error,
    };
    
    public SocketStateLogger() : base() {
        m_file = "SocketStateLog.txt";
    }
    
    public void AddLog(State state, int? code_no = null, string message = null) {
        var log = "WebSocket state: " + state.ToString();
        if (code_no.HasValue) {
            // Zero is a valid code and is still printed, since only a missing value is skipped.
            log += "\nWebSocket code: " + code_no.Value + "\n";;
        }
        if (message != null) {
            log += "WebSocket message: " + message;
        }
        
        Add(log);
    }
}
