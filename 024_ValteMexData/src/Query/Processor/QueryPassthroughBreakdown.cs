using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Detects when a query can be passed directly through to a data provider
    /// </summary>
    internal class QueryPassthroughBreakdown : BasePassthroughBreakdown<IDataProvider>
    {
        private readonly IDataProviderCatalog dataProviderCatalog;

        public QueryPassthroughBreakdown(IDataProviderCatalog dataProviderCatalog)
        {
            if (dataProviderCatalog == null)
            {
                throw new ArgumentNullException("dataProviderCatalog");
            }

            this.dataProviderCatalog = dataProviderCatalog;
        }

        protected override BasePassthroughBreakdown<IDataProvider> CreateNewInstance()
        {
            return new QueryPassthroughBreakdown(this.dataProviderCatalog);
        }

        /// <summary>
        /// Find the data provider handling the given source expression.
        /// Returns null if no single data provider can be found in the catalog for the source.
        /// </summary>
        /// <param name="sourceExpression"></param>
        /// <returns></returns>
        protected override IDataProvider GetDataSourceId(SourceExpression sourceExpression)
        {
            var dataProviderName = FindDataProviderName(sourceExpression);

            IDataProvider dataProvider;

            // Null means that no single provider was found or that the catalog does not know the
            // name; either way the source is not assigned to a provider.
            return (dataProviderName != null && dataProviderCatalog.TryGetDataProvider(dataProviderName, out dataProvider))
                ? dataProvider
                : null;
        }

        /// <summary>
        /// Attempt to find a data provider name by searching for nested SelectStatements and/or entity references.
        /// If  a select statement is  found the find will recurse into the statement, otherwise it will return
        /// the name of the provider the table is part of. If more than one data provider is encountered, it will return null.
        /// </summary>
        /// <param name="sourceExpression">The expression to search</param>
        /// <returns></returns>
        private static string FindDataProviderName(SourceExpression sourceExpression)
        {
            var selectExpr = sourceExpression.Expression as SelectStatement;
            // if this expr is a select statement, find the providers used for its from clause and joins
            if (selectExpr != null)
            {
                return FindDataProviderName(selectExpr);
            }

            // A source that is neither a select statement nor a table-backed entity is unexpected
            // and throws instead of returning null.
            if (sourceExpression.EntityRef.Table != null)
            {
                // just a table, so return the provider name
                return sourceExpression.EntityRef.Table.ProviderName;
            }

            throw new InvalidOperationException("Unexpected source expression type.");
        }

        private static string FindDataProviderName(SelectStatement statement)
        {
            // Joins are listed before FROM sources; this order does not affect the result, because
            // only a single distinct provider counts.
            var sourceNames = statement.FromClause.Joins.Select(j => j.Source).
                Concat(statement.FromClause.Sources).
                Select(FindDataProviderName);

            // there should only be one reference in the list
            // we can't do things like nested inner where clauses because they require communicating with more than one data provider and are not in scope
            return GetSingleOrNull(sourceNames);
        }

        protected override IEnumerable<PropertyRef> GetColumnRefs(EntityRef entityRef)
        {
            return entityRef.Columns;
        }

        protected override bool SourceSupportsPassthrough(SourceExpression sourceExpression, IDataProvider dataSourceId, PreProcessorState state)
        {
            var selectStatement = sourceExpression.Expression as SelectStatement;

            if (selectStatement != null)
            {
                // Requires that the subquery's state was registered under the statement's Tag;
                // otherwise the indexer throws KeyNotFoundException.
                var subQueryState = state.SubQueries[selectStatement.Tag];

                return PassThroughEvaluator.CanExecuteUsingPassThrough(dataProviderCatalog, subQueryState, selectStatement, true);
            }
            // For a table source, the provider decides from the table identity and the names of
            // the columns referenced.
            return dataSourceId.TableSupportPassThrough(
                tableName: sourceExpression.EntityRef.Table.Identity,
                columns: sourceExpression.EntityRef.Columns.Select(pr => pr.Property.Name));
        }

        protected override bool AllowSubQueryFromSingleSource(IDataProvider dataProvider)
        {
            //we do not want to force passthrough when processing of subqueries
            return false;
        }
    }
}
