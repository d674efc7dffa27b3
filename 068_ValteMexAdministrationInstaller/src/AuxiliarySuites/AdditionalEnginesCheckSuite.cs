/*
 * A non-mandatory diagnostic suite for the update scenario that flags machines in a secondary
 * role, where this installer should not run the update. GetAction hands the base class
 * AdditionalEnginesCheck as the check to run on the install chain. The check ignores the chain and
 * reads three flags from the current configuration. It returns at the first flag that is set, so
 * the result holds at most one issue. CreateIssue builds that issue, with the translated role name
 * filling the description template, and the issue points the user to a separate installer's
 * download link.
 */
using Valtemex.Administration.ActiveDiagnosticsManager;
using System;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using Castle.Core.Logging;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class AdditionalEnginesCheckSuite : DiagnosticSuiteBase
    {
        /// <summary>
        /// Inserted into the Resolution text of the issue that CreateIssue builds.
        /// </summary>
        private const string SmarterBundleLink = "https://downloads.example/Release/Orion/ScalabilityEngines/ScalabilityEngines-Installer.exe";

        private readonly ITranslator translator;
      
        private readonly ILogger log;
        private readonly ICurrentOrionConfiguration orionConfiguration;

        /// <summary>
        /// Translated again on every read, so it follows the translator's current language.
        /// </summary>
        public override string DisplayName => translator.Translate("Additional Engines Check");

        public override bool IsMandatory => false;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Update;

        /// <summary>
        /// The configuration arrives as installationSession but is stored as orionConfiguration.
        /// The logger is created for the runtime type.
        /// </summary>
        public AdditionalEnginesCheckSuite(ICurrentOrionConfiguration installationSession, ITranslator translator, Func<Type,ILogger> loggerFactory)
        {
            Require.NotNull(translator, "translator");
            Require.NotNull(installationSession, "installationSession");
            Require.NotNull(loggerFactory, "loggerFactory");
            this.translator = translator;
            this.orionConfiguration = installationSession;
            log = loggerFactory(GetType());
        }

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return AdditionalEnginesCheck;
        }

        /// <summary>
        /// The flags are checked in a fixed order: HA backup, then additional poller, then
        /// web-only. A machine with several flags set reports only the first, for example an HA
        /// backup that is also web-only.
        /// </summary>
        private ICustomerIssue[] AdditionalEnginesCheck(InstallChainModel installChain)
        {
            if (orionConfiguration.IsHaBackup)
            {
                log.Info("This machine was detected as HA backup");
                return CreateIssue(translator.Translate("HA Backup"));
            }

            if (orionConfiguration.IsAdditionalPoller)
            {
                log.Info("This machine was detected as additional poller");
                return CreateIssue(translator.Translate("Additional Polling Engine"));
            }

            if (orionConfiguration.IsWebOnly)
            {
                log.Info("This machine was additional website");
                return CreateIssue(translator.Translate("Additional Website"));
            }

            // An empty array, not null, means the machine passed the check.
            return new ICustomerIssue[0];
        }

        /// <summary>
        /// The translated role name fills both {0} placeholders in the description. The issue is
        /// marked as a known upgrade issue but IsError is not set, and FinishTime is local time.
        /// </summary>
        private ICustomerIssue[] CreateIssue(string message)
        {
            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    Name = translator.Translate("Installing Scalability Engine"),
                    Description = translator.Translate(
                        "The installation process has detected this is an {0} for your Valtemex product. Please use the Scalability Engines installer to update your {0}.",
                         message),                         
                    Resolution = translator.Translate("Download Scalability Engines installer from {0}", SmarterBundleLink),
                    IsKnownUpgradeIssue = true,
                    FinishTime = DateTime.Now
                }
            };
        }
    }
}
