/*
 * Supplies NtmIpRoutePollerBase with the five ipRouteTable column OIDs and this poller's type
 * string; the base does the walk and parsing.
 */
namespace ValteMex.NTM.Pollers.Roles.Router
{
    /// <summary>
    /// Get route table via ipRouteTable.
    /// </summary>
    public class NtmIpRouteTablePoller : NtmIpRoutePollerBase
    {
        public static readonly string PollerType = "N.Topology_Roles.SNMP.Router";

        /// <summary>
        /// Kept in the order the base expects: destination, interface index, next hop, type, then
        /// mask as column 5.
        /// </summary>
        public NtmIpRouteTablePoller() : base(
            new System.Collections.Generic.List<string>
            {
                OIDS.Topology.Router.IpRouteDest, 
                OIDS.Topology.Router.IpRouteIfIndex,
                OIDS.Topology.Router.IpRouteNextHop, 
                OIDS.Topology.Router.IpRouteType,
                OIDS.Topology.Router.IpRouteMask
            })
        {
        }

        /// <summary>
        /// Uses the same NtmRouterPollerResult type as the other route pollers.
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
