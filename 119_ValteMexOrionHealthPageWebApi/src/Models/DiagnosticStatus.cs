/*
 * Outcome of a diagnostic; None, the first member, is the default.
 */
namespace ValteMex.Orion.HealthPage.WebApi.Models
{
    public enum DiagnosticStatus
    {
        None,
        Success,
        Failure,
        Warning,
        Unknown
    }
}
