/*
 * Enums for the HTTP client's connection states, request methods, supported protocols and
 * authentication schemes.
 */
namespace BestHTTP
{
	internal enum HTTPConnectionStates
	{
		Initial = 0,
		Processing = 1,
		Redirected = 2,
		Upgraded = 3,
		WaitForProtocolShutdown = 4,
		WaitForRecycle = 5,
		Free = 6,
		Closed = 7,
	}

	public enum HTTPMethods
	{
		Get = 0,
		Head = 1,
		Post = 2,
		Put = 3,
		Delete = 4,
		Patch = 5,
	}

	internal enum SupportedProtocols
	{
		HTTP = 0,
		WebSocket = 1,
	}
}

namespace BestHTTP.Authentication
{
	public enum AuthenticationTypes
	{
		/// <summary>
		/// Unknown is zero, so it is the value of any uninitialized field of this type.
		/// </summary>
		Unknown = 0,
		Basic = 1,
		Digest = 2,
	}
}
