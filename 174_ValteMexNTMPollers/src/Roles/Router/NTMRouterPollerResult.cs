/*
 * Route-table poll result holding the parsed route rows and the subnets derived from them.
 */
using System.Collections.Generic;
using ValteMex.NTM.Data.Models;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Roles.Router
{
    public class NtmRouterPollerResult : PollerResultBase
    {
        /// <summary>
        /// Both lists start empty, so consumers can iterate them without null checks.
        /// </summary>
        public NtmRouterPollerResult()
        {
            Subnets = new List<Subnet>();
            RoutingData = new List<RouteTableData>();
        }

        public List<Subnet> Subnets
        {
            get; set;
        }

        public List<RouteTableData> RoutingData
        {
            get; set;
        }
    }
}
