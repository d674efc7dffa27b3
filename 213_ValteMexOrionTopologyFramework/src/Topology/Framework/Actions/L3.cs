using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Topology.Framework.Actions.LinkProviders;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;
using ValteMex.Orion.Topology.Framework.Links;

namespace ValteMex.Orion.Topology.Framework.Actions.L3
{
    /// <summary>
    /// Links the nodes that have an interface address on one subnet (the subnet filter drops loopback and the like).
    /// </summary>
    public sealed class Layer3SubnetLinkProvider : LinkProviderBase
    {
        private readonly Func<Subnet, bool> subnetFilter;
        private readonly bool linkBothWays;

        private Layer3SubnetLinkProvider(Func<Subnet, bool> subnetFilter, bool linkBothWays) : base("L3 subnet links")
        {
            this.subnetFilter = subnetFilter;
            this.linkBothWays = linkBothWays;
        }

        public static ILinkProvider Create(Func<Subnet, bool> subnetFilter, bool linkBothWays)
        {
            return new Layer3SubnetLinkProvider(subnetFilter, linkBothWays);
        }

        public override IEnumerable<ILinkTo> GetLinksToCurrentNodes(INode nodeInfo)
        {
            var links = new List<ILinkTo>();
            foreach (var mine in Addresses(nodeInfo))
            {
                foreach (var other in Known.Values.Where(n => !n.Id.Equals(nodeInfo.Id)))
                {
                    foreach (var theirs in Addresses(other).Where(a => a.Subnet.Equals(mine.Subnet) && !a.IP.Equals(mine.IP)))
                    {
                        var link = new Layer3Link(nodeInfo.Id, IfIndexOf(mine), other.Id, IfIndexOf(theirs), mine.Subnet, Name);
                        links.Add(link);
                        if (linkBothWays)
                        {
                            links.Add(link.CreateInverted().Value);
                        }
                    }
                }
            }

            return links.Distinct().ToList();
        }

        private IEnumerable<InterfaceAddress> Addresses(INode node)
        {
            var list = node.GetFeature<InterfaceAddressList>(FeatureID.NODE_INTERFACE_ADDRESS_LIST);
            return list.HasValue ? list.Value.Items.Where(a => a.Subnet != null && subnetFilter(a.Subnet)) : new InterfaceAddress[0];
        }

        private static IfIndex IfIndexOf(InterfaceAddress address)
        {
            return address.IfIndex.HasValue ? address.IfIndex.Value : null;
        }
    }

    /// <summary>
    /// Links a router to the node that holds the next hop address of one of its indirect routes.
    /// </summary>
    public sealed class Layer3NextHopLinkProvider : LinkProviderBase
    {
        private readonly bool linkBothWays;

        private Layer3NextHopLinkProvider(bool linkBothWays) : base("L3 next hop links")
        {
            this.linkBothWays = linkBothWays;
        }

        public static ILinkProvider Create(bool linkBothWays)
        {
            return new Layer3NextHopLinkProvider(linkBothWays);
        }

        public override IEnumerable<ILinkTo> GetLinksToCurrentNodes(INode nodeInfo)
        {
            var links = new List<ILinkTo>();
            links.AddRange(NextHopLinks(nodeInfo, Known.Values));
            foreach (var other in Known.Values.Where(n => !n.Id.Equals(nodeInfo.Id)))
            {
                links.AddRange(NextHopLinks(other, new[] { nodeInfo }));
            }

            if (linkBothWays)
            {
                links.AddRange(links.ToList().Select(l => l.CreateInverted().Value));
            }

            return links.Distinct().ToList();
        }

        private IEnumerable<ILinkTo> NextHopLinks(INode router, IEnumerable<INode> candidates)
        {
            var routes = router.GetFeature<RouteTableEntryList>(FeatureID.NODE_ROUTE_TABLE);
            if (routes.IsNone)
            {
                return new ILinkTo[0];
            }

            return from route in routes.Value.Items
                   where !route.IsDirect
                   from target in candidates
                   where !target.Id.Equals(router.Id) && NodeKeys.Ips(target).Contains(route.NextHop)
                   select (ILinkTo)new Layer3Link(router.Id, route.IfIndex, target.Id, null, route.Destination, Name);
        }
    }

    /// <summary>
    /// The subnets a node has an interface on.
    /// </summary>
    public sealed class SubnetMembership : ListFeature<Subnet>
    {
        public override int FeatureID => Features.FeatureID.NODE_SUBNET_MEMBERSHIP;
    }

    /// <summary>
    /// The next hops a router sends traffic for other subnets through.
    /// </summary>
    public sealed class SubnetGateway : ListFeature<IpAddress>
    {
        public override int FeatureID => Features.FeatureID.NODE_SUBNET_GATEWAY;
    }

    public static class SubnetMembershipFeatureProvider
    {
        public static IFeatureProvider CreateFromInterfaceAddressList()
        {
            return new DerivedFeatureProvider<InterfaceAddressList>(FeatureID.NODE_INTERFACE_ADDRESS_LIST,
                (node, list) => NodeKeys.AddToList<SubnetMembership, Subnet>(node, FeatureID.NODE_SUBNET_MEMBERSHIP, list.Items.Select(a => a.Subnet).Where(s => s != null)));
        }
    }

    public static class SubnetGatewayFeatureProvider
    {
        public static IFeatureProvider CreateFromRouteTableEntryList()
        {
            return new DerivedFeatureProvider<RouteTableEntryList>(FeatureID.NODE_ROUTE_TABLE,
                (node, list) => NodeKeys.AddToList<SubnetGateway, IpAddress>(node, FeatureID.NODE_SUBNET_GATEWAY, list.Items.Where(r => !r.IsDirect).Select(r => r.NextHop)));
        }
    }

    /// <summary>
    /// Derives a feature from another feature of the same node.
    /// </summary>
    internal sealed class DerivedFeatureProvider<TSource> : IFeatureProvider where TSource : IFeature
    {
        private readonly int sourceFeatureId;
        private readonly Func<INode, TSource, bool> derive;

        public DerivedFeatureProvider(int sourceFeatureId, Func<INode, TSource, bool> derive)
        {
            this.sourceFeatureId = sourceFeatureId;
            this.derive = derive;
        }

        public bool AddFeatures(INode node)
        {
            var source = node.GetFeature<TSource>(sourceFeatureId);
            return source.HasValue && derive(node, source.Value);
        }
    }
}
