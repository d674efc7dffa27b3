namespace ValteMex.Orion.Core.Common.Models.Thresholds
{
    /// <summary>
    /// Metadata for statistical table and its columns.
    /// </summary>
    public class StatisticalTableMetadata
    {
        /// <summary>
        /// Gets/Sets table name.
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// Gets/Sets column with instance id.
        /// </summary>
        public string InstanceIdColumnName { get; set; }

        /// <summary>
        /// Gets/Sets mean column name.
        /// </summary>
        public string MeanColumnName { get; set; }

        /// <summary>
        /// Gets/Sets standard deviation column name.
        /// </summary>
        public string StdDevColumnName { get; set; }

        /// <summary>
        /// Gets/Sets minimum value column name.
        /// </summary>
        public string MinColumnName { get; set; }

        /// <summary>
        /// Gets/Sets maximum value column name.
        /// </summary>
        public string MaxColumnName { get; set; }

        /// <summary>
        /// Gets/Sets value count column name.
        /// </summary>
        public string CountColumnName { get; set; }

        /// <summary>
        /// Gets/Sets the timestamp column for <see cref="BaselineValues.MinDateTime"/> value.
        /// </summary>
        public string MinDateTime { get; set; }

        /// <summary>
        /// Gets/Sets the timestamp column for <see cref="BaselineValues.MaxDateTime"/> value.
        /// </summary>
        public string MaxDateTime { get; set; }

        /// <summary>
        /// Gets/Sets the timestamp column for calculation.
        /// </summary>
        public string Timestamp { get; set; }
    }
}
