namespace ValteMex.Database.TimeSeries.Contracts
{
    /// <summary>
    /// Shared Logger factory between packages.
    /// </summary>
    public interface ILoggerFactory
    {
        /// <summary>
        /// Initialize instance of shared logger.
        /// </summary>
        /// <typeparam name="T"><see cref="ILogger{TCategoryName}"/></typeparam>
        /// <returns>Returns instance of devicelogger typed.</returns>
        ILogger<T> CreateLogger<T>();
    }
}
