using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace ValteMex.Orion.Common.Interfaces
{
    /// <summary>
    /// Derive from handlers used by DatabaseMaintenanceProvider.
    /// Can also be used directly to allow for non-standard operation.
    /// </summary>
    public abstract class TableHandler
    {
        #region Derived Implementation

        /// <summary>
        /// Target may designate additional maintenance actions.
        /// Should be explicitly implemented.
        /// Intended for use in UI renderings.
        /// </summary>
        public virtual string Target { get { return TableName; } }

        /// <summary>
        /// Name of the table from which this handler derives.
        /// </summary>
        public abstract string TableName { get; }

        /// <summary>
        /// Names of entities to which data in this table relates.
        /// </summary>
        public abstract IEnumerable<string> EntityNames { get; }

        /// <summary>
        /// Determine if the dates queried by this handler are stored in UTC.
        /// </summary>
        public virtual bool UTCDateTime { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Group name to use for maintenance actions performed by this handler.
        /// </summary>
        public abstract string GroupName { get; }

        /// <summary>
        /// Typical post-maintenance activities, such as cleanup, optimize, etc.
        /// </summary>
        public virtual void Cleanup() { }

        /// <summary>
        /// Activity to perform before database maintenance occurs.
        /// Aggregation is usually performed as pre-maintenance.
        /// </summary>
        public virtual void PreMaintenance() { }

        /// <summary>
        /// Activity to perform immediately after database maintenance occurs.
        /// Activities include Index Rebuilding.
        /// </summary>
        public virtual void PostMaintenance() { }


        /// <summary>
        /// Activity to perform immediately after database maintenance occurs, with the maintenance process base date
        /// made available.
        /// </summary>
        public virtual void PostMaintenance(DateTime basisDate)
        {
            // The dated overload forwards to the parameterless one by default, so a handler only
            // needs to override one of them. A handler that overrides this overload without
            // calling the base never runs its parameterless PostMaintenance through this path. If
            // both are overridden, the dated version decides whether the other runs.
            PostMaintenance();
        }

        /// <summary>
        /// Computes baseline statistics for the data in this table.
        /// </summary>
        /// <param name="asOfDate">Date through which statistics are computed.</param>
        public virtual void ComputeBaselineStatistics(DateTime asOfDate) { }

        /// <summary>
        /// Computes forecast coefficients for the data in this table.
        /// </summary>
        /// <param name="asOfDate">Date through which coefficients are computed.</param>
        public virtual void ComputeForecastCoefficients(DateTime asOfDate) { }

        #endregion

        #region Required Implementation

        /// <summary>
        /// First-time initialization for a persistent handler.
        /// </summary>
        /// <param name="configuration">Configuration node that contains maintenance configuration xml.</param>
        /// <param name="networkElements">Caches of entities, indexed by entity name.  Contains DataTables indexed by entity name, where each
        /// named DataTable includes instances of existing objects of that type.  The columns in the table include all nodal coordinates.</param>
        public abstract void Initialize(XmlNode configuration, DataSet networkElements);

        /// <summary>
        /// Removes data that is no longer associated with an entity relevant to this table's handler.
        /// </summary>
        public abstract void RemoveOrphanedData();

        /// <summary>
        /// Removes stale data from the table.
        /// </summary>
        /// <param name="asOfDate">Date prior to which data should be removed.</param>
        public abstract void RemoveStaleData(DateTime asOfDate);

        /// <summary>
        /// Removes stale data from the table, assuming summarization occured prior to the purge.
        /// </summary>
        /// <param name="asOfDateDetailed">Date prior to which detailed data should be removed.</param>
        /// <param name="asOfDateHourly">Date prior to which hourly data should be removed.</param>
        /// <param name="asOfDateDaily">Date prior to which daily data should be removed.</param>
        public abstract void RemoveSummarizedStaleData(DateTime asOfDateDetailed, DateTime asOfDateHourly, DateTime asOfDateDaily);

        /// <summary>
        /// Summarizes data originating from a table in the Stats database.
        /// May also summarize from a Detail table in the main database.
        /// </summary>
        /// <param name="asOfDate">Date (inclusive) through which to summarize.
        /// The next date stored in the table is re-examined for possible aggregation.</param>
        public abstract void SummarizeDetailIntoHourly(DateTime asOfDate);

        /// <summary>
        /// Summarizes data originating from a table in the Stats database.
        /// May also summarize from a Hourly table in the Minute database.
        /// </summary>
        /// <param name="asOfDate">Date (exclusive) through which to summarize.
        /// Last aggregated timestamp+granularity is re-examined for possible aggregation.</param>
        public abstract void SummarizeHourlyIntoDaily(DateTime asOfDate);

        /// <summary>
        /// Generate test data for a table in the main database (and/or Stats database) matching the
        /// parameters described by the handler instance and file system contents.
        /// </summary>
        /// <param name="startDate">Begin of retention range.</param>
        /// <param name="endDate">End of retention range.</param>
        /// <param name="interval">Interval over which data is generated.</param>
        public abstract void GenerateTestData(DateTime startDate, DateTime endDate, TimeSpan interval);

        #endregion
    }
}
