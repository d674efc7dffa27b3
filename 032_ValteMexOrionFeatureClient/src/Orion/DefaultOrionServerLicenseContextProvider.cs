/*
 * Always returns the full license context, whatever the installation or its leases.
 */
namespace ValteMex.Orion.Feature.Client.Orion
{
    using Service;

    internal class DefaultOrionServerLicenseContextProvider : IOrionServerLicenseContextProvider
    {
        public OrionServerLicenseContext GetCurrentOrionServerLicenseContext()
        {
            return OrionServerLicenseContext.FullLicenseContext;
        }
    }
}
