/*
 * Data-access contract for stored discovered volumes: bulk store, delete all or per node, and read
 * all or for an array of node ids.
 */
using System.Collections.Generic;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Data.DAL.Discovery.Contracts
{
    public interface IDiscoveredVolumesDataAccessor
    {
        void StoreDiscoveredVolumes(List<StoredDiscoveredVolume> volumes);

        void DeleteDiscoveredVolumes();

        void DeleteDiscoveredVolumesByNodeId(int nodeId);

        IList<StoredDiscoveredVolume> GetAllVolumes();

        List<StoredDiscoveredVolume> FetchAllByNodeIds(int[] ids);
    }
}
