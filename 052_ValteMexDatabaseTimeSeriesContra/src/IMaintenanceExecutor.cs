namespace ValteMex.Database.TimeSeries.Contracts
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using ValteMex.Database.TimeSeries.Contracts.Models;

    /// <summary>
    /// Allows to execute maintenance procedure manually.
    /// </summary>
    public interface IMaintenanceExecutor
    {
        /// <summary>
        /// Executes maintenance procedure.
        /// </summary>
        /// <param name="tableName">Target table to maintain.</param>
        /// <param name="retentionIntervals">Optional. Number of days to retain data, default value is provided by the DB storage.</param>
        /// <param name="currentDate">Optional. Current date, default value is database instance datetime.</param>
        /// <param name="cancellation">Optional. CancellationToken to cancel an operation.</param>
        /// <returns>A task representing the asynchronous update.</returns>
        Task ExecuteMaintenanceAsync(string tableName, RetentionIntervals retentionIntervals = null, DateTime currentDate = default, CancellationToken cancellation = default);

        /// <summary>
        /// Executes maintenance procedure.
        /// </summary>
        /// <param name="tableName">Target table to maintain.</param>
        /// <param name="retentionIntervals">Optional. Number of days to retain data, default value is provided by the DB storage.</param>
        /// <param name="currentDate">Optional. Current date, default value is database instance datetime.</param>
        void ExecuteMaintenance(string tableName, RetentionIntervals retentionIntervals = null, DateTime currentDate = default);
    }
}
