/*
 * For each target that has a node ID, looks up that node's discovered interfaces and the pollers
 * stored for each interface, then appends a poller pair to the target for every poller whose type
 * is in the supported list. Plan checks its arguments, builds data accessors over the
 * DefaultStorage and keeps them in fields. GetInterfacePollingSettings reads pollersDAL from those
 * fields, so it only works after Plan has set them. Each pair holds the poller type and an
 * NPMPollerSetting that carries the interface index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.Planning;
using ValteMex.NPM.Pollers;
using ValteMex.Orion.Core.Pollers.Node.IPAddresses.Settings;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.BusinessLayer.Polling.PlannerParts
{
    /// <summary>
    ///   Plans which interfaces will be polled and creates poller pairs if needed.
    /// </summary>
    internal sealed class InterfacesPollingPlannerPart : IPollingPlannerPart
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Only pollers whose type exactly matches one of these strings become poller pairs.
        /// List.Contains compares ordinally and case-sensitively, and any other poller stored for
        /// an interface is dropped.
        /// </summary>
        private readonly List<string> supportedPollerTypes = new List<string> { 
            "I.Rediscovery.SNMP.CiscoCatalyst", 
            "I.Rediscovery.SNMP.IfTable" 
        };

        /// <summary>
        /// Both accessors are replaced on every call to Plan, so they always refer to the storage
        /// from the latest call.
        /// </summary>
        private IDiscoveredPollersDataAccessor pollersDAL;
        private IDiscoveredInterfacesDataAccessor interfacesDAL;

        public void Plan(StoreBase store, List<RemoteTarget> existingTargets)
        {
            if (store == null)
            {
                throw new ArgumentNullException("store");
            }

            if (existingTargets == null)
            {
                throw new ArgumentNullException("existingTargets");
            }

            if (!(store is DefaultStorage))
            {
                throw new ArgumentException("store");
            }

            var defaultStorage = store as DefaultStorage;

            var daFactory = new DirectDataAccessorsFactory();
            daFactory.Initialize(defaultStorage);

            interfacesDAL = daFactory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();
            pollersDAL = daFactory.GetDataAccessor<IDiscoveredPollersDataAccessor>();

            foreach (RemoteTarget target in existingTargets)
            {
                // A target without a node ID is skipped with a warning rather than failing the
                // whole plan, and its existing poller pairs stay unchanged.
                if (!target.NodeId.HasValue)
                {
                    log.Warn("Target has no node ID can't get interfaces");
                    continue;
                }

                target.PollerPairs.AddRange(GetInterfacePollingSettings(interfacesDAL.GetChildInterfacesForNode(target.NodeId.Value)));
            }
        }

        public string Description { get { return KnownPollingPlanners.InterfacePollingPlanner; } }

        private IEnumerable<Tuple<string, PollerSettingsBase>> GetInterfacePollingSettings(IEnumerable<StoredDiscoveredInterface> interfaces)
        {
            // Example: an interface with index 5 whose stored pollers are IfTable and one
            // unsupported type yields a single pair, (IfTable, InterfaceIndex 5). ToList runs the
            // per-interface queries now, while pollersDAL is set, instead of when the caller
            // enumerates the result.
            return interfaces
                .Select(entry => new { entry, pollers = pollersDAL.GetStoredPollersAssociatedWithNetObject(entry.DiscoveredInterfaceId, "I") })
                .SelectMany(e => e.pollers, (e, poller) => new { e, poller })
                .Where(e => supportedPollerTypes.Contains(e.poller.PollerType))
                .Select(e => new Tuple<string, PollerSettingsBase>(e.poller.PollerType, new NPMPollerSetting { InterfaceIndex = e.e.entry.InterfaceIndex }))
                .ToList()
                ;
        }
    }
}
