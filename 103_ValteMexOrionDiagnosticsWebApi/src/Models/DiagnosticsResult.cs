using System;
using ValteMex.Administration.DiagnosticsService.Contract;

namespace ValteMex.Orion.Diagnostics.WebApi.Models
{
    /// <summary>
    /// The state of one run of a diagnostics object: the token of the run on its server, its
    /// status, task progress and, once downloaded, the archive.
    /// </summary>
    public class DiagnosticsResult
    {
        public DiagnosticsResult(ExecutionToken token)
        {
            Token = token;
            Status = StateToRunStatus(token.StartState);
        }

        public ExecutionToken Token { get; }

        public DiagnosticsRunStatus Status { get; set; }

        public int TotalTaskCount { get; set; }

        public int CompletedTaskCount { get; set; }

        public string FileName { get; set; }

        public string FilePath { get; set; }

        public long FileSize { get; set; }

        public DateTime FileCreated { get; set; }

        /// <summary>
        /// A finished run has its archive created on the server; a run that has not started yet
        /// counts as running.
        /// </summary>
        public static DiagnosticsRunStatus StateToRunStatus(DiagnosticsState state)
        {
            switch (state)
            {
                case DiagnosticsState.NotStarted:
                case DiagnosticsState.Started:
                case DiagnosticsState.Running:
                    return DiagnosticsRunStatus.Running;
                case DiagnosticsState.Timeout:
                    return DiagnosticsRunStatus.Timeout;
                case DiagnosticsState.Finished:
                    return DiagnosticsRunStatus.ArchiveCreated;
                case DiagnosticsState.Cancelled:
                    return DiagnosticsRunStatus.Cancelled;
                default:
                    return DiagnosticsRunStatus.Error;
            }
        }
    }
}
