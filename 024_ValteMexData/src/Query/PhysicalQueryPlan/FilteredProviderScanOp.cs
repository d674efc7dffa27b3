/*
 * Scans an entity through the data provider with a filter expression pushed down to it, widened by
 * any prefetch filter registered for that entity in the ambient PrefetchFilterManager.
 */
using System.Collections.Generic;

using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class FilteredProviderScanOp : ProviderScanOp
    {
        internal FilteredProviderScanOp(EntityRef entityReference, Expression filter, IDataProvider dataProvider, IQueryStatisticsService statsService)
            : base(entityReference, dataProvider, statsService)
        {
            ArgumentCheck.NotNull(filter, "filter");

            Filter = filter;
        }

        internal Expression Filter { get; }

        protected override IEnumerable<IToople> CreateRelation(IDataProvider provider, ICollection<IProperty> properties, out QueryStatisticsType statisticsType)
        {
            // get prefetch filters for entity if exists

            var prefetchFilter = PrefetchFilterManager.Current.GetFilter(EntityRef);
            // If the prefetch filter has a query expression, the two are joined with AND, so
            // filter A and prefetch B become A AND B. Otherwise the filter is used alone.
            Expression filterExpression = (prefetchFilter?.QueryExpression != null) ? new LogicalExpression(LogicalConnector.And, Filter, prefetchFilter.QueryExpression) : Filter;

            // The statistics category is reported through the out parameter so that scans of this
            // kind are recorded as filter scans.
            statisticsType = QueryStatisticsType.FilterScanOp;

            return provider.CreateFilteredRelation(EntityRef, properties, filterExpression);
        }
    }
}
