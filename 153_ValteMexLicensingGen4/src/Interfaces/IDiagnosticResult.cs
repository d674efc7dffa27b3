/*
 * Pairs a diagnostic task with the TestRunResult its run produced.
 */
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface IDiagnosticResult
    {
        IDiagnosticTask Task { get; }
        TestRunResult Result { get; }
    }
}
