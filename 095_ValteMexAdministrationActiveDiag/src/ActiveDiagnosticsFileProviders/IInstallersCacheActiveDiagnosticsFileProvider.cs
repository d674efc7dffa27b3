namespace ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders
{
    /// <summary>
    ///     Provides an Active Diagnostics MSI file.
    /// </summary>
    public interface IInstallersCacheActiveDiagnosticsFileProvider
    {
        /// <summary>
        /// Looks for the diagnostics package in the local installer cache; the status tells
        /// success, failure or an old version.
        /// </summary>
        ActiveDiagnosticsGetFileResult GetFile();
    }
}
