/*
 * Stores shadow nodes from a calculation result as discovered-node records. Only nodes whose
 * NodeID is at or above the cached first shadow ID are considered, and nodes with connection
 * parameters or a network segment feature are skipped. Each accepted node gets its system name,
 * first usable IP, system description, a host name and the Shadow role. All the entries are stored
 * in one call at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Strings;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.ResultProcessors
{
    internal class CalculationNodesProcessor : CalculationNodesProcessorBase
    {
        protected override void ProcessInternal(IDiscoveredNodesDataAccessor nodesAccessor, Result calculationResult)
        {
            // The first shadow ID is cached in the shared container, so every processor sharing it
            // uses the same boundary.
            var firstShadowId = this.GetShadowIdAndCreateProperty(nodesAccessor);
            var nodeEntries = new List<DiscoveredNodeEntry>();

            // If the boundary is 13, a node with NodeID 13 is considered and one with NodeID 5 is
            // skipped.
            foreach (var node in calculationResult.Nodes.Where(n => n.HasFeature(FeatureID.NODE_ID) && n.GetFeature<NodeID>(FeatureID.NODE_ID).Value.Value >= firstShadowId))
            {
                if (this.ShouldProcess(node))
                {
                    // By default the host name is the resource prefix, then the NodeID, then "_"
                    // and the system name if there is one. For NodeID 13 with sysname "core", that
                    // gives the prefix followed by "13_core".
                    var builder = new StringBuilder();
                    builder.Append(Resources.LSLIBCODE_AC0_1);

                    var entry = new DiscoveredNodeEntry { NodeID = node.GetFeature<NodeID>(FeatureID.NODE_ID).Value.Value };
                    builder.Append(entry.NodeID);
                    if (node.HasFeature(FeatureID.NODE_SYSTEM_NAME))
                    {
                        entry.SysName = node.GetFeature<Sysname>(FeatureID.NODE_SYSTEM_NAME).Value.ToString();
                        builder.AppendFormat("_{0}", entry.SysName);
                    }

                    //choose first not wrong IP address
                    if (node.HasFeature(FeatureID.NODE_IP_LIST))
                    {
                        // Drops empty values and the IPv4 and IPv6 any, none and loopback
                        // addresses. The first address that remains, in list order, is used.
                        var ips = node.GetFeature<IpAddressList>(FeatureID.NODE_IP_LIST).Value.Where(i =>
                        {
                            if (string.IsNullOrEmpty(i.ToString()))
                            {
                                return false;
                            }

                            var ip = i.ToIP();
                            return !ip.Equals(IPAddress.Any) && !ip.Equals(IPAddress.None) && !ip.Equals(IPAddress.Loopback) &&
                                   !ip.Equals(IPAddress.IPv6Any) && !ip.Equals(IPAddress.IPv6None) && !ip.Equals(IPAddress.IPv6Loopback);
                        }).ToList();

                        if (ips.Count != 0)
                        {
                            entry.IPAddress = ips.First().ToIP();
                            // When a usable IP exists, the host name becomes just that address,
                            // and the prefix, ID and system name are discarded.
                            builder.Clear();
                            builder.Append(entry.IPAddress);
                        }
                    }

                    if (node.HasFeature(FeatureID.NODE_SYSTEM_DESCRIPTION))
                    {
                        entry.SysDescription = node.GetFeature<SysDescription>(FeatureID.NODE_SYSTEM_DESCRIPTION).Value.ToString();
                    }

                    entry.HostName = builder.ToString();
                    entry.Roles.Add(NodeRole.Shadow);
                    nodeEntries.Add(entry);
                }
            }

            // Called even when nothing qualified, in which case an empty list is passed.
            nodesAccessor.StoreDiscoveredNodes(nodeEntries);
        }

        /// <summary>
        /// Nodes carrying connection parameters are skipped, and so are network segments, which the segment processor stores.
        /// </summary>
        protected override bool ShouldProcess(INode node)
        {
            return !node.HasFeature(FeatureID.NODE_CONNECTION_PARAMETERS) && !node.HasFeature(NtmKnownTopologyFeatures.NetworkSegment);
        }

        public override string ProcessorName { get { return KnownCalculationResultProcessors.CalculationNodesProcessor; } }
    }
}
