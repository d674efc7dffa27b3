/*
 * Derives virtualization hosts and their guests from discovered nodes and VIM plugin nodes, then
 * inserts the result into the collections store. It first widens each discovered node's address
 * list with that node's extra addresses and primary IP, because every later match tests membership
 * in that list. Each VIM node's guest addresses are then pruned in place. The node then yields a
 * host entry, plus one guest entry for each remaining address that resolves to another discovered
 * node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;
using ValteMex.NTM.Topology.Calculation.Features;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.VIM.Common;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    internal class VirtualizationDataLoader : IDataLoader
    {
        public string LoaderName => KnownDataLoaders.VirtualizationLoader;

        public void LoadData(NTM.Topology.Calculation.Data.ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            var nodes = calculationStoreAccessor.GetDataCollection<DiscoveredNodeEntry>();
            var ipAddresses = calculationStoreAccessor.GetDataCollection<NodeIPAddress>();

            foreach (var item in nodes)
            {
                item.IPAddresses.AddRange(ipAddresses.Where(ip => ip.NodeId == item.NodeID).Select(ip => ip.IPAddress));
                item.IPAddresses.Add(item.IP);
            }

            var vimNodes = calculationStoreAccessor.GetDataCollection<NtmVimDiscoveryPluginNode>();
            var virtualizationData = new List<VirtualizationNodeInfo>();
            // Copies every VIM node's guest list before the loop prunes them, so the cross-node
            // filter below compares against unpruned lists.
            var originalGuests = vimNodes.Select(v => new { v.Id, v.Platform, Addresses = v.GuestAddresses.ToList() }).ToList();

            foreach (var vimNode in vimNodes)
            {
                // Drops addresses that belong to the host's own discovered node; if that node is
                // not found, nothing is removed here.
                vimNode.GuestAddresses.RemoveAll(a =>
                {
                    var parentNode = nodes.FirstOrDefault(n => n.NodeID == vimNode.NodeId);

                    return parentNode != null && parentNode.IPAddresses.Contains(a);
                });

                vimNode.GuestAddresses.RemoveAll(a => originalGuests.Where(vN => vN.Id != vimNode.Id && vN.Platform == vimNode.Platform).SelectMany(n => n.Addresses).ToList().Contains(a));

                var nodeInfo = nodes.FirstOrDefault(n => n.NodeID == vimNode.NodeId);
                // A VIM node with no matching discovered node, or on a platform other than VMware
                // and Hyper-V, adds nothing, though its list was still pruned.
                if (nodeInfo != null)
                {
                    if (vimNode.Platform == VimPlatform.VMware)
                    {
                        // Only an IsVMWareEsx value of true gives an ESX entry; any other value
                        // gives a data center entry.
                        virtualizationData.Add(vimNode.IsVMWareEsx == true ? new VirtualizationNodeInfo() { IPAddress = nodeInfo.IP, Type = VirtualizationDeviceType.vmWareESX, GuestIPAddresses = vimNode.GuestAddresses } : new VirtualizationNodeInfo() { IPAddress = nodeInfo.IP, Type = VirtualizationDeviceType.vmWareDataCenter, GuestIPAddresses = vimNode.GuestAddresses });
                        virtualizationData.AddRange(GetVmWareGuests(vimNode.GuestAddresses, vimNodes, nodes, vimNode.NodeId));
                    }

                    if (vimNode.Platform == VimPlatform.HyperV)
                    {
                        virtualizationData.Add(new VirtualizationNodeInfo() { IPAddress = nodeInfo.IP, Type = VirtualizationDeviceType.hyperVHost, GuestIPAddresses = vimNode.GuestAddresses });
                        virtualizationData.AddRange(GetHyperVGuests(vimNode.GuestAddresses, vimNodes, nodes, vimNode.NodeId));
                    }
                }
            }

            collectionsStore.InsertDataIntoStore(virtualizationData);
        }

        /// <summary>
        /// Maps each guest address to the first discovered node other than the host that holds it,
        /// skipping nodes that are themselves Hyper-V VIM nodes. Each guest gets an empty guest
        /// list, and a node matched by two addresses is added twice.
        /// </summary>
        private IEnumerable<VirtualizationNodeInfo> GetHyperVGuests(IEnumerable<string> guestAddresses, IEnumerable<NtmVimDiscoveryPluginNode> vimNodes, IEnumerable<DiscoveredNodeEntry> nodes, int parentNodeId)
        {
            var guests = new List<VirtualizationNodeInfo>();

            foreach (var guestAddress in guestAddresses)
            {
                var node = nodes.FirstOrDefault(n => n.IPAddresses.Contains(guestAddress) && n.NodeID != parentNodeId);
                if (node != null && !vimNodes.Any(v => v.NodeId == node.NodeID && v.Platform == VimPlatform.HyperV))
                {
                    guests.Add(new VirtualizationNodeInfo() { IPAddress = node.IP, GuestIPAddresses = new List<string>(), Type = VirtualizationDeviceType.hyperVGuest });
                }
            }

            return guests;
        }

        /// <summary>
        /// Matches the same way as the Hyper-V variant, but skips nodes that are VMware VIM nodes
        /// and tags results as VMware guests.
        /// </summary>
        private IEnumerable<VirtualizationNodeInfo> GetVmWareGuests(IEnumerable<string> guestAddresses, IEnumerable<NtmVimDiscoveryPluginNode> vimNodes, IEnumerable<DiscoveredNodeEntry> nodes, int parentNodeId)
        {
            var guests = new List<VirtualizationNodeInfo>();

            foreach (var guestAddress in guestAddresses)
            {
                var node = nodes.Where(n => n.IPAddresses.Contains(guestAddress) && n.NodeID != parentNodeId).FirstOrDefault();
                if (node != null && !vimNodes.Any(v => v.NodeId == node.NodeID && v.Platform == VimPlatform.VMware))
                {
                    guests.Add(new VirtualizationNodeInfo() { IPAddress = node.IP, GuestIPAddresses = new List<string>(), Type = VirtualizationDeviceType.vmWareGuest });
                }
            }

            return guests;
        }
    }
}
