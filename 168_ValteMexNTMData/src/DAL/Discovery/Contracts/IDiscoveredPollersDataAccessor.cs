/*
 * Data-access contract for stored discovered pollers: delete by poller-type strings, delete all,
 * or delete per node; bulk store; and read all, for an array of node ids, or for one net object
 * given by id and type string.
 */
using System.Collections.Generic;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Data.DAL.Discovery.Contracts
{
    public interface IDiscoveredPollersDataAccessor
    {
        void DeleteDiscoveredPollersByPollerTypes(params string[] pollerTypes);

        void DeleteAllDiscoveredPollers();

        void DeleteDiscoveredPollerByNodeId(int nodeId);

        void StoreDiscoveredPollers(List<StoredDiscoveredPoller> pollers);

        List<StoredDiscoveredPoller> GetAllStoredPollers();

        List<StoredDiscoveredPoller> FetchAllByNodeIds(int[] ids);

        List<StoredDiscoveredPoller> GetStoredPollersAssociatedWithNetObject(int netObjectId, string netObjectType);
    }
}
