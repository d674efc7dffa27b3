/*
 * Declares storage for port-to-interface map entries, read in full, by node IDs, or by one node
 * and interface index.
 */
namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    using System.Collections.Generic;
    using Models.Topology;

    public interface IPortToInterfaceMapDataAccessor
    {
        void StorePortToInterfaceMap(List<PortInterfaceMapEntry> items);

        List<PortInterfaceMapEntry> FetchAll();

        List<PortInterfaceMapEntry> FetchAllByNodeIds(int[] ids);

        /// <summary>
        /// Selects rows through a caller-supplied table alias and join/where clause text instead of
        /// an ID array.
        /// </summary>
        List<PortInterfaceMapEntry> FetchAllByNodeIdsUsingJoin(string mainTblAlis, string joinAndWhereClause);

        List<PortInterfaceMapEntry> FetchAllByNodeAndInterface(int nodeId, int interfaceIndex);

        void DeleteByNodeId(int nodeId);

        void Clear();
    }
}
