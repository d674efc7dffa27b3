/*
 * Defines a route poller for the ipCidrRoute table. The shared route-poller base receives the five
 * column OIDs to read, and the Description property reports this poller's type string with
 * RouterPollerResult as its result type.
 */
using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Layer3IpCidrRoute : IpRoutePollerBase
    {
        public const string PollerType = @"N.Topology_Layer3_IpRouting.SNMP.ipCidrRouter";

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

        /// <summary>
        /// The list names the columns the base reads: destination, interface index, next hop, route
        /// type and mask.
        /// </summary>
        public Layer3IpCidrRoute() : base(new List<string>() 
        {
            OIDs.Topology.IpCidrRoute.ipCidrRouteDest,
            OIDs.Topology.IpCidrRoute.ipCidrRouteIfIndex,
            OIDs.Topology.IpCidrRoute.ipCidrRouteNextHop,
            OIDs.Topology.IpCidrRoute.ipCidrRouteType,
            OIDs.Topology.IpCidrRoute.ipCidrRouteMask
        })
        {
        }
    }
}
