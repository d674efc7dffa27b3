/*
 * Data-access contract for Layer3Entry records: read all, bulk store, fetch by node ids, delete
 * per node, or clear. GetArpCacheTable returns one node's cache as a DataTable, filtered by two
 * include flags.
 */
using System.Collections.Generic;
using System.Data;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    public interface IArpCacheDataAccessor
    {
        List<Layer3Entry> GetAllNodeL3Entries();

        void StoreConnections(List<Layer3Entry> items);

        List<Layer3Entry> FetchAllByNodeIds(int[] ids);

        void DeleteByNodeId(int nodeId);

        void Clear();

        DataTable GetArpCacheTable(int nodeId, bool includeInvalid, bool includeLoopBack);
    }
}
