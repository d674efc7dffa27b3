using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.UpdateEngine
{
    /// <summary>
    /// Determines what packages need to be applied on scalability engine when free poller license is used 
    /// </summary>
    public static class FreePollerPackages
    {
        /// <summary>
        /// These products do not need a free poller license feature, only versions
        /// </summary>
        public static readonly Dictionary<string, Version> MinimumFreePollerCompatibleProducts = new Dictionary<string, Version>
        {
            { "SRM", Version.Parse("6.0.0.0") },
            { "VMAN", Version.Parse("6.0.0.0") },
            { "OrionLogManager", Version.Parse("1.1.1.0") },
            { "VMANWITHVMWAREEVENTS", Version.Parse("8.4.0.8695") },
            { "SCM", Version.Parse("2.0.0.11242") },
            { "PlatformOnly", Version.Parse("2019.4.0.0") }
        };

        /// <summary>
        /// These products do need a free poller license feature.
        /// </summary>
        public static readonly Dictionary<string, Version> MinimumFreePollerLicensedCompatibleProducts = new Dictionary<string, Version>
        {
            { "SAM", Version.Parse("6.9.1.6603") }
        };

        /// <summary>
        /// Only poller components
        /// </summary>
        public static readonly Dictionary<string, Version> MinimumFreePollerCompatibleComponents = new Dictionary<string, Version>
        {
            { "ORIONPLATFORM", Version.Parse("2017.1.0.0") }
        };

        /// <summary>
        /// Keys are case-insensitive, so "orionplatform" finds "ORIONPLATFORM". Union compares
        /// whole key/value pairs, so one key given different versions in two tables makes
        /// ToDictionary throw while the class initialises.
        /// </summary>
        public static readonly Dictionary<string, Version> AllPackages =
            MinimumFreePollerCompatibleProducts.Union(MinimumFreePollerCompatibleComponents)
                .Union(MinimumFreePollerLicensedCompatibleProducts)
                .ToDictionary(k => k.Key, v => v.Value, StringComparer.InvariantCultureIgnoreCase);
    }
}
