/*
 * Undoes and redoes removing a node from a summary endpoint control. Redo clears the node's
 * summarized flag and drops the node from the map entity and from the control, and Undo puts all
 * three back. Both end by assigning the control to its own Nevron wrapper again after its node
 * list changes.
 */
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UndoRedo
{
    public class DeleteNodeFromSummaryControlCommand : IUndoRedoCommand
    {
        private readonly MapEndPoint _control;
        private readonly NodeData _node;
        private readonly UserControlNevron _nevron;

        public string CommandName => "Delete Node From Summary control";

        public DeleteNodeFromSummaryControlCommand(MapEndPoint control, NodeData node, UserControlNevron nevron)
        {
            _control = control;
            _node = node;
            _nevron = nevron;
        }

        public void Undo()
        {
            _node.IsSummarized = true;
            _nevron.MapEntity.Nodes.Add(_node);
            MapEndPointHelper.AddNewNodeToMapEndPoint(_control, _node);
            _control.GetControlInNevronWrapper.Control = _control;
        }

        public void Redo()
        {
            _node.IsSummarized = false;
            _nevron.MapEntity.Nodes.Remove(_node);
            MapEndPointHelper.RemoveNodeFromMapEndPoint(_control, _node);
            _control.GetControlInNevronWrapper.Control = _control;
        }
    }
}
