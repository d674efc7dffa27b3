/*
 * Declares creating recovery data from installation progress, with uninstallation progress
 * optional and null by default, and removing that data.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Recovery
{
    public interface IInstallationRecoveryDataWriter
    {
        void CreateData(InstallChainItem[] installationProgress, InstallChainItem[] unInstallationProgress = null);
        void RemoveData();
    }
}
