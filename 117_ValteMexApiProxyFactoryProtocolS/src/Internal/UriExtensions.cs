/*
 * Replaces a URI's host only when the current host matches case-insensitively; scheme, port, path
 * and query are carried over.
 */
using System;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Internal
{
    internal static class UriExtensions
    {
        public static Uri ReplaceHost(this Uri uri, string hostToReplace, string newHost)
        {
            // A null or relative URI, a non-matching host or a blank replacement all return the
            // input unchanged instead of throwing.
            if (uri == null || !uri.IsAbsoluteUri || !uri.Host.Equals(hostToReplace, StringComparison.OrdinalIgnoreCase) || string.IsNullOrWhiteSpace(newHost))
            {
                return uri;
            }
            
            var uriBuilder = new UriBuilder(uri)
            {
                Host = newHost
            };

            return uriBuilder.Uri;
        }
    }
}
