/*
 * Reports no element counts of its own: its only element count entry is the empty element from
 * CreateEmptyQueryElement, and it overrides nothing else.
 */
using ValteMex.Orion.Core.Common.Models;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class CloudMonitoringQueriesProvider : ModuleQueriesProviderBase
    {
        public CloudMonitoringQueriesProvider(IQueryFactory queryFactory)
        {         
            ElementCountQueries = new List<ElementCountQuery>{       
                queryFactory.CreateEmptyQueryElement()
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }        
    }
}
