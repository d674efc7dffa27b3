/*
 * Turns connection parameters into a TopologyDataEntry. The connection type is stored as its
 * integer value, and a subnet given in CIDR notation is parsed into a Subnet with a decimal mask.
 */
using System;

using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.NTM.Topology.Calculation.ResultProcessors;
using ValteMex.Orion.Topology.Common.Enums;
using ValteMex.Orion.Topology.Common.Interfaces;

namespace ValteMex.NTM.Topology.Calculation
{
    public class NtmTopologyConnectionBuilder : ITopologyConnectionBuilder
    {
        public ITopologyConnection CreateTopologyEdge(TopologyConnectionType type, int sourceNodeId, int targetNodeId, int? sourceInterface, int? targetInterface, int sourcePort, string targetMac, string subnetCidr, string linkType, string layerType, bool isSrcNodeShadow = false, bool isTargetNodeShadow = false)
        {
            string originalCidr;
            Subnet subnetEntry = null;
            if (subnetCidr != null && SubnetHelper.IsCidrNotation(subnetCidr, out originalCidr))
            {
                string[] subnetData = originalCidr.Split('/');
                subnetEntry = new Subnet(subnetData[0], SubnetHelper.CidrToDecimalMask(int.Parse(subnetData[1])));
            }

            return new TopologyDataEntry
            {
                ConnectionType = (int)type,
                SourceNodeID = sourceNodeId,
                MappedNodeID = targetNodeId,
                DataSourceNodeID = sourceNodeId,
                SourceInterfaceID = sourceInterface,
                MappedInterfaceID = targetInterface,
                PortId = sourcePort,
                MappedMacAddress = targetMac,
                BaseSubnet = subnetEntry,
            };
        }
    }
}
