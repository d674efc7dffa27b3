/*
 * Declares storage for STP entries, covering list storage, reads of everything or by node IDs,
 * per-node deletion and clearing.
 */
namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    using System.Collections.Generic;
    using ValteMex.NTM.Data.Models.Topology;

    public interface IStpDataAccessor
    {
        void StoreSTPResult(List<StpEntry> items);

        IEnumerable<StpEntry> GetAllStroredStpEntries();

        List<StpEntry> FetchAllByNodeIds(int[] ids);

        /// <summary>
        /// Returns a single entry for one node, unlike the list lookups.
        /// </summary>
        StpEntry GetStroredStpEntriesForNode(int nodeId);

        void DeleteByNodeId(int nodeId);

        void Clear();
    }
}
