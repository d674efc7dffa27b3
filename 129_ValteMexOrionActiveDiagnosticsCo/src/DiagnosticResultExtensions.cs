/*
 * Rolls a sequence of results up into one status by folding each child's computed status through
 * DiagnosticStatusComparer.GetWorst, starting from None.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public static class DiagnosticResultExtensions
    {
        public static DiagnosticStatus GetWorstStatus(this System.Collections.Generic.IEnumerable<IDiagnosticResult> results)
        {
            DiagnosticStatus result = DiagnosticStatus.None;
            foreach (IDiagnosticResult child in results)
            {
                result = DiagnosticStatusComparer.GetWorst(result, child.GetComputedStatus());
                // Stops at the first Failure, since nothing ranks higher; an empty sequence
                // returns None.
                if (result == DiagnosticStatus.Failure)
                {
                    break;
                }
            }
            return result;
        }
    }
}
