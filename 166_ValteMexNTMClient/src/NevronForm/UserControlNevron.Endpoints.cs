using System.Linq;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.UserControls.MapEndPoint;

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
    }
}
