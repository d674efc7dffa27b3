/*
 * Undoable summarize or unsummarize of a set of nodes into an endpoint summary on a source shape.
 * DoRedo removes the elements, adds the nodes to map data and builds the summary control. DoUndo
 * adds the elements back, removes the nodes from map data and removes the summary control. The
 * unsummarize flag decides which of the two Undo and Redo each run, so one class records both
 * directions. Both directions need a source node and a drag-drop manager, which can be supplied
 * after construction.
 */
using System.Collections.Generic;
using System.Linq;
using Nevron.Diagram;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Common.Helpers;

namespace ValteMex.NTM.Client.UndoRedo
{
    public class SummarizeCommand : AddRemoveNodesBaseCommand
    {
        /// <summary>
        /// When true, Undo runs DoRedo and Redo runs DoUndo.
        /// </summary>
        private readonly bool _unsummarize;
        private NRectangleShape _sourceNode;
        private NodesDrapDropManager _manager;

        public EndPointData EndPointData { get; set; }
        public MapEndPoint MapEndPoint { get; set; }

        /// <summary>
        /// Fixed to false for this step; the same value is passed to RemoveSummaryControl in
        /// DoUndo.
        /// </summary>
        protected override bool RemoveNodesFromMapData => false;

        public SummarizeCommand(NRectangleShape sourceNode, List<NodeData> nodes, List<EdgeData> edges,
            List<NRectangleShape> insertShapes, List<UndoRedoEdge> lineShapes,
            UserControlNevron userControlNevron, NodesDrapDropManager manager, MapEndPoint mapEndPoint, bool unsummarize = false, EndPointData endPointData = null)
            : base(nodes, edges, insertShapes, lineShapes, userControlNevron)
        {
            _sourceNode = sourceNode;
            _manager = manager;
            _unsummarize = unsummarize;
            EndPointData = endPointData;
            MapEndPoint = mapEndPoint;
        }

        public override string CommandName => "UnSummarize/Summarize nodes";

        public override void Undo()
        {
            // Without a source shape or a manager the step does nothing; the Try setters can fill
            // them in later.
            if (_sourceNode == null || _manager == null)
            {
                return;
            }

            Log.Debug("SummarizeCommand Undo begin");
            if (_unsummarize)
            {
                DoRedo();
            }
            else
            {
                DoUndo();
            }

            Log.Debug("SummarizeCommand Undo end");
        }

        public override void Redo()
        {
            if (_sourceNode == null || _manager == null)
            {
                return;
            }

            Log.Debug("SummarizeCommand Redo begin");
            if (_unsummarize)
            {
                DoUndo();
            }
            else
            {
                DoRedo();
            }

            Log.Debug("SummarizeCommand Redo end");
        }

        /// <summary>
        /// Sets the source node only once. A call made while one is already set, or a call with
        /// null, changes nothing and returns false.
        /// </summary>
        public bool TrySetSourceNode(NRectangleShape node)
        {
            if (_sourceNode == null && node != null)
            {
                _sourceNode = node;
                return true;
            }

            return false;
        }

        public bool TrySetDrapDropManager(NodesDrapDropManager manager)
        {
            if (_manager == null && manager != null)
            {
                _manager = manager;
                return true;
            }
            return false;
        }

        private void DoUndo()
        {
            Log.Debug("SummarizeCommand DoUndo begin");
            AddElements();
            RemoveNodesToMapData();
            MapEndPointHelper.RemoveSummaryControl(_sourceNode, UserControlNevron, _manager, UserControlNevron.MapEntity.EndPointShapes, RemoveNodesFromMapData);
            UserControlNevron.RefreshAllViews();
            Log.Debug("SummarizeCommand DoUndo end");
        }

        private void DoRedo()
        {
            Log.Debug("SummarizeCommand DoRedo begin");
            // This is the same guard as in node removal. If any node's first sorted role is a
            // network device or can have endpoints, the summary is not built; endpoints are
            // recalculated and history is refreshed instead.
            if (nodes.Any(i => i.DiscoveryResult.SortRoles().FirstOrDefault().IsNetworkDeviceOrCanHaveEndPoints()))
            {
                UserControlNevron.RecalculateEndpoints();
                UserControlNevron.RefreshHistory();
                return;
            }
            RemoveElements();
            AddNodesToMapData();
            if (EndPointData != null)
            {
                // History is paused only when endpoint data exists, and the endpoint shape is
                // added after history resumes.
                UserControlNevron.HistoryService.Pause();
            }

            MapEndPointHelper.AddSummaryControlWithEndPoints(_sourceNode, nodes, UserControlNevron, _manager, MapEndPoint, EndPointData);
            if (EndPointData != null)
            {
                UserControlNevron.HistoryService.Resume();
                UserControlNevron.AddEndPointShape(EndPointData);
            }

            // The endpoints dictionary is updated only when no shapes are inserted and there is at
            // least one node.
            if (!insertShapes.Any() && nodes.Any())
            {
                UpdateEndpointsDictionary();
            }
            

            UserControlNevron.RefreshAllViews();
            Log.Debug("SummarizeCommand DoRedo end");
        }
    }
}
