namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    /// <summary>
    /// Provides information about executed diagnostic.
    /// </summary>
    public interface IDiagnostic
    {
        /// <summary>
        /// Gets current status of executed diagnostic.
        /// </summary>
        DiagnosticStatus CurrentStatus { get; set; }

        /// <summary>
        /// Gets display name of executed diagnostic.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the display name in invariant culture.
        /// </summary>
        string DisplayNameInDefaultLocale { get; }

        /// <summary>
        /// Method for getting computed status of executed diagnostic and all child diagnostics recursively.
        /// </summary>
        /// <returns>Returns computed <see cref="DiagnosticStatus"/> of executed diagnostic and all child diagnostics.</returns>
        DiagnosticStatus GetComputedStatus();
    }
}
