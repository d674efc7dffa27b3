/*
 * Raises one confirmation during an update when four conditions all hold: the install chain
 * contains an item with product id "NTA", an installed "NTA" product older than 4.4 is present,
 * the database version from GetInstalledOrionDatabase is at least DbVersions.SQL2016SP1, and the
 * server role is not a scalability engine. ConfirmationCheck, handed out by GetAction, tests these
 * in that order with short-circuit &&, so later lookups only run when earlier ones pass. The
 * confirmation texts come from the format strings at the top. Each of them is filled with the
 * highest "NTA" version in the chain, cut to major.minor.
 */
using System;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using ExecutionScenario = Valtemex.Administration.ActiveDiagnosticsManager.ExecutionScenario;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class NtaUpgradeFromFastBitCheckSuite : DiagnosticSuiteBase
    {
        /// <summary>
        /// Every template except ConfirmationAlternateBehavior takes the installing version as {0}.
        /// The alternate text is translated with no arguments.
        /// </summary>
        internal static readonly string ConfirmationName =
            "Flow data from NetFlow Traffic Analyzer (NTA) 4.2.3 and earlier will not be accessible in NTA {0}";

        internal static readonly string ConfirmationPreface = "Confirm the installation of NetFlow Traffic Analyzer {0}";

        internal static readonly string ConfirmationDescription =
            "Flow data from the FastBit Flow Storage database (used in NetFlow Traffic Analyzer 4.2.3 and earlier) will not be accessible in NTA {0}";

        internal static readonly string ConfirmationDefaultBehavior =
            "Yes, I am aware that flows from the FastBit Flow Storage database (NTA 4.2.3 and earlier) will not be accessible in NTA {0}.";

        internal static readonly string ConfirmationAlternateBehavior =
            "I do not want to upgrade NTA. I understand that this will cancel my ValteMex upgrade.";

        private readonly ITranslator translator;
        private readonly IInstallationSession installationSession;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly ISystemInfoCollector systemInfoCollector;

        /// <summary>
        /// Installed versions strictly below this count. For example, 4.2.3 &lt; 4.4 is true. Under
        /// System.Version, 4.4.0 compares greater than 4.4, because the missing build component of
        /// 4.4 is -1.
        /// </summary>
        private readonly Version firstNtaSqlVersion = new Version(4, 4);

        public NtaUpgradeFromFastBitCheckSuite(
            ITranslator translator,
            IInstallationSession installationSession,
            IServerRoleProvider serverRoleProvider,
            ISystemInfoCollector systemInfoCollector)
        {
            // Each dependency is checked here, so a missing service fails at construction instead
            // of during the diagnostic run.
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(systemInfoCollector, nameof(systemInfoCollector));
            this.translator = translator;
            this.installationSession = installationSession;
            this.serverRoleProvider = serverRoleProvider;
            this.systemInfoCollector = systemInfoCollector;
        }

        public override string DisplayName => translator.Translate("NTA upgrade from FastBit check");
        public override bool IsMandatory => true;
        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Update;

        /// <summary>
        /// Hands ConfirmationCheck out as the delegate that maps an install chain to issues.
        /// </summary>
        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction() => ConfirmationCheck;

        private ICustomerIssue[] ConfirmationCheck(InstallChainModel installChain)
        {
            // && stops at the first false condition, so the installed-product, database and role
            // lookups run only when the chain contains "NTA". Any false condition returns
            // EmptyResult, the base class's no-issue value.
            if (IsNtaBeingInstalled(installChain) &&
                IsNtaFastBitVersionInstalled() &&
                IsOrionSqlVersion2016Sp1OrHigher() &&
                IsMainPoller())
            {
                // This relies on IsNtaBeingInstalled having found at least one matching item,
                // because Max over an empty sequence would fail.
                var installingNtaVersion = GetInstallingNtaVersion(installChain);
                return new ICustomerIssue[] { CreateConfirmation(installingNtaVersion) };
            }

            return EmptyResult;
        }

        private static bool IsNtaBeingInstalled(InstallChainModel installChain)
            => installChain.InstallChain.Any(p => p.ProductId.EqualsIgnoreCase("NTA"));

        private bool IsNtaFastBitVersionInstalled()
            => installationSession.InstalledProducts.Any(product =>
                    product.Id.EqualsIgnoreCase("NTA") &&
                    product.Version < firstNtaSqlVersion);

        private bool IsOrionSqlVersion2016Sp1OrHigher()
        {
            // A database version equal to SQL2016SP1 also satisfies the check, because the
            // comparison is >=.
            return systemInfoCollector.GetInstalledOrionDatabase() >= ValteMex.ReleaseManagement.Model.DbVersions.SQL2016SP1;
        }

        /// <summary>
        /// Returns false for scalability-engine roles, so the confirmation is only raised on other
        /// roles.
        /// </summary>
        private bool IsMainPoller() => !serverRoleProvider.InstallationRole.IsScalabilityEngine;

        private static string GetInstallingNtaVersion(InstallChainModel installChain)
            => installChain.InstallChain.Where(p => p.ProductId.EqualsIgnoreCase("NTA"))
                .Max(p => p.ProductVersion).ToString(2);

        private CustomerIssue CreateConfirmation(string installingNtaVersion)
        {
            // ConfirmationId is a fixed string that tells this confirmation apart from others.
            // FinishTime is stamped with the local time at the moment the issue is built.
            var confirmation = new CustomerIssue
            {
                Name = translator.Translate(ConfirmationName, installingNtaVersion),
                ConfirmationPreface = translator.Translate(ConfirmationPreface, installingNtaVersion),
                Description = translator.Translate(ConfirmationDescription, installingNtaVersion),
                DefaultBehavior = translator.Translate(ConfirmationDefaultBehavior, installingNtaVersion),
                AlternateBehavior = translator.Translate(ConfirmationAlternateBehavior),
                Severity = IssueSeverity.Confirmation,
                FinishTime = DateTime.Now,
                IsImportantInfo = true,
                IsPossibleUpgradeIssue = true,
                IsAlternateAnswerBlockingNext = true,
                ConfirmationId = "NtaUpgradeFromFastBitConfirmation",
                KnowledgeBaseLink = "https://www.vendor.example/documentation/kbloader.aspx?kb=MT107604",
                HasKnowledgeBaseLink = true
            };

            return confirmation;
        }
    }
}
