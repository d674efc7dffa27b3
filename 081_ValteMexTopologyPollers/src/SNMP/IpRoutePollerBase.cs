/*
 * Polls a device's IP route table over SNMP, turns it into route rows and derived subnets, and
 * runs an inventory check that decides whether the device supports this poller. A subclass passes
 * the column OIDs to the constructor. DoPoll hands them, with a fixed list of per-column
 * converters, to GetTable; each converter writes one polled cell into a RouteTableData shared by
 * every cell whose OID ends in the same row suffix. DoPollLean copies those rows into a
 * RouterPollerResult, and GetSubnets filters them into Subnet objects. DoInventory first requires
 * the scalar read by GetIpForwarding to equal 1, then probes the first column OID for at least one
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.Common.Net;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;
using COID = ValteMex.Net.SNMP.COID;

namespace ValteMex.Topology.Pollers.SNMP
{
    public abstract class IpRoutePollerBase : TopologyPollerBase
    {
        /// <summary>
        /// Column OIDs from the subclass. The constructor rejects null or empty lists, and
        /// DoInventory relies on element 0 being present.
        /// </summary>
        private List<string> _oids;
        private static readonly Action<string, COID, Dictionary<string, object>> ConvertActionIpRouteDest =
            ConvertCoidToRouteTableDataIpRouteDest;

        private static readonly Action<string, COID, Dictionary<string, object>> ConvertActionIpRouteIfIndex =
            ConvertCoidToRouteTableDataIpRouteIfIndex;

        private static readonly Action<string, COID, Dictionary<string, object>> ConvertActionIpRouteNextHop =
            ConvertCoidToRouteTableDataIpRouteNextHop;

        private static readonly Action<string, COID, Dictionary<string, object>> ConvertActionIpRouteType =
            ConvertCoidToRouteTableDataIpRouteType;

        private static readonly Action<string, COID, Dictionary<string, object>> ConvertActionIpRouteMask =
            ConvertCoidToRouteTableDataIpRouteMask;

        /// <summary>
        /// Converters are listed as Dest, IfIndex, NextHop, Type, Mask. DoPollOriginal reads value
        /// columns 1 to 5 in this same order, so a subclass's OID list is expected to follow it.
        /// </summary>
        private static readonly List<Action<string, COID, Dictionary<string, object>>> ConvertActionList =
            new List<Action<string, COID, Dictionary<string, object>>>
            {
                ConvertActionIpRouteDest,
                ConvertActionIpRouteIfIndex,
                ConvertActionIpRouteNextHop,
                ConvertActionIpRouteType,
                ConvertActionIpRouteMask
            };

        /// <summary>
        /// The result starts with no error and NoStatus. Both poll paths cast it to
        /// RouterPollerResult, so an override must keep returning that type.
        /// </summary>
        protected override PollerResultBase CreateResultInstance()
        {
            return new RouterPollerResult
                       {
                           Error = ResultError.NoErrorInstance,
                           Outcome = ResultState.NoStatus
                       };
        }

        /// <summary>
        /// Stored by DoInventory from the validated settings before the support checks run. Nothing
        /// else in this class reads it.
        /// </summary>
        protected TopologyInventorySettings InventorySettings
        {
            get;
            set;
        }

        protected IpRoutePollerBase(List<string> oids)
        {
            // Null and empty lists both fail here with an ArgumentException whose message is just
            // "oids".
            if (oids == null || oids.Count == 0)
            {
                throw new ArgumentException("oids");
            }

            _oids = oids;
        }

        /// <summary>
        /// Returns the row object for a polled cell and creates it on first use. Cells from
        /// different columns with the same index suffix share one dictionary entry. For example,
        /// column "1.2.3" with polled "1.2.3.10.0.0.0" and column "1.2.4" with polled
        /// "1.2.4.10.0.0.0" both map to key ".10.0.0.0", so both values land in one RouteTableData.
        /// </summary>
        private static RouteTableData GetRouteTableDataFromCoid(
            string columnOid,
            COID polledCoid,
            Dictionary<string, object> resultSet)
        {
            // The key keeps the leading dot of the suffix. If the polled OID is shorter than the
            // column OID, Substring throws ArgumentOutOfRangeException, which the calling
            // converter logs and rethrows.
            string key = polledCoid.OID.Substring(columnOid.Length);

            object data = null;
            RouteTableData routeTableData = null;
            resultSet.TryGetValue(key, out data);
            // A missing entry or an entry of another type is replaced by a fresh RouteTableData,
            // so the returned object is never null.
            if (data == null || !(data is RouteTableData))
            {
                routeTableData = new RouteTableData();
                resultSet[key] = routeTableData;
            }
            else
            {
                routeTableData = data as RouteTableData;
            }

            return routeTableData;
        }

        /// <summary>
        /// Each converter sets one field. Any failure is logged with the column, OID and raw value
        /// and then rethrown, so GetTable still sees the exception.
        /// </summary>
        private static void ConvertCoidToRouteTableDataIpRouteDest(
            string columnOid,
            COID polledCoid,
            Dictionary<string, object> resultSet)
        {
            try
            {
                GetRouteTableDataFromCoid(columnOid, polledCoid, resultSet).IpRouteDest = polledCoid.Value;
            }
            catch (Exception ex)
            {
                PollerBase.log.ErrorFormat(
                                           "ConvertCoidToRouteTableDataIpRouteDest column OID:{0}, Polled OID:{1}, Polled Value:{2}, Error:{3}",
                                           columnOid,
                                           polledCoid.OID,
                                           polledCoid.Value,
                                           ex);
                throw;
            }
        }

        private static void ConvertCoidToRouteTableDataIpRouteIfIndex(
            string columnOid,
            COID polledCoid,
            Dictionary<string, object> resultSet)
        {
            try
            {
                // NumberValue is a decimal. The explicit int cast drops any fraction and throws
                // OverflowException outside the Int32 range, which lands in the catch below.
                GetRouteTableDataFromCoid(columnOid, polledCoid, resultSet).IpRouteIfIndex =
                                                                                        (Int32)
                                                                                        polledCoid.NumberValue;
            }
            catch (Exception ex)
            {
                PollerBase.log.ErrorFormat(
                                           "ConvertCoidToRouteTableDataIpRouteIfIndex column OID:{0}, Polled OID:{1}, Polled Value:{2}, Error:{3}",
                                           columnOid,
                                           polledCoid.OID,
                                           polledCoid.Value,
                                           ex);
                throw;
            }
        }

        private static void ConvertCoidToRouteTableDataIpRouteNextHop(
            string columnOid,
            COID polledCoid,
            Dictionary<string, object> resultSet)
        {
            try
            {
                GetRouteTableDataFromCoid(columnOid, polledCoid, resultSet).IpRouteNextHop =
                                                                                     polledCoid.Value;
            }
            catch (Exception ex)
            {
                PollerBase.log.ErrorFormat(
                                           "ConvertCoidToRouteTableDataIpRouteNextHop column OID:{0}, Polled OID:{1}, Polled Value:{2}, Error:{3}",
                                           columnOid,
                                           polledCoid.OID,
                                           polledCoid.Value,
                                           ex);
                throw;
            }
        }

        private static void ConvertCoidToRouteTableDataIpRouteType(
            string columnOid,
            COID polledCoid,
            Dictionary<string, object> resultSet)
        {
            try
            {
                // Same decimal-to-int cast as the IfIndex converter, with the same overflow
                // behaviour.
                GetRouteTableDataFromCoid(columnOid, polledCoid, resultSet).IpRouteType = (Int32)polledCoid.NumberValue;
            }
            catch (Exception ex)
            {
                PollerBase.log.ErrorFormat(
                                           "ConvertCoidToRouteTableDataIpRouteType column OID:{0}, Polled OID:{1}, Polled Value:{2}, Error:{3}",
                                           columnOid,
                                           polledCoid.OID,
                                           polledCoid.Value,
                                           ex);
                throw;
            }
        }

        private static void ConvertCoidToRouteTableDataIpRouteMask(
            string columnOid,
            COID polledCoid,
            Dictionary<string, object> resultSet)
        {
            try
            {
                GetRouteTableDataFromCoid(columnOid, polledCoid, resultSet).IpRouteMask = polledCoid.Value;
            }
            catch (Exception ex)
            {
                PollerBase.log.ErrorFormat(
                                           "ConvertCoidToRouteTableDataIpRouteMask column OID:{0}, Polled OID:{1}, Polled Value:{2}, Error:{3}",
                                           columnOid,
                                           polledCoid.OID,
                                           polledCoid.Value,
                                           ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the result from the keyed dictionary that GetTable fills through the converters.
        /// It yields three outcomes: null dictionary gives an error, empty dictionary gives success
        /// with no routes, non-empty gives success with one route per row key.
        /// </summary>
        private PollerResultBase DoPollLean(PollerSettingsBase pollerSettings)
        {
            LogPoll();
            // If CreateResultInstance yields anything other than a RouterPollerResult, the as-cast
            // gives null and the method returns null untouched.
            RouterPollerResult result = CreateResultInstance() as RouterPollerResult;
            Dictionary<string, object> resultSet = GetTable(_oids, ConvertActionList);

            if (result != null)
            {
                // A null result set is the only case that records the "no entries" error, and it
                // returns before the code below.
                if (resultSet == null)
                {
                    // Outcome stays NoStatus from CreateResultInstance, and RoutingData and
                    // Subnets are left unset.
                    result.Error = new ResultError(
                                                   4000,
                                                   "No L3 route entries were collected from device");
                    return result;
                }
                else if (resultSet.Count > 0) //WE HAVE A ROUTE TABLE
                {
                    int i = 0;
                    // Rows are copied in the dictionary's enumeration order, not in device row
                    // order.
                    var arr = new RouteTableData[resultSet.Count];
                    foreach (var resultItem in resultSet.Values)
                    {
                        arr[i] = resultItem as RouteTableData;
                        ++i;
                    }
                    result.RoutingData = arr;
                }
                else //THIS DEVICE DOESN'T HAVE AN ROUTING TABLE
                {
                    // The count is zero here, so this yields an empty array and GetSubnets
                    // receives a non-null sequence.
                    var arr = new List<RouteTableData>(resultSet.Count);
                    result.RoutingData = arr.ToArray();
                }

                // GetSubnets only runs once one of the two branches above has set RoutingData.
                result.Subnets = GetSubnets(result.RoutingData).ToArray();
                // Success is also reported for a device with an empty route table.
                result.Outcome = ResultState.Success;
                result.Error = ResultError.NoErrorInstance;
            }

            return result;
        }

        /// <summary>
        /// Builds rows from column arrays aligned by position. The length of column 0 sets the row
        /// count, and columns 1 to 5 supply the values. An empty outer array records error 4000
        /// instead.
        /// </summary>
        private PollerResultBase DoPollOriginal(PollerSettingsBase pollerSettings)
        {
            LogPoll();
            RouterPollerResult result = CreateResultInstance() as RouterPollerResult;
            COID[][] resultSet = GetTable(_oids);

            if (resultSet.Length > 0)
            {
                List<RouteTableData> routingData = new List<RouteTableData>(resultSet[0].Length);

                for (int i = 0; i < resultSet[0].Length; i++)
                {
                    // A row is kept only when all five value cells are present. A row missing even
                    // one cell is silently dropped.
                    if (resultSet[1][i] != null && resultSet[2][i] != null && resultSet[3][i] != null &&
                        resultSet[4][i] != null && resultSet[5][i] != null)
                    {
                        string ipRouteDest = resultSet[1][i].Value;
                        int ipRouteIfIndex = (int)(resultSet[2][i].NumberValue);
                        string ipRouteNextHop = resultSet[3][i].Value;
                        int ipRouteType = (int)(resultSet[4][i].NumberValue);
                        string ipRouteMask = resultSet[5][i].Value;
                        routingData.Add(
                                        new RouteTableData
                                        {
                                            IpRouteDest = ipRouteDest,
                                            IpRouteIfIndex = ipRouteIfIndex,
                                            IpRouteNextHop = ipRouteNextHop,
                                            IpRouteMask = ipRouteMask,
                                            IpRouteType = ipRouteType,
                                        });
                    }
                }

                result.RoutingData = routingData.ToArray();
                result.Subnets = GetSubnets(routingData).ToArray();
                result.Outcome = ResultState.Success;
                result.Error = ResultError.NoErrorInstance;
            }
            else
            {
                result.Error = new ResultError(
                                               4000,
                                               "No L3 route entries were collected from device");
            }

            return result;
        }

        /// <summary>
        /// Polling always goes through the dictionary-based path.
        /// </summary>
        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            return DoPollLean(pollerSettings);
        }

        List<Subnet> GetSubnets(IEnumerable<RouteTableData> routingData)
        {
            List<Subnet> subnets = new List<Subnet>();
            foreach (RouteTableData data in routingData)
            {
                IPAddress tmp;
                // Both strings must also pass HostHelper.IsIpAddress, and the destination must
                // parse as an IPAddress. Rows that fail any test are skipped with no log entry.
                if (data.IpRouteMask != "255.255.255.255" && data.IpRouteMask != "0.0.0.0" &&
                    IPAddress.TryParse(data.IpRouteDest, out tmp) && !IPAddress.IsLoopback(tmp) &&
                    HostHelper.IsIpAddress(data.IpRouteDest) && HostHelper.IsIpAddress(data.IpRouteMask))
                {
                    try
                    {
                        subnets.Add(new Subnet(data.IpRouteDest, data.IpRouteMask));
                    }
                    catch (ArgumentOutOfRangeException ex)
                    {
                        // Only ArgumentOutOfRangeException from the Subnet constructor is logged
                        // and skipped. Any other exception propagates and ends the whole call.
                        log.Error(
                                  String.Format("Error creating subnet from destination {0} and mask {1}",
                                                data.IpRouteDest, data.IpRouteMask), ex);
                    }
                }
            }

            return subnets;
        }

        /// <summary>
        /// Support needs two things: the forwarding check must pass, and a get-next from the first
        /// column OID must return something inside that column, meaning at least one row exists.
        /// </summary>
        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {        
            InventorySettings =
                SettingsHelper.ValidateInventorySettings<TopologyInventorySettings>(inventorySettings);

            if (!GetIpForwarding())
                return InventoryPollerResult.NotSupportedResult;

            try
            {
                // Use first OID from the list and fing siblings OIDs as IP forwarding is already enabled
                var siblingOids = GetNextOids(new List<string> { _oids[0] });

                // A get-next that walks past the end of the column returns an OID outside it, so
                // the prefix test fails and the method falls through to NotSupported.
                if (siblingOids.Any(oid => oid.OID.StartsWith(_oids[0])))
                    return InventoryPollerResult.SupportedResult;
            }
            catch (SnmpResponseException ex)
            {
                // Error number 31002 counts as not supported. Every other SNMP error propagates to
                // the caller.
                if (ex.ErrorNumber == 31002u)
                    return InventoryPollerResult.NotSupportedResult;

                throw;
            }
            return InventoryPollerResult.NotSupportedResult;
        }

        /// <summary>
        /// True only when the scalar comes back as an SNMP integer equal to exactly 1. Any other
        /// type or value gives false, as does error 31002.
        /// </summary>
        private bool GetIpForwarding()
        {
            try
            {
                COID result = GetOid("1.3.6.1.2.1.4.1.0");

                return result.ValueType == ValteMex.Net.SNMP.SNMPValueType.SNMPInt && result.NumberValue == 1m;
            }
            catch (SnmpResponseException ex)
            {
                if (ex.ErrorNumber == 31002u)
                    return false;

                throw;
            }
        }
    }
}
