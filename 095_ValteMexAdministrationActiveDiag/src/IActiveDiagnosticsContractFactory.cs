namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    using System.Collections.Generic;

    using ValteMex.Orion.ActiveDiagnostics.Contract;

    /// <summary>
    ///     Factory to create proper instance of Active Diagnostics system
    /// </summary>
    public interface IActiveDiagnosticsContractFactory
    {
        /// <summary>
        /// Builds the diagnostics system from the engine path and two lists of module names with
        /// versions, one for update checks and one for install checks.
        /// </summary>
        IActiveDiagnosticsContract Create(
            string enginePath,
            KeyValuePair<string, System.Version>[] updateModules,
            KeyValuePair<string, System.Version>[] installModules,
            IDiagnosticLog diagnosticsLogger);
    }
}
