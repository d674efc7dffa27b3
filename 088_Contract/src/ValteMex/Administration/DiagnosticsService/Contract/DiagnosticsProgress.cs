/*
 * Serializable snapshot of a run's state and its total and completed task counts, with factory
 * properties for the error and not-started cases.
 */
namespace ValteMex.Administration.DiagnosticsService.Contract
{
    [System.Serializable]
    public class DiagnosticsProgress
    {
        public DiagnosticsState State { get; set; }

        public int TotalTaskCount { get; set; }

        public int CompletedTaskCount { get; set; }

        /// <summary>
        /// Each read builds a new instance, so callers may change it freely; both counts stay zero.
        /// </summary>
        public static DiagnosticsProgress Error
        {
            get
            {
                return new DiagnosticsProgress() { State = DiagnosticsState.Error };
            }
        }

        public static DiagnosticsProgress NotStarted
        {
            get
            {
                return new DiagnosticsProgress() { State = DiagnosticsState.NotStarted };
            }
        }
    }
}
