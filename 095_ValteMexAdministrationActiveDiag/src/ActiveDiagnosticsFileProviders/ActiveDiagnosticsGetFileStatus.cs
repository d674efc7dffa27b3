/*
 * Lists the outcomes of fetching the Active Diagnostics file; Failed is zero, so an unset value
 * reads as Failed.
 */
namespace ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders
{
    public enum ActiveDiagnosticsGetFileStatus
    {
        Failed = 0,

        Succeded = 1,

        OldVersion = 2
    }
}
