/*
 * Asks the user, after download, to confirm that a restore point or backup exists before an
 * upgrade removes a legacy platform installation. The legacy-modules detector decides whether the
 * question is needed, and without a legacy installation no issue is returned. Otherwise one
 * confirmation issue is built with a title, preface, two answer labels and a help link. It is
 * flagged so that the alternate answer blocks the next step. The suite is mandatory and runs in
 * the AfterDownload scenario, not at install time like the other checks here.
 */
using System;
using System.Collections.Generic;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class LegacyUninstallConfirmationCheckSuite : DiagnosticSuiteBase
    {
        private readonly ILegacyModulesDetector legacyModulesDetector;
        private readonly ITranslator translator;

        /// <summary>
        /// Both dependencies are required, and no other state is kept; the translator is used for
        /// every visible string.
        /// </summary>
        public LegacyUninstallConfirmationCheckSuite(ILegacyModulesDetector legacyModulesDetector, ITranslator translator)
        {
            Require.NotNull(legacyModulesDetector, nameof(legacyModulesDetector));
            Require.NotNull(translator, nameof(translator));

            this.legacyModulesDetector = legacyModulesDetector;
            this.translator = translator;
        }

        public override string DisplayName => translator.Translate("I have created a restore point or backup of my current installation");

        public override bool IsMandatory => true;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.AfterDownload;

        /// <summary>
        /// The base class receives EnvBackupCheck as a delegate over the install chain.
        /// </summary>
        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return EnvBackupCheck;
        }

        private ICustomerIssue[] EnvBackupCheck(InstallChainModel installChain)
        {
            // The detector also reports the legacy version through this out parameter, but only
            // its boolean result is used.
            Version _;
            if (!legacyModulesDetector.IsLegacyOrionPlatformInstalled(out _))
            {
                return new ICustomerIssue[0];
            }

            // The display name serves as the issue name and the switch label. The same translated
            // text fills both Description and ConfirmationDescription, so a change to one wording
            // must be repeated in the other.
            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    // Severity Confirmation, IsImportantInfo and the fixed ConfirmationId
                    // "EnvBackupConfirmation" are set together. The link label is translated while
                    // its target address stays fixed.
                    Name = DisplayName,
                    ConfirmationTitle = translator.Translate("Confirm upgrade"),
                    ConfirmationPreface = translator.Translate("Confirm you are ready to upgrade to the new version of your products."),
                    ConfirmationDescription = translator.Translate("Upgrading will remove your current installation, install the new version of your products and update your database. There is no way to downgrade to a previous version without backups of your current install and database. Before you upgrade, make sure you have backed up any custom files. Otherwise, those files will not be available after the upgrade."),
                    Description = translator.Translate("Upgrading will remove your current installation, install the new version of your products and update your database. There is no way to downgrade to a previous version without backups of your current install and database. Before you upgrade, make sure you have backed up any custom files. Otherwise, those files will not be available after the upgrade."),
                    SwitchLabel = DisplayName,
                    DefaultBehavior = translator.Translate("Yes, I have created a restore point. My data is secure and I'm ready to continue."),
                    AlternateBehavior = translator.Translate("No, I have not created a restore point. The installation process could irrevocably corrupt my customizations and collected data if it fails."),
                    IsPossibleUpgradeIssue = true,
                    Severity = IssueSeverity.Confirmation,
                    FinishTime = DateTime.Now,
                    IsImportantInfo = true,
                    ConfirmationId = "EnvBackupConfirmation",
                    IsAlternateAnswerBlockingNext = true,
                    AdditionalLinks = new Dictionary<string, string>
                    {
                        {
                            translator.Translate("Get more information"),
                            "https://www.vendor-docs.example/documentation/kbloader.aspx?kb=SF24273"
                        }
                    }
                }
            };
        }
    }
}
