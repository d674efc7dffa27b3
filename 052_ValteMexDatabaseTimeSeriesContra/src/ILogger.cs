namespace ValteMex.Database.TimeSeries.Contracts
{
    /// <summary>
    /// Shared Logger type between packages.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Interface for logging the debug messages.
        /// </summary>
        /// <param name="message">Message in String.</param>
        void LogDebug(string message);

        /// <summary>
        /// Interface for logging the information messages for specific purpose.
        /// </summary>
        /// <param name="message">Message in String.</param>
        void LogInfo(string message);

        /// <summary>
        /// Interface for logging the Error Messages.
        /// </summary>
        /// <param name="message">Message in String.</param>
        void LogError(string message);
    }

    /// <summary>
    /// Logger whose category is the type it is created for, see <see cref="ILoggerFactory.CreateLogger{T}"/>.
    /// </summary>
    public interface ILogger<out TCategoryName> : ILogger
    {
    }
}
