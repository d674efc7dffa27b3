/*
 * Names the string keys for data provider configuration settings; each is static readonly, so it
 * is not a compile-time constant and cannot be a case label.
 */
namespace ValteMex.NTM.Topology.Calculation
{
    public static class KnownDataProviderConfigs
    {
        /// <summary>
        /// The key text AllowedIfTypes differs from the field name.
        /// </summary>
        public static readonly string AllowedInterfaceTypes = "AllowedIfTypes";
        public static readonly string ProvideAlternativeIPs = "ProvideAlternativeIPs";
        public static readonly string AllowedRouteTypes = "AllowedRouteTypes";
        public static readonly string StoreSingleLinkedSegments = "StoreSingleLinkedSegments";
        public static readonly string ComplementaryLinksSelectorL3 = "ComplementaryLinksSelectorL3";
        public static readonly string ComplementaryLinksSelectorL2 = "ComplementaryLinksSelectorL2";
    }
}
