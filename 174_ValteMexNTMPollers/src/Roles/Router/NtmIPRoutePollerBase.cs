/*
 * Walks five route-table columns over SNMP, turns each complete row into a RouteTableData entry,
 * then derives subnets from those rows. Subclasses pass the column OIDs in a fixed order
 * (destination, interface index, next hop, type, mask), and the result is NonAvailable when the
 * SNMP walk throws SnmpResponseException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ValteMex.Common.Net;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data.Models;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using SWNetSnmp = ValteMex.Net.SNMP;

namespace ValteMex.NTM.Pollers.Roles.Router
{
    public abstract class NtmIpRoutePollerBase : SnmpPollerBase
    {
        /// <summary>
        /// Column OIDs from the subclass; their order decides which result column each route field
        /// is read from.
        /// </summary>
        private readonly List<string> _oids;

        /// <summary>
        /// This method returns instance of PollerResultBase decendant with pollers results. In this case it's NtmRouterPollerResult
        /// </summary>
        /// <returns></returns>
        protected override PollerResultBase CreateResultInstance()
        {
            return new NtmRouterPollerResult
            {
                Error = new ResultError(0),
                Outcome = ResultState.Unknown
            };
        }

        protected NtmIpRoutePollerBase(List<string> oids)
        {
            // A null or empty list is rejected at construction, so DoPoll always has columns to
            // request.
            if (oids == null || oids.Count == 0)
                throw new ArgumentException("oids");
            _oids = oids;
        }

        /// <summary>
        /// Poller logic
        /// </summary>
        /// <param name="pollerSettings">Concrete poller settings</param>
        /// <returns></returns>
        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            var result = CreateResultInstance() as NtmRouterPollerResult;
            try
            {
                // When NtmLimitSnmpGetTable reads true, the walk stops after NtmMaxSnmpRows
                // responses per column (1000 passed as the default); otherwise the full table is
                // fetched. Columns 1 to 5 of the returned table follow the _oids order.
                SWNetSnmp.COID[][] oids = ConfigReader.ReadConfiguration("NtmLimitSnmpGetTable", bool.Parse, false) ?
                    NtmSnmpHelper.GetLimitedTable(_oids, Globals, Settings, Credentials, ConfigReader.ReadConfiguration("NtmMaxSnmpRows", int.Parse, 1000)) :
                    SnmpHelper.GetTable(_oids, Globals, Settings, Credentials);

                for (int i = 1; i < oids[0].Length; i++)
                {
                    // A row is kept only when all five columns have a value, so a route missing
                    // any column is dropped instead of stored half-filled.
                    if (oids[1][i] != null && oids[2][i] != null && oids[3][i] != null && oids[4][i] != null && oids[5][i] != null)
                    {
                        string dest = oids[1][i].Value;
                        int ifIndex = (int)oids[2][i].NumberValue;
                        string nextHop = oids[3][i].Value;
                        int type = (int)oids[4][i].NumberValue;
                        string mask = oids[5][i].Value;

                        result.RoutingData.Add(new RouteTableData
                        {
                            IpRouteDest = dest,
                            IpRouteIfIndex = ifIndex,
                            IpRouteNextHop = nextHop,
                            IpRouteMask = mask,
                            IpRouteType = type
                        });

                    }
                }

                // Subnets come from the already filtered rows, so dropped rows never yield a
                // subnet.
                result.Subnets = GetSubnets(result.RoutingData);
                result.Outcome = ResultState.Success;
                result.Error = new ResultError(0);
            }
            catch (SnmpResponseException ex)
            {
                result.Outcome = ResultState.NonAvailable; //inventory should be ok, router templates have fallback
                result.Error = new ResultError(ex.ErrorNumber, ex.Message);
                log.Warn(ex);
            }
            
            return result;
        }

        private List<Subnet> GetSubnets(IEnumerable<RouteTableData> routingData)
        {
            var subnets = new List<Subnet>();

            foreach (var data in routingData)
            {
                IPAddress address;
                if (data.IpRouteMask == "255.255.255.255" || data.IpRouteMask == "0.0.0.0") continue;
                if (!IPAddress.TryParse(data.IpRouteDest, out address)) continue;
                if (IPAddress.IsLoopback(address)) continue;

                if (!HostHelper.IsIpAddress(data.IpRouteDest) || !HostHelper.IsIpAddress(data.IpRouteMask)) continue;

                // A pair that the Subnet constructor rejects with ArgumentOutOfRangeException is
                // logged and skipped, so one bad row does not fail the whole poll.
                try
                {
                    subnets.Add(new Subnet(data.IpRouteDest, data.IpRouteMask));
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    log.Error(String.Format("Error creating subnet from destination {0} and mask {1}", data.IpRouteDest, data.IpRouteMask), ex);
                }
            }
            return subnets;
        }

        private static readonly ValteMex.Logging.Log log = new ValteMex.Logging.Log();
    }
}
