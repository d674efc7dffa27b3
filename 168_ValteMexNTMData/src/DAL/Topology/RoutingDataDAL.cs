/*
 * Keeps per-node route table entries in the RoutingData table, keyed by NodeId. StoreRoutingData
 * reads the node's stored routes and inserts only the incoming routes not already present, one
 * INSERT per route. The read methods return the routes of one node, of all nodes, or of a set of
 * node ids; the last two group them by NodeId. Every reader maps columns by position from SELECT *
 * (1 NodeId, 2 next hop, 3 destination, 4 interface index, 5 route type, 6 mask), so the table's
 * column order must stay fixed.
 */
namespace ValteMex.NTM.Data.DAL.Topology
{
    using ValteMex.NTM.Data.DAL.Topology.Contracts;
    using ValteMex.NTM.Data.Models;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;

    public class RoutingDataDAL : DirectDatabaseAccessorBase, IRoutingDataAccessor
    {
        /// <summary>
        /// A null routingData throws ArgumentException and an empty list returns before any query.
        /// Both the duplicate check and the inserts are limited to routerId.
        /// </summary>
        public void StoreRoutingData(int routerId, List<RouteTableData> routingData)
        {
            InitValidator();
            if (routingData == null)
            {
                throw new ArgumentException("routingData");
            }
            if (routingData.Count == 0)
            {
                return;
            }

            // Loads the routes already stored for routerId, mapped the same way as in
            // GetRoutingDataByDeviceId. This list is the reference set for the duplicate filter
            // below.
            List<RouteTableData> existingsData = sqlHelper.ExecuteReader(null,
                @"SELECT * FROM RoutingData WHERE NodeId = @id",
                delegate(DbDataReader reader)
                {
                    var existings = new List<RouteTableData>();
                    while (reader.Read())
                    {
                        existings.Add(new RouteTableData
                        {
                            IpRouteDest = reader.GetString(3),
                            IpRouteIfIndex = reader.GetInt32(4),
                            IpRouteNextHop = reader.GetString(2),
                            IpRouteType = reader.GetInt32(5),
                            IpRouteMask = reader.GetString(6),
                        });
                    }
                    return existings;
                }, provider.ProvideDbParameter("@id", DbType.Int32, routerId));

            // The comparison is by the stored column values, so rows already in the database match
            // an incoming item; every incoming item that is not already stored or repeated in the
            // list is inserted.
            var newData = routingData
                .Where(d => existingsData.All(dd => !(dd.IpRouteDest == d.IpRouteDest
                    && dd.IpRouteIfIndex == d.IpRouteIfIndex
                    && dd.IpRouteNextHop == d.IpRouteNextHop
                    && dd.IpRouteType == d.IpRouteType
                    && dd.IpRouteMask == d.IpRouteMask)));

            // A route counts as stored only if all five fields are equal, so a route that differs
            // from a stored one in its mask alone is inserted as a new row. Each such route costs
            // a separate INSERT call.
            foreach (var data in newData)
            {
                sqlHelper.ExecuteNonQuery(null, @"INSERT INTO RoutingData (NodeId, NextHopAddress, RouteDestination, RouteIfIndex,RouteType, RouteMask)
VALUES (@id, @address, @destination, @ifIndex, @routeType, @routeMask)",
                provider.ProvideDbParameter("@address", DbType.String, data.IpRouteNextHop),
                provider.ProvideDbParameter("@id", DbType.Int32, routerId),
                provider.ProvideDbParameter("@destination", DbType.String, data.IpRouteDest),
                provider.ProvideDbParameter("@ifIndex", DbType.Int32, data.IpRouteIfIndex),
                provider.ProvideDbParameter("@routeType", DbType.Int32, data.IpRouteType),
                provider.ProvideDbParameter("@routeMask", DbType.String, data.IpRouteMask));

                // Adding the inserted item makes a later item with the same values in the list get
                // skipped, since the filter is evaluated lazily during this loop.
                existingsData.Add(data);
            }
          
        }

        /// <summary>
        /// Returns an empty list when the node has no stored routes. The NodeId in column 1 is not
        /// copied into the returned items.
        /// </summary>
        public List<RouteTableData> GetRoutingDataByDeviceId(int deviceId)
        {
            InitValidator();
            return sqlHelper.ExecuteReader(null,
                                            @"SELECT * FROM RoutingData WHERE NodeId = @id",
                                            delegate (DbDataReader reader)
                                            {
                                                var datas = new List<RouteTableData>();
                                                while (reader.Read())
                                                {
                                                    datas.Add(new RouteTableData
                                                                       {
                                                                           IpRouteDest = reader.GetString(3),
                                                                           IpRouteIfIndex = reader.GetInt32(4),
                                                                           IpRouteNextHop = reader.GetString(2),
                                                                           IpRouteType = reader.GetInt32(5),
                                                                           IpRouteMask = reader.GetString(6),
                                                                       });
                                                }
                                                return datas;
                                            }, provider.ProvideDbParameter("@id", DbType.Int32, deviceId));
        }

        /// <summary>
        /// Groups every stored route by the NodeId in column 1 and creates each node's list when
        /// its first row arrives. Nodes with no routes therefore have no key in the result.
        /// </summary>
        public Dictionary<int, List<RouteTableData>> GetAllRoutingData()
        {
            InitValidator();
            return sqlHelper.ExecuteReader(null,
                                            @"SELECT * FROM RoutingData",
                                            delegate (DbDataReader reader)
                                            {
                                                var datas = new Dictionary<int, List<RouteTableData>>();
                                                while (reader.Read())
                                                {
                                                    int id = reader.GetInt32(1);
                                                    if (!datas.ContainsKey(id))
                                                    {
                                                        datas.Add(id, new List<RouteTableData>());
                                                    }
                                                    RouteTableData data = new RouteTableData
                                                    {
                                                        IpRouteDest = reader.GetString(3),
                                                        IpRouteIfIndex = reader.GetInt32(4),
                                                        IpRouteNextHop = reader.GetString(2),
                                                        IpRouteType = reader.GetInt32(5),
                                                        IpRouteMask = reader.GetString(6),
                                                    };
                                                    datas[id].Add(data);
                                                }
                                                return datas;
                                            });
        }

        /// <summary>
        /// Null or empty ids return an empty dictionary without a query, which also keeps the IN
        /// clause below from ever being empty.
        /// </summary>
        public Dictionary<int, List<RouteTableData>> FetchAllByNodeIds(int[] ids)
        {
            InitValidator();
            if (ids == null || ids.Length == 0)
                return new Dictionary<int, List<RouteTableData>>();

            // Each id is appended with a leading separator that is cut off below. For example, ids
            // {3, 7} give ", 3, 7", and Remove(0, 2) turns this into "3, 7" for the IN clause.
            string sqlInString = ids.Aggregate(string.Empty, (current, id) => current + string.Format(", {0}", id));

            return sqlHelper.ExecuteReader(null,
                                            String.Format("SELECT * FROM RoutingData WHERE NodeId in ({0})", sqlInString.Remove(0, 2)),
                                            delegate(DbDataReader reader)
                                                {
                                                    // Groups rows the same way as GetAllRoutingData.
                                                    // Requested ids with no stored routes are absent
                                                    // from the result, and repeating an id in the input
                                                    // does not repeat its rows, because IN matches each
                                                    // row once.
                                                    var datas = new Dictionary<int, List<RouteTableData>>();
                                                    while (reader.Read())
                                                    {
                                                        int id = reader.GetInt32(1);
                                                        if (!datas.ContainsKey(id))
                                                        {
                                                            datas.Add(id, new List<RouteTableData>());
                                                        }
                                                        RouteTableData data = new RouteTableData
                                                        {
                                                            IpRouteDest = reader.GetString(3),
                                                            IpRouteIfIndex = reader.GetInt32(4),
                                                            IpRouteNextHop = reader.GetString(2),
                                                            IpRouteType = reader.GetInt32(5),
                                                            IpRouteMask = reader.GetString(6),
                                                        };
                                                        datas[id].Add(data);
                                                    }
                                                    return datas;
                                                });
        }

        /// <summary>
        /// Deletes every route of the device. A later StoreRoutingData call for it then inserts all
        /// incoming routes, since the duplicate check finds nothing stored.
        /// </summary>
        public void RemoveRoutingDataForDevice(int deviceId)
        {
            InitValidator();
            sqlHelper.ExecuteNonQuery(null, @"DELETE FROM RoutingData WHERE NodeID = @id", provider.ProvideDbParameter("@id", DbType.Int32, deviceId));
        }

        public void RemoveAllRoutingData()
        {
            InitValidator();
            // Empties RoutingData for all nodes in one statement.
            sqlHelper.ExecuteNonQuery(null, @"DELETE FROM RoutingData");
        }
    }
}
