/*
 * Supplies NtmIpRoutePollerBase with five ipForward column OIDs and this poller's type; walking
 * and row parsing live in the base.
 */
namespace ValteMex.NTM.Pollers.Roles.Router
{
    /// <summary>
    /// Get route table via ipForwardTable.
    /// </summary>
    public class NtmIpForwardTablePoller : NtmIpRoutePollerBase
    {
        public static readonly string PollerType = "N.Topology_IpForwardTable.SNMP.Router";

        /// <summary>
        /// Order is fixed by the base: destination, interface index, next hop, type, mask.
        /// </summary>
        public NtmIpForwardTablePoller() : base(
            new System.Collections.Generic.List<string>
            {OIDS.Topology.IpForward.IpForwardDest, OIDS.Topology.IpForward.IpForwardIfIndex,
             OIDS.Topology.IpForward.IpForwardNextHop, OIDS.Topology.IpForward.IpForwardType, 
             OIDS.Topology.IpForward.IpRouteMask})
        {
        }

        /// <summary>
        /// Result type is NtmRouterPollerResult, shared with the other route pollers.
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
