using System.Collections.Generic;

using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Implements a priority over Hybrid Cloud Observability (HCO) license SKUs. Observability Advanced takes priority
    /// over Observability Essentials, while the Scalability addon takes priority in case of duplicates.
    /// </summary>
    public class HCOLicenseComparer : IComparer<ILicenseDetail>
    {
        /// <summary>
        /// Observability licenses sort after all others; between them Advanced sorts after
        /// Essentials, and on the same base the Scalability addon sorts after the plain license.
        /// </summary>
        public int Compare(ILicenseDetail x, ILicenseDetail y)
        {
            // A null paired with a non-observability license is dereferenced here and throws; only
            // two nulls are treated as equal.
            if (x == null && y == null || !x.IsObservabilityLicense() && !y.IsObservabilityLicense())
            {
                return 0;
            }

            // The non-observability or null side sorts first.
            if (x == null || !x.IsObservabilityLicense())
            {
                return -1;
            }
            if (y == null || !y.IsObservabilityLicense())
            {
                return 1;
            }

            // compare Hybrid Cloud Observability Advanced and Essentials
            if (x.IsObservabilityAdvancedLicense() && y.IsObservabilityAdvancedLicense() ||
                x.IsObservabilityEssentialsLicense() && y.IsObservabilityEssentialsLicense())
            {
                if (x.IsScalabilityLicense() == y.IsScalabilityLicense())
                {
                    // Keep as-is ordering when both are the same license type and on the same base
                    return 0;
                }

                return x.IsScalabilityLicense() ? 1 : -1;
            }

            // Here one is Advanced and the other Essentials, so Advanced sorts after.
            return x.IsObservabilityAdvancedLicense() ? 1 : -1;
        }
    }
}
