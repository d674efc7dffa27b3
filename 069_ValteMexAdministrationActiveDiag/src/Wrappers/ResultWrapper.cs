/*
 * Pairs a job id with a Result slot and a ManualResetEvent that starts unset, so code holding it
 * can block on Ready until the event is set. Dispose releases the event.
 */
#region Using Directives

using System;
using System.Threading;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

#endregion

namespace ValteMex.Administration.ActiveDiagnosticsService.Wrappers
{
    internal sealed class ResultWrapper : IDisposable
    {
        public readonly Guid JobId;
        public readonly ManualResetEvent Ready;

        public DiagnosticNode Result;

        public ResultWrapper(Guid jobId)
        {
            JobId = jobId;
            Ready = new ManualResetEvent(false);
        }

        public void Dispose()
        {
            Ready?.Dispose();
        }
    }
}
