/*
 * Starts, stops and queries a background updater per ILicenseServices instance; Stop has a second
 * form that takes an IPrimaryStore.
 */
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface IBackgroundUpdateManager
    {
        bool Start(ILicenseServices services);
        bool Stop(ILicenseServices services);
        bool Stop(IPrimaryStore store);
        bool IsRunning(ILicenseServices services);
    }
}
