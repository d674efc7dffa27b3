/*
 * Calls to one remote diagnostics service. The server returns an ExecutionToken from
 * RunDiagnostics, and that token is passed to the progress, file info, download and cancel calls
 * that follow. The proxy also lists the server's data collection options.
 */
using System.Collections.Generic;
using ValteMex.Administration.DiagnosticsService.Contract;
using ValteMex.Orion.Diagnostics.WebApi.Models;

namespace ValteMex.Orion.Diagnostics.WebApi.Services
{
    public interface IDiagnosticsProxy
    {
        OrionServer GetServer();
        ExecutionToken RunDiagnostics(ExecutionParameters p);
        RemoteFileInfo GetFileInfo(ExecutionToken token);
        DiagnosticsProgress GetDiagnosticsProgress(ExecutionToken token);
        void DownloadFile(ExecutionToken token, string pathTo);
        void CancelDiagnostics(ExecutionToken token);
        List<DataCollectionOption> GetDataCollectionOptions();
    }
}
