/*
 * During an update, decides whether the main poller needs new NTA Flow Storage or Log Analyzer
 * databases. When it does, it reports one informational issue and sets a registry flag telling the
 * configuration wizard that a manual run is required. Each run deletes that flag first. It returns
 * no issue unless a legacy platform is detected, EOC is absent and the role is not a scalability
 * engine. It also returns no issue when NTA and the log analyzer product are both installed.
 * Installed products come from the uninstall chain items, and the resolution text changes when
 * this host takes part in a centralized upgrade session.
 */
using System;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.InstallExecutor.Executors.Uninstall;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using Microsoft.Win32;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class NtaLaUpgradeNewDatabasesCheckSuite : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly IInstallationSession installationSession;

        /// <summary>
        /// Used only to choose between the two resolution texts.
        /// </summary>
        private readonly ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider;

        /// <summary>
        /// Writes and deletes the ManualRunRequired wizard value; this is the only side effect of
        /// the check.
        /// </summary>
        private readonly IRegistryProvider registryProvider;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IUninstallChainItemsProvider uninstallChainItemsProvider;
        private readonly ILegacyModulesDetector legacyModulesDetector;

        public NtaLaUpgradeNewDatabasesCheckSuite(ITranslator translator,
                            IInstallationSession installationSession,
                            ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider,
                            IRegistryProvider registryProvider,
                            IHostConfiguration hostConfiguration,
                            IUninstallChainItemsProvider uninstallChainItemsProvider,
                            ILegacyModulesDetector legacyModulesDetector)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(centralizedUpgradeInfoProvider, nameof(centralizedUpgradeInfoProvider));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(uninstallChainItemsProvider, nameof(uninstallChainItemsProvider));
            Require.NotNull(legacyModulesDetector, nameof(legacyModulesDetector));

            this.translator = translator;
            this.installationSession = installationSession;
            this.centralizedUpgradeInfoProvider = centralizedUpgradeInfoProvider;
            this.registryProvider = registryProvider;
            this.hostConfiguration = hostConfiguration;
            this.uninstallChainItemsProvider = uninstallChainItemsProvider;
            this.legacyModulesDetector = legacyModulesDetector;
        }

        public override string DisplayName => translator.Translate("ValteMex Platform requires configuration of a new NTA Flow Storage and/or Log Analyzer database(s)");

        /// <summary>
        /// Common ending of the resolution; the centralized-upgrade case puts the manual-launch
        /// instruction in front of it.
        /// </summary>
        public string resolutionMessage => translator.Translate("Step through the Configuration wizard. When you configure the NTA Flow Storage and/or Log Analyzer database(s), enter an account with dbcreator privileges to connect to the new database(s).");

        public override bool IsMandatory => true;
        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Update;

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return NtaLaUpgradeCheck;
        }

        private ICustomerIssue[] NtaLaUpgradeCheck(InstallChainModel chain)
        {
            // Clearing first means that a flag set by an earlier run cannot remain when this run
            // reports no issue; only the path that returns an issue sets it again.
            ClearCwManualRunRequiredFlag();

            // This is the first of two early exits, with three conditions: no legacy platform
            // detected (its out value is discarded), EOC already installed, or a scalability
            // engine role instead of the main poller.
            if (!legacyModulesDetector.IsLegacyOrionPlatformInstalled(out var _)
                || IsEocInstalled()
                || !IsMainPoller())
            {
                return Array.Empty<ICustomerIssue>();
            }

            // When NTA and the log analyzer product are both present, no issue is reported and the
            // flag stays deleted.
            if (IsNtaInstalled() && IsLaInstalled())
            {
                return Array.Empty<ICustomerIssue>();
            }

            // The flag is set just before the issue is built, so the wizard flag is on whenever
            // this issue is returned.
            SetCwManualRunRequiredFlag();

            return new ICustomerIssue[]
            {
                new CustomerIssue{
                    // The issue reuses the suite's translated display name as its title.
                    Name = DisplayName,
                    Description = translator.Translate("During the upgrade to ValteMex Platform, you need to configure a new NTA Flow Storage and/or Log Analyzer database(s)."),
                    Resolution = IsParticipateInCu()
                        ? translator.Translate("After the installation completes, launch the Configuration wizard manually from the Start menu.") + resolutionMessage
                        : resolutionMessage,

                    FinishTime = DateTime.Now,                    
                    IsKnownUpgradeIssue = false,
                    IsPossibleUpgradeIssue = true,
                    IsImportantInfo = true,
                }
            };
        }

        /// <summary>
        /// Any role that is not a scalability engine counts as the main poller here.
        /// </summary>
        private bool IsMainPoller()
        {
            return !installationSession.InstallationRole.IsScalabilityEngine;
        }

        private bool IsParticipateInCu()
        {
            return centralizedUpgradeInfoProvider.IsServerParticipateInCentralizedUpgradeSession(hostConfiguration.HostName);
        }

        private bool IsEocInstalled()
        {
            // Each Is*Installed helper fetches the uninstall chain items again with argument true,
            // so a single run may query the provider up to three times.
            return uninstallChainItemsProvider.GetUninstallChainItems(true).Any(i => i.ProductId.EqualsIgnoreCase("EOC"));
        }

        private bool IsNtaInstalled()
        {
            return uninstallChainItemsProvider.GetUninstallChainItems(true).Any(i => i.ProductId.EqualsIgnoreCase("NTA"));
        }

        private bool IsLaInstalled()
        {
            // The log analyzer counts as installed under either product id, ORIONLOGMANAGER or
            // OLM, compared case-insensitively.
            return uninstallChainItemsProvider.GetUninstallChainItems(true).Any(i => i.ProductId.EqualsIgnoreCase("ORIONLOGMANAGER") || i.ProductId.EqualsIgnoreCase("OLM"));
        }

        private void SetCwManualRunRequiredFlag()
        {
            // Stores true as a DWORD named ManualRunRequired under a relative wizard key;
            // registryProvider decides which root hive that path is resolved against.
            registryProvider.SetValue(@"ValteMex.Net\SWNetPerfMon\Wizard", "ManualRunRequired", true, RegistryValueKind.DWord);
        }

        private void ClearCwManualRunRequiredFlag()
        {
            // Removes the same value that SetCwManualRunRequiredFlag writes, using the same key
            // path and value name.
            registryProvider.DeleteValue(@"ValteMex.Net\SWNetPerfMon\Wizard", "ManualRunRequired");
        }
    }
}
