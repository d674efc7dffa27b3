/*
 * Runs an optional install-time diagnostic that reports one "Incompatible environment" known
 * upgrade issue when the secure service is neither part of the install chain nor already installed
 * on the machine. The base class gets the check through GetAction, which hands back CreateIssue.
 * CreateIssue first checks a dev flag that turns the check off. Otherwise it asks the injected
 * secure service checker about the chain and then about the machine. An empty array means no
 * issue; otherwise a single translated issue is returned.
 */
using System;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class SecureSwaInstalledCheckSuite : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly ISecureServiceChecker secureServiceChecker;
        private readonly IOptions options;

        public SecureSwaInstalledCheckSuite(ITranslator translator,
            ISecureServiceChecker secureServiceChecker,
            IOptions options)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(secureServiceChecker, nameof(secureServiceChecker));
            Require.NotNull(options, nameof(options));

            this.translator = translator;
            this.secureServiceChecker = secureServiceChecker;
            this.options = options;
        }

        public override string DisplayName
        {
            get { return translator.Translate("Incompatible environment"); }
        }

        public override bool IsMandatory
        {
            get { return false; }
        }

        public override ExecutionScenario ExecutionScenario
        {
            get { return ExecutionScenario.Install; }
        }

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return CreateIssue;
        }

        private ICustomerIssue[] CreateIssue(InstallChainModel installChain)
        {
            // The dev flag is tested before the null check on installChain, so with the flag set
            // even a null chain returns no issue.
            if (options.DevFlags.HasFlag(DevFlags.AllowNonSecureConnectionForSwis))
                return new ICustomerIssue[0];
            
            Require.NotNull(installChain, nameof(installChain));

            // Either condition is enough to pass, so the issue is raised only when the service is
            // absent from the chain and also not installed; the installed check is skipped when
            // the chain already includes it.
            if (secureServiceChecker.IsIncluded(installChain.InstallChain) || secureServiceChecker.IsInstalled())
            {
                return new ICustomerIssue[0];
            }

            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    // The issue name uses the same translation key as DisplayName, so both show
                    // the same text.
                    Name = translator.Translate("Incompatible environment"),
                    Description = translator.Translate("The version of the installer is not compatible with the selected product versions."),
                    Resolution = translator.Translate("Go to Customer Portal and download the offline installer for your specific product version or call support for assistance."),
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = true
                }
            };
        }
    }
}
