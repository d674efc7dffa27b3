/*
 * Checks, during an upgrade, whether license maintenance on scalability-engine servers or
 * high-availability pools expires before the release date of the product being installed. The
 * check returns customer issues that block the upgrade in that case. A delegate returned to the
 * base class first works out whether this host is in an HA pool. It then reads the assigned
 * licenses, either locally on an additional poller or through a license-service proxy elsewhere.
 * Next it filters them to HA pools or to this server's type and compares their expiration dates
 * against the stored release date. The release date is kept in a field so that every issue builder
 * can stamp it as FinishTime.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.SystemInfoCollector.Detectors;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;

using System;
using System.Linq;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class SeMaintenanceCheckSuite: DiagnosticSuiteBase
    {
        /// <summary>
        /// On an additional poller the local services below replace the WCF proxy for both the
        /// HA-membership query and the license list.
        /// </summary>
        private readonly ITranslator translator;
        private readonly IInstallationSession installationSession;
        private readonly IOrionServersProvider orionServersProvider;
        private readonly ISwAdminInternalProxyFactoryWrapper internalProxyFactory;
        private readonly ILicenseService localLicenseService;
        private readonly IPoolMemberChecker poolMemberChecker;
        /// <summary>
        /// Lazy, so the settings proxy is opened only when one of the two URIs below is first read,
        /// which happens only in the all-expired HA blocker; later reads reuse the cached address.
        /// </summary>
        private readonly Lazy<string> mainPollerAddress;
        private readonly ILogger logger;
        /// <summary>
        /// Written by the check before the license lists are built; if an exception is thrown
        /// earlier, the error issue uses whatever value a previous run left, or default(DateTime)
        /// on the first run.
        /// </summary>
        private DateTime newReleaseDate;
        

        /// <summary>
        /// These three labels are inserted into the translated issue texts; HaPoolName is also
        /// compared by value to choose the HA-specific resolution wording.
        /// </summary>
        private const string ApeName = "Additional Polling Engine";
        private const string WebsiteName = "Additional Website";
        private const string HaPoolName = "High Availability Pool";
        
        
        /// <summary>
        /// UriBuilder accepts a bare host name and supplies a default scheme; the relative path is
        /// then resolved by standard URI rules, so a base path without a trailing slash loses its
        /// last segment.
        /// </summary>
        private Uri licenseManagerUri => new Uri(new UriBuilder(mainPollerAddress.Value).Uri, "apps/licensing/license-manager");

        private Uri haDeploymentUri => new Uri(new UriBuilder(mainPollerAddress.Value).Uri, "ui/ha/summary");
            

        private readonly Uri licenseRenewalUri = new Uri("https://customerportal.example/renew-maintenance");

        public SeMaintenanceCheckSuite(ITranslator translator,
                                       IInstallationSession installationSession,
                                       ISwAdminInternalProxyFactoryWrapper internalProxyFactory,
                                       ILicenseService localLicenseService,
                                       IPoolMemberChecker poolMemberChecker,
                                       IOrionServersProvider orionServersProvider,
                                       Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(internalProxyFactory, nameof(internalProxyFactory));
            Require.NotNull(poolMemberChecker, nameof(poolMemberChecker));
            Require.NotNull(localLicenseService, nameof(localLicenseService));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(orionServersProvider, nameof(orionServersProvider));
            
            this.translator = translator;
            this.installationSession = installationSession;
            this.internalProxyFactory = internalProxyFactory;
            this.localLicenseService = localLicenseService;
            this.poolMemberChecker = poolMemberChecker;
            this.orionServersProvider = orionServersProvider;
            // The logger is created for the runtime type, so a subclass logs under its own name.
            logger = loggerFactory(GetType());

            mainPollerAddress = new Lazy<string>(() =>
            {
                using (var proxy = internalProxyFactory.CreateOrionSettingsServiceProxy())
                    return proxy.GetPrimaryOrionWebsiteAddress();
            });
        }
        
        public override string DisplayName => translator.Translate("The license on the Scalability Engine has expired");

        public override bool IsMandatory => false;
        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Update;
        
        /// <summary>
        /// The base class receives this method as the check to run against the install chain.
        /// </summary>
        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction() => DoScalabilityEngineMaintenanceCheck;

        private ICustomerIssue[] DoScalabilityEngineMaintenanceCheck(InstallChainModel installChainModel)
        {
            // This call is outside the try block, so a failure here propagates instead of becoming
            // the error issue.
            var orionServerInfos = orionServersProvider.GetOrionServers().ToArrayIfNeeded();
            // A single known server that is an additional poller ends the check with no issues
            // before any proxy is opened.
            if (orionServerInfos.Length == 1 && orionServerInfos.Any(x => x.Type == OrionServerType.AdditionalPoller))
                return Array.Empty<ICustomerIssue>();
            try
            {
                // The proxy is opened even on an additional poller, where the HA and license
                // helpers ignore it in favour of local services.
                using (var proxy = internalProxyFactory.CreateLicenseServiceProxy())
                {
                    var hostInHaPool = GetIsHostHaPoolMember(proxy);
                    
                    // An additional poller outside any HA pool has nothing to check, so it returns
                    // an empty result.
                    if (hostInHaPool == false && IsServerType(OrionServerType.AdditionalPoller))
                    {
                        logger.Debug("Check for SE maintenance skipped, no pool members in main installations");
                        return new ICustomerIssue[0];
                    }

                    var observabilityToBeInstalled = GetObservabilityToBeInstalled(installChainModel);
                    if (observabilityToBeInstalled == null)
                    {
                        logger.Debug("No product to be installed");
                        return Array.Empty<ICustomerIssue>();
                    }
                    // A product model without a release date falls back to the current time, so
                    // only licenses whose maintenance has already lapsed count as expired.
                    newReleaseDate = observabilityToBeInstalled.Model.ReleaseDate ?? DateTime.Now;
                    var listOfLicenses = GetListOfLicenses(proxy);
                    
                    // HA pool members are judged per pool; other hosts are judged per licensed
                    // server of their own type.
                    return hostInHaPool ? GetHaCustomerIssues(listOfLicenses) : GetSeCustomerIssues(listOfLicenses);
                }
            }
            catch (Exception e)
            {
                // Any failure from the proxy, session or license calls becomes a single "possible
                // issue" rather than a known blocker.
                logger.Error("Could not get assigned licenses from main poller due to: " + e);
                return CreateErrorIssue();
            }
        }

        private bool GetIsHostHaPoolMember(ILicenseService wcfService)
        {
            return IsServerType(OrionServerType.AdditionalPoller) ? poolMemberChecker.IsHostInHaPool() : wcfService.IsHostInHaPool();
        }

        private SeLicenseDetailModel[] GetListOfLicenses(ILicenseService wcfService)
        {
            return IsServerType(OrionServerType.AdditionalPoller) ? localLicenseService.AssignedLicenses().ToArray() : wcfService.AssignedLicenses().ToArray();
        }

        private ICustomerIssue[] GetSeCustomerIssues(SeLicenseDetailModel[] listOfLicenses)
        {
            // Every role other than additional poller is labelled as an additional website.
            var serverType = IsServerType(OrionServerType.AdditionalPoller) ? ApeName : WebsiteName;
            var listOfLicenFilteredForCurrentSeType = GetSeLicensesOnly(listOfLicenses);
            var expiredLicenses = GetExpiredLicenses(newReleaseDate, listOfLicenFilteredForCurrentSeType);
            return CheckForWarningsAndBlockers(expiredLicenses, listOfLicenFilteredForCurrentSeType, serverType);
        }

        private SeLicenseDetailModel[] GetSeLicensesOnly(SeLicenseDetailModel[] listOfSeLicenses)
        {
            // Keeps only licenses whose Type equals this installation's server type, so a website
            // and a poller license never mix.
            return listOfSeLicenses.Where(x => x.Type == installationSession.InstallationRole.ServerType).ToArray();
        }

        private ICustomerIssue[] GetHaCustomerIssues(System.Collections.Generic.IEnumerable<SeLicenseDetailModel> listOfLicenses)
        {
            var listOfMainPollersWithPoolLicense = GetHaOnlyLicenses(listOfLicenses);

            logger.Debug("newReleaseDate " + newReleaseDate.ToString());
            
            var expiredPoolLicenses = GetExpiredLicenses(newReleaseDate, listOfMainPollersWithPoolLicense);
            return CheckForWarningsAndBlockers(expiredPoolLicenses, listOfMainPollersWithPoolLicense, HaPoolName);
        }

        /// <summary>
        /// The bound is a nullable DateTime, so the comparison is lifted and is false when either
        /// side is null. Temporary keys are never treated as expired.
        /// </summary>
        private SeLicenseDetailModel[] GetExpiredLicenses(DateTime? expirationDate, System.Collections.Generic.IEnumerable<SeLicenseDetailModel> listOfAllLicenses)
        {
            return listOfAllLicenses.Where(x => x.MaintananceExpirationDate < expirationDate && !x.IsTempKey).ToArray();
        }
        
        /// <summary>
        /// Licenses without a pool name are dropped, and each pool keeps only its earliest-expiring
        /// license. For example, a pool with two licenses, one expiring before the release and one
        /// after, keeps the first and therefore counts as expired.
        /// </summary>
        private static SeLicenseDetailModel[] GetHaOnlyLicenses(System.Collections.Generic.IEnumerable<SeLicenseDetailModel> listOfLicenses)
        {
            return listOfLicenses
                   .Where(x => !x.PoolName.IsNullOrEmpty())
                   .GroupBy(x => x.PoolName)
                   .Select(x => x.OrderBy(l => l.MaintananceExpirationDate).First()).ToArray();
        }

        private static InstallChainItem GetObservabilityToBeInstalled(InstallChainModel installChainModel)
        {
            // Returns null when no chain item has the hard-coded product id, compared ignoring
            // case; the caller then reports nothing.
            return installChainModel.InstallChain.FirstOrDefault(x => x.ProductId.EqualsIgnoreCase("Observability"));
        }

        /// <summary>
        /// Takes no expired licenses to mean no issues, expired equal to all to mean the stronger
        /// all-expired blocker, and anything in between to mean the at-least-one blocker. An empty
        /// full list therefore also gives no issues. Because the expired list is a filter of the
        /// full list, the count comparison decides the all-expired case.
        /// </summary>
        private ICustomerIssue[] CheckForWarningsAndBlockers(SeLicenseDetailModel[] listOfExpiredLicenses, SeLicenseDetailModel[] listOfAllLicenses, string installationTypeName)
        {
            LogLicences("Expired Licenses: ", listOfExpiredLicenses);
            LogLicences("All Licenses: ", listOfAllLicenses);

            if (!listOfExpiredLicenses.Any())
            {
                logger.Debug("All licences are valid for " + installationTypeName);
                return Array.Empty<ICustomerIssue>();
            }
            // Entries without a server name are reported by pool name, which covers the
            // one-license-per-pool HA list.
            var concatenatedServersNames = string.Join("\n", listOfExpiredLicenses.Select(y => y.ServerName.IsNullOrEmpty() ? y.PoolName : y.ServerName));
            logger.Debug("Machines/Pools with expired license: " + concatenatedServersNames);

            if (listOfExpiredLicenses.Length == listOfAllLicenses.Length)
            {
                logger.Debug("license expired on all " + installationTypeName);
                return CreateLicenseExpiredBlockerForAll(installationTypeName, concatenatedServersNames);
            }

            logger.Debug("license expired on at least one " + installationTypeName);
            return CreateLicenseExpiredBlockerForAny(installationTypeName, concatenatedServersNames);
        }

        private void LogLicences(string message, SeLicenseDetailModel[] listOfLicenses)
        {
            // Only masked keys reach the debug log.
            logger.Debug(message + string.Join("\n", listOfLicenses.Select(y => MaskLicenseKey(y.LicenseKey))));
        }

        /// <summary>
        /// Keeps the last four characters: "ABCDEFGH" becomes "****EFGH", while keys of length four
        /// or less, empty or null become just "****".
        /// </summary>
        private static string MaskLicenseKey(string licenseKey)
        {
            if (string.IsNullOrEmpty(licenseKey) || licenseKey.Length <= 4)
                return "****";
            return "****" + licenseKey.Substring(licenseKey.Length - 4);
        }

        /// <summary>
        /// Raised when some but not all servers or pools have lapsed; flagged as a known upgrade
        /// issue.
        /// </summary>
        private ICustomerIssue[] CreateLicenseExpiredBlockerForAny(string installationTypeName, string concatenatedServersNames)
        {
            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    Name = translator.Translate("The license on the {0} has expired", installationTypeName),
                    Description = translator.Translate("Maintenance on at least one of your {0}s has expired. You can't continue with the upgrade, because {0}s with expired maintenance will not be operational.", installationTypeName),
                    Resolution = translator.Translate("Renew the license maintenance for: {0}.", "\n " + concatenatedServersNames),
                    FinishTime = newReleaseDate,
                    IsKnownUpgradeIssue = true,
                    IsPossibleUpgradeIssue = false
                }
            };
        }

        private ICustomerIssue[] CreateLicenseExpiredBlockerForAll(string installationTypeName, string concatenatedNames)
        {
            var isHaPoolType = installationTypeName.Equals(HaPoolName);
            // For HA pools only, adds links to the license manager and the HA summary page, using
            // non-breaking spaces inside the brackets; this is the only place that forces the main
            // poller address lookup.
            var haPolerActivation = isHaPoolType ? translator.Translate("or Deactivate HA License [\u00A0{0}\u00A0] or delete the HA Pool that has the expired license assigned to it [\u00A0{1}\u00A0]", licenseManagerUri, haDeploymentUri) : string.Empty;
            var haInsert = isHaPoolType ? " " + haPolerActivation : string.Empty; 
        
            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    Name = translator.Translate("No active licenses for {0}", installationTypeName),
                    Description = translator.Translate("The maintenance on your {0}s has expired and cannot be upgraded.", installationTypeName),
                    Resolution = translator.Translate("Renew the license maintenance for your {0}s [\u00A0{3}\u00A0]{1}. Licenses expired on: \n{2}\n", installationTypeName, haInsert, concatenatedNames, licenseRenewalUri),
                    FinishTime = newReleaseDate,
                    IsKnownUpgradeIssue = true,
                    IsPossibleUpgradeIssue = false
                }
            };
        }

        /// <summary>
        /// Used only when the license state could not be read, so it is marked as a possible issue
        /// rather than a known one.
        /// </summary>
        private ICustomerIssue[] CreateErrorIssue()
        {
            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    Name = translator.Translate("The license on the ScalabilityEngine has expired"),
                    Description = translator.Translate("Installer was unable to detect state of Scalability Engine licenses. In case those are expired - Scalability Engine would not be functional after upgrade."),
                    Resolution = translator.Translate("Check your DB connectivity"),
                    FinishTime = newReleaseDate,
                    IsKnownUpgradeIssue = false,
                    IsPossibleUpgradeIssue = true
                }
            };
        }

        /// <summary>
        /// Reads the role from the session on every call rather than caching it.
        /// </summary>
        private bool IsServerType(OrionServerType expectedType)
        {
            return installationSession.InstallationRole.ServerType == expectedType;
        }
    }
}
