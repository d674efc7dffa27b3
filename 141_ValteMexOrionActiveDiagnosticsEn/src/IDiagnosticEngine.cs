/*
 * Defines an engine that runs diagnostics either for several suites or for a single suite.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    public interface IDiagnosticEngine
    {
        void RunDiagnostics(IEnumerable<IDiagnosticSuiteNode> diagnosticSuites);

        void RunDiagnostics(IDiagnosticSuiteNode diagnosticSuite);
    }
}
