/*
 * Lists task states: no result, the three outcomes, then running and skipping.
 */
namespace ValteMex.Orion.ActiveDiagnostics.ViewModel
{
    public enum TaskStatus
    {
        None,

        Success,

        Failure,

        Warning,

        Running = 1000,

        Skipping = 1001,
    }
}
