/*
 * Supplies one element-count query, "OLM.OLMNodes", counting nodes that have message sources,
 * exposed as a read-only list built in the constructor.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class OLMQueriesProvider : ModuleQueriesProviderBase
    {
        public OLMQueriesProvider(IQueryFactory queryFactory)
        {
            // A node counts once however many message sources it has, and it must exist in
            // Orion.Nodes. It is dropped only when its OLM.MonitorNode setting is '0'; with no
            // such setting the LEFT JOIN yields NULL and the node counts.
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateElementCountQuery("OLM.OLMNodes",
                    $@"SELECT COUNT(DISTINCT o.NodeID) AS Nodes
                 FROM Orion.OLM.MessageSources AS o
                 INNER JOIN Orion.Nodes AS n ON n.NodeID = o.NodeID
                 LEFT JOIN Orion.NodeSettings AS ns ON ns.NodeID = o.NodeID AND ns.SettingName = 'OLM.MonitorNode'
                 WHERE ns.SettingValue != '0' OR ns.SettingValue IS NULL",
                    null
                )
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
    }
}
