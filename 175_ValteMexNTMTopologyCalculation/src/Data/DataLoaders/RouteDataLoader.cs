/*
 * Builds one routing record per router whose node has a discovered IP address and inserts those
 * records into the collections store. Each router is joined to the discovered nodes by node ID,
 * and only routing rows whose next hop passes IsIpValid are kept.
 */
using System.Linq;
using System.Net;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;
using ValteMex.NTM.Topology.Calculation.Models;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    internal class RouteDataLoader : IDataLoader
    {
        public void LoadData(NTM.Topology.Calculation.Data.ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            var routers = calculationStoreAccessor.GetDataCollection<RouterEntry>();
            var nodes = calculationStoreAccessor.GetDataCollection<DiscoveredNodeEntry>();

            // The query is deferred, so the join and filters run when the store enumerates it.
            // Each router scans the whole node list and takes the first node with its ID. A router
            // with no such node, or whose node has a null address, is dropped.
            var routes = routers
                .Select(route => new { route, id = route.NodeId })
                .Select(a => new { a.route, ip = nodes.Where(n => n.NodeID == a.id).Select(n => n.IPAddress).FirstOrDefault() })
                .Where(a => a.ip != null)
                .Select(a => new RouteInfo
                {
                    IpAddress = a.ip.ToString(),
                    Entries = a.route.RoutingData
                        .Where(r => r.IpRouteNextHop.IsIpValid())
                        .Select(r => new RouteInfoEntry
                        {
                            IfIndex = r.IpRouteIfIndex,
                            IpDest = r.IpRouteDest,
                            Mask = r.IpRouteMask,
                            NextHopIp = r.IpRouteNextHop,
                            RouteType = r.IpRouteType
                        }).ToList()
                });

            collectionsStore.InsertDataIntoStore(routes);
        }

        public string LoaderName => KnownDataLoaders.RouteDataLoader;
    }
}
