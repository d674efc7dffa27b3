/*
 * Provides two link filters that prune new network segment membership links; they are created
 * through the two factory methods and share one logger that records each filter's start and end.
 * Both walk the new links of every node known to the links manager and group that node's segment
 * membership links by target node. SingleLinkToSegment keeps, per target, only the link from the
 * first processed node whose segment contains one of the target's IP addresses.
 * RemoveSegmentLinksWhenOtherPresent drops the segment links to targets that already have some
 * other kind of link.
 */
namespace ValteMex.NTM.Topology.Calculation.Filters
{
    using Common;
    using Features;
    using Links;
    using Logging;
    using Orion.Topology.Framework.Engine;
    using Orion.Topology.Framework.Features;
    using System;
    using System.Linq;

    public static class NetworkSegmentFilter
    {
        private const string FiltersLogNamespace = "ValteMex.Orion.Topology.Framework.LinkFilters";

        public static INewLinksFilter CreateRemoveSegmentLinksWhenOtherPresent()
        {
            return new RemoveSegmentLinksWhenOtherPresent();
        }

        public static INewLinksFilter CreateSingleLinkToSegment()
        {
            return new SingleLinkToSegment();
        }

        private static void LogStart(Log logger, Type type)
        {
            logger.Info("Starting " + "link filter" + " " + type.Name);
        }

        private static void LogEnd(Log logger, Type type)
        {
            logger.Info("Link filter" + " " + type.Name + " finished");
        }

        private class SingleLinkToSegment : INewLinksFilter, ITopologyPhaseAction
        {
            public void Filter(INodeRepository nodeRepository, NewNodeLinksManager newLinksManager)
            {
                NetworkSegmentFilter.LogStart(NetworkSegmentFilter.log, GetType());
                // The node IDs are materialized once so that the repository scan and the per-node
                // link lookups below work on the same set.
                var nidsToProcess = newLinksManager.GetNodes().ToArray();
                var nodesToProcess = nodeRepository.AllNodes().Where(node => nidsToProcess.Any(nid => nid.Equals(node.Id))).ToList();

                var newLinks = nidsToProcess.Select(newLinksManager.GetLinksForNode);
                foreach (var link in newLinks)
                {
                    var links = link.Links.GetLinksOfType<NetworkSegmentMembershipLink>();
                    var groupedLinks = links.GroupBy(it => it.TargetNodeId);
                    foreach (var linkGroup in groupedLinks)
                    {
                        var target = nodeRepository.GetNodeById(linkGroup.Key);

                        // ipOwner is the first node in nodesToProcess whose segment contains any
                        // of the target's IPs, so when two segments cover the target's addresses,
                        // the earlier node keeps the link. If no segment does, ipOwner is null and
                        // every link in the group is removed.
                        var ipOwner = nodesToProcess.FirstOrDefault(s => target.GetFeature<IpAddressList>(FeatureID.NODE_IP_LIST).Value.Any(ip => s.GetFeature<NetworkSegment>(NtmKnownTopologyFeatures.NetworkSegment).Value.ContainsIP(ip)));

                        foreach (var linkTo in linkGroup)
                        {
                            if (ipOwner != null && linkTo.SourceNodeId.Equals(ipOwner.Id))
                            {
                                continue;
                            }
                            link.Links.RemoveLink(linkTo);
                        }
                    }
                }

                NetworkSegmentFilter.LogEnd(NetworkSegmentFilter.log, GetType());
            }
        }

        private class RemoveSegmentLinksWhenOtherPresent : INewLinksFilter, ITopologyPhaseAction
        {
            public void Filter(INodeRepository nodeRepository, NewNodeLinksManager newLinksManager)
            {
                NetworkSegmentFilter.LogStart(NetworkSegmentFilter.log, GetType());
                var nids = newLinksManager.GetNodes().ToArray();
                var newLinks = nids.Select(newLinksManager.GetLinksForNode);
                foreach (var link in newLinks)
                {
                    var links = link.Links.GetLinksOfType<NetworkSegmentMembershipLink>();
                    var groupedLinks = links.GroupBy(it => it.TargetNodeId);
                    foreach (var linkGroup in groupedLinks)
                    {
                        var target = nodeRepository.GetNodeById(linkGroup.Key);
                        // A group is skipped when the target's existing links are all
                        // NetworkSegmentMembershipLink or it has none. Segment links are therefore
                        // removed only when the target is already connected some other way.
                        if (!target.GetLinks().Any(l => !(l is NetworkSegmentMembershipLink)))
                        {
                            continue;
                        }
                        foreach (var linkTo in linkGroup)
                        {
                            link.Links.RemoveLink(linkTo);
                        }
                    }
                }
                NetworkSegmentFilter.LogEnd(NetworkSegmentFilter.log, GetType());
            }
        }

        private static readonly Log log = new Log(FiltersLogNamespace + ".RemoveSegmentLinksWhenOtherPresent");
    }
}
