using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.Orion.Topology.Framework.Actions
{
    /// <summary>
    /// How a node is found in the polled data: by its addresses, its store id or its hardware addresses.
    /// </summary>
    public static class NodeKeys
    {
        public static IEnumerable<IpAddress> Ips(INode node)
        {
            var list = node.GetFeature<IpAddressList>(FeatureID.NODE_IP_LIST);
            return list.HasValue ? list.Value.ToList() : new List<IpAddress>();
        }

        public static IEnumerable<NodeID> Id(INode node)
        {
            var id = node.GetFeature<NodeID>(FeatureID.NODE_ID);
            return id.HasValue ? new[] { id.Value } : new NodeID[0];
        }

        public static IEnumerable<MacAddress> Macs(INode node)
        {
            var list = node.GetFeature<MacAddressList>(FeatureID.NODE_MAC_LIST);
            return list.HasValue ? list.Value.Items.ToList() : new List<MacAddress>();
        }

        /// <summary>
        /// Item values by key; items whose key or value is null are skipped.
        /// </summary>
        public static Dictionary<TKey, List<TValue>> Map<T, TKey, TValue>(IEnumerable<T> items, Func<T, TKey> key, Func<T, TValue> value)
        {
            var map = new Dictionary<TKey, List<TValue>>();
            foreach (var item in items)
            {
                var k = key(item);
                var v = value(item);
                if (k == null || v == null)
                {
                    continue;
                }

                List<TValue> values;
                if (!map.TryGetValue(k, out values))
                {
                    values = new List<TValue>();
                    map.Add(k, values);
                }

                if (!values.Contains(v))
                {
                    values.Add(v);
                }
            }

            return map;
        }

        /// <summary>
        /// Adds the items to the node's list feature (created when the node has none); true when any was new.
        /// </summary>
        public static bool AddToList<TFeature, TItem>(INode node, int featureId, IEnumerable<TItem> items) where TFeature : ListFeature<TItem>, new()
        {
            var existing = node.GetFeature<TFeature>(featureId);
            var feature = existing.HasValue ? existing.Value : new TFeature();
            var changed = items.Aggregate(false, (any, item) => feature.Add(item) || any);
            if (changed)
            {
                node.SetFeature(feature);
            }

            return changed;
        }

        /// <summary>
        /// Sets a one-value feature on a node that lacks it; true when set.
        /// </summary>
        public static bool SetIfMissing(INode node, IFeature feature)
        {
            if (feature == null || node.HasFeature(feature.FeatureID))
            {
                return false;
            }

            node.SetFeature(feature);
            return true;
        }
    }

    /// <summary>
    /// Adds to a node what the polled data holds under one of the node's keys.
    /// </summary>
    internal sealed class MapFeatureProvider<TKey, TValue> : IFeatureProvider
    {
        private readonly Dictionary<TKey, List<TValue>> map;
        private readonly Func<INode, IEnumerable<TKey>> keysOf;
        private readonly Func<INode, List<TValue>, bool> apply;

        public MapFeatureProvider(Dictionary<TKey, List<TValue>> map, Func<INode, IEnumerable<TKey>> keysOf, Func<INode, List<TValue>, bool> apply)
        {
            this.map = map;
            this.keysOf = keysOf;
            this.apply = apply;
        }

        public bool AddFeatures(INode node)
        {
            var values = keysOf(node).Where(map.ContainsKey).SelectMany(k => map[k]).Distinct().ToList();
            return values.Count > 0 && apply(node, values);
        }
    }
}

namespace ValteMex.Orion.Topology.Framework.Actions.FeatureProviders
{
    /// <summary>
    /// Gives nodes their addresses: by store id (the node's own address table) or by hardware address (ARP
    /// caches and interface tables of other nodes).
    /// </summary>
    public static class IpAddressListFeatureProvider
    {
        public static IFeatureProvider CreateByNodeId<T>(IEnumerable<T> items, Func<T, NodeID> nodeId, Func<T, IpAddress> ip)
        {
            return new MapFeatureProvider<NodeID, IpAddress>(NodeKeys.Map(items, nodeId, ip), NodeKeys.Id, AddIps);
        }

        /// <summary>
        /// With onlyUniqueMac, a hardware address that the data gives more than one address for (a router
        /// answering for others) adds none; with replaceExisting, the node's list is replaced, not added to.
        /// </summary>
        public static IFeatureProvider CreateByMac<T>(IEnumerable<T> items, Func<T, MacAddress> mac, Func<T, IpAddress> ip, bool onlyUniqueMac = true, bool replaceExisting = false)
        {
            var map = NodeKeys.Map(items, mac, ip);
            if (onlyUniqueMac)
            {
                map = map.Where(p => p.Value.Count == 1).ToDictionary(p => p.Key, p => p.Value);
            }

            return new MapFeatureProvider<MacAddress, IpAddress>(map, NodeKeys.Macs, (node, ips) =>
            {
                if (!replaceExisting)
                {
                    return AddIps(node, ips);
                }

                var list = new IpAddressList(ips);
                var old = node.GetFeature<IpAddressList>(FeatureID.NODE_IP_LIST);
                node.SetFeature(list);
                return old.IsNone || old.Value.GetHash() != list.GetHash();
            });
        }

        private static bool AddIps(INode node, IEnumerable<IpAddress> ips)
        {
            var existing = node.GetFeature<IpAddressList>(FeatureID.NODE_IP_LIST);
            var list = existing.HasValue ? existing.Value : new IpAddressList();
            var changed = ips.Aggregate(false, (any, ip) => list.Add(ip) || any);
            if (changed)
            {
                node.SetFeature(list);
            }

            return changed;
        }
    }

    /// <summary>
    /// The CDP device id a node announces, from its neighbours' CDP tables (neighbour address, device id).
    /// </summary>
    public static class CdpDeviceIDFeatureProvider
    {
        public static IFeatureProvider CreateByIpAddress<T>(IEnumerable<T> items, Func<T, IpAddress> ip, Func<T, CdpDeviceID> deviceId)
        {
            return new MapFeatureProvider<IpAddress, CdpDeviceID>(NodeKeys.Map(items, ip, deviceId), NodeKeys.Ips, (node, ids) => NodeKeys.SetIfMissing(node, ids[0]));
        }
    }

    /// <summary>
    /// A node's system name, from its own MIB-2 data or its neighbours' LLDP tables.
    /// </summary>
    public static class SysNameFeatureProvider
    {
        public static IFeatureProvider CreateByIpAddress<T>(IEnumerable<T> items, Func<T, IpAddress> ip, Func<T, Sysname> sysname)
        {
            return new MapFeatureProvider<IpAddress, Sysname>(NodeKeys.Map(items, ip, sysname), NodeKeys.Ips, (node, names) => NodeKeys.SetIfMissing(node, names[0]));
        }
    }

    /// <summary>
    /// A switch's forwarding table (port, hardware address).
    /// </summary>
    public static class CamTableFeatureProvider
    {
        public static IFeatureProvider CreateByIpAddress<T>(IEnumerable<T> items, Func<T, IpAddress> ip, Func<T, PortID> port, Func<T, MacAddress> mac)
        {
            var map = NodeKeys.Map(items, ip, it => port(it) == null || mac(it) == null ? null : Tuple.Create(port(it), mac(it)));
            return new MapFeatureProvider<IpAddress, Tuple<PortID, MacAddress>>(map, NodeKeys.Ips,
                (node, entries) => NodeKeys.AddToList<CamTable, Tuple<PortID, MacAddress>>(node, FeatureID.NODE_CAM_TABLE, entries));
        }
    }

    /// <summary>
    /// A node's interface names to interface indexes.
    /// </summary>
    public static class InterfaceIndexMapFeatureProvider
    {
        public static IFeatureProvider CreateByIpAddress<T>(IEnumerable<T> items, Func<T, IpAddress> ip, Func<T, IfName> name, Func<T, IfIndex> index)
        {
            var map = NodeKeys.Map(items, ip, it => name(it) == null || index(it) == null ? null : Tuple.Create(name(it), index(it)));
            return new MapFeatureProvider<IpAddress, Tuple<IfName, IfIndex>>(map, NodeKeys.Ips,
                (node, entries) => NodeKeys.AddToList<InterfaceIndexMap, Tuple<IfName, IfIndex>>(node, FeatureID.NODE_INTERFACE_INDEX_MAP, entries));
        }
    }

    /// <summary>
    /// A switch's bridge ports to interface indexes.
    /// </summary>
    public static class PortInterfaceMapFeatureProvider
    {
        public static IFeatureProvider CreateByIpAddress<T>(IEnumerable<T> items, Func<T, IpAddress> ip, Func<T, PortID> port, Func<T, IfIndex> index)
        {
            var map = NodeKeys.Map(items, ip, it => port(it) == null || index(it) == null ? null : Tuple.Create(port(it), index(it)));
            return new MapFeatureProvider<IpAddress, Tuple<PortID, IfIndex>>(map, NodeKeys.Ips,
                (node, entries) => NodeKeys.AddToList<PortInterfaceMap, Tuple<PortID, IfIndex>>(node, FeatureID.NODE_PORT_INTERFACE_MAP, entries));
        }
    }
}

namespace ValteMex.Orion.Topology.Framework.Actions.L3
{
    /// <summary>
    /// A node's interface addresses, one list per polled node.
    /// </summary>
    public static class InterfaceAddressListFeatureProvider
    {
        public static IFeatureProvider CreateByIpAddressFeature<T>(IEnumerable<T> items, Func<T, IpAddress> ip, Func<T, InterfaceAddressList> list)
        {
            var map = NodeKeys.Map(items, ip, list);
            return new MapFeatureProvider<IpAddress, InterfaceAddressList>(map, NodeKeys.Ips,
                (node, lists) => NodeKeys.AddToList<InterfaceAddressList, InterfaceAddress>(node, FeatureID.NODE_INTERFACE_ADDRESS_LIST, lists.SelectMany(l => l.Items)));
        }
    }

    /// <summary>
    /// A router's route table, one list per polled node.
    /// </summary>
    public static class RouteTableEntryListFeatureProvider
    {
        public static IFeatureProvider CreateByIpAddressFeature<T>(IEnumerable<T> items, Func<T, IpAddress> ip, Func<T, RouteTableEntryList> list)
        {
            var map = NodeKeys.Map(items, ip, list);
            return new MapFeatureProvider<IpAddress, RouteTableEntryList>(map, NodeKeys.Ips,
                (node, lists) => NodeKeys.AddToList<RouteTableEntryList, RouteTableEntry>(node, FeatureID.NODE_ROUTE_TABLE, lists.SelectMany(l => l.Items)));
        }
    }
}
