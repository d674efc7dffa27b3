/*
 * Undoable step for adding several custom connections at once, built on
 * MultiCustomConnectionBaseCommand. Redo re-adds all stored edges and lines. Undo first raises the
 * control's multi-removal notification for the stored edges and then removes them.
 */
using System.Collections.Generic;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UndoRedo
{
    public class MultiCustomConnectionAddingCommand : MultiCustomConnectionBaseCommand, IUndoRedoCommand
    {
        public static string Name => "Multi custom connection Adding";
        public string CommandName => Name;


        public MultiCustomConnectionAddingCommand(List<EdgeData> edges, NevronForm.UserControlNevron userControlNevron, List<UndoRedoEdge> lineShapes)
            : base(edges, userControlNevron, lineShapes)
        {
        }

        public void Undo()
        {
            Log.Debug("MultiCustomConnectionAddingCommand Undo begin");
            // The removal notification goes out before RemoveConnections changes the map and the
            // drawing, while AddConnections raises its own add notification at its end.
            UserControlNevron.RaiseMultiRemoveCustomConnection(Edges);
            RemoveConnections();
            Log.Debug("MultiCustomConnectionAddingCommand Undo end");
        }

        public void Redo()
        {
            Log.Debug("MultiCustomConnectionAddingCommand Redo begin");
            AddConnections();
            Log.Debug("MultiCustomConnectionAddingCommand Redo end");
        }
    }
}
