namespace ValteMex.Orion.Core.Reporting.Import
{
    /// <summary>
    /// Decides how an import treats a report that already exists; the numeric values are explicit.
    /// </summary>
    public enum ImportingDuplicatedReportStrategy
    {
        /// <summary>
        /// No special behavior associated.
        /// </summary>
        None = 0,

        /// <summary>
        /// Keep original duplicit report.
        /// </summary>
        KeepOriginal = 1,

        /// <summary>
        /// Overwrite original duplicit report dy new/importing report.
        /// </summary>
        Overwrite = 2,

        /// <summary>
        /// Keep original duplicit report and also add new/importing report.
        /// </summary>
        Both = 3
    }
}
