/*
 * Blocks the installation when the software detector reports Access Rights Manager as installed,
 * returning one error issue that tells the user to use a separate machine. When the product is
 * absent, or when detection or building the issue throws, the check logs and returns an empty
 * array, so a failed check does not block.
 */
using System;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector.Detectors;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class ArmCheckSuite : DiagnosticSuiteBase
    {
        private const string AccessRightsManagerName = "Access Rights Manager";
        private readonly ILogger log;
        private readonly ITranslator translator;
        private readonly ISoftwareDetector softwareDetector;

        public ArmCheckSuite(Func<Type, ILogger> loggerFactory, ITranslator translator,
            ISoftwareDetector softwareDetector)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(softwareDetector, nameof(softwareDetector));

            // The logger is created for the runtime type, so a subclass logs under its own type.
            this.log = loggerFactory(GetType());
            this.translator = translator;
            this.softwareDetector = softwareDetector;
        }

        public override string DisplayName => translator.Translate("Access Rights Manager installed");

        public override bool IsMandatory => true;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.List;

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return GetArmIssues;
        }

        private ICustomerIssue[] GetArmIssues(InstallChainModel chainModel)
        {
            try
            {
                // Detection uses the fixed display name in AccessRightsManagerName, and the same
                // constant builds the log messages.
                if (!softwareDetector.IsSoftwareInstalled(AccessRightsManagerName))
                {
                    log.Info(AccessRightsManagerName + " is not installed");
                    return System.Array.Empty<ICustomerIssue>();
                }

                // Logged at error level, matching the IsError flag on the returned issue.
                log.Error(AccessRightsManagerName + " detected. Blocking installation.");
                var issues = new ICustomerIssue[]
                {
                    new CustomerIssue
                    {
                        // Reusing DisplayName keeps the issue title the same as the translated
                        // suite name.
                        Name = DisplayName,
                        Description = translator.Translate("ValteMex Platform cannot be installed with Access Rights Manager."),
                        Resolution = translator.Translate("Please install ValteMex Platform on a separate machine."),
                        HasKnowledgeBaseLink = false,
                        FinishTime = DateTime.Now,
                        IsError = true,
                        IsCompatibilityIssue = false,
                        IsKnownUpgradeIssue = true
                    }
                };

                return issues;
            }
            catch (Exception ex)
            {
                log.Error("Error occured during ArmCheckSuite", ex);
                return System.Array.Empty<ICustomerIssue>();
            }
        }
    }
}
