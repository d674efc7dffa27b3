namespace ValteMex.Database.TimeSeries.Contracts
{
    using System;
    using System.Collections.Generic;
    using ValteMex.Database.TimeSeries.Contracts.Models;
    using ValteMex.Database.Shared;
    using ValteMex.Database.Shared.Models;

    /// <summary>
    /// Allows to schedule changes in the time series database schema.
    /// </summary>
    public abstract class SchemaManagerContextBase
    {
        /// <summary>
        /// Schedules a table creation.
        /// </summary>
        /// <param name="tableName">Name of the table to create.</param>
        /// <param name="keys">Key definitions.</param>
        /// <param name="metrics">Metric definitions.</param>
        public abstract void CreateTable(string tableName, IEnumerable<KeyDefinition> keys, IEnumerable<MetricDefinition> metrics);

        /// <summary>
        /// Schedules a table creation.
        /// </summary>
        /// <param name="tableName">Name of the table to create.</param>
        /// <param name="keys">Key definitions.</param>
        /// <param name="metrics">Metric definitions.</param>
        /// <param name="indexes">Optional. Index definitions.</param>
        public abstract void CreateTable(string tableName, IEnumerable<KeyDefinition> keys, IEnumerable<MetricDefinition> metrics, IEnumerable<HintIndex> indexes = null);

        /// <summary>
        /// Schedules a table creation.
        /// </summary>
        /// <param name="tableName">Name of the table to create.</param>
        /// <param name="keys">Key definitions.</param>
        /// <param name="metrics">Metric definitions.</param>
        /// <param name="indexes">Optional. Index definitions.</param>
        /// <param name="MemoryOptimalizationEnabled">Optional. Memory optimalization.</param>
        public abstract void CreateTable(string tableName, IEnumerable<KeyDefinition> keys, IEnumerable<MetricDefinition> metrics, IEnumerable<HintIndex> indexes = null, bool MemoryOptimalizationEnabled = false);

        /// <summary>
        ///Schedules a table creation  for detail granularity.
        /// </summary>
        /// <param name="tableName">Name of the table to create.</param>
        /// <param name="keys">Key definitions.</param>
        /// <param name="metrics">Metric definitions.</param>
        /// <param name="indexes">Optional. Index definitions.</param>
        /// <param name="MemoryOptimalizationEnabled">Optional. Memory optimalization.</param>
        public abstract void CreateDetailGranularityTable(string tableName, IEnumerable<KeyDefinition> keys, IEnumerable<MetricDefinition> metrics, IEnumerable<HintIndex> indexes = null, bool MemoryOptimalizationEnabled = false);

        /// <summary>
        /// Schedules a table creation.
        /// </summary>
        /// <param name="tableConfiguration"></param>
        public abstract void CreateTable(TableConfiguration tableConfiguration);
    }
}
