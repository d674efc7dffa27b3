using System;

namespace ValteMex.Orion.ServiceDirectory
{
    internal static class UriExtensions
    {
        /// <summary>
        /// Swaps the host of an absolute URI when it matches the given host, ignoring case. A null
        /// or relative URI, a different host or a blank new host returns the input unchanged.
        /// </summary>
        public static Uri ReplaceHost(this Uri uri,
            string hostToReplace,
            string newHost)
        {
            if (uri == null ||
                !uri.IsAbsoluteUri ||
                !uri.Host.Equals(hostToReplace, StringComparison.OrdinalIgnoreCase) ||
                string.IsNullOrWhiteSpace(newHost))
            {
                return uri;
            }

            // UriBuilder carries over the scheme, port, path, query and fragment.
            var uriBuilder = new UriBuilder(uri) {Host = newHost};
            return uriBuilder.Uri;
        }
    }
}
