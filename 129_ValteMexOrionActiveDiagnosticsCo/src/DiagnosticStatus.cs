namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    /// <summary>
    /// Enum with states of damdiag execution.
    /// </summary>
    public enum DiagnosticStatus
    {
        /// <summary>
        /// No last diagnostic status is set.
        /// </summary>
        None = 0,

        /// <summary>
        /// Last diagnostic was finished without any error / warning status.
        /// </summary>
        Success = 1,

        /// <summary>
        /// Last diagnostic was finished with error status.
        /// </summary>
        Failure = 2,

        /// <summary>
        /// Last diagnostic was finished with warning status.
        /// </summary>
        Warning = 3,

        /// <summary>
        /// Last diagnostic was not executed.
        /// </summary>
        Unknown = 4,

        // Set by the engine (141): a test that threw or timed out, one skipped, one whose parent failed.
        Error = 5,

        Skipped = 6,

        ParentFailed = 7,

        FailedIgnorePassedState = 8
    }
}
