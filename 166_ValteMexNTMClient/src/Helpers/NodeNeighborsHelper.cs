/*
 * Finds the nodes that the map's topology data connects to given nodes but that are not yet shown
 * on the map. Three overloads open the map's SQLite file themselves, with the password supplied on
 * demand from the credentials cache. They read all topology rows once and resolve neighbours
 * through GetNeighboursIds. The fourth overload uses a factory the caller has already initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Data.Storages;
using ValteMex.Logging;

namespace ValteMex.NTM.Client.Helpers
{
    public class NodeNeighborsHelper
    {
        private static Log log = new Log();

        /// <summary>
        /// Returns a list of nodes - neighbours of the node with specified id
        /// mapData - saved info about current map
        /// </summary>
        public static List<DiscoveredNodeEntry> GetNeighbours(int nodeId, MapData mapData)
        {
            if (mapData == null)
            {
                throw new ArgumentNullException("mapData");
            }

            // The password callback lets the provider fetch credentials when it needs them.
            // Disposing the provider at the end of the block closes the database, so results must
            // be read before leaving it.
            using (SQLiteConnectionProvider connectionProvider = new SQLiteConnectionProvider(mapData.MapPath, null,
                delegate
                   {
                       return CredentialsCache.Instance.GetMapPassword(mapData.MapPath);
                   }))
            {
                var factory = new DirectDataAccessorsFactory();
                var storage = new DefaultStorage(connectionProvider);

                factory.Initialize(storage);

                var discoveredNodeDal = factory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
                var topologyData = factory.GetDataAccessor<IConnectionsDataAccessor>().GetAllTopologyData();

                // ToList forces the node lookups while the connection is still open; a lazy
                // sequence would run after disposal.
                return GetNeighboursIds(nodeId, mapData, topologyData).Select(discoveredNodeDal.GetNodeById).ToList();
            }
        }

        // Gets the count of neighbor nodes for input nodes
        public static List<int> GetNeighboursCounts(List<int> nodeIds, MapData mapData)
        {
            if (mapData == null)
            {
                throw new ArgumentNullException("mapData");
            }

            using (SQLiteConnectionProvider connectionProvider = new SQLiteConnectionProvider(mapData.MapPath, null,
                delegate
                {
                    return CredentialsCache.Instance.GetMapPassword(mapData.MapPath);
                }))
            {
                var factory = new DirectDataAccessorsFactory();
                var storage = new DefaultStorage(connectionProvider);

                factory.Initialize(storage);
                var topologyData = factory.GetDataAccessor<IConnectionsDataAccessor>().GetAllTopologyData();

                List<int> result = new List<int>();
                foreach (int nodeId in nodeIds)
                {
                    // There is one count per input id, in input order. Duplicate ids give
                    // duplicate counts, and an empty list gives an empty result.
                    result.Add(GetNeighboursIds(nodeId, mapData, topologyData).Count());
                }

                return result;
            }
        }

        // Gets all neighbor nodes for the list of input nodes
        public static List<DiscoveredNodeEntry> GetNeighbours(List<int> nodeIds, MapData mapData)
        {
            if (mapData == null)
            {
                throw new ArgumentNullException("mapData");
            }

            using (SQLiteConnectionProvider connectionProvider = new SQLiteConnectionProvider(mapData.MapPath, null,
                delegate
                {
                    return CredentialsCache.Instance.GetMapPassword(mapData.MapPath);
                }))
            {
                var factory = new DirectDataAccessorsFactory();
                var storage = new DefaultStorage(connectionProvider);

                factory.Initialize(storage);

                var discoveredNodeDal = factory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
                var topologyData = factory.GetDataAccessor<IConnectionsDataAccessor>().GetAllTopologyData();

                // Distinct removes entries shared by several input nodes, using the entry type's
                // equality.
                return nodeIds.SelectMany(nodeId => GetNeighboursIds(nodeId, mapData, topologyData).Select(discoveredNodeDal.GetNodeById))
                             .Distinct()
                             .ToList();
            }
        }

        public static IEnumerable<int> GetNeighbours(List<int> nodeIds, MapData mapData, DirectDataAccessorsFactory factory)
        {
            if (mapData == null)
            {
                throw new ArgumentNullException("mapData");
            }

            var connectionsDal = factory.GetDataAccessor<IConnectionsDataAccessor>();
            var topologyData = connectionsDal.GetAllTopologyData();

            // GetNeighboursIds ignores only visible, unsummarized map nodes. This overload also
            // drops the input ids and every node on the map, hidden and summarized ones included,
            // leaving only ids absent from the map.
            return nodeIds.SelectMany<int, int>(nodeId => GetNeighboursIds(nodeId, mapData, topologyData))
                          .ToList()
                          .Distinct()
                          .ToList()
                          .Except(nodeIds.Union(mapData.Nodes.Select(x => x.DiscoveryResult.NodeID))).ToList();
        }

        internal static List<int> GetNeighboursIds(int nodeId, MapData mapData, IEnumerable<TopologyDataEntry> topologyData)
        {
            // These are map nodes that are visible and not summarized. The query is lazy, so each
            // Contains below walks mapData.Nodes again.
            var existingNodes = mapData.Nodes.Where(x => !x.Hidden && !x.IsSummarized).Select(x => x.DiscoveryResult.NodeID);
            // Each topology row links a source node and a mapped node, and the other end of any
            // row touching nodeId is a neighbour. Example: for nodeId 5 and rows 5-7, 9-5 and 5-7,
            // with 9 visible on the map, the candidates 7, 9, 7 become [7]. A row linking 5 to
            // itself yields 5 unless 5 is a visible map node.
            var neighbourIdList = topologyData.Where(t => t.MappedNodeID == nodeId
                                                      || t.SourceNodeID == nodeId)
                                              .Select(t => t.MappedNodeID == nodeId ? t.SourceNodeID : t.MappedNodeID)
                                              .Where(id => !existingNodes.Contains(id))
                                              .Distinct()
                                              .ToList();
            return neighbourIdList;
        }
    }
}
