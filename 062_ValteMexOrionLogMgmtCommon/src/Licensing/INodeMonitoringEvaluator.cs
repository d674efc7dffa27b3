/*
 * Answers whether a node is monitored for a source type and lists the ids of nodes that carry the
 * monitored flag.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Common.Licensing
{
    public interface INodeMonitoringEvaluator
    {
        bool IsNodeMonitored(int nodeId, string sourceType);

       IReadOnlyCollection<int> GetNodeIdsWithMonitoredFlag();
    }
}
