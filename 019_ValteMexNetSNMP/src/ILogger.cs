namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Logging contract for the library. The Is...Enabled flags can be checked before building a
    /// message, so costly formatting is skipped when that level is off.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Determines if logger supports verbose logging.
        /// </summary>
        bool IsVerboseEnabled { get; }

        /// <summary>
        /// Determines if logger supports debug logging.
        /// </summary>
        bool IsDebugEnabled { get; }

        /// <summary>
        /// Determines if logger supports warn logging.
        /// </summary>
        bool IsWarnEnabled { get; }

        /// <summary>
        /// Determines if logger supports error logging.
        /// </summary>
        bool IsErrorEnabled { get; }

        /// <summary>
        /// Determines if logger supports info logging.
        /// </summary>
        bool IsInfoEnabled { get; }

        /// <summary>
        /// Called when the log has a verbose level message.
        /// </summary>
        /// <param name="message">the message that will be logged.</param>
        void Verbose(string message);

        /// <summary>
        /// Called when the log has a debug level message.
        /// </summary>
        /// <param name="message">the message that will be logged.</param>
        void Debug(string message);


        /// <summary>
        /// Called when the log has a warn level message.
        /// </summary>
        /// <param name="message">the message that will be logged.</param>
        void Warn(string message);

        /// <summary>
        /// Called when the log has an error level message.
        /// </summary>
        /// <param name="message">the message that will be logged.</param>
        void Error(string message);

        /// <summary>
        /// Called when the log has an Info level message.
        /// </summary>
        /// <param name="message">the message that will be logged.</param>
        void Info(string message);
    }
}
