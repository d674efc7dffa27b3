/*
 * Defines a route poller for the ipRoute table. The route-poller base receives five router column
 * OIDs, and Description reports this poller's type string with RouterPollerResult as its result
 * type.
 */
using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Layer3IpRouteTable : IpRoutePollerBase
    {
        public const string PollerType = @"N.Topology_Layer3_IpRouting.SNMP.rolesRouter";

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
        public Layer3IpRouteTable() : base(new List<string>()
        {
            OIDs.Topology.Router.IpRouteDest,
            OIDs.Topology.Router.IpRouteIfIndex,
            OIDs.Topology.Router.IpRouteNextHop,
            OIDs.Topology.Router.IpRouteType,
            OIDs.Topology.Router.IpRouteMask
        })
        {
        }
    }
}
