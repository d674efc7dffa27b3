using System;
using ValteMex.Orion.Diagnostics.WebApi.Models;

namespace ValteMex.Orion.Diagnostics.WebApi.Services
{
    /// <summary>
    /// Each call broadcasts the object's new state; the three calls differ in which details they
    /// include.
    /// </summary>
    public interface IDiagnosticsReporter
    {
        /// <summary>
        /// Notify clients that status of the given requestId has changed
        /// </summary>
        void ReportStatus(DiagnosticsObject diagObject, DiagnosticsRunStatus status);

        /// <summary>
        /// Notify clients that status and progress of the given requestId has changed
        /// </summary>
        void ReportPoll(DiagnosticsObject diagObject, DiagnosticsRunStatus status, int totalTaskCount, int completedTaskCount);

        /// <summary>
        /// Notify clients that status and download progress of the given requestId has changed
        /// </summary>
        void ReportDownload(DiagnosticsObject diagObject, DiagnosticsRunStatus status, string fileName, string filePath, long fileSize, DateTime fileCreated);
    }
}
