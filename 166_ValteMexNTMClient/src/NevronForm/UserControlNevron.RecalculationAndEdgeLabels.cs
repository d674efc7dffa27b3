using System.Collections.Generic;
using System.Linq;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Storages;

namespace ValteMex.NTM.Client.NevronForm
{
    public partial class UserControlNevron
    {
        /// <summary>
        /// Rebuilds the map's end points from all its edges and nodes after links changed, and
        /// redraws each node's icon from its connection counts, as adding nodes does.
        /// </summary>
        public void RecalculateEndpoints()
        {
            _mapData.EndPoints = MapEndPointHelper.GetMapEndPoints(_mapData.Edges,
                _mapData.Nodes.Select(x => x.DiscoveryResult).ToList());

            foreach (var shape in NDrawDocument.ActiveLayer.Children(NFilters.Shape2D).OfType<NRectangleShape>().ToList())
            {
                var nodeData = shape.NodeData();
                if (nodeData != null)
                {
                    UpdateNodeIcon(nodeData, shape, nodeData.AttachedConnections < nodeData.DiscoveryResult.InvolvedConnectionsCount, false);
                }
            }
        }

        /// <summary>The map menu's recalculation (shown when ShowRecalculationOption is set) rebuilds the end points.</summary>
        private void ReCalculateToolStripMenuItemClick(object sender, System.EventArgs e)
        {
            RecalculateEndpoints();
        }

        /// <summary>
        /// Shows the given fields in the link labels: the labels of the given links (every drawn
        /// link when none are given) are rebuilt from their edges.
        /// </summary>
        public void ChangeEdgeLayoutOptions(List<string> displayFields, List<NPathShape> lines = null)
        {
            DisplayFieldsForEdgeLabel = displayFields;
            var mapPath = _mapData?.MapPath;
            if (string.IsNullOrEmpty(mapPath) || !System.IO.File.Exists(mapPath))
            {
                return;
            }
            HistoryService.Pause();
            try
            {
                using (var provider = new SQLiteConnectionProvider(mapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapPath)))
                {
                    var factory = new DirectDataAccessorsFactory();
                    factory.Initialize(new DefaultStorage(provider));
                    foreach (var line in lines ?? NDrawDocument.ActiveLayer.Children(NFilters.Shape1D).OfType<NPathShape>().ToList())
                    {
                        var edges = (line.Tag as EdgeShapeTag)?.Edges;
                        if (edges != null && edges.Length > 0)
                        {
                            MapEntityManager.AddLabelsToEdge(line, edges.ToList(), factory);
                        }
                    }
                }
            }
            finally
            {
                HistoryService.Resume();
            }
        }
    }
}
