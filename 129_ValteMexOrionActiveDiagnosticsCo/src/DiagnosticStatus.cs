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

        // A test that threw or timed out.
        Error = 5,

        // A test that was skipped.
        Skipped = 6,

        // A test whose parent test failed.
        ParentFailed = 7,

        FailedIgnorePassedState = 8
    }
}
