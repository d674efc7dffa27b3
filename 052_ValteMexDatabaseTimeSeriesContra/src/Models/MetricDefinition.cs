namespace ValteMex.Database.TimeSeries.Contracts.Models
{
    using ValteMex.Database.Shared;
    using ValteMex.Database.Shared.Models;

    /// <summary>
    /// Represents name and details of a metric.
    /// </summary>
    public struct MetricDefinition : IColumnDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MetricDefinition"/> struct.
        /// </summary>
        /// <param name="name">Name of the metric.</param>
        /// <param name="type">Data type.</param>
        /// <param name="aggregationMethod">Aggregation method for roll-ups.</param>
        public MetricDefinition(string name, ColumnType type, AggregationMethod aggregationMethod)
        {
            // Only the name is checked for null here; the type and aggregation method are enums
            // and are taken as given. Because this is a struct, a default instance skips this
            // constructor and has a null name.
            Name = Check.NotNull(name, nameof(name));
            Type = type;
            AggregationMethod = aggregationMethod;
        }

        /// <summary>
        /// Gets a name of the metric.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets a data type of the metric.
        /// </summary>
        public ColumnType Type { get; }

        /// <summary>
        /// Gets an aggregation method of the metric.
        /// </summary>
        public AggregationMethod AggregationMethod { get; }
    }
}
