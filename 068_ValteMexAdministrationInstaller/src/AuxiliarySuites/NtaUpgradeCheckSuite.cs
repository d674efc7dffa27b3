/*
 * Runs during updates and warns that a remotely installed Fastbit flow-storage server must be
 * upgraded by hand after the installer finishes. The check returns nothing in two cases: automatic
 * install is not possible and NTA is selected for update, or ntaUpgradeVerification says the chain
 * needs no remote storage update. Otherwise it sets IsNetFlowStorageRemoteUpgradeNeeded on the
 * shared installation session and returns one issue. The flag is only ever set to true here, so a
 * later run that returns no issue leaves an earlier true in place.
 */
using System;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Installer.Services;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class NtaUpgradeCheckSuite : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly INtaUpgradeVerification ntaUpgradeVerification;
        private readonly IInstallationSession installationSession;
        private readonly IInstallationConfigurator installationConfigurator;

        public override string DisplayName => translator.Translate("NTA Flow Storage Database Upgrade");
        public override bool IsMandatory => true;
        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Update;

        public NtaUpgradeCheckSuite(
            ITranslator translator,
            INtaUpgradeVerification ntaUpgradeVerification,
            IInstallationSession installationSession,
            IInstallationConfigurator installationConfigurator)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(ntaUpgradeVerification, nameof(ntaUpgradeVerification));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(installationConfigurator, nameof(installationConfigurator));
            
            this.translator = translator;
            this.ntaUpgradeVerification = ntaUpgradeVerification;
            this.installationSession = installationSession;
            this.installationConfigurator = installationConfigurator;
        }
        
        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return NtaUpgradeCheck;
        }

        private ICustomerIssue[] NtaUpgradeCheck(InstallChainModel chain)
        {
            // Product ids are compared with InvariantCultureIgnoreCase. Because of
            // short-circuiting, IsNetFlowStorageRemoteUpdateNeeded is not called when the first
            // condition already holds. Example: automatic install is impossible and NTA is
            // selected with ProductToUpdate set, so the check returns empty without consulting the
            // verification.
            if ((!installationConfigurator.IsAutomaticInstallPossible() &&
                installationConfigurator.SelectedProducts.Any(x => x.ProductId.Equals("NTA", StringComparison.InvariantCultureIgnoreCase) && x.ProductToUpdate)) ||
                !ntaUpgradeVerification.IsNetFlowStorageRemoteUpdateNeeded(chain))
            {
                return new ICustomerIssue[0];
            }

            // The flag is set on the session before the issue is returned, so other code sharing
            // the session can see that a remote upgrade is pending.
            installationSession.IsNetFlowStorageRemoteUpgradeNeeded = true;
            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    // Unlike the two other suites, this issue carries a KnowledgeBaseLink. Like
                    // them, it is flagged as a possible upgrade issue and not a known one.
                    Name = DisplayName,
                    Description = translator.Translate("The Fastbit server is installed remotely and must be upgraded after this installer finishes."),
                    Resolution = translator.Translate("After the upgrade of NTA, the Fastbit server will need to be upgraded manually. Refer to the NTA Administrator's Guide for more details."),
                    KnowledgeBaseLink = "https://www.vendor.example/documentation/kbloader.aspx?kb=MT95836",
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = false,
                    IsPossibleUpgradeIssue = true
                }
            };
        }
    }
}
