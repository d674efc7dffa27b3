/*
 * Builds URL prefixes that send links and images to a federated site. When federation is off, both
 * prefixes come back empty, so prepending one leaves a path unchanged.
 */
using System.Globalization;

using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.Core.Common.Federation
{
    public static class FederationUrlHelper
    {
        public const string FederationUrlPrefix = "/Server/";

        private static readonly string FederationUrlFormat = FederationUrlPrefix + "{0}";

        public static string GetLinkPrefix(int siteId)
        {
            return GetLinkPrefix(siteId.ToString());
        }

        public static string GetLinkPrefix(string siteId)
        {
            if (!SwisFederationInfo.IsFederationEnabled)
            {
                return string.Empty;
            }

            // For site 5 this yields "/Server/5".
            return string.Format(CultureInfo.InvariantCulture, FederationUrlFormat, siteId);
        }

        public static string GetImagePrefix(int siteId)
        {
            return GetImagePrefix(siteId.ToString());
        }

        public static string GetImagePrefix(string siteId)
        {
            if (!SwisFederationInfo.IsFederationEnabled)
            {
                return string.Empty;
            }

            // Builds on the link prefix, so site 5 gives "/Server/5/ImageHandler". The federation
            // check above is repeated here because without it a disabled federation would give
            // "/ImageHandler" instead of an empty string.
            return string.Format("{0}/ImageHandler", GetLinkPrefix(siteId));
        }
    }
}
