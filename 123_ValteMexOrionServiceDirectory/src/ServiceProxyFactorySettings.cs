/*
 * Overrides the library's default retry timings with the ServiceProxySettings values, reading the
 * settings singleton again on each property access instead of caching.
 */
using System;
using ValteMex.ApiProxyFactory.ServiceDirectory;

namespace ValteMex.Orion.ServiceDirectory
{
    public class ServiceProxyFactorySettings : ServiceProxyFactorySettingsDefault
    {
        public override TimeSpan DefaultConnectionRetryTimeout => ServiceProxySettings.Instance.DefaultConnectionRetryTimeout;
        public override TimeSpan MaximumConnectionRetryTimeout => ServiceProxySettings.Instance.MaximumConnectionRetryTimeout;
        public override TimeSpan DefaultConnectionRetryAttemptDelay => ServiceProxySettings.Instance.DefaultConnectionRetryAttemptDelay;
    }
}
