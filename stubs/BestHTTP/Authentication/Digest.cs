// Stand-in for BestHTTP (BestHTTP.Authentication.Digest): the digest authentication state of one host, as
// DigestStore keeps it.
using System;

namespace BestHTTP.Authentication
{
	public sealed class Digest
	{
		public Uri Uri { get; private set; }

		public Digest( Uri uri )
		{
			Uri = uri;
		}

		/// <summary>
		/// With no domain list from the server the protection space is the whole host (RFC 7616).
		/// </summary>
		public bool IsUriProtected( Uri uri )
		{
			return string.Equals( uri.Host, Uri.Host, StringComparison.OrdinalIgnoreCase );
		}
	}
}
