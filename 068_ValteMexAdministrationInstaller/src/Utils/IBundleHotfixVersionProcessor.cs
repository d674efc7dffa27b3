/*
 * Contract that takes an install-and-update state and returns it with a bundle hotfix display
 * version added.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Installer.Utils
{
    public interface IBundleHotfixVersionProcessor
    {
        InstallAndUpdateState AddBundleHotfixDisplayVersion(InstallAndUpdateState installAndUpdateState);
    }
}
