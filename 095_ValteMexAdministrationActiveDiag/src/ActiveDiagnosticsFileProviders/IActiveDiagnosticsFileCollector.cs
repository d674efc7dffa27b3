namespace ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders
{
    using System;

    /// <summary>
    ///     Obtains a Active Diagnostics MSI package file
    /// </summary>
    public interface IActiveDiagnosticsFileCollector
    {
        /// <summary>
        ///     Saves an Active Diagnostics MSI installer.
        /// </summary>
        /// <returns>URI to the Active Diagnostics MSI file</returns>
        Uri SaveActiveDiagnosticsMsi();
    }
}
