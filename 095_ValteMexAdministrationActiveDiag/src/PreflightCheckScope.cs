/*
 * Chooses whether a preflight check covers all tests or only the Active Diagnostics tests.
 */
namespace ValteMex.Administration.ActiveDiagnosticsManager
{
    public enum PreflightCheckScope
    {
        AllTests,
        ActiveDiagnosticsTests
    }
}
