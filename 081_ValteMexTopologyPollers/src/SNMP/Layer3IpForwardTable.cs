/*
 * Defines a route poller for the ipForward table. The route-poller base receives five column OIDs,
 * and Description reports this poller's type string with RouterPollerResult as its result type.
 */
using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Layer3IpForwardTable : IpRoutePollerBase
    {
        /// <summary>
        /// Unlike the sibling pollers, this is static readonly rather than const, so it is read at
        /// run time and cannot be used where a compile-time constant is required.
        /// </summary>
        public static readonly string PollerType = @"N.Topology_Layer3_IpRouting.SNMP.ipForwardRouter";

        /// <summary>
        /// The list names the columns the base reads: destination, interface index, next hop, type
        /// and route mask.
        /// </summary>
        public Layer3IpForwardTable() : base(new List<string>()
        {
            OIDs.Topology.IpForward.IpForwardDest,
            OIDs.Topology.IpForward.IpForwardIfIndex,
            OIDs.Topology.IpForward.IpForwardNextHop,
            OIDs.Topology.IpForward.IpForwardType,
            OIDs.Topology.IpForward.IpRouteMask
        })
        {
        }

        public override PollerDescription Description
        {
            get
            {
                return new PollerDescription()
                {
                    PollerType = PollerType,
                    ResultType = typeof(RouterPollerResult).Name
                };
            }
        }
    }
}
