namespace ValteMex.Netflow.Utils
{
    /// <summary>
    /// The severity of a log entry.
    /// </summary>
    public enum LogSeverity
    {
        /// <summary>
        /// Verbose output to be used when no logs should be surpressed.
        /// </summary>
        VERBOSE = 0,

        /// <summary>
        /// Debug output to be used when debugging.
        /// </summary>
        DEBUG = 1,

        /// <summary>
        /// Informational output to be used during informational log statements.
        /// </summary>
        INFO = 2,

        /// <summary>
        /// Warning output to be used when there is a warning.
        /// </summary>
        WARNING = 3,

        /// <summary>
        /// Fatal output to be used when there is a fatal error.
        /// </summary>
        FATAL = 4,

        /// <summary>
        /// error output to be used when there is an error.
        /// </summary>
        ERROR = 5
    }
}
