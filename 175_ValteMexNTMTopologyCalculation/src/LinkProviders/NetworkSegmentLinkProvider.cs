/*
 * Links each network segment node to the plain nodes whose IPv4 addresses fall inside that
 * segment. For a node carrying a NetworkSegment feature, GetLinksToCurrentNodes scans every node
 * in the repository and keeps those with no segment feature of their own. BelongsToSegment then
 * tests their node IP lists against the segment's subnet or address range. The provider never
 * creates nodes; Actualize and RejectDuplicate only record the latest segment per node ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.NTM.Topology.Calculation.Features;
using ValteMex.NTM.Topology.Calculation.Links;
using ValteMex.NTM.Common;
using ValteMex.Orion.Topology.Framework.Common;
using ValteMex.Orion.Topology.Framework.Features;
using System.Net;
using ValteMex.Logging;
namespace ValteMex.NTM.Topology.Calculation.LinkProviders
{
    internal class NetworkSegmentLinkProvider : ILinkProvider, ITopologyPhaseAction
    {
        private readonly INodeFactory factory;
        private readonly Dictionary<NID, NetworkSegment> knownSegments = new Dictionary<NID, NetworkSegment>();
        private readonly Log log = new Log();

        public NetworkSegmentLinkProvider(INodeFactory factory)
        {
            this.factory = factory;
        }

        public void Actualize(INode nodeInfo)
        {
            var maybe = nodeInfo.GetFeature<NetworkSegment>(NtmKnownTopologyFeatures.NetworkSegment);

            if (maybe.IsNone)
            {
                return;
            }

            if (!knownSegments.ContainsKey(nodeInfo.Id))
            {
                knownSegments.Add(nodeInfo.Id, null);
            }

            knownSegments[nodeInfo.Id] = maybe.Value;

        }

        public IEnumerable<ILinkTo> GetLinksToCurrentNodes(ValteMex.Orion.Topology.Framework.Engine.INode nodeInfo)
        {
            var links = new List<ILinkTo>();
            // The factory passed in must also implement INodeRepository, or this cast throws
            // InvalidCastException.
            var repository = (INodeRepository)factory;
            var nodes = repository.AllNodes();

            var segment = nodeInfo.GetFeature<NetworkSegment>(NtmKnownTopologyFeatures.NetworkSegment);
            // A node without a segment feature is not a segment, so it gets no membership links.
            if (segment.IsNone)
                return links;

            links.AddRange(
                nodes     
                    .Where(n=> 
                        n.GetFeature<NetworkSegment>(NtmKnownTopologyFeatures.NetworkSegment).IsNone &&
                        BelongsToSegment(segment.Value, n))
                    .Select(node => new NetworkSegmentMembershipLink(nodeInfo.Id, node.Id)));
         
            return links;

        }

        private bool BelongsToSegment(NetworkSegment segment, INode node)
        {
            var ipAddressListMaybe = node.GetFeature<IpAddressList>(FeatureID.NODE_IP_LIST);

            // A node with no IP list cannot belong to any segment.
            if (ipAddressListMaybe.IsNone)
                return false;

            if (segment.Type == NetworkSegmentType.Subnet)
            {       
                       
                // Only IPv4 addresses are tested, and one matching address is enough.
                return ipAddressListMaybe.Value.Where(ip => ip.IsIPv4)
                    .Any(addr => segment.Subnet.AdressInSubnet(addr.ToIP()));

            }
            else if (segment.Type == NetworkSegmentType.Range)
            {
                var comparer = new IPv4AddressComparer();
                // Both ends are inclusive under IPv4AddressComparer's ordering, so an address
                // equal to Start or End counts as inside.
                return ipAddressListMaybe.Value
                    .Where(ip => ip.IsIPv4)
                    .Any(addr =>
                        comparer.Compare(IPAddress.Parse(segment.Range.Start), addr.ToIP()) <= 0  &&
                        comparer.Compare(IPAddress.Parse(segment.Range.End), addr.ToIP()) >= 0);
            }

            // Reached for any type other than Subnet or Range, once per node checked.
            log.WarnFormat("Unknown segment type {0}. Link will not be generated.", segment.Type);
            return false;

        }

        public Maybe<INode> GetNewNode(INode nodeInfo)
        {
            return Maybe<INode>.None;
        }

        public void RejectDuplicate(INode existingNode, INode duplicate)
        {
            Actualize(existingNode);
            Actualize(duplicate); 
        }

        public bool CanGenerateNodes
        {
            get { return false; }
        }
    }
}
