/*
 * Diagnostic outcome states; None, at zero, is the default value.
 */
namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Models
{
    public enum DiagnosticStatus
    {
        None    = 0,
        Success = 1,
        Failure = 2,
        Warning = 3,
        Unknown = 4
    }
}
