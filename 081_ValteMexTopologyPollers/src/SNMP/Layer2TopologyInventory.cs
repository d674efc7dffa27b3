/*
 * Builds one layer-2 inventory result by running the sub-inventories in a fixed order. The VLAN
 * inventory and poll run first and produce the VLAN ID list. That list goes to the layer-2 and
 * port-map inventories, while the CDP, LLDP and STP inventories get the validated settings
 * unchanged. Poller types from each successful step are appended to the result. Errors other than
 * NoSuchObject and UnableToDetectSupportedPollers are kept, and the last one recorded wins. That
 * error fails the whole result only if the layer-2, CDP and LLDP steps all returned results with
 * no poller types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Common.Models.Discovery;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.SNMP
{
    /// <summary>
    /// Polls vlan and interface data of the specified device.
    /// </summary>
    public class Layer2TopologyInventory : SnmpInventoryBase
    {
        /// <summary>
        /// The sub-inventories are internal fields rather than locals, so they can be swapped per
        /// instance; each is created once with this object.
        /// </summary>
        internal IInventory layer2Inventory = new Layer2SnmpInventory();
        internal IInventory vlansInventory = new VlanInventory();
        internal IInventory portsMapInventory = new PortsInventory();
        internal IInventory cdpInventory = new CdpInventory();
        internal IInventory lldpInventory = new LldpInventory();
        internal IInventory stpInventory = new StpSnmpInventory();

        /// <summary>
        /// Both pollers are created lazily from the first detected poller type and then reused on
        /// later inventories of the same instance.
        /// </summary>
        internal IPoller vlanPoller;
        internal IPoller portPoller;

        public Layer2TopologyInventorySettings InventorySettings { get; set; }

        protected override InventoryResultBase CreateResultInstance()
        {
            return new Layer2TopologyInventoryResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = SettingsHelper.ValidateInventorySettings<Layer2TopologyInventorySettings>(inventorySettings);

            Layer2TopologyInventoryResult result = new Layer2TopologyInventoryResult()
            { Outcome = ResultState.Success };

            ResultError globalError = null;

            // The VLAN ID list starts empty, so if VLAN detection or the VLAN poll fails, the
            // layer-2 and port-map inventories still run, with no VLAN IDs.
            VlanIDsInventorySettings vlanIDsInventorySettings = new VlanIDsInventorySettings() 
            {
                SysObjectID = InventorySettings.SysObjectID,
                VlanIDs = new int[] {},
                SupportsIndexing = VlanIDsInventorySettings.IndexingSupportOptions.NotDetected,
                NodeOrchestratorInfo = InventorySettings.NodeOrchestratorInfo
            };           


            // Vlans
            var vlansInventoryResult = vlansInventory.DoInventory(Globals, Settings, InventorySettings, Credentials) as InventoryPollersResult;
            // The VLAN step runs only when the VLAN inventory succeeded and reported at least one
            // poller type.
            if (vlansInventoryResult != null
                && vlansInventoryResult.Outcome == ResultState.Success
                && vlansInventoryResult.PollerTypes.Count > 0)
            {
                // VLAN poller types are added before the poll is known to work, so they stay in
                // the result even if the poll throws; the port-map branch below may remove them
                // again.
                result.PollerTypes.AddRange(vlansInventoryResult.PollerTypes);

                try
                {
                    if (vlanPoller == null)
                        vlanPoller = PollerFactory.GetInstance().CreatePoller(vlansInventoryResult.PollerTypes[0]);
                    var settings = new VlanPollerSettings
                    {
                        CollectAll = TopologyPollerBase.FullL2Inventory && (!InventorySettings.IsOneShotInventory || TopologyPollerBase.FullL2InventoryDuringOneShotInventory),
                        InventoryPoll = true,
						NodeOrchestratorInfo = vlanIDsInventorySettings.NodeOrchestratorInfo
                    };

                    var vlansPoll = vlanPoller.DoPoll(Globals, Settings, settings, Credentials) as NodeVlansResult;
                    if (vlansPoll != null && vlansPoll.Outcome == ResultState.Success && vlansPoll.Vlans != null && vlansPoll.Vlans.Length > 0)
                    {
                        var vlanIDs = vlansPoll.Vlans.Select(n => n.VlanID).ToArray();
                        
                        // The IDs are reordered in place before being stored, so later pollers see
                        // VLAN 1 first and the rest in random order.
                        ShuffleVlanIDs(vlanIDs);
                        vlanIDsInventorySettings.VlanIDs = vlanIDs;

                        if (TopologyPollerBase.FullL2Inventory)
                        {
                            // VLAN names are copied into the result only in full layer-2 mode;
                            // otherwise only the IDs are kept for the following steps.
                            result.Vlans.VlanItems = vlansPoll.Vlans.Select(p => new VLANItem { Id = p.VlanID, Name = p.VlanName }).ToList();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed VLAN poll is logged and not rethrown, so inventory continues with
                    // whatever VLAN IDs were set, which is usually the empty list.
                    log.Error($"Failed to collect list of VLANs available on device", ex);
                }
            }


            // The layer-2 inventory gets the VLAN ID settings, not the validated inventory
            // settings, so it sees the VLAN IDs just collected.
            var layer2PollerResult = layer2Inventory.DoInventory(Globals, Settings, vlanIDsInventorySettings, Credentials) as InventoryPollersResult;
            if (layer2PollerResult != null)
            {
                if (layer2PollerResult.Outcome == ResultState.Success)
                {
                    result.PollerTypes.AddRange(layer2PollerResult.PollerTypes);
                }
                else if (layer2PollerResult.Error != null
                    && layer2PollerResult.Error.ErrorCode != (uint)SnmpErrorCodes.NoSuchObject
                    && layer2PollerResult.Error.ErrorCode != (uint)ErrorCodes.UnableToDetectSupportedPollers)
                {
                    // Assignments here overwrite any earlier value, so globalError holds the error
                    // from the last step that recorded one.
                    globalError = layer2PollerResult.Error;
                }
            }

            var cdpInventoryResult = cdpInventory.DoInventory(Globals, Settings, InventorySettings, Credentials) as InventoryPollersResult;
            if (cdpInventoryResult != null)
            {
                if (cdpInventoryResult.Outcome == ResultState.Success)
                {
                    result.PollerTypes.AddRange(cdpInventoryResult.PollerTypes);
                }
                else if (cdpInventoryResult.Error != null 
                    && cdpInventoryResult.Error.ErrorCode != (uint)SnmpErrorCodes.NoSuchObject
                    && cdpInventoryResult.Error.ErrorCode != (uint)ErrorCodes.UnableToDetectSupportedPollers)
                {
                    globalError = cdpInventoryResult.Error;
                }
            }

            var lldpInventoryResult = lldpInventory.DoInventory(Globals, Settings, InventorySettings, Credentials) as InventoryPollersResult;
            if (lldpInventoryResult != null)
            {
                if (lldpInventoryResult.Outcome == ResultState.Success)
                {
                    result.PollerTypes.AddRange(lldpInventoryResult.PollerTypes);
                }
                else if (lldpInventoryResult.Error != null
                    && lldpInventoryResult.Error.ErrorCode != (uint)SnmpErrorCodes.NoSuchObject
                    && lldpInventoryResult.Error.ErrorCode != (uint)ErrorCodes.UnableToDetectSupportedPollers)
                {
                    globalError = lldpInventoryResult.Error;
                }
            }

            var stpInventoryResult = stpInventory.DoInventory(Globals, Settings, InventorySettings, Credentials) as InventoryPollersResult;
            if (stpInventoryResult != null)
            {
                if (stpInventoryResult.Outcome == ResultState.Success)
                {
                    result.PollerTypes.AddRange(stpInventoryResult.PollerTypes);
                }
                else if (stpInventoryResult.Error != null
                    && stpInventoryResult.Error.ErrorCode != (uint)SnmpErrorCodes.NoSuchObject
                    && stpInventoryResult.Error.ErrorCode != (uint)ErrorCodes.UnableToDetectSupportedPollers)
                {
                    globalError = stpInventoryResult.Error;
                }
            }

            // if detecting was unsuccessful for layer2Inventory, cdpInventory and lldpInventory
            if (globalError != null
                && layer2PollerResult != null && layer2PollerResult.PollerTypes.Count == 0
                && cdpInventoryResult != null && cdpInventoryResult.PollerTypes.Count == 0
                && lldpInventoryResult != null && lldpInventoryResult.PollerTypes.Count == 0)
            {
                result.Outcome = ResultState.Failure;
                result.Error = globalError;
            }
            else
            {
                // Port map
                var portInventoryResult = portsMapInventory.DoInventory(Globals, Settings, vlanIDsInventorySettings, Credentials) as InventoryPollersResult;
                // Port-map poller types are added only on success with at least one type;
                // otherwise the cleanup branch below runs.
                if (portInventoryResult != null && portInventoryResult.Outcome == ResultState.Success && portInventoryResult.PollerTypes.Count > 0)
                {
                    result.PollerTypes.AddRange(portInventoryResult.PollerTypes);
                    // This is the same condition as CollectAll above: full mode on, and not a
                    // one-shot inventory unless one-shot full collection is allowed.
                    if ((!InventorySettings.IsOneShotInventory || TopologyPollerBase.FullL2InventoryDuringOneShotInventory) && TopologyPollerBase.FullL2Inventory)
                    {
                        try
                        {
                            if (portPoller == null)
                                portPoller = PollerFactory.GetInstance().CreatePoller(portInventoryResult.PollerTypes[0]);
                            
                            var settings = new VlanIDsPollerSettings
                            {
                                VlanIDs = vlanIDsInventorySettings.VlanIDs,
								NodeOrchestratorInfo = vlanIDsInventorySettings.NodeOrchestratorInfo
                            };

                            var portsPoll = portPoller.DoPoll(Globals, Settings, settings, Credentials) as NodePortsMapResult;
                            if (portsPoll != null && portsPoll.Outcome == ResultState.Success && portsPoll.Map != null && portsPoll.Map.Length > 0)
                            {
                                // Entries with no VLAN ID or with an interface index of zero or
                                // less are dropped, and Distinct then removes duplicates using
                                // PortMapItem's default equality.
                                result.Vlans.PortMapItems = portsPoll.Map
                                    .Where(p => p.VlanID != null && p.IfIndex > 0)
                                    .Select(p => new PortMapItem() { VlanId = (int)p.VlanID, InterfaceIndex = p.IfIndex, PortType = p.PortType })
                                    .Distinct().ToList();
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error($"Failed to collect list of VLANs available on device", ex);
                        }
                    }
                }
                else
                {  // cleanup vlan_poller results
                    // If only VLAN poller types were collected, they are removed because there is
                    // no port map to go with them. For example, ["…Topology_Vlans…"] becomes empty
                    // and the outcome becomes the port-map inventory's outcome. All returns true
                    // on an empty list, and removing from an empty list does nothing.
                    if (result.PollerTypes.All(p => p.Contains("Topology_Vlans"))) 
                    {
                        result.PollerTypes.RemoveAll(p => p.Contains("Topology_Vlans"));
                        // When the port-map inventory returned null or a
                        // non-InventoryPollersResult, the existing outcome is kept.
                        result.Outcome = portInventoryResult?.Outcome ?? result.Outcome;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reorders the array in place; a null array throws on the length check.
        /// </summary>
        internal static void ShuffleVlanIDs(int[] vlanIDs)
        {
            // An empty or single-element array is left unchanged.
            if (vlanIDs.Length < 2) { return; }

            var rand = new Random();

            // Only the first VLAN 1 found is swapped into position 0. For example, [5, 1, 7]
            // becomes [1, 5, 7] before shuffling.
            if (vlanIDs[0] != 1)
            {
                for (int i = 0; i < vlanIDs.Length; i++)
                {
                    if (vlanIDs[i] == 1)
                    {
                        vlanIDs[i] = vlanIDs[0];
                        vlanIDs[0] = 1;
                        break;
                    }
                }
            }

            // Each position from 1 on is swapped with a random position in [1, Length). The upper
            // bound of Random.Next is exclusive, so index 0, which holds VLAN 1 when present, is
            // never moved.
            for (int i = 1; i < vlanIDs.Length; i++)
            {
                var tmpVLan = vlanIDs[i];
                var rndInd = rand.Next(1, vlanIDs.Length);
                vlanIDs[i] = vlanIDs[rndInd];
                vlanIDs[rndInd] = tmpVLan;
            }
        }
    }
}
