// Stand-in for BestHTTP (BestHTTP.HTTPRequest): the request behind a WebSocket, holding its Uri and the
// server's response.
using System;

namespace BestHTTP
{
	public class HTTPRequest
	{
		public Uri Uri { get; private set; }

		public HTTPResponse Response { get; internal set; }

		public HTTPRequest( Uri uri )
		{
			Uri = uri;
		}
	}
}
