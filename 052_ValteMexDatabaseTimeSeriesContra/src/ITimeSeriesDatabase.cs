namespace ValteMex.Database.TimeSeries.Contracts
{
    /// <summary>
    /// Entry point for active time series storage.
    /// </summary>
    public interface ITimeSeriesDatabase
    {
        /// <summary>
        /// Gets a service to audit underlying database schema.
        /// </summary>
        ISchemaManager SchemaManager { get; }

        /// <summary>
        /// Gets a service to insert time series data to underlying database tables.
        /// </summary>
        IDataInsertor DataInsertor { get; }

        /// <summary>
        /// Gets a service to execute manual table maintenance.
        /// </summary>
        IMaintenanceExecutor MaintenanceExecutor { get; }
    }
}
