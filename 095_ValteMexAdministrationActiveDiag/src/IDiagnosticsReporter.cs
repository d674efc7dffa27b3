/*
 * Declares a reporter that publishes preflight progress and clears previous preflight check
 * results.
 */
namespace ValteMex.Administration.ActiveDiagnosticsManager
{
    public interface IDiagnosticsReporter
    {
        void PublishPreflightProgress(DiagnosticsProgress progress);
        void ClearPreflightCheckResults();
    }
}
