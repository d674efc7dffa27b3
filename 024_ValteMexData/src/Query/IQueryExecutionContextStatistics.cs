using System;
using System.Collections.Generic;
using System.Xml;
using ValteMex.Logging;

namespace ValteMex.Data.Query
{
    /// <summary>
    /// Human readable type name of a physical operation
    /// </summary>
    public enum QueryStatisticsType
    {
        /// <summary>
        /// SWQL starts at 1, so a zero value is not a valid member. Other is pinned at 255, and the
        /// members between them count up from 2.
        /// </summary>
        SWQL = 1,
        SQL,
        ProjectionOp,
        UnionOp,
        ScanOp,
        FilterScanOp,
        CrossProductOp,
        DeduplicationOp,
        FilterOp,
        LeftIndexedInnerJoinOp,
        RightIndexedInnerJoinOp,
        LeftNestedLoopInnerJoinOp,
        RightNestedLoopInnerJoinOp,
        ProviderPassthroughScanOp,
        RightIndexedLeftOuterJoinOp,
        LeftIndexedLeftOuterJoinOp,
        LeftNestedLoopLeftOuterJoinOp,
        RightNestedLoopLeftOuterJoinOp,
        LeftNestedLoopFullOuterJoinOp,
        RightNestedLoopFullOuterJoinOp,
        RightIndexedFullOuterJoinOp,
        LeftIndexedFullOuterJoinOp,
        QuickSortOp,
        HashAggregationOp,
        RowWindowOp,
        /// <summary>
        /// Values are implied by position; inserting a member here renumbers every later member
        /// except Other.
        /// </summary>
        RowPercentOp,  
        RestApiCall,
        Other = 255
    }

    /// <summary>
    /// This interface represents query execution context that can collect statistics.
    /// </summary>
    public interface IQueryExecutionContextStatistics
    {
        /// <summary>
        /// Logs a query statistics to context statistics
        /// </summary>
        void LogToStatistics(string query, TimeSpan executionTime, int? rows, QueryStatisticsType type);

        /// <summary>
        /// Logs the count of processed tooples for a query stage
        /// </summary>
        void LogProcessedTooples(string stage, int tooples);

        /// <summary>
        /// Logs the total count of rows returned from query and queryTime for measuring the query performance
        /// </summary>
        void LogQueryFinished(TimeSpan queryTime, long rows);
        
        /// <summary>
        /// Property to determine whether we collect query stats at this time
        /// </summary>
        bool IsEnabled { get; }
    }

    /// <summary>
    ///  This interface represents query statistics containing SQL queries, physical operations execution time and tooples count
    /// </summary>
    public interface IQueryStatisticsContext
    {
        /// <summary>
        /// Gets list of all the statistics gathered during the execution of a query
        /// </summary>
        IList<QueryStatistics> Queries { get; }
        /// <summary>
        /// Gets the total count of tooples processed within the query execution
        /// </summary>
        long TooplesCount { get; }
        /// <summary>
        /// Gets the total count of rows returned by a query
        /// </summary>
        long RowsCount { get; }
        /// <summary>
        /// Gets the total execution time of a query
        /// </summary>
        TimeSpan QueryTime { get; }

        /// <summary>
        /// Write query statistics info to XML
        /// </summary>
        void DumpQueryStatistics(XmlWriter writer);
    }

    /// <summary>
    /// This interface provides logging of statistics information, keeping query statistics information in the query context.
    /// </summary>
    public interface IQueryStatisticsService
    {
        /// <summary>
        /// Logs a query statistics to current query context statistics
        /// </summary>
        /// <param name="query"> The query text </param>
        /// <param name="executionTime">Query's execution time</param>
        /// <param name="rows">Number of rows returned by the query</param>
        /// <param name="type">Type of the operation represented by the query</param>
        void LogToStatistics(string query, TimeSpan executionTime, int? rows, QueryStatisticsType type);

        /// <summary>
        /// Logs a query statistics to statistics context
        /// </summary>
        /// <param name="query"> The query text </param>
        /// <param name="executionTime">Query's execution time</param>
        /// <param name="rows">Number of rows returned by the query</param>
        /// <param name="type">Type of the operation represented by the query</param>
        /// <param name="executionContext">Query context corresponding to the query being logged</param>
        void LogToStatistics(string query, TimeSpan executionTime, int? rows, QueryStatisticsType type, IQueryExecutionContext executionContext);

        /// <summary>
        /// Property to determine whether we collect query stats at this time
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// This method should be called when performance of a specific query executed e.g. by Util/testqueryperformance needs to be measured 
        /// and used the logging statistics facility - that would disable the statistics performance optimization - as the statistics service was set to <code>IsEnabled == false</code>.         
        /// </summary>
        void EnableForActiveQuery();

        /// <summary>
        /// This method gets the query statistics - should be called within the query execution only.
        /// </summary>
        IQueryExecutionContextStatistics GetStatisticsContext();

        /// <summary>
        /// Gets the statistics context for the given query context.
        /// </summary>
        IQueryExecutionContextStatistics GetStatisticsContext(IQueryExecutionContext context);
    }
}
