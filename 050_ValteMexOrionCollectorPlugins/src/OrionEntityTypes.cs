using System;

namespace ValteMex.Orion.Collector.Plugins
{
    /// <summary>
    /// Entity types used in Orion, which won't be changed due to localization or white lable feature
    /// </summary>
    public static class OrionEntityTypes
    {
        public const string VMHost = "Orion.VMHost";

        public const string UCS = "Orion.UCS";

        /// <summary>
        /// Comparison is case-insensitive, so "orion.ucs" matches too; null does not match.
        /// </summary>
        public static bool IsUCS(string entityType)
        {
             return string.Compare(entityType, OrionEntityTypes.UCS, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// returns true if entity type  is VIM (VMHost, VIM.Hosts or VIM.vCenters)
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static bool IsVIM(string entityType)
        {
            // Case-insensitive match against any of the three VIM entity types; null matches none.
            return string.Compare(entityType, OrionEntityTypes.VMHost, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                string.Compare(entityType, VIM.Hosts, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                string.Compare(entityType, VIM.VCenters, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        public static class VIM
        {
            public const string Hosts = "Orion.VIM.Hosts";
            public const string VCenters = "Orion.VIM.VCenters";
        }
    }
}
