/*
 * Turns Layer 2 topology polling results into per-node records and stores them. Handle checks its
 * arguments and builds a data accessor factory over the container's storage. ParseResults then
 * fills six caller-owned lists, one per record kind (bridge, CDP, LLDP, port-to-interface map,
 * VLAN, STP), and touches no storage itself. StoreResults last writes each non-empty list through
 * its own accessor. A wrapper with no node id or of another result type is logged and skipped, and
 * the rest of the batch is still processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.ResultsProcessing;
using ValteMex.NTM.Pollers.Topology.Results;
using ValteMex.Topology.Pollers.Results;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.BusinessLayer.Polling.ResultHandlers
{
    internal class AggregatingL2Handler : IPollingResultsHandler
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Handle keys nothing on this text; it is the class name of the result type this handler
        /// accepts.
        /// </summary>
        public string Description => typeof(Layer2TopologyResults).Name;

        public void Handle(GenericServiceContainer serviceContainer, List<NtmPollerResultWrapper> results)
        {
            if (serviceContainer == null)
            {
                throw new ArgumentNullException(nameof(serviceContainer));
            }

            if (results == null)
            {
                throw new ArgumentNullException(nameof(results));
            } 

            var storage = serviceContainer.GetService<StoreBase>();
            // The factory must be initialized with the storage before any GetDataAccessor call,
            // and a fresh factory is built for every Handle call.
            var dataAccessorFactory = new DirectDataAccessorsFactory();
            dataAccessorFactory.Initialize(storage);

            // These start empty and are filled in place by ParseResults, then read by
            // StoreResults.
            List<Layer2Entry> layer2Entries = new List<Layer2Entry>();
            List<CdpEntry> cdpEntries = new List<CdpEntry>();
            List<LldpEntry> lldpEntries = new List<LldpEntry>();
            List<PortInterfaceMapEntry> portToInterfaceEntries = new List<PortInterfaceMapEntry>();
            List<VlanEntry> vlans = new List<VlanEntry>();
            List<StpEntry> stpRecords = new List<StpEntry>();

            ParseResults(results, layer2Entries, cdpEntries, lldpEntries, portToInterfaceEntries, vlans, stpRecords);

            StoreResults(cdpEntries, dataAccessorFactory, layer2Entries, lldpEntries, portToInterfaceEntries, vlans, stpRecords);
        }

        private void StoreResults(List<CdpEntry> cdpEntries, DirectDataAccessorsFactory dataAccessorFactory,
                List<Layer2Entry> layer2Entries, List<LldpEntry> lldpEntries, List<PortInterfaceMapEntry> portToInterfaceEntries,
                List<VlanEntry> vlans, List<StpEntry> stpRecords)
        {
            // A kind is stored only when at least one record was collected, so an all-empty batch
            // makes no accessor call. Stores run in a fixed order (CDP, bridge, LLDP, port map,
            // VLAN, STP), and an exception from one stops the ones after it.
            if (cdpEntries.Any())
            {
                dataAccessorFactory.GetDataAccessor<ICdpDataAccessor>().StoreConnections(cdpEntries);
            }
            
            if (layer2Entries.Any())
            {
                dataAccessorFactory.GetDataAccessor<IBridgeDataAccessor>().StoreConnections(layer2Entries);
            }

            if (lldpEntries.Any())
            {
                dataAccessorFactory.GetDataAccessor<ILldpDataAccessor>().StoreConnections(lldpEntries);
            }

            if (portToInterfaceEntries.Any())
            {
                dataAccessorFactory.GetDataAccessor<IPortToInterfaceMapDataAccessor>().StorePortToInterfaceMap(portToInterfaceEntries);
            }

            if (vlans.Any())
            {
                dataAccessorFactory.GetDataAccessor<IVlanDataAccessor>().StoreVlansData(vlans);
            }
            
            if (stpRecords.Any())
            {
                dataAccessorFactory.GetDataAccessor<IStpDataAccessor>().StoreSTPResult(stpRecords);
            }
        }

        internal void ParseResults(List<NtmPollerResultWrapper> results, List<Layer2Entry> layer2Entries, List<CdpEntry> cdpEntries, 
            List<LldpEntry> lldpEntries, List<PortInterfaceMapEntry> portToInterfaceEntries, List<VlanEntry> vlans, List<StpEntry> stpRecords)
        {
            foreach (var result in results)
            {
                // Every record is keyed by NodeId.Value, which throws on a null Nullable, so
                // results without a node id must be dropped here.
                if (!result.NodeId.HasValue)
                {
                    log.Warn("Uknown parent node for polling result.");
                    continue;
                }

                // After this check the 'as' cast below cannot yield null.
                if (!(result.Result is Layer2TopologyResults))
                {
                    log.Warn("Result type does not match L2 polling result type.");
                    continue;
                }

                var resultEntry = result.Result as Layer2TopologyResults;
                if (resultEntry.Layer2Connections != null && resultEntry.Layer2Connections.Any())
                {
                    // One Layer2Entry per connection, with the node id prepended. For example,
                    // node 7 reporting 3 connections adds 3 entries.
                    layer2Entries.AddRange(resultEntry.Layer2Connections.Select(entry => new Layer2Entry(result.NodeId.Value, entry.Port, entry.Status, entry.MacAddress, entry.VlanId)));
                }
                if (resultEntry.CdpConnections != null && resultEntry.CdpConnections.Any())
                {
                    // CDP rows are used only when the collection's runtime type is an
                    // NtmCdpTopologyItem array. Any other type adds nothing and logs nothing.
                    if (resultEntry.CdpConnections is NtmCdpTopologyItem[] cdpEntry)
                    {
                        cdpEntries.AddRange(cdpEntry.Select(entry => new CdpEntry(result.NodeId.Value, entry.IfIndex, entry.CacheAddressType, entry.IpAddress, entry.DeviceId, entry.DevicePort, entry.CacheVersion)));
                    }
                }
                if (resultEntry.LldpEntries != null && resultEntry.LldpEntries.Any())
                {
                    lldpEntries.AddRange(resultEntry.LldpEntries.Select(entry => new LldpEntry(result.NodeId.Value, entry.LocalPortNumber, entry.RemoteIfIndex, entry.RemotePortId, entry.RemotePortDescription, entry.RemoteSystemName, entry.RemoteIpAddress)));
                }
                if (resultEntry.NodePortInterfaceMap != null && resultEntry.NodePortInterfaceMap.Any())
                {
                    portToInterfaceEntries.AddRange(resultEntry.NodePortInterfaceMap.Select(entry => new PortInterfaceMapEntry(result.NodeId.Value, entry.PortID, entry.IfIndex, entry.VlanID)));
                }

                if (resultEntry.Vlans != null && resultEntry.Vlans.Any())
                {
                    // VLANs are not flattened: a node's whole VLAN collection becomes one
                    // VlanEntry, so each result adds at most one entry here.
                    vlans.Add(new VlanEntry(result.NodeId.Value, resultEntry.Vlans));
                }

                // All four conditions must hold for a record. SpanningTreePortItems only gates it;
                // the stored PortItems come from SPTreeResult.PortInfo.
                if (resultEntry.SPTreeResult != null && resultEntry.SPTreeResult.PortInfo != null && resultEntry.SpanningTreePortItems != null && resultEntry.SpanningTreePortItems.Any())
                {
                    stpRecords.Add(new StpEntry
                    {
                        NodeID = result.NodeId.Value,
                        BridgeID = resultEntry.SPTreeResult.BridgeID,
                        PortItems = resultEntry.SPTreeResult.PortInfo
                    });
                }
            }
        }
    }
}
