/*
 * Contract with a single boolean check, IsOfflineBundle, taking no input.
 */
namespace ValteMex.Administration.Common.Installer
{
    public interface IOfflineBundleDetector
    {
        bool IsOfflineBundle();
    }
}
