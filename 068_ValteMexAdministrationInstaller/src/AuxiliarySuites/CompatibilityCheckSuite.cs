/*
 * Warns that reaching the target versions needs several manual install runs when the planned
 * install chain cannot be applied in one go. GetAction hands the base class DoCompatibilityCheck.
 * That method asks the installation configurator whether the chain can be installed automatically,
 * asks the NTA upgrade verification whether this is a one-step manual upgrade, and reads the
 * installation role from the session obtained in the constructor. If none of those applies, it
 * returns the one compatibility issue built by CreateCompatibilityIssue.
 */
using System;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.Services;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    /// <summary>
    ///     Provides compatibility check for multiple install chain
    /// </summary>
    public class CompatibilityCheckSuite : DiagnosticSuiteBase
    {
        private readonly IInstallationSession installationSession;
        private readonly ITranslator translator;
        private readonly INtaUpgradeVerification ntaUpgradeVerification;
	    private readonly IInstallationConfigurator installationConfigurator;

        /// <summary>
        ///     Instantiate new compatibility suite
        /// </summary>
        /// <param name="sessionStore">Session store</param>
        /// <param name="translator">Translator</param>
        /// <param name="ntaUpgradeVerification">Verification for netflow upgrade</param>
        /// <param name="installationConfigurator">The installation configurator</param>
        public CompatibilityCheckSuite(
			ISessionStore sessionStore, 
			ITranslator translator,
            INtaUpgradeVerification ntaUpgradeVerification,
            IInstallationConfigurator installationConfigurator)
        {
			Require.NotNull(sessionStore, nameof(sessionStore));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(ntaUpgradeVerification, nameof(ntaUpgradeVerification));
            Require.NotNull(installationConfigurator, nameof(installationConfigurator));

            this.translator = translator;
            this.ntaUpgradeVerification = ntaUpgradeVerification;
	        this.installationConfigurator = installationConfigurator;
			// The session is read from the store once here and kept; the store itself is not
			// retained.
			installationSession = sessionStore.GetInstallerSession();
        }

        /// <summary>
        ///     Name of diagnostic suite
        /// </summary>
        public override string DisplayName
        {
            get { return this.translator.Translate("ValteMex Platform compatibility in upgrade path"); }
        }

        /// <inheritdoc/>
        public override bool IsMandatory
        {
            // Marked mandatory, and runs only in the NetworkBalance scenario.
            get { return true; }
        }

        /// <inheritdoc/>
        public override ExecutionScenario ExecutionScenario
        {
            get { return ExecutionScenario.NetworkBalance; }
        }

		/// <summary>
		///  This method defines what should be done
		/// </summary>
		protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
	    {
		    return this.DoCompatibilityCheck;
	    }

	    private ICustomerIssue[] DoCompatibilityCheck(InstallChainModel installChainModel)
	    {
		    //if automatic install possible no need to display any dialog regarding to multiple install steps
		    if (this.installationConfigurator.IsAutomaticInstallPossible(installChainModel.InstallChain) ||
		        this.ntaUpgradeVerification.IsNtaOneStepManualUpgrade(installChainModel) ||
		        installationSession.InstallationRole.IsScalabilityEngine)
		    {
			    return new ICustomerIssue[0];
		    }
			else
		    {
			    // Exactly one issue when the chain cannot be installed automatically, is not a
			    // one-step manual upgrade, and the server is not a scalability engine.
			    return new ICustomerIssue[] { this.CreateCompatibilityIssue() };
		    }
	    }

        /// <summary>
        /// Sets no Resolution or link, marks the issue as both a known upgrade issue and a
        /// compatibility issue, and uses a Name different from DisplayName.
        /// </summary>
        private CustomerIssue CreateCompatibilityIssue()
        {
            return new CustomerIssue()
            {
                Name = this.translator.Translate("Multiple install steps required"),
                Description = this.translator.Translate("Upgrading ValteMex Platform to the latest versions requires multiple manual upgrade installs."),
                FinishTime = DateTime.Now,
                IsKnownUpgradeIssue = true,
                IsCompatibilityIssue = true,
            };
        }
    }
}
