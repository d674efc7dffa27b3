/*
 * Selects, from a set of package references, those listed in the FreePollerPackages.AllPackages
 * lookup at or above the listed version. The selection is then passed to the injected
 * license-feature filter for further narrowing. GetFreePollerAllowedPackages logs both the
 * intermediate and final lists at debug level and returns the filter's result unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateEngine
{
    public class FreePollerPackagesFilter : IFreePollerPackagesFilter
    {
        private readonly IFreePollerLicenseFeatureFilter freePollerLicenseFeatureFilter;
        private readonly ILogger logger;
        
        public FreePollerPackagesFilter(IFreePollerLicenseFeatureFilter freePollerLicenseFeatureFilter, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(freePollerLicenseFeatureFilter, nameof(freePollerLicenseFeatureFilter));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.freePollerLicenseFeatureFilter = freePollerLicenseFeatureFilter;
            // The logger is created for the runtime type, so a subclass logs under its own type.
            this.logger = loggerFactory(GetType());
        }

        public List<PackageReference> GetFreePollerAllowedPackages(IEnumerable<PackageReference> products)
        {
            var freePollerPackages = products.Where(IsFreePollerSupported).ToList();

            logger.Debug($"Free Poller available packages: {string.Join(",", freePollerPackages.ToNameVersionString())}");
            
            var result = freePollerLicenseFeatureFilter.FilterNonFreePollerLicenseFeatureProducts(freePollerPackages);

            logger.Debug($"Free poller filtered packages: {string.Join(",", result.ToNameVersionString())}");
            
            return result;
        }

        private static bool IsFreePollerSupported(PackageReference packageReference)
        {
            // A package passes only when its name is a key in the lookup and its own version is at
            // least the listed one; a listed 2.0 admits 2.0 and 2.1 but rejects 1.9.
            return FreePollerPackages.AllPackages.TryGetValue(packageReference.Name, out var version) && version <= packageReference.Version;
        }
    }
}
