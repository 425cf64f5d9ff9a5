using System;
using System.Collections.Generic;

namespace BestHTTP.Authentication
{
    /// <summary>
    /// Keep alive stored digest infos for successfully authenticated domains.
    /// </summary>
    internal static class DigestStore
    {
        /// <summary>
        /// Store all digests.
        /// </summary>
        private static Dictionary<string, Digest> Digests = new Dictionary<string, Digest>();

        /// <summary>
        /// Find and return with the stored digest infos for the given uri.
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static Digest Get(Uri uri)
        {
            Digest digest = null;
            
            // Digests are keyed by host only. The result is null when nothing is stored, and also
            // when the host's digest reports this uri as not protected.
            if (Digests.TryGetValue(uri.Host, out digest) && !digest.IsUriProtected(uri))
                return null;
            
            return digest;
        }
        
        /// <summary>
        /// Return with a new digest, or an already stored one.
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static Digest GetOrCreate(Uri uri)
        {
            Digest digest;
            // The host's stored digest is reused even if it does not protect this uri. A new one
            // is created only when the host is missing.
            if (!Digests.TryGetValue(uri.Host, out digest))
                Digests.Add(uri.Host, digest = new Digest(uri));

            return digest;
        }

        /// <summary>
        /// Remove a digest info from the store because it proved wrong.
        /// </summary>
        /// <param name="uri"></param>
        public static void Remove(Uri uri)
        {
            // This drops the whole host entry, and does nothing when the host is absent.
            Digests.Remove(uri.Host);
        }
    }
}
