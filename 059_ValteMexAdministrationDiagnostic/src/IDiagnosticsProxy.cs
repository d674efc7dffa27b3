/*
 * Operations on a diagnostics run. RunDiagnostics starts a run and returns a token, and the other
 * token-taking methods use that token's key to poll progress, cancel, fetch the result file or
 * clean up.
 */
using ValteMex.Administration.DiagnosticsService.Contract;
using System.Collections.Generic;
using System.IO;

namespace ValteMex.Administration.DiagnosticsService
{
    public interface IDiagnosticsProxy
    {
        ExecutionToken RunDiagnostics(ExecutionParameters executionParameters);

        DiagnosticsProgress GetDiagnosticsProgress(ExecutionToken token);

        void CancelDiagnostics(ExecutionToken token);

        RemoteFileInfo GetFileInfo(ExecutionToken token);

        void Cleanup(ExecutionToken token);

        Stream GetFile(ExecutionToken token);

        List<DataCollectionOption> GetDataCollectionOptions();
    }
}
