/*
 * Declares one collection of recovery data from install chain items.
 */
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.DataProviders.Recovery
{
    public interface IInstallationRecoveryDataCollector
    {
        /// <summary>
        /// The uninstall array defaults to null, so callers with nothing to uninstall can omit it,
        /// and implementations must accept null.
        /// </summary>
        InstallerRecoveryData GetData(InstallChainItem[] installationItems, InstallChainItem[] unInstallationItems = null);
    }
}
