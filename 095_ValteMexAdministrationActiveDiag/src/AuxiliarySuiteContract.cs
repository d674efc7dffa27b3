/*
 * Presents a local DiagnosticSuiteBase as an IActiveDiagnosticsSuiteContract bound to one install
 * chain. Run initializes the suite with that chain before running it, then returns the suite
 * itself as the result. Repeated calls re-initialize and rerun the same suite object, and the
 * repository's contracts share suite instances in this way.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    public class AuxiliarySuiteContract : IActiveDiagnosticsSuiteContract
    {
        private readonly DiagnosticSuiteBase suite;
        private readonly InstallChainModel installChain;

        public AuxiliarySuiteContract(DiagnosticSuiteBase suite, InstallChainModel installChain)
        {
            Require.NotNull(suite, "suite");
            Require.NotNull(installChain, "installChain");
            this.suite = suite;
            this.installChain = installChain;
        }

        public string DisplayName
        {
            get
            {
                return suite.DisplayName;
            }
        }

        public IDiagnosticSuite Run()
        {
            suite.Initialize(installChain);
            suite.Run();
            return suite;
        }
    }
}
