/*
 * Runs during updates and checks the NTA ("NTA") and OLM ("OLM") items of the install chain
 * against the SQL Server version of the Orion database. It returns one issue: a blocker, a request
 * for database credentials, or a confirmation that SQL Server 2016 SP1 is present. GetIssue keeps
 * the highest-version item for each product id and tries the combined NTA and OLM check first,
 * then NTA alone, then OLM alone, returning the first non-empty result. Each decision queries the
 * installation session, the server role, the centralized upgrade state and the installed Orion
 * database again, so nothing is cached between calls.
 */
using System;
using System.Linq;

using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    /// <summary>
    /// A mandatory suite limited to the Update scenario; all of its work runs through the delegate
    /// that GetAction returns.
    /// </summary>
    public class NtaLaWithSql2016CheckSuite : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly IInstallationSession installationSession;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly ISystemInfoCollector systemInfoCollector;
        private readonly ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider;
        /// <summary>
        /// Splits installed NTA versions in two: 4.4 or later counts as the SQL-based NTA, and
        /// anything lower counts as a FastBit version. For example, an installed 4.2.3 is below
        /// 4.4, so it counts as FastBit.
        /// </summary>
        private readonly Version firstNtaSqlVersion = new Version(4, 4);

        /// <summary>
        /// In the confirmation templates, {0} is filled with the NTA version being installed, in
        /// major.minor form, by CreateConfirmation.
        /// </summary>
        internal static readonly string ConfirmationName = "NetFlow Traffic Analyzer (NTA) {0} requires MS SQL Server 2016 SP1 or newer";
        internal static readonly string ConfirmationPreface = "Confirm the installation of NetFlow Traffic Analyzer {0}";
        internal static readonly string ConfirmationDescription = "Before you install NetFlow Traffic Analyzer (NTA) {0}, confirm that you have MS SQL Server 2016 SP1 or newer for the Flow Storage database.";
        internal static readonly string ConfirmationDefaultBehavior = "Yes, I have MS SQL Server 2016 SP1 or newer. Continue with my installation.";
        /// <summary>
        /// Appended to the default answer only when a FastBit-era NTA is installed.
        /// </summary>
        internal static readonly string ConfirmationDefaultBehaviorDataLossWarning = "IMPORTANT! Flows from the FastBit Flow Storage database (NTA 4.2.3 and earlier) will not be available in NTA {0}.";
        internal static readonly string ConfirmationAlternateBehavior = "No, I do not have MS SQL Server 2016 SP1 or newer. Stop my installation.";
        
        /// <summary>
        /// The blocker template, filled by CreateBlocker: {0} is the product name, {1} is the kind
        /// of data and {2} is the product id.
        /// </summary>
        internal static readonly string Description = "{0} requires a SQL Server 2016 SP1 or later database to store {1} data. To evaluate {2}, ensure that your environment meets this requirement and then download the evaluation installer from ValteMex.com.";

        private const string ConfigurationName = "Database credentials configuration";
        private const string ConfigurationPreface = "Please provide SQL user";

        public NtaLaWithSql2016CheckSuite(
            ITranslator translator,
            IInstallationSession installationSession, 
            IServerRoleProvider serverRoleProvider,
            ISystemInfoCollector systemInfoCollector, 
            ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(systemInfoCollector, nameof(systemInfoCollector));
            Require.NotNull(centralizedUpgradeInfoProvider, nameof(centralizedUpgradeInfoProvider));

            this.translator = translator;
            this.installationSession = installationSession;
            this.serverRoleProvider = serverRoleProvider;
            this.systemInfoCollector = systemInfoCollector;
            this.centralizedUpgradeInfoProvider = centralizedUpgradeInfoProvider;
        }

        public override string DisplayName => translator.Translate("MS SQL Server 2016 SP1 check");

        public override bool IsMandatory => true;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Update;

        /// <summary>
        /// Hands GetIssue over as the check for this suite.
        /// </summary>
        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return GetIssue;
        }

        private ICustomerIssue[] GetIssue(InstallChainModel installChain)
        {
            // Matches product ids case-insensitively, so "nta" and "NTA" select the same items.
            InstallChainItem[] installChainItems = installChain.InstallChain
                .Select(p => p)
                .Where(p => p.ProductId.EqualsIgnoreCase("NTA"))
                .ToArrayIfNeeded();

            InstallChainItem[] orionLogItems = installChain.InstallChain
                .Select(p => p)
                .Where(p => p.ProductId.EqualsIgnoreCase("OLM"))
                .ToArrayIfNeeded();

            // The combined check runs only when both products are in the chain. If it yields
            // nothing, control falls through to the single-product checks below, so NTA and OLM
            // can each be validated a second time.
            if (installChainItems.Any() && orionLogItems.Any())
            {
                // When several chain items share an id, the item with the highest ProductVersion
                // is the one judged.
                var nta = installChainItems.MaxBy(p => p.ProductVersion);
                var la = orionLogItems.MaxBy(p => p.ProductVersion);

                ICustomerIssue[] ntaAndLaIssues = ValidateNtaAndLa(nta, la);

                if (ntaAndLaIssues.Any())
                {
                    return ntaAndLaIssues;
                }
            }

            if (installChainItems.Any())
            {
                InstallChainItem nta = installChainItems.MaxBy(p => p.ProductVersion);
                
                ICustomerIssue[] ntaIssues = ValidateOnlyNta(nta);

                if (ntaIssues.Any())
                {
                    return ntaIssues;
                }
            }

            if (orionLogItems.Any())
            {
                InstallChainItem la = orionLogItems.MaxBy(p => p.ProductVersion);

                ICustomerIssue[] laIssues = ValidateOnlyLa(la);

                if (laIssues.Any())
                {
                    return laIssues;
                }
            }

            // Reached when the chain has neither product or when every validation came back empty.
            return EmptyResult;
        }

        /// <summary>
        /// The first branch covers only a fresh install of both products (neither is installed nor
        /// scheduled for upgrade) during a centralized upgrade on the main poller. In that case an
        /// Orion database older than SQL2016 gets a blocker; otherwise the user is asked for SQL
        /// credentials. Every other case goes to the NTA confirmation path, which does not use la.
        /// </summary>
        private ICustomerIssue[] ValidateNtaAndLa(InstallChainItem nta, InstallChainItem la)
        {
            if (!IsNtaInstalledOrToUpgrade(nta) && !IsLaInstalledOrToUpgrade(la) && CheckBlockerForNtaOrLa())
            {
                if (IsOrionSqlVersionLowerThan2016Sp1())
                {
                    // The names and ids of both products are joined through the "{0} and {1}"
                    // template, for example "NTA and OLM" for the id placeholder.
                    return CreateBlocker(
                        translator.Translate("{0} and {1}", nta.ProductName, la.ProductName),
                        translator.Translate("netflow and log"),
                        translator.Translate("{0} and {1}", nta.ProductId, la.ProductId));
                }

                return CreateConfiguration();
            }

            if (!CheckNtaForValidVersion())
            {
                return EmptyResult;
            }

            var ntaCurrentVersion = nta.ProductVersion.ToString(2);
            var isBitVersionInstalled = IsNtaFastBitVersionInstalled();

            return new[] { CreateConfirmation(ntaCurrentVersion, isBitVersionInstalled) };
        }
        
        /// <summary>
        /// Follows the same decision path as ValidateNtaAndLa, but for NTA alone. A null name or id
        /// is replaced with an empty string before it is placed in the blocker text.
        /// </summary>
        private ICustomerIssue[] ValidateOnlyNta(InstallChainItem nta)
        {
            if (!IsNtaInstalledOrToUpgrade(nta) && CheckBlockerForNtaOrLa())
            {
                if (IsOrionSqlVersionLowerThan2016Sp1())
                {
                    return CreateBlocker(
                        nta.ProductName ?? "",
                        "netflow",
                        nta.ProductId ?? "");
                }

                return CreateConfiguration();
            }

            if (!CheckNtaForValidVersion())
            {
                return EmptyResult;
            }

            var ntaCurrentVersion = nta.ProductVersion.ToString(2);
            var isBitVersionInstalled = IsNtaFastBitVersionInstalled();

            return new[] { CreateConfirmation(ntaCurrentVersion, isBitVersionInstalled) };
        }

        /// <summary>
        /// OLM alone never leads to a confirmation. It gets only a blocker or a credentials
        /// request, and only for a fresh OLM install during a centralized upgrade on the main
        /// poller.
        /// </summary>
        private ICustomerIssue[] ValidateOnlyLa(InstallChainItem la)
        {
            if (!IsLaInstalledOrToUpgrade(la) && CheckBlockerForNtaOrLa())
            {
                if (IsOrionSqlVersionLowerThan2016Sp1())
                {
                    return CreateBlocker(
                        la.ProductName ?? "",
                        "log",
                        la.ProductId ?? "");
                }

                return CreateConfiguration();
            }

            return EmptyResult;
        }

        /// <summary>
        /// All four conditions must hold for the confirmation to be shown. They are evaluated left
        /// to right with short-circuiting, so the checks after the first false one are not queried.
        /// An installed NTA of 4.4 or later suppresses the confirmation at once.
        /// </summary>
        private bool CheckNtaForValidVersion()
        {
            return !IsNtaSqlVersionInstalled()
                && IsOrionSqlVersionLowerThan2016Sp1()
                && IsMainPoller()
                && IsAllowedWorkflowType();
        }

        /// <summary>
        /// True only when a centralized upgrade session is active and this server is not a
        /// scalability engine.
        /// </summary>
        private bool CheckBlockerForNtaOrLa()
        {
            return IsCentralizedUpgrade()
                   && IsMainPoller();
        }

        /// <summary>
        /// NTA counts as present if the chain item is installed or marked for upgrade, or if the
        /// session lists NTA among its installed products.
        /// </summary>
        private bool IsNtaInstalledOrToUpgrade(InstallChainItem nta)
        {
            return nta.IsInstalled 
                || nta.IsForUpgrade 
                || installationSession.InstalledProducts.Any(p => p.Id.EqualsIgnoreCase("NTA"));
        }

        /// <summary>
        /// Unlike the NTA check, this one searches the session's InstalledComponents for "OLM", not
        /// its InstalledProducts.
        /// </summary>
        private bool IsLaInstalledOrToUpgrade(InstallChainItem la)
        {
            return la.IsInstalled 
                   || la.IsForUpgrade 
                   || installationSession.InstalledComponents.Any(p => p.Id.EqualsIgnoreCase("OLM"));
        }

        /// <summary>
        /// True when any installed NTA entry is at 4.4 or later.
        /// </summary>
        private bool IsNtaSqlVersionInstalled()
        {
            return installationSession.InstalledProducts.Any(
                product => product.Id.EqualsIgnoreCase("NTA")
                           && product.Version >= this.firstNtaSqlVersion);
        }
        
        /// <summary>
        /// True when any installed NTA entry is below 4.4, which is the case that adds the
        /// data-loss warning to the confirmation.
        /// </summary>
        private bool IsNtaFastBitVersionInstalled()
        {
            return installationSession.InstalledProducts.Any(
                product => product.Id.EqualsIgnoreCase("NTA")
                           && product.Version < this.firstNtaSqlVersion);
        }

        private bool IsAllowedWorkflowType()
        {
            return installationSession.InstallationWorkflowType != InstallationWorkflow.Upgrade 
                   || installationSession.InstallationWorkflowType == InstallationWorkflow.Upgrade;
        }

        /// <summary>
        /// The main poller is any installation whose role is not a scalability engine.
        /// </summary>
        private bool IsMainPoller()
        {
            return !serverRoleProvider.InstallationRole.IsScalabilityEngine;
        }

        private bool IsCentralizedUpgrade()
        {
            return centralizedUpgradeInfoProvider.IsSessionActive;
        }

        /// <summary>
        /// Uses a strict less-than against DbVersions.SQL2016, so a database reported as exactly
        /// SQL2016 does not count as lower.
        /// </summary>
        private bool IsOrionSqlVersionLowerThan2016Sp1()
        {
            return systemInfoCollector.GetInstalledOrionDatabase() < ValteMex.ReleaseManagement.Model.DbVersions.SQL2016;
        }

        /// <summary>
        /// Builds the single confirmation issue. Every text except the two answers takes the NTA
        /// version, and the FastBit warning is added to the default answer after a space.
        /// </summary>
        private CustomerIssue CreateConfirmation(
            string installingNtaVersion,
            bool fastBitVersionInstalled)
        {
            var defaultBehavior = this.translator.Translate(ConfirmationDefaultBehavior);
            
            if (fastBitVersionInstalled)
            {
                defaultBehavior += " " + this.translator.Translate(ConfirmationDefaultBehaviorDataLossWarning, installingNtaVersion);
            }
            
            return new CustomerIssue
            {
                Name = translator.Translate(ConfirmationName, installingNtaVersion),
                ConfirmationPreface = translator.Translate(ConfirmationPreface, installingNtaVersion),
                Description = translator.Translate(ConfirmationDescription, installingNtaVersion),
                DefaultBehavior = defaultBehavior,
                AlternateBehavior = translator.Translate(ConfirmationAlternateBehavior),
                Severity = IssueSeverity.Confirmation,
                FinishTime = DateTime.Now,
                IsImportantInfo = true,
                IsPossibleUpgradeIssue = true,
                IsAlternateAnswerBlockingNext = true,
                ConfirmationId = "NtaWithSqlServer2016Confirmation",
                KnowledgeBaseLink = "https://www.vendor.example/documentation/kbloader.aspx?kb=MT107604",
                HasKnowledgeBaseLink = true
            };
        }

        /// <summary>
        /// Returns a one-element array. The issue is named after the suite's DisplayName and has no
        /// Severity set here.
        /// </summary>
        private ICustomerIssue[] CreateBlocker(string productName, string data, string productId)
        {
            var description = translator.Translate(Description, productName, data, productId);

            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    Name = DisplayName,
                    Description = description,
                    FinishTime = DateTime.Now.ToUniversalTime(),
                    IsKnownUpgradeIssue = true
                }
            };
        }

        /// <summary>
        /// Returns a one-element array holding a Configuration-severity issue that asks for a SQL
        /// user, identified by "DbCredentialsConfiguration".
        /// </summary>
        private ICustomerIssue[] CreateConfiguration()
        {
            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    Name = translator.Translate(ConfigurationName),
                    ConfirmationPreface = translator.Translate(ConfigurationPreface),
                    IsPossibleUpgradeIssue = true,
                    Severity = IssueSeverity.Configuration,
                    FinishTime = DateTime.Now.ToUniversalTime(),
                    IsImportantInfo = true,
                    ConfirmationId = "DbCredentialsConfiguration",
                    IsAlternateAnswerBlockingNext = true
                }
            };
        }
    }
}
