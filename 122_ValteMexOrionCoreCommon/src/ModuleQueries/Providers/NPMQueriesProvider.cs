/*
 * Supplies one element-count query, keyed by WellKnownElementTypes.Interfaces, that counts
 * Orion.NPM.Interfaces rows, exposed as a read-only list built in the constructor.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class NPMQueriesProvider : ModuleQueriesProviderBase
    {
        public NPMQueriesProvider(IQueryFactory queryFactory)
        {
            // Only interfaces whose InterfaceSubType is 0, 1, 2 or 4 are counted; any other
            // subtype, including 3, is excluded.
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateElementCountQuery(WellKnownElementTypes.Interfaces,
                    @"SELECT COUNT(InterfaceID) AS Interfaces FROM Orion.NPM.Interfaces WHERE InterfaceSubType IN (0,1,2,4)", null)
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
    }
}
