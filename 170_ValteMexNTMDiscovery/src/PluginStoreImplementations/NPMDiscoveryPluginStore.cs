/*
 * Saves an NPM discovery result: first the discovered interfaces, then one poller record for every
 * poller listed on each interface. Both writes go through data accessors taken from the factory
 * passed to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.DiscoveryPlugin;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using DiscoveredPoller = ValteMex.Orion.Core.Models.DiscoveredObjects.DiscoveredPoller;

namespace ValteMex.NTM.Discovery.PluginStoreImplementations
{
    internal class NPMDiscoveryPluginStore : NPMDiscoveryPlugin.IStoreNPMDiscoveryResult
    {
        private readonly NTM.Data.DataAccessorsFactoryBase factory;

        public NPMDiscoveryPluginStore(NTM.Data.DataAccessorsFactoryBase factory)
        {
            this.factory = factory;
        }

        public void StoreNPMResult(NPMDiscoveryPluginResult result)
        {
            // Interfaces are written before the pollers that carry their IDs.
            var discoveredInterfacesDal = this.factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();

            // Each interface is wrapped as a StoredDiscoveredInterface, and the whole list is
            // stored in one call.
            discoveredInterfacesDal.StoreDiscoveredInterfaces(
                                                              result.DiscoveredInterfaces.Select(i => new StoredDiscoveredInterface(i)).ToList(), true);

            var discoveredPollersDal = this.factory.GetDataAccessor<IDiscoveredPollersDataAccessor>();
            // Flattens the pollers of each interface, tagging each with that interface's ID and
            // net object type "I". For example, interface 5 with pollers a and b plus interface 7
            // with poller c give three records: (5, a), (5, b), (7, c).
            List<DiscoveredPoller> allPollers = result.DiscoveredInterfaces.SelectMany(
                                                                                       discoveredInterface => discoveredInterface.Pollers,
                                                                                       (discoveredInterface, poller) => new DiscoveredPoller
                                                                                       {
                                                                                           NetObjectID = discoveredInterface.DiscoveredInterfaceID,
                                                                                           NetObjectType = "I",
                                                                                           PollerType = poller
                                                                                       }).ToList();
            // A missing ID is stored as -1 and a missing profile ID as 0.
            discoveredPollersDal.StoreDiscoveredPollers(
                                                        allPollers.Select(
                                                                          p => new StoredDiscoveredPoller
                                                                          {
                                                                              Id = p.ID ?? -1,
                                                                              NetObjectId = p.NetObjectID,
                                                                              NetObjectType = p.NetObjectType,
                                                                              PollerType = p.PollerType,
                                                                              ProfileId = p.ProfileID ?? 0
                                                                          }).ToList());
        }
    }
}
