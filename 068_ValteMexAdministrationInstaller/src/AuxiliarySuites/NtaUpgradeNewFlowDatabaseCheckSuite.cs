/*
 * Runs as a mandatory update-time diagnostic that reports one customer issue when the upgrade
 * verification, given versions 4.2.3 and 4.4, returns true and this host is the main poller in a
 * centralized upgrade session. The base class gets the check through GetAction, which returns
 * NtaUpgradeCheck. That method always deletes a registry flag first. It writes the flag again only
 * on the path that returns the issue, so the flag reflects the latest run. In every other case it
 * returns an empty array.
 */
using System;

using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;

using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Installer.Services;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Administration.Contract;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class NtaUpgradeNewFlowDatabaseCheckSuite : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly INtaUpgradeVerification ntaUpgradeVerification;
        private readonly IInstallationSession installationSession;
        private readonly ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider;
        /// <summary>
        /// Registry access here only writes or deletes the configuration wizard's manual-run value
        /// under RegistryConstants.ConfigWizardSubKey.
        /// </summary>
        private readonly IRegistryKey2 registryKey;
        private readonly IHostConfiguration hostConfiguration;

        /// <summary>
        /// The title is translated on each read and is also reused as the reported issue's Name.
        /// </summary>
        public override string DisplayName => translator.Translate("NTA requires configuration of a new Flow database");

        public override bool IsMandatory => true;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Update;

        /// <summary>
        /// Version pair handed to IsItUpgradeFromExactVersionToRequiredOrHigher: first 4.2.3, then
        /// 4.4.
        /// </summary>
        private readonly Version nta_4_2_3 = new Version("4.2.3");
        private readonly Version nta_4_4 = new Version("4.4");

        public NtaUpgradeNewFlowDatabaseCheckSuite(
            ITranslator translator, 
            INtaUpgradeVerification ntaUpgradeVerification, 
            IInstallationSession installationSession, 
            ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider, 
            IRegistryKey2 registryKey,
            IHostConfiguration hostConfiguration)
        {
            // Each of the six dependencies is checked with Require.NotNull before any of them is
            // stored.
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(ntaUpgradeVerification, nameof(ntaUpgradeVerification));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(centralizedUpgradeInfoProvider, nameof(centralizedUpgradeInfoProvider));
            Require.NotNull(registryKey, nameof(registryKey));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));

            this.translator = translator;
            this.ntaUpgradeVerification = ntaUpgradeVerification;
            this.installationSession = installationSession;
            this.centralizedUpgradeInfoProvider = centralizedUpgradeInfoProvider;
            this.registryKey = registryKey;
            this.hostConfiguration = hostConfiguration;
        }

        /// <summary>
        /// The base class calls this to obtain the check delegate; the method group keeps access to
        /// this instance's fields.
        /// </summary>
        protected override Func<InstallChainModel, ValteMex.Orion.ActiveDiagnostics.Contract.Results.ICustomerIssue[]> GetAction()
        {
            return this.NtaUpgradeCheck;
        }

        private ValteMex.Orion.ActiveDiagnostics.Contract.Results.ICustomerIssue[] NtaUpgradeCheck(InstallChainModel chain)
        {
            // Clearing before any test removes a flag left by an earlier run whenever the
            // conditions no longer hold.
            ClearCwManualRunRequiredFlag();
            // The || short-circuits, so the centralized upgrade lookup and role check run only
            // when the version test passes.
            if (!ntaUpgradeVerification.IsItUpgradeFromExactVersionToRequiredOrHigher(chain, nta_4_2_3, nta_4_4)
                || !IsMainPollerAndParticipateInCu())
            {
                // An empty array, not null, means nothing to report.
                return new ValteMex.Orion.ActiveDiagnostics.Contract.Results.ICustomerIssue[0];
            }

            // The flag is written before the issue is built, so it is set whenever this issue is
            // returned.
            SetCwManualRunRequiredFlag();

            return new ValteMex.Orion.ActiveDiagnostics.Contract.Results.ICustomerIssue[]
            {
                new CustomerIssue
                {
                    Name = DisplayName,
                    Description = translator.Translate("Upgrading to the requested version of NTA requires configuration of a new NTA Flow Storage database. After the main polling engine has completed installation, the Configuration wizard must be manually launched from the Start menu."),
                    Resolution = translator.Translate("Step through the Configuration wizard to configure your new NTA Flow Storage database."),
                    KnowledgeBaseLink = "https://docs.vendor.example/kbloader.aspx?kb=MT132429",
                    HasKnowledgeBaseLink = true,
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = false,
                    IsPossibleUpgradeIssue = true,
                    IsImportantInfo = true
                }
            };
        }

        /// <summary>
        /// Both parts must hold: the host name from hostConfiguration is in the centralized upgrade
        /// session, and the installation role's server type is MainPoller.
        /// </summary>
        private bool IsMainPollerAndParticipateInCu()
        {
            return centralizedUpgradeInfoProvider.IsServerParticipateInCentralizedUpgradeSession(hostConfiguration.HostName) &&
                   installationSession.InstallationRole.ServerType == OrionServerType.MainPoller;
        }

        private void SetCwManualRunRequiredFlag()
        {
            // Stores true as a DWORD under ConfigWizardManualRunRequiredKeyName.
            registryKey.SetValue(RegistryConstants.ConfigWizardSubKey, RegistryConstants.ConfigWizardManualRunRequiredKeyName, true, Microsoft.Win32.RegistryValueKind.DWord);
        }

        private void ClearCwManualRunRequiredFlag()
        {
            registryKey.DeleteValue(RegistryConstants.ConfigWizardSubKey, RegistryConstants.ConfigWizardManualRunRequiredKeyName);
        }
    }
}
