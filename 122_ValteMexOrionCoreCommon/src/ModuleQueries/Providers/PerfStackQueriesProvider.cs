/*
 * Exposes a read-only list holding one entry from CreateEmptyQueryElement, so the list has a
 * single element rather than none; alert definitions come from ModuleQueriesProviderBase.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class PerfStackQueriesProvider : ModuleQueriesProviderBase
    {
        public PerfStackQueriesProvider(IQueryFactory queryFactory)
        {
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateEmptyQueryElement()
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
    }
}
