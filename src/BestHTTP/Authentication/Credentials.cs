using System;
using BestHTTP.Authentication;

namespace BestHTTP.Authentication
{
    /// <summary>
    /// Base class for different authentication methods.
    /// </summary>
    public sealed class Credentials
    {
        /// <summary>
        /// Constructor where the type is unknown, and the plugin must detect it
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public Credentials(string userName, string password)
            : this(AuthenticationTypes.Unknown, userName, password)
        {
        }

        /// <summary>
        /// Full constructor.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            // The two-argument constructor passes Unknown here, and the plugin must then detect
            // the scheme.
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }

        /// <summary>
        /// All three values are fixed at construction, so changing any of them needs a new
        /// instance.
        /// </summary>
        public AuthenticationTypes Type { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
    }
}
