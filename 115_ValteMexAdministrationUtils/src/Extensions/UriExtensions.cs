/*
 * Extracts a file name from a URI and rebuilds a URI on another host, using that file name as the
 * path. The Uri overload delegates to the string overload.
 */
using System;
using System.IO;

namespace ValteMex.Administration.Utils.Extensions
{
    public static class UriExtensions
    {
        public static string GetFileName(this Uri uri)
        {
            if (uri.IsAbsoluteUri)
            {
                return Path.GetFileName(uri.LocalPath);
            }

            // LocalPath is not available for relative URIs, so the whole relative string is
            // returned as the name.
            return uri.ToString();
        }

        public static bool TryFormatUri(this string uri, string host, string fileName, out string result)
        {
            if (string.IsNullOrEmpty(host))
            {
                result = uri;
                return false;
            }

            var newUriBuilder = new UriBuilder(host)
            {
                Path = fileName
            };

            result = newUriBuilder.Uri.AbsoluteUri;

            return true;
        }

        public static bool TryFormatUri(this Uri uri, string host, out Uri result)
        {
            var isFormated = uri.AbsoluteUri.TryFormatUri(host, uri.GetFileName(), out var updatedUri);
            // When host is empty, the original absolute URI comes back unchanged and false is
            // returned, but result is still assigned.
            result = new Uri(updatedUri);
            return isFormated;
        }
    }
}
