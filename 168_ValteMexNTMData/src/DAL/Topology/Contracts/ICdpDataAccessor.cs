/*
 * Data-access contract for CdpEntry records, in the same shape as the bridge contract: read all,
 * bulk store, fetch by node ids, clear, or delete per node.
 */
using System.Collections.Generic;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    public interface ICdpDataAccessor
    {
        List<CdpEntry> GetAllNodeCdpEntries();

        void StoreConnections(List<CdpEntry> items);

        List<CdpEntry> FetchAllByNodeIds(int[] ids);

        void Clear();

        void DeleteByNodeId(int nodeId);
    }
}
