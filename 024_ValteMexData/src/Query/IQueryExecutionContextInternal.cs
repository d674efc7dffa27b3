using System.Security.Principal;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;
using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Query
{
    /// <summary>
    /// Interface that represents context that can be passed-around.
    /// </summary>
    internal interface IQueryExecutionContextInternal : IQueryExecutionContext, IQueryExecutionContextCancel, IQueryExecutionContextDisposable
    {
        /// <summary>
        /// Gets or sets the current aggregation group state. See <see cref="AggregationGroupState" />.
        /// </summary>
        AggregationGroupState AggregationGroupState { get; set; }

        /// <summary>
        /// Enables or disables advanced query engine execution time logging.
        /// </summary>
        bool EnableAdvancedLogging { get; set; }

        /// <summary>
        /// Disposes all resources used by this instance.
        /// </summary>
        void ReleaseContext();
    }
}
