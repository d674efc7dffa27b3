/*
 * WCF service contract for running diagnostics remotely: RunDiagnostics returns an ExecutionToken,
 * which the caller then passes to the progress, cancel, file info, download and cleanup
 * operations; GetDataCollectionOptions takes no token.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Administration.DiagnosticsService.Contract
{
    [ServiceContract]
    public interface IDiagnosticsService
    {
        [OperationContract]
        ExecutionToken RunDiagnostics(ExecutionParameters executionParameters);

        [OperationContract]
        DiagnosticsProgress GetDiagnosticsProgress(ExecutionToken token);

        [OperationContract]
        void CancelDiagnostics(ExecutionToken token);

        [OperationContract]
        RemoteFileInfo GetFileInfo(ExecutionToken token);

        [OperationContract]
        System.IO.Stream DownloadFile(ExecutionToken token);

        [OperationContract]
        void Cleanup(ExecutionToken token);

        [OperationContract]
        List<DataCollectionOption> GetDataCollectionOptions();
    }
}
