/*
 * For express installs, checks that the chosen installation directory has none of the folder
 * attributes that the detector reports as not allowed, and returns a single issue naming the
 * directory and those attributes if any are found. The suite is mandatory and only runs in the
 * install scenario; in every other workflow, and when no attribute is found, it returns an empty
 * array.
 */
namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    using System;
    using System.Linq;
    using Valtemex.Administration.ActiveDiagnosticsManager;
    using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
    using ValteMex.Administration.Common.Installer.Session;
    using ValteMex.Administration.Common.ObjectModel;
    using ValteMex.Administration.Contract.Installer.i18n;
    using ValteMex.Administration.Contract.Installer.Session;
    using ValteMex.Administration.Contract.ObjectModel;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Installer.Utils;
    using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
    using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

    public class ExpressInstallDirectoryCheckSuite : DiagnosticSuiteBase
    {
        private readonly IInstallationSession session;
        private readonly ITranslator translator;
        private readonly IFolderAttributesDetector folderAttributesDetector;
        private readonly IInstallerVariablesStore variableStore;

        public ExpressInstallDirectoryCheckSuite(IInstallationSession session, ITranslator translator,
            IFolderAttributesDetector folderAttributesDetector, IInstallerVariablesStore variableStore)
        {
            Require.NotNull(session, "session");
            Require.NotNull(translator, "translator");
            Require.NotNull(folderAttributesDetector, "folderAttributesDetector");
            Require.NotNull(variableStore, "variableStore");

            this.session = session;
            this.translator = translator;
            this.folderAttributesDetector = folderAttributesDetector;
            this.variableStore = variableStore;
        }

        public override string DisplayName
        {
            get { return this.translator.Translate("Installation directory check"); }
        }

        public override bool IsMandatory
        {
            get { return true; }
        }

        public override ExecutionScenario ExecutionScenario
        {
            get { return ExecutionScenario.Install; }
        }

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return DestinationCheck;
        }

        /// <summary>
        /// Reads the installation directory from the variable store at check time and passes it to
        /// the attribute detector.
        /// </summary>
        private ICustomerIssue[] DestinationCheck(InstallChainModel chainModel)
        {
            // Only the express-install workflow is checked; every other workflow returns no
            // issues.
            if (this.session.InstallationWorkflowType != InstallationWorkflow.ExpressInstall)
                return new ICustomerIssue[0];

            var installationDirectory = this.variableStore.GetVariable(InstallationContextVariables.InstallDirVariableName);
            var folderAttributes = this.folderAttributesDetector.GetNotAllowedFolderAttributes(installationDirectory);

            // An empty attribute list means the directory is acceptable.
            if(!folderAttributes.Any())
                return new ICustomerIssue[0];

            // Each attribute is appended after a space, so the result begins with a space; for
            // example, the attributes Mapped and ReadOnly give " Mapped ReadOnly".
            string notAllowedFolderAttribute = folderAttributes.Aggregate(string.Empty, (current, attribute) => current + " " + attribute);

            // The single issue is a known upgrade issue; IsError is not set here, unlike in the
            // disk space suite.
            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    Name = this.DisplayName,
                    Description = this.translator.Translate("The express installation cannot continue due to {0} being a {1} drive. The installation drive cannot be a mapped drive, compressed HDD, compressed folder or a read-only drive.", installationDirectory, notAllowedFolderAttribute),
                    Resolution = this.translator.Translate("The installation of SQL Express cannot succeed on a mapped drive, compressed HDD, compressed folder or a read-only drive. Change the installation drive or the type of installation to use an existing SQL server."),
                    IsKnownUpgradeIssue = true,
                    FinishTime = DateTime.Now
                }
            };
        }
    }
}
