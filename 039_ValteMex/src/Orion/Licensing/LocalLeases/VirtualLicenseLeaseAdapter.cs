/*
 * Fills in the required website and polling engine features on a license snapshot that is both
 * virtual and an additional blanket, when it lacks them. AdaptLicense collects the absent features
 * from GetMissingRequiredFeatures. It then replaces the snapshot's Features with those features
 * followed by the existing ones.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// This class encapsulates logic to adjust generated virtual license lease
    /// with correct license keys.
    /// </summary>
    class VirtualLicenseLeaseAdapter : ILicenseLeaseAdapter
    {
        /// <summary>
        /// Returns true only when the snapshot was changed. A license that fails either check, or
        /// already holds both features, is left untouched.
        /// </summary>
        public bool AdaptLicense(LicenseDetail licenseSnapshot)
        {
            if (!KnownLicenses.IsVirtualLicense(licenseSnapshot) || !KnownLicenses.IsAdditionalBlanket(licenseSnapshot))
                return false;

            var missingFeatures = GetMissingRequiredFeatures(licenseSnapshot).ToList();
            
            if (!missingFeatures.Any())
                return false;

            // The missing features come first, then the original list in its order; with only the
            // poller absent, PollingEngine precedes the prior features.
            missingFeatures.AddRange(licenseSnapshot.Features);

            licenseSnapshot.Features = new ReadOnlyCollection<LicenseFeature>(missingFeatures);
            return true;
        }

        /// <summary>
        /// Yields at most two features, each with value 1, in a fixed order: website, then polling
        /// engine.
        /// </summary>
        private static IEnumerable<LicenseFeature> GetMissingRequiredFeatures(ILicenseDetail licenseSnapshot)
        {
            if (!KnownLicenses.HasWebsiteFeature(licenseSnapshot))
                yield return new LicenseFeature("Core.FeatureManager.Features.Website", 1);

            if (!KnownLicenses.HasPollerFeature(licenseSnapshot))
                yield return new LicenseFeature("Core.FeatureManager.Features.PollingEngine", 1);
        }
    }
}
