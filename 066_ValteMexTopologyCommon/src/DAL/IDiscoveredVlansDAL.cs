/*
 * Declares reading, inserting and deleting discovered VLANs, each scoped by a profile ID.
 */
using System.Collections.Generic;
using ValteMex.Topology.Common.Models.Discovery;

namespace ValteMex.Topology.Common.DAL
{
    public interface IDiscoveredVlansDAL
    {
        List<DiscoveredVLANs> GetDiscoveredVlansByProfile(int profileId);

        void InsertDiscoveredVlans(List<DiscoveredVLANs> vlans, int profileId);

        void DeleteDiscoveredVlans(int profileId);
    }
}
