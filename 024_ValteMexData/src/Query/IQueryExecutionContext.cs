using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;
using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Query
{
    /// <summary>
    /// Interface that represents context that can be passed-around.
    /// </summary>
    public interface IQueryExecutionContext
    {
        /// <summary>
        /// Gets context id for log coherence.
        /// </summary>
        Guid OperationContextId { get; }

        /// <summary>
        /// Gets context id for shared execution.
        /// </summary>
        Guid ExecutionContextId { get; }

        /// <summary>
        /// Gets the schema context.
        /// </summary>
        ISchema Schema { get; }

        /// <summary>
        /// Gets the primary identity for the context.
        /// </summary>
        IIdentity PrimaryIdentity { get; }

        /// <summary>
        /// Gets the provider catalog for the context.
        /// </summary>
        IDataProviderCatalog DataProviderCatalog { get; }

        /// <summary>
        /// Gets the limitation provider for the context.
        /// </summary>
        ILimitationProvider LimitationProvider { get; }

        /// <summary>
        /// Gets the access control resolver for the context.
        /// </summary>
        IAccessControlResolver AccessControlResolver { get; }

        /// <summary>
        /// Gets the list of limitation ids for the query.
        /// </summary>
        IList<int> LimitationIDs { get; }

        /// <summary>
        /// Gets the name of the endpoint.
        /// </summary>
        string EndpointName { get; }

        /// <summary>
        /// Gets the parameter collection for the query.
        /// </summary>
        IDictionary<string, object> Parameters { get; }

        /// <summary>
        /// Dictionary that contains per-request value placeholders.
        /// </summary>
        IDictionary<string, object> Items { get; }

        /// <summary>
        /// If true, it will set the isolation level to ReadUncommitted.
        /// </summary>
        bool NoLock { get; set; }

        /// <summary>
        /// SWIS Util.testqueryperformance page can store a SWQL query's physical structure in the query context so it can 
        /// be displayed on testqueryperformance page
        /// </summary>
        bool AllFeatures { get; set; }

        /// <summary>
        /// Determines the operation priority
        /// </summary>
        object OperationToken { get; }

        /// <summary>
        /// Gets the flag indicating whether the client has explicitly specified its local time zone.
        /// </summary>
        bool IsLocalTimeZoneExplicit { get; }

        /// <summary>
        /// Gets the local time zone associated with the context.
        /// </summary>
        TimeZoneInfo LocalTimeZone { get; }
    }

    /// <summary>
    /// An interface for a query execution context.
    /// </summary>
    /// <remarks>Use <see cref="QueryExecutionContextExtensions.Create(IQueryExecutionContextBuilder, IQueryExecutionContext, ISchema, IDataProviderCatalog, ILimitationProvider, IIdentity, IAccessControlResolver)" />
    ///          or <see cref="IQueryExecutionContextBuilder.MakeContext" /> instead.</remarks>
    public interface IQueryExecutionContextBuilder
    {
        /// <summary>
        /// Creates a new query context.
        /// </summary>
        /// <param name="current">Current query context.</param>
        /// <param name="schema">The desired schema.</param>
        /// <param name="dataProviderCatalog">The desired data provider catalog.</param>
        /// <param name="limitationProvider">The desired limitation provider.</param>
        /// <param name="primaryIdentity">The desired primary identity.</param>
        /// <param name="accessControlResolver">The desired access control resolver.</param>
        /// <param name="endpointName">The desired endpoint name.</param>
        /// <param name="parameters">The query parameters.</param>
        /// <returns>A new query context.</returns>
        IQueryExecutionContext MakeContext(IQueryExecutionContext current, ISchema schema, IDataProviderCatalog dataProviderCatalog,
            ILimitationProvider limitationProvider, IIdentity primaryIdentity, IAccessControlResolver accessControlResolver, string endpointName,
            IDictionary<string, object> parameters);
    }

    /// <summary>
    /// This interface offers cancellation support.
    /// </summary>
    public interface IQueryExecutionContextCancel
    {
        /// <summary>
        /// Signals the operation to be cancelled.
        /// </summary>
        void Cancel();

        /// <summary>
        /// If set to canceling mode will return <c>true</c>.
        /// </summary>
        CancellationToken CancelToken { get; }
    }

    /// <summary>
    /// This interface offers ability to react on disposing.
    /// </summary>
    public interface IQueryExecutionContextDisposable
    {
        /// <summary>
        /// Occurs when the context is being disposed.
        /// </summary>
        event EventHandler OnDispose;
    }
}
