/*
 * Supplies a single element-count query that counts the rows of Orion.EOC.Sites, built once in the
 * constructor and exposed as a read-only list.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class EOCQueriesProvider : ModuleQueriesProviderBase
    {
        public EOCQueriesProvider(IQueryFactory queryFactory)
        {
            // The third argument is null here, where some providers pass text parsed from a token;
            // AsReadOnly keeps callers from adding or removing entries.
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateElementCountQuery("OrionSite",
                    @"SELECT COUNT(1) AS OrionSite FROM Orion.EOC.Sites", null)
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
    }
}
