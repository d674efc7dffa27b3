/*
 * Decides during installation whether unavailable installers make an internet connection or a
 * complete offline bundle necessary, and returns at most one issue. When the role is a scalability
 * engine, the check is skipped. Otherwise the chain is filtered, the availability checker sets
 * installer sources, and items with no installer or no automatic update count as unavailable. An
 * offline bundle with any unavailable item yields an incomplete-installer issue. Without a bundle,
 * no internet plus unavailable items yields an issue whose wording depends on whether the internet
 * warning is hidden; every other case yields no issue.
 */
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class InternetConnectionSuite : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly IHostConfiguration hostConfiguration;
        private readonly ILogger logger;
        private readonly IInstallerAvailabilityChecker availabilityChecker;
        private readonly IInstallChainFilter installChainFilter;
        private readonly IOfflineBundleLinkProvider offlineBundleLinkProvider;
        private readonly IOfflineBundleDetector offlineBundleDetector;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly ICurrentSetupInfo currentSetupInfo;
        private readonly IConnectivityService connectivityService;
        private readonly Version pmUnUpdatebleVersion = new Version(2019, 4);

        public InternetConnectionSuite(
            ITranslator translator, 
            IHostConfiguration hostConfiguration, 
            Func<Type, ILogger> loggerFactory,
            IInstallerAvailabilityChecker availabilityChecker,
            IInstallChainFilter installChainFilter,
            IOfflineBundleLinkProvider offlineBundleLinkProvider,
            IOfflineBundleDetector offlineBundleDetector,
            IServerRoleProvider serverRoleProvider,
            ICurrentSetupInfo currentSetupInfo,
            IConnectivityService connectivityService)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(availabilityChecker, nameof(availabilityChecker));
            Require.NotNull(offlineBundleLinkProvider, nameof(offlineBundleLinkProvider));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            Require.NotNull(connectivityService, nameof(connectivityService));

            this.translator = translator;
            this.hostConfiguration = hostConfiguration;
            this.availabilityChecker = availabilityChecker;
            this.installChainFilter = installChainFilter;
            this.offlineBundleLinkProvider = offlineBundleLinkProvider;
            this.offlineBundleDetector = offlineBundleDetector;
            this.serverRoleProvider = serverRoleProvider;
            this.currentSetupInfo = currentSetupInfo;
            this.connectivityService = connectivityService;
            // The logger comes from the factory for the concrete runtime type, so its entries name
            // this suite.
            this.logger = loggerFactory(GetType());
        }

        public override string DisplayName => translator.Translate("Internet connection");

        public override bool IsMandatory => false;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Install;

        /// <summary>
        /// The base class receives CreateIssue as a delegate that takes the install chain and
        /// returns the issues found.
        /// </summary>
        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return CreateIssue;
        }

        /// <summary>
        /// The order of steps matters. The availability lookup runs before the offline-bundle and
        /// internet tests, so installer sources are assigned even when the host is online and no
        /// issue is produced.
        /// </summary>
        private ICustomerIssue[] CreateIssue(InstallChainModel installChain)
        {
            // A null chain throws InvalidOperationException before any collaborator is called.
            Require.Constraint<InvalidOperationException>(() => installChain != null, "InstallChainModel missing, please make sure InternetConnectionCheckSuite has been initialized");

            // This role returns no issues and skips the availability lookup, because its missing
            // installers come from the main server, as the log line states.
            if (serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                logger.Info("Installing Scalability Engine - all missing installers will be downloaded from Main");
                return new ICustomerIssue[0];
            }

            // Materialised once so the deferred query is not run again by Any, the warning log and
            // the report text.
            var notAvailableInstallers = GetNotAvailableInstallers(installChain.InstallChain).ToList();
            var allRequiredAvailable = !notAvailableInstallers.Any();

            // The bundle branch ignores HasInternetConnection. A bundle with every item available
            // returns nothing, and a bundle with any item unavailable returns the
            // incomplete-installer issue, even on an online host.
            if (offlineBundleDetector.IsOfflineBundle())
            {
                if (allRequiredAvailable)
                {
                    return new ICustomerIssue[] { };
                }
                else
                {
                    return CreateIssueForOfflineInstaller();
                }
            }
            // Reached only without an offline bundle, and both conditions must hold: no connection
            // and at least one unavailable item.
            if (!hostConfiguration.HasInternetConnection && !allRequiredAvailable)
            {
                // Each unavailable item is logged on its own line as a tab, "product:version" and
                // the installer name.
                logger.Warn("The following installers are not available:\n" + string.Join("\n", notAvailableInstallers.Select(x => $"\t{x.ProductName}:{x.ProductVersion} {x.InstallerName}")));
                // These fields are shared by both variants, so the resolution is the offline
                // bundle link whether or not the warning is hidden.
                var issue = new CustomerIssue
                {
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = true,
                    Resolution = offlineBundleLinkProvider.GetLink()
                };
                // With the warning shown, the issue is a plain internet error. With it hidden, the
                // issue reports missing pre-staged files and its report text lists the installer
                // names instead.
                if (!connectivityService.GetHideInternetWarning())
                {
                    issue.Name = translator.Translate("No internet connection detected");
                    issue.Description = translator.Translate("An internet connection is required to continue with this installation. To install on a system without Internet access, you can use the offline installer");
                    issue.ReportDescription = translator.Translate("An internet connection is required to continue with this installation. To install on a system without Internet access, you can use the offline installer use the offline installer");
                    issue.Severity = IssueSeverity.InternetError;
                }
                else
                {
                    issue.Name = translator.Translate("Missing installation files");
                    issue.Description = translator.Translate("The centralized upgrade cannot use pre-staged files on the main polling engine because some files are missing.");
                    // Null installer names become empty entries. For example, "a.msi", null and
                    // "b.msi" give "a.msi,,b.msi".
                    issue.ReportDescription = string.Join(",", notAvailableInstallers.Select(x => x.InstallerName??""));
                    issue.Severity = IssueSeverity.InternetErrorOfflinePrestaged;
                }
                return new []{issue};
            }

            // No issue is returned past this point. Either the host is online, or every required
            // installer is available and only this info line is written.
            if (!hostConfiguration.HasInternetConnection)
            {
                logger.Info("All required installer are available - internet connection is not needed");
            }

            return new ICustomerIssue[0];
        }
        
        private bool IsPmInVersionLowerThan20194Installed()
        {
            return currentSetupInfo.Products.Any(p => p.Id.EqualsIgnoreCase("PM") && p.Version < pmUnUpdatebleVersion);
        }

        private bool IsPm20194OrHigherToInstall(InstallChainModel installChain)
        {
            return installChain.InstallChain.Any(p => p.ProductId.EqualsIgnoreCase("PM") && p.ProductVersion >= pmUnUpdatebleVersion);
        }

        /// <summary>
        /// Builds the single incomplete-installer issue from fixed translated text; unlike the
        /// internet issue, it sets no Severity and no report description.
        /// </summary>
        private ICustomerIssue[] CreateIssueForOfflineInstaller()
        {
            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    Name = translator.Translate("Incomplete Offline Installer"),
                    Description = translator.Translate("You cannot install ValteMex Platform with this installer. Some files are missing."),
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = true,
                    Resolution = translator.Translate("Download different installer or contact support")
                }
            };
        }

        private ICustomerIssue[] CreateIssueForPmUnableToUpdateUsingOffline()
        {
            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    Name = translator.Translate("Unable to upgrade Patch Manager"),
                    Description = translator.Translate("You cannot upgrade Patch Manager to the newest version with this installer, please use the online installer."),
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = true,
                    Resolution = translator.Translate("Use the online installer or contact support.")
                }
            };
        }

        /// <summary>
        /// The filtered array is handed to the availability checker before the Where predicate
        /// reads InstallerSource. The Where is deferred and runs only when the caller enumerates
        /// it. An item counts as unavailable when its source is NoInstaller or
        /// IsAutomaticUpdateAvailable is false.
        /// </summary>
        private IEnumerable<InstallChainItem> GetNotAvailableInstallers(IEnumerable<InstallChainItem> items)
        {
            var filtered = installChainFilter.Filter(items).ToArray();
            availabilityChecker.SetInstallerSources(filtered);
            return filtered.Where(x => x.InstallerSource == InstallerSource.NoInstaller 
                                       || x.InstallerSource == InstallerSource.NoInstaller
                                       || !x.IsAutomaticUpdateAvailable);
        }
    }
}
