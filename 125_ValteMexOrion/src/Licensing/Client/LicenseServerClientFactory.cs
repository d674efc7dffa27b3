/*
 * Factory that hands out LicenseServer clients built by Create(), without a circuit breaker.
 */
using JetBrains.Annotations;

namespace ValteMex.Orion.Licensing.Client
{
    [UsedImplicitly]
    public class LicenseServerClientFactory : ILicenseServerClientFactory
    {
        public ILicenseServerClient Create()
        {
            return LicenseServer.Create();
        }
    }
}
