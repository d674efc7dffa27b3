/*
 * Ties cache expiration to license lease changes. The constructor subscribes Expire to the
 * watcher, so each change notification swaps the inner ExpirationTokenProvider's source and
 * signals every token it issued earlier. GetToken and Expire both delegate to that inner provider,
 * which this class creates and disposes itself.
 */
using Microsoft.Extensions.Primitives;
using ValteMex.Logging;
using ValteMex.Orion.Feature.Client.Licensing;
using System;

#nullable enable

namespace ValteMex.Orion.Feature.Client.Caching
{
    internal class LicenseLeaseExpirationTokenProvider : IExpirationTokenProvider
    {
        private static readonly Log Log = new Log();

        private readonly IDisposable _licenseLeaseChangeSubscription;
        private readonly ExpirationTokenProvider _expirationTokenProvider = new ExpirationTokenProvider();

        public LicenseLeaseExpirationTokenProvider(ILicenseLeaseChangeWatcher licenseLeaseChangeWatcher)
        {
            if (licenseLeaseChangeWatcher == null)
                throw new ArgumentNullException(nameof(licenseLeaseChangeWatcher));

            // The subscription is held until Dispose, where it is released after the inner
            // provider.
            _licenseLeaseChangeSubscription = licenseLeaseChangeWatcher.Subscribe(Expire);
        }

        public IChangeToken GetToken()
        {
            return _expirationTokenProvider.GetToken();
        }

        public void Expire()
        {
            Log.Verbose("Feature client cache - expiration token expired by license");
            _expirationTokenProvider.Expire();
        }

        public void Dispose()
        {
            _expirationTokenProvider.Dispose();
            _licenseLeaseChangeSubscription.Dispose();
        }
    }
}
