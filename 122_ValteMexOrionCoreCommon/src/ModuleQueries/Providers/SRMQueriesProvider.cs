/*
 * Exposes a read-only list with one entry from CreateEmptyQueryElement, so callers see a single
 * element rather than an empty list; alert definitions are inherited from
 * ModuleQueriesProviderBase.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class SRMQueriesProvider : ModuleQueriesProviderBase
    {
        public SRMQueriesProvider(IQueryFactory queryFactory)
        {
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateEmptyQueryElement()
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
    }
}
