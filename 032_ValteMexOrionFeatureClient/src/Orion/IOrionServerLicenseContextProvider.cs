/*
 * Declares a source for the current server's license context, either full or free poller.
 */
using ValteMex.Orion.Feature.Client.Service;

#nullable enable

namespace ValteMex.Orion.Feature.Client.Orion
{
    internal interface IOrionServerLicenseContextProvider
    {
        OrionServerLicenseContext GetCurrentOrionServerLicenseContext();
    }
}
