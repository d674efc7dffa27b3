/*
 * Reads the local lease package on every call, with no caching, so the chosen context follows
 * lease changes, and logs that choice at debug level.
 */
namespace ValteMex.Orion.Feature.Client.Orion
{
    using System;
    using System.Linq;
    using Service;

    /// <summary>
    /// Returns the full license context when any local lease is for product "Core"; otherwise it
    /// returns the free-poller context.
    /// </summary>
    internal class AdditionalPollerOrionLicenseContextProvider : IOrionServerLicenseContextProvider
    {
        private readonly ValteMex.Orion.Licensing.LocalLeases.ILocalLeaseReader _localLeaseReader;

        private static readonly ValteMex.Logging.Log _log = new ValteMex.Logging.Log();

        public AdditionalPollerOrionLicenseContextProvider(ValteMex.Orion.Licensing.LocalLeases.ILocalLeaseReader localLeaseReader)
        {
            _localLeaseReader = localLeaseReader ?? throw new ArgumentNullException(nameof(localLeaseReader));
        }

        /// <summary>
        /// Implemented explicitly, so it can be called only through the
        /// IOrionServerLicenseContextProvider interface.
        /// </summary>
        OrionServerLicenseContext IOrionServerLicenseContextProvider.GetCurrentOrionServerLicenseContext()
        {
            // The product name match is exact and case-sensitive, and a package with no leases
            // yields the free-poller context.
            OrionServerLicenseContext licenseContext = _localLeaseReader
                .GetLocalLeasePackage()
                .Leases
                .Any(x => x.License.ProductName == "Core")
                ? OrionServerLicenseContext.FullLicenseContext
                : OrionServerLicenseContext.FreePollerLicenseContext;
            
            _log.DebugFormat("Detected applicable license context: {0}", licenseContext);
            return licenseContext;
        }
    }
}
