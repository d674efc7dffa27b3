/*
 * Produces a single confirmation issue that asks the user to confirm a SQL Server 2016 SP1 or
 * newer database before a product with id "ANM" is installed. GetAction hands AnmDbCheck to the
 * base class, which passes it the install chain model. The check returns an empty array when the
 * chain holds no ANM item, when ANM is already among the session's installed products, or when the
 * server role is a scalability engine. Otherwise, CreateConfirmation builds the issue and puts the
 * highest ANM version in the chain into its title and preface.
 */
using System.Collections.Generic;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class AnmInstallDbCheckSuite : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly IInstallationSession installationSession;
        private readonly ISystemInfoCollector systemInfoCollector;
        private readonly IServerRoleProvider serverRoleProvider;
        /// <summary>
        /// These English texts are stored untranslated and go through the translator each time
        /// CreateConfirmation runs.
        /// </summary>
        private readonly string freshDescription;
        private readonly string freshConfirmDescription;
        private readonly string cancelDescription;

        /// <summary>
        /// Format string whose {0} receives the ANM version text; it is passed to Translate
        /// together with that version.
        /// </summary>
        internal static readonly string ConfirmationName =
            "Application Networking Monitoring {0} requires MS SQL Server 2016 SP1 or newer";

        internal static readonly string ConfirmationPreface =
            "Confirm the installation of Application Networking Monitoring {0}";

        public AnmInstallDbCheckSuite(
            ITranslator translator,
            IInstallationSession installationSession,
            ISystemInfoCollector systemInfoCollector,
            IServerRoleProvider serverRoleProvider)
        {
            ValteMex.Administration.Contract.Utils.Require.NotNull(translator, nameof(translator));
            ValteMex.Administration.Contract.Utils.Require.NotNull(installationSession, nameof(installationSession));
            ValteMex.Administration.Contract.Utils.Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));

            this.translator = translator;
            this.installationSession = installationSession;
            this.systemInfoCollector = systemInfoCollector;
            this.serverRoleProvider = serverRoleProvider;

            freshDescription =
                "Application Networking Monitoring requires a new SQL Server 2016 SP1 database or newer. You will need at least an installation of MS SQL Server 2016 SP1 Standard or Enterprise edition.";
            freshConfirmDescription =
                "I have an available installation of SQL Server 2016 SP1 or newer.";
            cancelDescription =
                "Abort this installation.";
        }

        public override string DisplayName =>
            translator.Translate("Application Networking Monitoring Confirmation");

        public override bool IsMandatory => true;

        /// <summary>
        /// Runs in every execution scenario; the conditions for skipping the check are tested
        /// inside AnmDbCheck.
        /// </summary>
        public override ExecutionScenario ExecutionScenario => ExecutionScenario.All;

        protected override System.Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return AnmDbCheck;
        }


        private ICustomerIssue[] AnmDbCheck(InstallChainModel chain)
        {
            // Product ids are matched without regard to case, so "anm" also counts, and the result
            // may hold several ANM items.
            var anmInstallChainItems = chain.InstallChain.Where(p => p.ProductId.EqualsIgnoreCase("ANM"))
                .ToArrayIfNeeded();

            // An ANM already present in the session means ANM is being upgraded, and that case
            // needs no confirmation.
            var isAnmAlreadyInstalled = installationSession.InstalledProducts.Any(x => x.Id.EqualsIgnoreCase("ANM"));

            // non ANM or ANM upgrade or scalability box check skip execution
            if (!anmInstallChainItems.Any() || isAnmAlreadyInstalled || serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                return System.Array.Empty<ICustomerIssue>();
            }

            bool isFreshInstall = installationSession.InstallationWorkflowType != InstallationWorkflow.Upgrade;

            var targetDbVersion = systemInfoCollector.GetInstalledOrionDatabase();
            string productVersion = anmInstallChainItems.MaxBy(x => x.ProductVersion)?.ProductVersion?.ToString(2);

            List<ICustomerIssue> customerIssues = new List<ICustomerIssue>();

            // Any workflow other than Upgrade always gets the confirmation. Example: an Upgrade
            // workflow that adds ANM for the first time against a database below SQL2016SP1 also
            // gets it, while the same upgrade on a SQL2016SP1 or newer database gets none.
            if (isFreshInstall || targetDbVersion < ValteMex.ReleaseManagement.Model.DbVersions.SQL2016SP1)
            {
                customerIssues.Add(CreateConfirmation(productVersion));
            }

            // The list holds at most one issue, so this returns either that single confirmation or
            // an empty array.
            if (customerIssues.Any())
            {
                return customerIssues.ToArrayIfNeeded();
            }

            return System.Array.Empty<ICustomerIssue>();
        }

        private CustomerIssue CreateConfirmation(string version)
        {
            // The issue has Severity Confirmation and sets IsAlternateAnswerBlockingNext, so
            // choosing the abort answer blocks the next step; the fixed ConfirmationId names this
            // confirmation.
            return new CustomerIssue
            {
                Name = translator.Translate(ConfirmationName, version),
                Description = translator.Translate(freshDescription),
                ConfirmationPreface = translator.Translate(ConfirmationPreface, version),
                DefaultBehavior = translator.Translate(freshConfirmDescription),
                AlternateBehavior = translator.Translate(cancelDescription),
                Severity = IssueSeverity.Confirmation,
                FinishTime = System.DateTime.Now,
                IsPossibleUpgradeIssue = true,
                ConfirmationId = "AnmDbConfirmation",
                IsAlternateAnswerBlockingNext = true,
                HasKnowledgeBaseLink = true,
                KnowledgeBaseLink = "https://docs.example/documentation/kbloader.aspx?kb=MT109143"
            };
        }
    }
}
