// Stand-in for BestHTTP (BestHTTP.HTTPResponse): the status line of the server's answer.
using System.Net;
using System.Net.Http;

namespace BestHTTP
{
	public class HTTPResponse
	{
		public int StatusCode { get; private set; }

		/// <summary>The reason phrase, e.g. "Not Found".</summary>
		public string Message { get; private set; }

		public HTTPResponse( int status_code )
		{
			StatusCode = status_code;
			using( HttpResponseMessage msg = new HttpResponseMessage( (HttpStatusCode)status_code ) )
			{
				Message = msg.ReasonPhrase;
			}
		}
	}
}
