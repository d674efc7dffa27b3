/*
 * Data-access contract for stored discovered interfaces: delete all or per node, bulk store, and
 * read all or per node. A single interface can be read by node and interface id, or by node and
 * interface index, which are separate keys.
 */
using System.Collections.Generic;
using ValteMex.NTM.Data.Models.Discovery;
namespace ValteMex.NTM.Data.DAL.Discovery.Contracts
{
    public interface IDiscoveredInterfacesDataAccessor
    {
        void DeleteDiscoveredInterfaces();
        
        void DeleteDiscoveredInterfaceByNodeId(int nodeId);

        /// <summary>
        /// Callers that omit checkExisting pass true.
        /// </summary>
        void StoreDiscoveredInterfaces(List<StoredDiscoveredInterface> discoveredInterfaces, bool checkExisting = true);

        IList<StoredDiscoveredInterface> GetAllInterfaces();

        IList<StoredDiscoveredInterface> GetChildInterfacesForNode(int nodeId);

        StoredDiscoveredInterface GetInterface(int nodeId, int interfaceId);

        StoredDiscoveredInterface GetSpecificChildInterfaceForNode(int nodeId, int interfaceIndex);
        int GetMaximumDiscoveredInterfaceId();
    }
}
