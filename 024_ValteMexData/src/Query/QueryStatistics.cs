/*
 * Holds an immutable record of one query's text, execution time, optional row count and statistics
 * type; the debugger shows the query and its time.
 */
using System;

namespace ValteMex.Data.Query
{
    [System.Diagnostics.DebuggerDisplay("Query: {Query}, {ExecutionTime}")]
    public sealed class QueryStatistics
    {
        [System.Diagnostics.DebuggerStepThrough]
        public QueryStatistics(string query, TimeSpan executionTime, int? rows, QueryStatisticsType type)
        {
            this.Query = query;
            ExecutionTime = executionTime;
            Rows = rows;
            Type = type;
        }

        public string Query { get; }
        public TimeSpan ExecutionTime { get; }
        /// <summary>
        /// Nullable, so consumers must handle a statistic that carries no row count.
        /// </summary>
        public int? Rows { get; }
        public QueryStatisticsType Type { get; }
    }
}
