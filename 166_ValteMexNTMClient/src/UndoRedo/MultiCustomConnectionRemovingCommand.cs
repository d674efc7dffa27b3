/*
 * Undoable step for removing several custom connections at once. Redo raises the control's
 * multi-removal notification for the stored edges and then removes them. Undo re-adds them through
 * AddConnections, which adds nothing when no edge passes the summarized-node check.
 */
using System.Collections.Generic;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UndoRedo
{
    public class MultiCustomConnectionRemovingCommand : MultiCustomConnectionBaseCommand, IUndoRedoCommand
    {
        public static string Name => "Multi custom connection removing";
        public string CommandName => Name;

        public MultiCustomConnectionRemovingCommand(List<EdgeData> edges, NevronForm.UserControlNevron userControlNevron,
            List<UndoRedoEdge> lineShapes)
            : base(edges, userControlNevron, lineShapes)
        {
        }

        public void Undo()
        {
            Log.Debug("MultiCustomConnectionRemovingCommand Undo begin");
            AddConnections();
            Log.Debug("MultiCustomConnectionRemovingCommand Undo end");
        }

        public void Redo()
        {
            Log.Debug("MultiCustomConnectionRemovingCommand Redo begin");
            // The notification is raised before the map and the drawing change.
            UserControlNevron.RaiseMultiRemoveCustomConnection(Edges);
            RemoveConnections();
            Log.Debug("MultiCustomConnectionRemovingCommand Redo end");
        }
    }
}
