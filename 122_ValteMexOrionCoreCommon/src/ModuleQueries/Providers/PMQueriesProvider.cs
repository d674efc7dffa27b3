/*
 * Supplies one element-count query, "Servers", counting Orion.Pollers rows, exposed read-only from
 * a list built in the constructor.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class PMQueriesProvider : ModuleQueriesProviderBase
    {
        public PMQueriesProvider(IQueryFactory queryFactory)
        {
            // Only pollers whose PollerType equals the given string exactly are counted.
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateElementCountQuery("Servers",
                    @"SELECT COUNT(PollerID) AS Servers FROM Orion.Pollers WHERE PollerType='N.SCM.WindowsConfig.WMI'", null)
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
    }
}
