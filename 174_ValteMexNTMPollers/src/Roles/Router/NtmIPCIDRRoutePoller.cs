/*
 * Supplies NtmIpRoutePollerBase with five IpCidrRoute column OIDs and its own poller type; all
 * walking and parsing happen in the base.
 */
namespace ValteMex.NTM.Pollers.Roles.Router
{
    /// <summary>
    /// Get route table via IP-CIDR-MIB.
    /// </summary>
    public class NtmIpCidrRoutePoller : NtmIpRoutePollerBase
    {
        public static readonly string PollerType = "N.Topology_IpCidrRoute.SNMP.Router";

        /// <summary>
        /// Order matters: the base reads table columns 1 to 5 as destination, interface index, next
        /// hop, type and mask.
        /// </summary>
        public NtmIpCidrRoutePoller() : base(
            new System.Collections.Generic.List<string>
            {
                OIDS.Topology.IpCidrRoute.IpCidrRouteDest, 
                OIDS.Topology.IpCidrRoute.IpCidrRouteIfIndex,
                OIDS.Topology.IpCidrRoute.IpCidrRouteNextHop, 
                OIDS.Topology.IpCidrRoute.IpCidrRouteType,
                OIDS.Topology.IpCidrRoute.IpCidrRouteMask
            })
        {
        }

        /// <summary>
        /// Reports NtmRouterPollerResult as the result type.
        /// </summary>
        public override ValteMex.Orion.Pollers.Framework.PollerDescription Description
        {
            get
            {
                return new ValteMex.Orion.Pollers.Framework.PollerDescription()
                {
                    PollerType = PollerType,
                    ResultType = typeof (NtmRouterPollerResult).Name
                };
            }
        }
    }
}
