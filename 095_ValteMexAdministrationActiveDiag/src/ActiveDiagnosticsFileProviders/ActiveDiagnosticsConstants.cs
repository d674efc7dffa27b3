/*
 * Holds compile-time string constants for the Active Diagnostics MSI: an upgrade code GUID, its
 * package file name and a package id.
 */
namespace ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders
{
    public static class ActiveDiagnosticsConstants
    {
        public const string ActiveDiagnosticsUpgradeCode = "AF0FAFB4-42DE-4E58-B256-DD75CA14B870";
        public const string ActiveDiagnosticsMsiFileName = "ValteMexActiveDiagnostics.msi";
        public const string ActiveDiagnosticsPackageId = "ActiveDiagnostics";
    }
}
