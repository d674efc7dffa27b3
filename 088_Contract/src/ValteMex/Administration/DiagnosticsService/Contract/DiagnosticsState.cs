/*
 * States a diagnostics run can report; default(DiagnosticsState) is NotStarted, the first member.
 */
namespace ValteMex.Administration.DiagnosticsService.Contract
{
    public enum DiagnosticsState
    {
        NotStarted,

        Running,

        Error,

        Timeout,

        Finished,

        Cancelled,

        Started
    }
}
