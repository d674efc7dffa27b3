/*
 * Two int-backed license contexts: full is 0, and free poller follows implicitly as 1.
 */
namespace ValteMex.Orion.Feature.Client.Service
{
    public enum OrionServerLicenseContext : int
    {
        FullLicenseContext = 0,

        FreePollerLicenseContext
    }
}
