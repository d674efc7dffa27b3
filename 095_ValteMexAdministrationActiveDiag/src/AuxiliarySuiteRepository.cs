/*
 * Chooses which injected diagnostic suites apply to the current installation session. An Upgrade
 * workflow selects suites for the Update scenario, any other workflow selects the Install
 * scenario, and suites marked All match either. GetAllSuites wraps every matching suite in an
 * AuxiliarySuiteContract for the given chain, and GetMandatorySuites also keeps only those with
 * IsMandatory set. Results are lazy, so the workflow type is read when the sequence is enumerated,
 * and each enumeration creates new contracts around the same suite objects.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.ObjectModel;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    public class AuxiliarySuiteRepository
    {
        private readonly IEnumerable<DiagnosticSuiteBase> auxiliarySuites;
        private readonly IInstallationSession installationSession;

        public AuxiliarySuiteRepository(IEnumerable<DiagnosticSuiteBase> auxiliarySuites, IInstallationSession installationSession)
        {
            Require.NotNull(auxiliarySuites, "auxiliarySuites");
            Require.NotNull(installationSession, "installationSession");
            this.auxiliarySuites = auxiliarySuites;
            this.installationSession = installationSession;
        }

        public virtual IEnumerable<IActiveDiagnosticsSuiteContract> GetAllSuites(InstallChainModel installChain)
        {
            return GetSuitesAccordingToScenario().Select(suite => new AuxiliarySuiteContract(suite, installChain));
        }

        public virtual IEnumerable<IActiveDiagnosticsSuiteContract> GetMandatorySuites(InstallChainModel installChain)
        {
            return GetMandatoryDiagnosticSuiteBases().Select(suite => new AuxiliarySuiteContract(suite, installChain));
        }

        private IEnumerable<DiagnosticSuiteBase> GetMandatoryDiagnosticSuiteBases()
        {
            return GetSuitesAccordingToScenario().Where(suite => suite.IsMandatory);
        }

        private IEnumerable<DiagnosticSuiteBase> GetSuitesAccordingToScenario()
        {
            var workflowType = installationSession.InstallationWorkflowType;
            // For example, InstallationWorkflow.Upgrade selects Update suites plus All suites, and
            // any other workflow value selects Install suites plus All suites.
            var expectedScenario = workflowType == InstallationWorkflow.Upgrade
                ? ExecutionScenario.Update
                : ExecutionScenario.Install;

            return auxiliarySuites.Where(suite => suite.ExecutionScenario == ExecutionScenario.All
                                                  || suite.ExecutionScenario == expectedScenario);
        }
    }
}
