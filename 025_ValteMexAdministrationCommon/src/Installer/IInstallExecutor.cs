/*
 * Install monitor that can also be started with a read-only collection of chain items.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstallExecutor : IInstallMonitor
    {
        void Start(IReadOnlyCollection<InstallChainItem> updateChain);
    }
}
