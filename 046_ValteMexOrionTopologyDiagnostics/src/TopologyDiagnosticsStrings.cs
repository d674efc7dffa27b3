namespace ValteMex.Orion.TopologyDiagnostics.WebApi
{
    /// <summary>
    /// Contains strings that are used multiple times across the application.
    /// </summary>
    public static class TopologyDiagnosticsStrings
    {
        /// <summary>
        /// Source and destination ids 5 and 7 give the group name "src:5.dest:7".
        /// </summary>
        public const string SignalRGroupNameFormat = "src:{0}.dest:{1}";
        /// <summary>
        /// Uses a 12-hour clock with an AM/PM suffix, so the tt part keeps names distinct.
        /// </summary>
        public const string ExportFileNameFormat = "{0:yyyy-MM-dd_hh-mm-ss-tt}-{1}-{2}";

    }
}
