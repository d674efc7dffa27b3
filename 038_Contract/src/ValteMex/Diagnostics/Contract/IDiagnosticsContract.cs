/*
 * Holds the public operations of a diagnostics run. It also holds the narrower interface the
 * engine implements in its separate domain, which receives the engine folder, output path and
 * shared progress object explicitly.
 */
using System.Collections.Generic;

namespace ValteMex.Diagnostics.Contract
{
    public interface IDiagnosticsContract
    {
        void RunDiagnostics(ExecutionParameters executionParameters);
        void CancelDiagnostics(DiagnosticsState reason);
        ProgressInfo GetProgress();
        string GetDiagnosticsResult();
        void Cleanup();
        List<DataCollectionOption> GetDataCollectionOptions();
    }

    public interface IInternalDiagnosticsContract
    {
        void RunDiagnostics(string enginePath, string filePath, ProgressInfo progressInfo, ExecutionParameters executionParameters);
        List<DataCollectionOption> GetDataCollectionOptions(string enginePath);
    }
}
