/*
 * Supplies one element-count query, "Netflow Sources", counting entries of
 * Orion.Netflow.InterfaceSourcesManagement, held in a read-only list built once in the
 * constructor.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class NTAQueriesProvider : ModuleQueriesProviderBase
    {
        public NTAQueriesProvider(IQueryFactory queryFactory)
        {
            // Only rows whose EntityType exactly equals one of the two listed entity names are
            // counted.
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateElementCountQuery("Netflow Sources",
                    @"SELECT COUNT(EntityID) AS Sources FROM Orion.Netflow.InterfaceSourcesManagement WHERE EntityType in ('Orion.NPM.Interfaces', 'Orion.NTA.LocalProbe')", null)
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
    }
}
