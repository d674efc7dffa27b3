/*
 * Names where a license applies: the main poller only, any polling engine, or the website.
 */
namespace ValteMex.Orion.Core.Common
{
    public enum LicensedArea
    {
        MainPollerOnly = 0,
        AnyPollingEngine = 1,
        Website = 2,
    }
}
