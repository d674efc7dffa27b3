namespace ValteMex.Orion.ActiveDiagnostics.Core.Helpers
{
    /// <summary>
    /// An installed program as the uninstall entries (registry) or the security center (WMI) list it.
    /// </summary>
    public class ProgramInfo
    {
        public string DisplayName { get; set; }

        /// <summary>
        /// The filter string that matched DisplayName.
        /// </summary>
        public string SearchString { get; set; }

        public string State { get; set; }

        public bool IsRunning { get; set; }
    }
}
