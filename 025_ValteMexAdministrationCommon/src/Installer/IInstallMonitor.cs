/*
 * Contract raising installation progress as an unsigned number and checking whether an
 * installation runs under a given process id.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstallMonitor
    {
        event InstallationChangedEventHandler InstallationProgressChanged;

        int StartInstallation();

        bool IsInstallationRunnning(int processId);
    }
}
