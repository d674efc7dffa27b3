/*
 * Removes SQL Express installer items from the install chain unless the session is an express
 * install for a role that is not a scalability engine. Items are matched when their upper-cased
 * installer name starts with SQLEXPRADV.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public class SqlServerInstallChainSubFilter : IInstallChainSubFilter
    {
        private readonly IInstallationSession installationSession;
        private const string SqlExpressPrefix = "SQLEXPRADV";

        public SqlServerInstallChainSubFilter(IInstallationSession installationSession)
        {
            Require.NotNull(installationSession, nameof(installationSession));
            
            this.installationSession = installationSession;
        }

        public IEnumerable<InstallChainItem> Filter(IEnumerable<InstallChainItem> installChain)
        {
            // A null role always leads to filtering, even on an express install.
            if (installationSession.InstallationRole != null &&
                !installationSession.InstallationRole.IsScalabilityEngine &&
                installationSession.InstallationWorkflowType == InstallationWorkflow.ExpressInstall)
            {
                return installChain;
            }

            // The Where is lazy and is evaluated when the caller enumerates. For example,
            // SqlExprAdv_x64.exe upper-cases to SQLEXPRADV_X64.EXE and is dropped. ToUpper uses
            // the current culture.
            return installChain.Where(item => !item.InstallerName.ToUpper().StartsWith(SqlExpressPrefix));
        }
    }
}
