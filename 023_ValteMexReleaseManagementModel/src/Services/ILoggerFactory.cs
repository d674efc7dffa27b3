namespace ValteMex.ReleaseManagement.Model.Services
{
    /// <summary>
    /// Returns an adapter for the caller type given as T.
    /// </summary>
    public interface ILoggerFactory
    {
        /// <summary>
        /// Gets abstract adapter to logger
        /// </summary>
        /// <typeparam name="T">Type of caller</typeparam>
        /// <returns>Adapter to logger</returns>
        ILoggerAdapter GetLogger<T>();
    }
}
