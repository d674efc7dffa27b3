/*
 * Pairs a task with its outcome; the runner creates it as NotExecuted and then sets Result.
 */
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal class DiagnosticTaskResult : IDiagnosticResult
    {
        public IDiagnosticTask Task { get; set; }
        public TestRunResult Result { get; set; }
    }
}
