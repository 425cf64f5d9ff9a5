/*
 * Contract for a WebSocket frame that reports its type and returns bytes from Get.
 */
namespace BestHTTP.WebSocket.Frames
{
	public interface IWebSocketFrameWriter
	{
		WebSocketFrameTypes Type { get; }

		byte[] Get();
	}
}
