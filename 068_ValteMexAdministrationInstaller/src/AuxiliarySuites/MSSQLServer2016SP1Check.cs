/*
 * Asks the user, during a fresh install, to confirm that a minimum database server version is
 * available. The base suite gets the check as a delegate from GetAction and calls it with the
 * install chain. The check finds the highest version among the chain's Observability items and
 * shortens it to major.minor. In the advanced install workflow it returns one confirmation issue,
 * with texts translated using that version and the fixed compatible-version string. In any other
 * workflow it returns an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.InstallExecutor.Executors.Uninstall;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using ValteMex.Orion.Common;
using ValteMex.ReleaseManagement.Model;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class MSSQLServer2016SP1Check : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly IInstallationSession installationSession;

        /// <summary>
        /// These templates each take one translator argument: {0} in ConfirmationName is the
        /// platform version text, and {0} in the preface and description is CompatibleMSSQLVersion.
        /// </summary>
        internal static readonly string ConfirmationName = "ValteMex Platform {0} requires MS SQL Server 2016 SP1 or newer";
        internal static readonly string ConfirmationPreface = "Confirm you have {0} or newer.";
        internal static readonly string ConfirmationDescription =
            "ValteMex requires you to have {0} or newer to continue with the installation.";
        private readonly string CompatibleMSSQLVersion = "MS SQL Server 2016 SP1";

        /// <summary>
        /// Only freshDescription takes the platform version and only switchLabel takes
        /// CompatibleMSSQLVersion; the other texts here are translated without arguments.
        /// </summary>
        private readonly string freshDescription = "Before you install ValteMex Platform {0}, confirm that you have MS SQL Server 2016 SP1 or newer";
        private readonly string freshConfirmDescription = "I have an available installation of SQL Server 2016 SP1 or newer.";
        private readonly string cancelDescription = "Abort this installation.";
        private readonly string linkLabel = "Not sure what version of MS SQL Server you have?";
        private readonly string switchLabel = "{0} or newer";
        private readonly string switchHint = "This is the lowest compatible version";

        public MSSQLServer2016SP1Check(ITranslator translator, IInstallationSession installationSession)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(installationSession, nameof(installationSession));

            this.translator = translator;
            this.installationSession = installationSession;
        }

        public override string DisplayName => translator.Translate("MS SQL Server 2016 SP1 or newer confirmation");

        public override bool IsMandatory => true;
        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Install;

        /// <summary>
        /// Returns the private check as a delegate, so nothing is evaluated until the base class
        /// invokes it with a chain model.
        /// </summary>
        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return MSSQLServerCheck;
        }

        private ICustomerIssue[] MSSQLServerCheck(InstallChainModel chain)
        {
            // Product ids are matched case-insensitively, so the chain may yield zero, one or
            // several Observability items.
            var observabilityOrion = chain
                .InstallChain
                .Where(p => p.ProductId.EqualsIgnoreCase("Observability"))
                .ToArrayIfNeeded();

            // The confirmation depends only on the workflow type; in a non-advanced workflow the
            // chain contents have no effect on the result.
            bool isAdvancedInstall = installationSession.InstallationWorkflowType.IsAdvancedInstall();

            // When the chain holds several matches, for example 2019.4 and 2020.2.1, the highest
            // ProductVersion (2020.2.1) is used; the null-conditional gives null when MaxBy yields
            // no item.
            var orionVersionToTranslation = observabilityOrion.MaxBy(x => x.ProductVersion)?.ProductVersion;
            // Keeps only major and minor, so 2020.2.1 becomes "2020.2"; a null version stays null
            // and is passed as null into the translated name and description.
            var oneOrionVersion = orionVersionToTranslation == null ? orionVersionToTranslation?.ToString() : string.Format(string.Format("{0}.{1}", orionVersionToTranslation.Major, orionVersionToTranslation.Minor));

            var issues = new List<ICustomerIssue>();
            if (isAdvancedInstall)
            {
                issues.Add(CreateConfirmation(oneOrionVersion));
            }

            // At most one issue can be collected, so this returns either that single confirmation
            // or a new empty array.
            if (issues.Any())
            {
                return issues.ToArrayIfNeeded();
            }

            return new ICustomerIssue[0];
        }

        private CustomerIssue CreateConfirmation(string oneOrionVersion)
        {
            // The default answer confirms that the server version is available and the alternate
            // answer aborts; IsAlternateAnswerBlockingNext marks that alternate choice, and
            // ConfirmationId gives the issue a fixed key.
            var issue = new CustomerIssue
            {
                Name = translator.Translate(ConfirmationName, oneOrionVersion),
                Description = translator.Translate(freshDescription, oneOrionVersion),
                ConfirmationPreface = translator.Translate(ConfirmationPreface, CompatibleMSSQLVersion),
                ConfirmationDescription = translator.Translate(ConfirmationDescription, CompatibleMSSQLVersion),

                DefaultBehavior = translator.Translate(freshConfirmDescription),
                AlternateBehavior = translator.Translate(cancelDescription),

                // Other issue properties
                Severity = IssueSeverity.Confirmation,
                FinishTime = DateTime.Now,
                IsPossibleUpgradeIssue = true,
                ConfirmationId = "MSSQLServerConfirmation",

                IsAlternateAnswerBlockingNext = true,
                SwitchLabel = translator.Translate(switchLabel, CompatibleMSSQLVersion),
                SwitchHint = translator.Translate(switchHint),
                LinkLabel = translator.Translate(linkLabel),
                HasKnowledgeBaseLink = true,
                KnowledgeBaseLink = "https://docs.example/documentation/kbloader.aspx?kb=MT109143"
            };
            return issue;
        }
    }
}
