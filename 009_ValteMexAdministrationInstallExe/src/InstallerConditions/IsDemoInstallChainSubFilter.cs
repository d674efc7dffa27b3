/*
 * Removes the online demo installer from the install chain unless the session options enable the
 * online demo; all other items pass through in their order.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public class IsDemoInstallChainSubFilter : IInstallChainSubFilter
    {
        readonly IInstallationSession installationSession;

        public IsDemoInstallChainSubFilter(IInstallationSession installationSession)
        {
            Require.NotNull(installationSession, "installationSession");

            this.installationSession = installationSession;
        }

        public IEnumerable<InstallChainItem> Filter(IEnumerable<InstallChainItem> installChain)
        {
            // The option is read when Filter is called, but the Where runs later, only when the
            // result is enumerated.
            return installationSession.Options.OnlineDemoEnabled
                ? installChain
                : installChain.Where(
                    item => string.Compare(item.InstallerName, "OnlineDemoInstaller.msi", true) != 0);
        }
    }
}
