/*
 * Moves nodes between the diagram and a summary endpoint control as one undo step, using the add
 * and remove helpers of AddRemoveNodesBaseCommand. DoRedo puts the nodes into the control and
 * takes their shapes off the diagram, and DoUndo does the reverse. The moveToMap flag swaps which
 * of the two Undo and Redo run, so the same class records moves in either direction. Until a
 * control is set, Undo and Redo do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Nevron.Diagram;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UndoRedo
{
    public class MoveToSummaryControlCommand : AddRemoveNodesBaseCommand
    {
        private readonly bool _moveToMap;
        private MapEndPoint _control;

        public static string Name => "Move Nodes To/From SummaryControl";

        /// <summary>
        /// Overridden to false; the map-data changes are made here through AddNodesToMapData and
        /// RemoveNodesToMapData.
        /// </summary>
        protected override bool RemoveNodesFromMapData => false;

        public MoveToSummaryControlCommand(MapEndPoint control, List<NodeData> nodes, List<EdgeData> edges, List<NRectangleShape> insertShapes, List<UndoRedoEdge> lineShapes, UserControlNevron userControlNevron, bool moveToMap = false)
            : base(nodes, edges, insertShapes, lineShapes, userControlNevron)
        {
            _control = control;
            _moveToMap = moveToMap;
        }

        public override string CommandName => Name;

        /// <summary>
        /// The control can be set only once: on a command built with a null control, the first call
        /// stores it and returns true, and later calls leave it unchanged and return false.
        /// </summary>
        public bool TrySetMapEndPointControl(MapEndPoint control)
        {
            if (_control == null)
            {
                _control = control;
                return true;
            }
            return false;
        }

        public override void Undo()
        {
            if (_control == null)
            {
                return;
            }
            Log.Debug("MoveToSummaryControlCommand Undo begin");
            if (_moveToMap)
            {
                DoRedo();
            }
            else
            {
                DoUndo();
            }
            Log.Debug("MoveToSummaryControlCommand Undo end");
        }

        public override void Redo()
        {
            if (_control == null)
            {
                return;
            }
            Log.Debug("MoveToSummaryControlCommand Redo begin");

            if (_moveToMap)
            {
                DoUndo();
            }
            else
            {
                DoRedo();
            }
            Log.Debug("MoveToSummaryControlCommand Redo end");
        }

        private void DoUndo()
        {
            AddElements();
            RemoveNodesToMapData();
            foreach (var node in nodes)
            {
                MapEndPointHelper.RemoveNodeFromMapEndPoint(_control, node);
            }
            _control.GetControlInNevronWrapper.Control = _control;
            UserControlNevron.RefreshAllViews();
        }

        private void DoRedo()
        {
            // One node whose first sorted role is a network device or can have endpoints blocks
            // the whole move: no node is moved, and endpoints are recalculated and history
            // refreshed instead.
            if (nodes.Any(i => i.DiscoveryResult.SortRoles().FirstOrDefault().IsNetworkDeviceOrCanHaveEndPoints()))
            {
                UserControlNevron.RecalculateEndpoints();
                UserControlNevron.RefreshHistory();
            }
            else
            {
                RemoveElements();
                AddNodesToMapData();
                foreach (var node in nodes)
                {
                    MapEndPointHelper.AddNewNodeToMapEndPoint(_control, node);
                }
                _control.GetControlInNevronWrapper.Control = _control;
                UserControlNevron.RefreshAllViews();
            }
        }
    }
}
