/*
 * Undoable removal of nodes from the map, including the endpoint summaries shown for them. Redo
 * runs the inherited RemoveElements, then takes each summary control off the diagram and drops its
 * nodes from the map's node list. Undo runs AddElements and rebuilds each summary from its stored
 * shape, data and nodes. Both directions tell the network tree which summarized nodes were added
 * or removed, recompute the map's endpoint list when RemoveNodesFromMapData is set, and finish
 * with UpdateEndpointsDictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.MapModel.Comparers;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UndoRedo
{
    public class RemoveNodesFromMapCommand : AddRemoveNodesBaseCommand
    {
        private List<UndoRedoEndPointSummary> endpoints;

        public static string Name => "Remove nodes from map";

        public override string CommandName => Name;

        public RemoveNodesFromMapCommand(List<NodeData> nodes, List<EdgeData> edges,
            List<NRectangleShape> insertShapes, List<UndoRedoEdge> lineShapes,
            Client.NevronForm.UserControlNevron userControlNevron, List<UndoRedoEndPointSummary> endpoints)
            : base(nodes, edges, insertShapes, lineShapes, userControlNevron)
        {
            // A null list becomes empty, so the endpoint loops and Any checks never see null.
            this.endpoints = endpoints ?? new List<UndoRedoEndPointSummary>();
        }

        public override void Redo()
        {
            Log.Debug("RemoveNodesFromMapCommand Undo begin");
            RemoveElements();

            if (endpoints.Any())
            {
                // Shape-form and selection events stay off while the summaries are torn down, and
                // are turned back on before EndInit.
                UserControlNevron.nDrawingView.BeginInit();

                UserControlNevron.DisableShapeFormEvents();
                UserControlNevron.DisableSelectionEvents();

                var summarizedNodes = new List<NodeData>();
                foreach (var endpoint in endpoints)
                {
                    summarizedNodes.AddRange(endpoint.Nodes);
                    MapEndPointHelper.RemoveSummaryControl(endpoint.Shape,
                        UserControlNevron, UserControlNevron.NodesDrapDropManager,
                        UserControlNevron.MapEntity.EndPointShapes, false);
                    foreach (var node in endpoint.Nodes)
                    {
                        UserControlNevron.MapEntity.Nodes.Remove(node);
                    }
                }

                // The removed nodes go in the third argument with an empty second one; the undo
                // path swaps the two.
                UserControlNevron.RaiseUpdateNetworkTreeChecks(UserControlNevron.MapEntity.Name,
                    new List<NodeData>(), summarizedNodes);
                UserControlNevron.EnableShapeFormEvents();
                UserControlNevron.EnableSelectionEvents();
                UserControlNevron.nDrawingView.EndInit();
            }

            if (RemoveNodesFromMapData)
            {
                //update mapData endpoints
                UserControlNevron.MapEntity.EndPoints = MapEndPointHelper.GetMapEndPoints(
                    UserControlNevron.MapEntity.Edges, UserControlNevron.MapEntity.Nodes.Select(x => x.DiscoveryResult).ToList());
                UserControlNevron.RaiseUpdateStatusBar();
            }
            UpdateEndpointsDictionary();

            Log.Debug("RemoveNodesFromMapCommand Undo end");
        }

        public override void Undo()
        {
            Log.Debug("RemoveNodesFromMapCommand Redo begin");
            var comparer = new NodeDataComparer();
            var summarizedNodes = new List<NodeData>();
            // The nodes to restore come from the stored endpoint nodes when map data was cleared.
            // Otherwise they come from the nodes the control now lists for the endpoint's data id,
            // kept only where NodeDataComparer matches one of the stored nodes.
            foreach (var endpoint in endpoints)
            {
                if (RemoveNodesFromMapData)
                {
                    summarizedNodes.AddRange(endpoint.Nodes);
                }
                else
                {
                    var dataId = endpoint.Data.EndPointDataId;
                    summarizedNodes.AddRange(UserControlNevron.EndPointsByNodeId(dataId)
                        .Where(x => endpoint.Nodes.Contains(x, comparer)).ToList());
                }
            }
            // If any of these nodes has a first sorted role that is a network device or can have
            // endpoints, nothing is restored: endpoints are recalculated, history is refreshed and
            // the undo ends. An empty list passes this check.
            if (summarizedNodes.Any(i => i.DiscoveryResult.SortRoles().FirstOrDefault().IsNetworkDeviceOrCanHaveEndPoints()))
            {
                UserControlNevron.RecalculateEndpoints();
                UserControlNevron.RefreshHistory();
                return;
            }
            AddElements();
            if (endpoints.Any())
            {
                // History is paused as well as the view, so rebuilding the summaries below adds no
                // history entries.
                UserControlNevron.HistoryService.Pause();
                UserControlNevron.nDrawingView.BeginInit();
                UserControlNevron.DisableShapeFormEvents();
                UserControlNevron.DisableSelectionEvents();
                var collectedNodes = new List<NodeData>();
                
                foreach (var endpoint in endpoints)
                {
                    List<NodeData> nodesInSummary;
                    if (RemoveNodesFromMapData)
                    {
                        nodesInSummary = endpoint.Nodes;
                        // Stored nodes are flagged as summarized again and put back into the map's
                        // node list. nodesInSummary is the stored list itself, not a copy.
                        nodesInSummary.ForEach(x => x.IsSummarized = true);
                        UserControlNevron.MapEntity.Nodes.AddRange(nodesInSummary);
                    }
                    else
                    {
                        var dataId = endpoint.Data.EndPointDataId;
                        nodesInSummary = UserControlNevron.EndPointsByNodeId(dataId)
                            .Where(x => endpoint.Nodes.Contains(x, comparer)).ToList();
                    }
                    collectedNodes.AddRange(nodesInSummary);
                    MapEndPointHelper.AddSummaryControlWithEndPoints(endpoint.Shape,
                        nodesInSummary, UserControlNevron, UserControlNevron.NodesDrapDropManager, endpoint.MapEndPoint, endpoint.Data);

                    UserControlNevron.AddEndPointShape(endpoint.Data);
                }
                
                UserControlNevron.RaiseUpdateNetworkTreeChecks(UserControlNevron.MapEntity.Name,
                    collectedNodes, new List<NodeData>());
                UserControlNevron.EnableShapeFormEvents();
                UserControlNevron.EnableSelectionEvents();
                UserControlNevron.nDrawingView.EndInit();
                UserControlNevron.HistoryService.Resume();
            }

            if (RemoveNodesFromMapData)
            {
                //update mapData endpoints
                UserControlNevron.MapEntity.EndPoints = MapEndPointHelper.GetMapEndPoints(
                    UserControlNevron.MapEntity.Edges, UserControlNevron.MapEntity.Nodes.Select(x => x.DiscoveryResult).ToList());
                UserControlNevron.RaiseUpdateStatusBar();
            }

            // Runs on every path that gets past the role check, after the map data is up to date.
            UpdateEndpointsDictionary();

            Log.Debug("RemoveNodesFromMapCommand Redo end");
        }
    }
}
