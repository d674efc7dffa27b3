namespace ValteMex.Database.TimeSeries.Contracts
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents Factory functions for time series database
    /// </summary>
    public interface ITimeSeriesDatabaseFactory
    {
        /// <summary>
        /// Initializes an active instance of a time series database.
        /// </summary>
        /// <param name="cancellation">Optional. CancellationToken to cancel an operation.</param>
        /// <returns>Active time series database instance.</returns>
        Task<ITimeSeriesDatabase> InitializeDatabaseAsync(CancellationToken cancellation = default);

        /// <summary>
        /// Initializes an active instance of a time series database.
        /// </summary>
        /// <returns>Active time series database instance.</returns>
        ITimeSeriesDatabase InitializeDatabase();
    }
}
