/*
 * Declares storage for per-node IP address records, covering list storage, reads of everything or
 * by node IDs, per-node deletion and clearing.
 */
namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    using System.Collections.Generic;
    using Models.Topology;

    public interface IIpAddressesDataAccessor
    {
        void StoreIPAddresses(List<NodeIPAddress> items);

        IEnumerable<NodeIPAddress> FetchAll();

        List<NodeIPAddress> FetchAllByNodeIds(int[] ids);

        void DeleteByNodeId(int nodeId);

        void Clear();
    }
}
