/*
 * Lists the kinds of diagnostics actions: scans, imports and individual tests.
 */
namespace ValteMex.Orion.ActiveDiagnostics.ViewModel
{
    public enum DiagnosticsActionType
    {
        Scan,

        UpgradeScan,

        Import,

        IndividualTests,
    }
}
