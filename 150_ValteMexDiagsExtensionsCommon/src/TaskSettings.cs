namespace ValteMex.Diags.Extensions.Common
{
    /// <summary>
    /// Used by IApplyTaskSettings interface
    /// </summary>
    public class TaskSettings
    {
        /// <summary>
        /// Define maximum log file age in days
        /// </summary>
        public int MaxLogDays { get; set; }
    }
}
