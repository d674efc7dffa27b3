using ValteMex.Database.Shared;
using ValteMex.Database.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Database.TimeSeries.Contracts.Models
{
    /// <summary>
    /// Represents name, keys, metrics and options of a table.
    /// </summary>
    public class TableConfiguration
    {
        /// <summary>
        /// Stays null until Indexes is set, so readers must treat a null list as meaning no indexes
        /// at all.
        /// </summary>
        private List<HintIndex> _indexes;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableConfiguration"/> class.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="keys">Names, data types of keys of the table.</param>
        /// <param name="metrics">Names, data types and aggregation methods of metrics.</param>
        public TableConfiguration(string tableName, IEnumerable<KeyDefinition> keys, IEnumerable<MetricDefinition> metrics)
        {
            TableName = tableName ?? throw new ArgumentNullException(nameof(tableName));
            // ToList copies the caller's sequence once, so later changes to the source do not
            // reach the configuration. A lazy query is also evaluated here, only once.
            Keys = (keys ?? throw new ArgumentNullException(nameof(keys))).ToList();
            Metrics = (metrics ?? throw new ArgumentNullException(nameof(metrics))).ToList();
        }

        /// <summary>
        /// Gets a name of the table.
        /// </summary>
        public string TableName { get; }

        /// <summary>
        /// Gets a list of name-data type key definitions.
        /// </summary>
        public IReadOnlyCollection<KeyDefinition> Keys { get; }

        /// <summary>
        /// Gets a list of names, data types and aggregation methods of metrics.
        /// </summary>
        public IReadOnlyCollection<MetricDefinition> Metrics { get; }

        /// <summary>
        /// Gets or sets a list of indexes.
        /// </summary>
        public IReadOnlyCollection<HintIndex> Indexes
        {
            get => _indexes;
            // Assigning null keeps the property null instead of turning it into an empty list. Any
            // other value is copied, so the caller can change its own collection afterwards
            // without affecting this one.
            set => _indexes = value?.ToList();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the table uses memory-optimized storage.
        /// </summary>
        public bool MemoryOptimizationEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the table is in ".Detail" 
        /// only granularity mode.
        /// </summary>
        public bool DetailGranularityOnly { get; set; }
    }
}
