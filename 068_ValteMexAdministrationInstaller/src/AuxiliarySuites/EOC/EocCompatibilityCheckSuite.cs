/*
 * Raises a blocking issue when the options mark this run as EOC but the configuration database
 * does not report an upgrade from EOC. GetAction returns CheckEocCompatibility, which decides from
 * IOptions.IsEoc and IEocConfigDbDataProvider.IsUpgradeFromEoc alone. An exception thrown while
 * reading either value is logged and turns into an empty result, so this suite then reports
 * nothing instead of propagating the error.
 */
#region

using System;

using ValteMex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

#endregion

namespace ValteMex.Administration.Installer.AuxiliarySuites.EOC
{
    public class EocCompatibilityCheckSuite : DiagnosticSuiteBase
    {
        private readonly ILogger log;
        private readonly ITranslator translator;
        private readonly IInstallationSession session;
        private readonly IOptions options;
        private readonly IEocConfigDbDataProvider eocConfigDbDataProvider;

        /// <summary>
        /// All five dependencies are checked with Require.NotNull. loggerFactory is called once,
        /// here, with the concrete runtime type.
        /// </summary>
        public EocCompatibilityCheckSuite(
            Func<System.Type, ILogger> loggerFactory,
            ITranslator translator,
            IInstallationSession installationSession,
            IOptions options,
            IEocConfigDbDataProvider eocConfigDbDataProvider)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(options, nameof(options));
            Require.NotNull(eocConfigDbDataProvider, nameof(eocConfigDbDataProvider));

            this.log = loggerFactory(this.GetType());
            this.translator = translator;
            this.session = installationSession;
            this.options = options;
            this.eocConfigDbDataProvider = eocConfigDbDataProvider;
        }

        public override string DisplayName => this.translator.Translate("EOC compatibility");

        public override bool IsMandatory => true;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Install;

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return this.CheckEocCompatibility;
        }

        private ICustomerIssue[] CheckEocCompatibility(InstallChainModel chainModel)
        {
            try
            {
                bool isEoc = this.options.IsEoc;
                // Both values are read before the decision is made. IsUpgradeFromEoc is therefore
                // called even when IsEoc is false, and a throw from it still ends in the catch
                // below.
                bool isUpgradeFromEoc = this.eocConfigDbDataProvider.IsUpgradeFromEoc();
                
                // Truth table: IsEoc false gives no issue, and IsEoc true with an upgrade from EOC
                // gives no issue. IsEoc true without such an upgrade gives the single error issue
                // below.
                if (isEoc && !isUpgradeFromEoc)
                {
                    this.log.Error("Unsupported installation or upgrade of EOC, blocking");
                    return new ICustomerIssue[]
                           {
                               new CustomerIssue
                               {
                                   Name = this.DisplayName,
                                   Description =
                                       this.translator.Translate(
                                           "EOC is a standalone product and cannot be installed together with other ValteMex products."),
                                   Resolution = this.translator.Translate("Please install EOC on dedicated machine."),
                                   HasKnowledgeBaseLink = false,
                                   FinishTime = DateTime.Now,
                                   IsError = true,
                                   IsCompatibilityIssue = false,
                                   IsKnownUpgradeIssue = true
                               }
                           };
                }
                return new ICustomerIssue[0];
            }
            catch (Exception e)
            {
                // The exception is swallowed here. The caller receives an empty issue array
                // exactly as if the check had passed.
                this.log.Error("Error occured during EOC compatibility check", e);
                return new ICustomerIssue[0];
            }
        }

    }
}
