using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;
using ValteMex.Orion.Topology.Framework.Links;

namespace ValteMex.Orion.Topology.Framework.Actions.LinkFilters
{
    /// <summary>
    /// Filters that judge the links a switch's forwarding table proposed (a forwarding table names every
    /// address behind a port, not only the neighbour on it) against each other and against direct links.
    /// </summary>
    public static class Layer2CamBasedLinksFilter
    {
        /// <summary>
        /// Drops a forwarding link between nodes that a path of direct links already joins.
        /// </summary>
        public static INewLinksFilter CreateByFoundPathViaDirectLinks()
        {
            return new CamFilter((nodes, links) =>
            {
                var direct = DirectLinks(nodes, links).ToList();
                foreach (var cam in CamLinks(links))
                {
                    if (Connected(direct, cam.SourceNodeId, cam.TargetNodeId))
                    {
                        Remove(links, cam);
                    }
                }
            });
        }

        /// <summary>
        /// Drops a forwarding link from a port whose forwarding table also leads to a switch that is directly
        /// linked to the target: the target hangs off that switch.
        /// </summary>
        public static INewLinksFilter CreateMovingLinksToDirectlyConnectedNode()
        {
            return new CamFilter((nodes, links) =>
            {
                var direct = DirectLinks(nodes, links).ToList();
                foreach (var port in CamLinks(links).GroupBy(l => Tuple.Create(l.SourceNodeId, l.Port)))
                {
                    foreach (var cam in port.Where(c => port.Any(o => !o.TargetNodeId.Equals(c.TargetNodeId) && IsSwitch(nodes, o.TargetNodeId) && Adjacent(direct, o.TargetNodeId, c.TargetNodeId))).ToList())
                    {
                        Remove(links, cam);
                    }
                }
            });
        }

        /// <summary>
        /// A port whose forwarding table leads to several nodes and no switch among them has a hub or an
        /// unmanaged switch on it: a new node stands for it, linked to the port and to each of those nodes.
        /// </summary>
        public static INewLinksFilter CreateMovingLinksToVirtualNode(INodeFactory factory)
        {
            return new CamFilter((nodes, links) =>
            {
                foreach (var port in CamLinks(links).GroupBy(l => Tuple.Create(l.SourceNodeId, l.Port)).Where(g => g.Select(l => l.TargetNodeId).Distinct().Count() > 1).ToList())
                {
                    if (port.Any(l => IsSwitch(nodes, l.TargetNodeId)))
                    {
                        continue;
                    }

                    var hub = factory.Create();
                    var first = port.First();
                    links.Add(new CamLink(first.SourceNodeId, first.Port, hub.Id, first.Mac, first.Generator));
                    foreach (var cam in port)
                    {
                        Remove(links, cam);
                        links.Add(new DirectLink(hub.Id, cam.TargetNodeId, cam.Generator));
                    }
                }
            });
        }

        /// <summary>
        /// Keeps, per switch port, only the forwarding link to the node with the lowest id.
        /// </summary>
        public static INewLinksFilter CreateByLowestId()
        {
            return new CamFilter((nodes, links) =>
            {
                foreach (var port in CamLinks(links).GroupBy(l => Tuple.Create(l.SourceNodeId, l.Port)))
                {
                    var keep = port.OrderBy(l => l.TargetNodeId.Value).First();
                    foreach (var cam in port.Where(l => !l.TargetNodeId.Equals(keep.TargetNodeId)))
                    {
                        Remove(links, cam);
                    }
                }
            });
        }

        /// <summary>
        /// Drops a link A-C when links A-B and B-C exist: C is reached through B.
        /// </summary>
        public static INewLinksFilter CreateFilterRemoveByTransitiveConnection()
        {
            return new CamFilter((nodes, links) =>
            {
                var all = links.AllLinks().Where(l => !(l is Layer3Link)).ToList();
                foreach (var cam in CamLinks(links))
                {
                    var via = all.Where(l => l.SourceNodeId.Equals(cam.SourceNodeId) && !l.TargetNodeId.Equals(cam.TargetNodeId)).Select(l => l.TargetNodeId);
                    if (via.Any(b => all.OfType<CamLink>().Any(l => l.SourceNodeId.Equals(b) && l.TargetNodeId.Equals(cam.TargetNodeId))))
                    {
                        Remove(links, cam);
                    }
                }
            });
        }

        /// <summary>
        /// Drops the forwarding links by a hardware address that more than one node owns.
        /// </summary>
        public static INewLinksFilter CreateByRemoveLinksToDuplicateMacAddress()
        {
            return new CamFilter((nodes, links) =>
            {
                var cams = CamLinks(links).ToList();
                var shared = new HashSet<MacAddress>(cams.GroupBy(l => l.Mac).Where(g => g.Select(l => l.TargetNodeId).Distinct().Count() > 1).Select(g => g.Key));
                foreach (var cam in cams.Where(l => shared.Contains(l.Mac)))
                {
                    Remove(links, cam);
                }
            });
        }

        /// <summary>
        /// Drops a forwarding link between two nodes that a direct link (with its ports) already joins.
        /// </summary>
        public static INewLinksFilter CreateByRemoveOverlappingLinks()
        {
            return new CamFilter((nodes, links) =>
            {
                var direct = DirectLinks(nodes, links).ToList();
                foreach (var cam in CamLinks(links).Where(c => Adjacent(direct, c.SourceNodeId, c.TargetNodeId)))
                {
                    Remove(links, cam);
                }
            });
        }

        /// <summary>
        /// A port that leads to a directly linked neighbour leads to nothing else directly: the other forwarding
        /// links of that port are dropped.
        /// </summary>
        public static INewLinksFilter CreateBySharedPortWithDirectLink()
        {
            return new CamFilter((nodes, links) =>
            {
                var direct = DirectLinks(nodes, links).ToList();
                foreach (var port in CamLinks(links).GroupBy(l => Tuple.Create(l.SourceNodeId, l.Port)))
                {
                    var neighbour = port.FirstOrDefault(l => Adjacent(direct, l.SourceNodeId, l.TargetNodeId));
                    if (neighbour != null)
                    {
                        foreach (var cam in port.Where(l => !l.TargetNodeId.Equals(neighbour.TargetNodeId)))
                        {
                            Remove(links, cam);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// A port whose interface carries a direct port link leads to that neighbour only: every forwarding
        /// link of that port is dropped (the bridge port is matched to the interface by the port map).
        /// </summary>
        public static INewLinksFilter CreateBySharedPortWithDirectLinkTransitively()
        {
            return new CamFilter((nodes, links) =>
            {
                var portLinks = links.AllLinks().OfType<Layer2PortLink>().Concat(nodes.AllNodes().SelectMany(n => n.GetLinksOfType<Layer2PortLink>())).ToList();
                foreach (var cam in CamLinks(links))
                {
                    var node = nodes.GetNodeById(cam.SourceNodeId);
                    var map = node?.GetFeature<PortInterfaceMap>(FeatureID.NODE_PORT_INTERFACE_MAP);
                    var ifIndex = map.HasValue && map.Value.HasValue ? map.Value.Value.Find(cam.Port) : null;
                    if (ifIndex != null && portLinks.Any(p => p.SourceNodeId.Equals(cam.SourceNodeId) && p.SourcePort != null && ifIndex.Equals(p.SourcePort.IfIndex)))
                    {
                        Remove(links, cam);
                    }
                }
            });
        }

        /// <summary>
        /// A port that leads to several nodes, one of them a switch, leads to that switch: the others are
        /// behind it.
        /// </summary>
        public static INewLinksFilter CreateByshardPortWithIndirectLink()
        {
            return new CamFilter((nodes, links) =>
            {
                foreach (var port in CamLinks(links).GroupBy(l => Tuple.Create(l.SourceNodeId, l.Port)))
                {
                    var switches = port.Where(l => IsSwitch(nodes, l.TargetNodeId)).ToList();
                    if (switches.Count == 1)
                    {
                        foreach (var cam in port.Where(l => !l.TargetNodeId.Equals(switches[0].TargetNodeId)))
                        {
                            Remove(links, cam);
                        }
                    }
                }
            });
        }

        private static IEnumerable<CamLink> CamLinks(NewNodeLinksManager links)
        {
            return links.AllLinks().OfType<CamLink>().ToList();
        }

        private static IEnumerable<ILinkTo> DirectLinks(INodeRepository nodes, NewNodeLinksManager links)
        {
            return links.AllLinks().Concat(nodes.AllNodes().SelectMany(n => n.GetLinks()))
                        .Where(l => l is DirectLink && !(l is CamLink) && !(l is Layer3Link));
        }

        private static bool Adjacent(IEnumerable<ILinkTo> links, NID a, NID b)
        {
            return links.Any(l => (l.SourceNodeId.Equals(a) && l.TargetNodeId.Equals(b)) || (l.SourceNodeId.Equals(b) && l.TargetNodeId.Equals(a)));
        }

        private static bool Connected(List<ILinkTo> links, NID from, NID to)
        {
            var seen = new HashSet<NID> { from };
            var queue = new Queue<NID>(seen);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                if (current.Equals(to))
                {
                    return true;
                }

                foreach (var next in links.Where(l => l.SourceNodeId.Equals(current)).Select(l => l.TargetNodeId)
                                          .Concat(links.Where(l => l.TargetNodeId.Equals(current)).Select(l => l.SourceNodeId)))
                {
                    if (seen.Add(next))
                    {
                        queue.Enqueue(next);
                    }
                }
            }

            return false;
        }

        private static bool IsSwitch(INodeRepository nodes, NID id)
        {
            var node = nodes.GetNodeById(id);
            return node != null && node.HasFeature(FeatureID.NODE_CAM_TABLE);
        }

        private static void Remove(NewNodeLinksManager links, ILinkTo link)
        {
            links.GetLinksForNode(link.SourceNodeId).Links.RemoveLink(link);
        }

        private sealed class CamFilter : INewLinksFilter, ITopologyPhaseAction
        {
            private readonly Action<INodeRepository, NewNodeLinksManager> filter;

            public CamFilter(Action<INodeRepository, NewNodeLinksManager> filter)
            {
                this.filter = filter;
            }

            public void Filter(INodeRepository nodeRepository, NewNodeLinksManager newLinksManager)
            {
                filter(nodeRepository, newLinksManager);
            }
        }
    }
}
