using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;
using ValteMex.Orion.Topology.Framework.Links;

namespace ValteMex.Orion.Topology.Framework.Actions.LinkProviders
{
    /// <summary>
    /// Base of the link providers that create no nodes: they learn the nodes as the engine actualizes them.
    /// </summary>
    public abstract class LinkProviderBase : ILinkProvider, ITopologyPhaseAction
    {
        protected readonly Dictionary<NID, INode> Known = new Dictionary<NID, INode>();

        protected LinkProviderBase(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public virtual void Actualize(INode nodeInfo)
        {
            Known[nodeInfo.Id] = nodeInfo;
        }

        public abstract IEnumerable<ILinkTo> GetLinksToCurrentNodes(INode nodeInfo);

        public virtual Maybe<INode> GetNewNode(INode nodeInfo)
        {
            return Maybe<INode>.None;
        }

        public virtual void RejectDuplicate(INode existingNode, INode duplicate)
        {
            Known.Remove(duplicate.Id);
            Actualize(existingNode);
        }

        public virtual bool CanGenerateNodes => false;

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Links a node to the nodes that its polled neighbour table names: the table gives, per reporting node
    /// address, a key (CDP device id, system name) that the named node holds as a feature.
    /// </summary>
    public class DirectKeyLinkProvider<TKey> : LinkProviderBase where TKey : class, IFeature
    {
        private readonly Dictionary<IpAddress, List<TKey>> named;
        private readonly int keyFeatureId;
        private readonly bool skipSelfLinks;

        public DirectKeyLinkProvider(string name, bool skipSelfLinks, Dictionary<IpAddress, List<TKey>> named, int keyFeatureId) : base(name)
        {
            this.named = named;
            this.keyFeatureId = keyFeatureId;
            this.skipSelfLinks = skipSelfLinks;
        }

        /// <summary>
        /// The links from this node to the nodes it names, and from the known nodes that name it.
        /// </summary>
        public override IEnumerable<ILinkTo> GetLinksToCurrentNodes(INode nodeInfo)
        {
            var links = new List<ILinkTo>();
            foreach (var key in Named(nodeInfo))
            {
                links.AddRange(Known.Values.Where(n => HasKey(n, key)).Select(n => new DirectLink(nodeInfo.Id, n.Id, Name)));
            }

            var own = nodeInfo.GetFeature<TKey>(keyFeatureId);
            if (own.HasValue)
            {
                links.AddRange(Known.Values.Where(n => !n.Id.Equals(nodeInfo.Id) && Named(n).Contains(own.Value)).Select(n => new DirectLink(n.Id, nodeInfo.Id, Name)));
            }

            return links.Where(l => !skipSelfLinks || !l.SourceNodeId.Equals(l.TargetNodeId)).Distinct().ToList();
        }

        private IEnumerable<TKey> Named(INode node)
        {
            return NodeKeys.Ips(node).Where(named.ContainsKey).SelectMany(ip => named[ip]).Distinct();
        }

        private bool HasKey(INode node, TKey key)
        {
            var value = node.GetFeature<TKey>(keyFeatureId);
            return value.HasValue && value.Value.Equals(key);
        }
    }

    /// <summary>
    /// Links by the CDP device ids that a node's CDP table names.
    /// </summary>
    public static class CdpDirectLinkProvider
    {
        public static ILinkProvider CreateByIpAddress<T>(string name, bool skipSelfLinks, INodeFactory factory, IEnumerable<T> items, Func<T, IpAddress> ip, Func<T, CdpDeviceID> deviceId)
        {
            return new DirectKeyLinkProvider<CdpDeviceID>(name, skipSelfLinks, NodeKeys.Map(items, ip, deviceId), FeatureID.NODE_CDP_DEVICE_ID);
        }
    }

    /// <summary>
    /// Links by the system names that a node's LLDP table names.
    /// </summary>
    public static class SysnameDirectLinkProvider
    {
        public static ILinkProvider CreateByIpAddress<T>(string name, bool skipSelfLinks, INodeFactory factory, IEnumerable<T> items, Func<T, Sysname> sysname, Func<T, IpAddress> ip)
        {
            return new DirectKeyLinkProvider<Sysname>(name, skipSelfLinks, NodeKeys.Map(items, ip, sysname), FeatureID.NODE_SYSTEM_NAME);
        }
    }

    /// <summary>
    /// Hands the links of another provider through the link mappers: the first mapper that knows a link
    /// replaces it by the links it maps it to; a link no mapper knows stays.
    /// </summary>
    public class LinkMapperLinkProvider : ILinkProvider, ITopologyPhaseAction
    {
        private readonly ILinkProvider provider;
        private readonly List<ILinkMapper> mappers;

        public LinkMapperLinkProvider(ILinkProvider provider, List<ILinkMapper> mappers)
        {
            this.provider = provider;
            this.mappers = mappers ?? new List<ILinkMapper>();
        }

        public void Actualize(INode nodeInfo)
        {
            provider.Actualize(nodeInfo);
        }

        public IEnumerable<ILinkTo> GetLinksToCurrentNodes(INode nodeInfo)
        {
            return provider.GetLinksToCurrentNodes(nodeInfo).SelectMany(Map).Distinct().ToList();
        }

        private IEnumerable<ILinkTo> Map(ILinkTo link)
        {
            foreach (var mapper in mappers)
            {
                var mapped = mapper.Map(link).ToList();
                if (mapped.Count > 0)
                {
                    return mapped;
                }
            }

            return new[] { link };
        }

        public Maybe<INode> GetNewNode(INode nodeInfo)
        {
            return provider.GetNewNode(nodeInfo);
        }

        public void RejectDuplicate(INode existingNode, INode duplicate)
        {
            provider.RejectDuplicate(existingNode, duplicate);
        }

        public bool CanGenerateNodes => provider.CanGenerateNodes;

        public override string ToString()
        {
            return provider.ToString();
        }
    }

    /// <summary>
    /// Maps a link between two nodes to links between their ports, from neighbour records (reporting address
    /// and port, neighbour address and port).
    /// </summary>
    public sealed class Layer2PortLinkMapper : ILinkMapper
    {
        private readonly string name;
        private readonly INodeRepository nodes;
        private readonly List<Tuple<IpAddress, Layer2PortInfo, IpAddress, Layer2PortInfo>> records;

        private Layer2PortLinkMapper(string name, INodeRepository nodes, List<Tuple<IpAddress, Layer2PortInfo, IpAddress, Layer2PortInfo>> records)
        {
            this.name = name;
            this.nodes = nodes;
            this.records = records;
        }

        public static ILinkMapper CreateIpToIp<T>(string name, INodeFactory factory, IEnumerable<T> items, Func<T, IpAddress> sourceIp, Func<T, IpAddress> targetIp, Func<T, Layer2PortInfo> sourcePort, Func<T, Layer2PortInfo> targetPort)
        {
            var records = items.Select(it => Tuple.Create(sourceIp(it), sourcePort(it), targetIp(it), targetPort(it)))
                               .Where(r => r.Item1 != null && r.Item3 != null).ToList();
            return new Layer2PortLinkMapper(name, factory, records);
        }

        /// <summary>
        /// The port links that the records of either end name; none when no record names both nodes.
        /// </summary>
        public IEnumerable<ILinkTo> Map(ILinkTo link)
        {
            var source = nodes?.GetNodeById(link.SourceNodeId);
            var target = nodes?.GetNodeById(link.TargetNodeId);
            if (source == null || target == null)
            {
                return new ILinkTo[0];
            }

            var sourceIps = NodeKeys.Ips(source).ToList();
            var targetIps = NodeKeys.Ips(target).ToList();
            var forward = records.Where(r => sourceIps.Contains(r.Item1) && targetIps.Contains(r.Item3))
                                 .Select(r => new Layer2PortLink(source.Id, r.Item2, target.Id, r.Item4, link.Generator));
            var backward = records.Where(r => targetIps.Contains(r.Item1) && sourceIps.Contains(r.Item3))
                                  .Select(r => new Layer2PortLink(source.Id, r.Item4, target.Id, r.Item2, link.Generator));
            return forward.Concat(backward).Distinct().ToList();
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// Creates one node per stored node id, with that id; links none.
    /// </summary>
    public sealed class InitLinkProvider : LinkProviderBase
    {
        private readonly INodeFactory factory;
        private readonly Queue<NodeID> pending;

        private InitLinkProvider(string name, INodeFactory factory, IEnumerable<NodeID> ids) : base(name)
        {
            this.factory = factory;
            pending = new Queue<NodeID>(ids.Where(id => id != null).Distinct());
        }

        public static ILinkProvider CreateByNodeID(string name, INodeFactory factory, IEnumerable<NodeID> ids)
        {
            return new InitLinkProvider(name, factory, ids);
        }

        public override IEnumerable<ILinkTo> GetLinksToCurrentNodes(INode nodeInfo)
        {
            return new ILinkTo[0];
        }

        public override Maybe<INode> GetNewNode(INode nodeInfo)
        {
            if (pending.Count == 0)
            {
                return Maybe<INode>.None;
            }

            var node = factory.Create();
            node.SetFeature(pending.Dequeue());
            return Maybe.Some(node);
        }

        public override bool CanGenerateNodes => true;
    }

    /// <summary>
    /// Links a switch port to the node that owns a hardware address the port's forwarding table holds. A
    /// forwarded address no node owns becomes a new node with that address (its addresses come later, from
    /// ARP data, and the duplicate detectors merge it into the polled node).
    /// </summary>
    public sealed class CamLinkProvider : LinkProviderBase
    {
        private readonly HashSet<MacAddress> generated = new HashSet<MacAddress>();
        private INodeFactory factory;

        private CamLinkProvider(string name) : base(name)
        {
        }

        public static ILinkProvider Create(string name)
        {
            return new CamLinkProvider(name);
        }

        /// <summary>
        /// The factory that new nodes come from; the engine hands it in before the phase runs.
        /// </summary>
        public INodeFactory Factory
        {
            set { factory = value; }
        }

        public override IEnumerable<ILinkTo> GetLinksToCurrentNodes(INode nodeInfo)
        {
            var links = new List<ILinkTo>();
            var cam = nodeInfo.GetFeature<CamTable>(FeatureID.NODE_CAM_TABLE);
            if (cam.HasValue)
            {
                foreach (var entry in cam.Value.Items)
                {
                    links.AddRange(Known.Values.Where(n => !n.Id.Equals(nodeInfo.Id) && NodeKeys.Macs(n).Contains(entry.Item2))
                                        .Select(n => new CamLink(nodeInfo.Id, entry.Item1, n.Id, entry.Item2, Name)));
                }
            }

            var macs = NodeKeys.Macs(nodeInfo).ToList();
            foreach (var sw in Known.Values.Where(n => !n.Id.Equals(nodeInfo.Id)))
            {
                var swCam = sw.GetFeature<CamTable>(FeatureID.NODE_CAM_TABLE);
                if (swCam.HasValue)
                {
                    links.AddRange(swCam.Value.Items.Where(e => macs.Contains(e.Item2)).Select(e => new CamLink(sw.Id, e.Item1, nodeInfo.Id, e.Item2, Name)));
                }
            }

            return links.Distinct().ToList();
        }

        public override Maybe<INode> GetNewNode(INode nodeInfo)
        {
            var cam = nodeInfo == null ? Maybe<CamTable>.None : nodeInfo.GetFeature<CamTable>(FeatureID.NODE_CAM_TABLE);
            if (factory == null || cam.IsNone)
            {
                return Maybe<INode>.None;
            }

            var owned = new HashSet<MacAddress>(Known.Values.SelectMany(NodeKeys.Macs));
            var mac = cam.Value.Items.Select(e => e.Item2).FirstOrDefault(m => !owned.Contains(m) && !generated.Contains(m));
            if (mac == null)
            {
                return Maybe<INode>.None;
            }

            generated.Add(mac);
            var node = factory.Create();
            var list = new MacAddressList();
            list.Add(mac);
            node.SetFeature(list);
            return Maybe.Some(node);
        }

        public override bool CanGenerateNodes => true;
    }
}
