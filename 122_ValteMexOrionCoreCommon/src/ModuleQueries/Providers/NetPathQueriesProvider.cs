/*
 * Supplies one element-count query, "Paths", that counts PathID values in Orion.NetPath.Paths,
 * built once in the constructor and exposed read-only; alert definitions are not overridden and
 * come from ModuleQueriesProviderBase.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class NetPathQueriesProvider : ModuleQueriesProviderBase
    {
        public NetPathQueriesProvider(IQueryFactory queryFactory)
        {
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateElementCountQuery("Paths",
                    @"SELECT COUNT(PathID) AS Paths FROM Orion.NetPath.Paths", null)
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
    }
}
