/*
 * Picks the license context provider from the installation's package type: additional pollers get
 * the lease-based provider, and every other type gets the one that always returns the full
 * context. The package type is read once in the constructor, while each GetLicenseContextProvider
 * call builds a new provider.
 */
namespace ValteMex.Orion.Feature.Client.Orion
{
    using System;
    using Core.Common;
    using ValteMex.Orion.Licensing.LocalLeases;

    internal class OrionServerLicenseContextProviderFactory
    {
        private readonly PackageType _packageType;
        private readonly ILocalLeaseReader _localLeaseReader;


        internal OrionServerLicenseContextProviderFactory(IOrionPackageTypeProvider orionPackageTypeProvider, ILocalLeaseReader localLeaseReader)
        {
            _localLeaseReader = localLeaseReader ?? throw new ArgumentNullException(nameof(localLeaseReader));
            
            if (orionPackageTypeProvider == null)
                throw new ArgumentNullException(nameof(orionPackageTypeProvider));

            _packageType = orionPackageTypeProvider.GetOrionPackageType();
        }

        public IOrionServerLicenseContextProvider GetLicenseContextProvider()
        {
            return _packageType == PackageType.AdditionalPoller
                ? new AdditionalPollerOrionLicenseContextProvider(_localLeaseReader)
                : new DefaultOrionServerLicenseContextProvider() as IOrionServerLicenseContextProvider;
        }
    }
}
