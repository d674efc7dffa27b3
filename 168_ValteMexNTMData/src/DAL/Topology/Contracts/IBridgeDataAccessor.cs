/*
 * Data-access contract for Layer2Entry connections: read all, bulk store, fetch for an array of
 * node ids, delete per node, or clear.
 */
using System.Collections.Generic;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    public interface IBridgeDataAccessor
    {
        List<Layer2Entry> GetAllNodeL2Connections();

        void StoreConnections(List<Layer2Entry> items);

        List<Layer2Entry> FetchAllByNodeIds(int[] ids);

        void DeleteByNodeId(int nodeId);

        void Clear();
    }
}
