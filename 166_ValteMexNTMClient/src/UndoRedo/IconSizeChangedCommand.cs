using System.Collections.Generic;
using System.Drawing;
using ValteMex.Logging;

using Nevron.Diagram;
using Nevron.Dom;

using ValteMex.NTM.Client.NevronForm;

namespace ValteMex.NTM.Client.UndoRedo
{
    /// <summary>
    /// Restores stored icon sizes per node; sizeBefore and sizeAfter must match selectedNodes index
    /// by index, or the loop throws.
    /// </summary>
    public class IconSizeChangedCommand : IUndoRedoCommand
    {
        private static readonly Log Log = new Log();

        private readonly UserControlNevron userControlNevron;
        private readonly List<NRectangleShape> selectedNodes;
        private readonly List<PointF> sizeBefore;
        private readonly List<PointF> sizeAfter;

        public static string Name => "Icon size changing";

        public string CommandName => Name;

        public IconSizeChangedCommand(UserControlNevron userControlNevron, List<NRectangleShape> selectedNodes, List<PointF> sizeBefore, List<PointF> sizeAfter)
        {
            this.userControlNevron = userControlNevron;
            this.selectedNodes = selectedNodes;
            this.sizeBefore = sizeBefore;
            this.sizeAfter = sizeAfter;
        }

        public void Undo()
        {
            Log.Debug("IconSizeChangedCommand Undo begin");
            var historyService = userControlNevron.HistoryService;
            // The caller has already undone the diagram's own history step for the resize, so
            // Redo then Undo leaves the diagram history there; history is then paused so the
            // manual size changes below record nothing.
            historyService.Redo();
            historyService.Undo();
            historyService.Pause();
            var currentState = userControlNevron.IsUndoInProgress;
            // IsUndoInProgress is cleared during the loop, presumably so image and label
            // adjustment run as for a normal resize, and restored afterwards.
            userControlNevron.IsUndoInProgress = false;
            userControlNevron.nDrawingView.BeginInit();
            for (int i = 0; i < selectedNodes.Count; i++)
            {
                selectedNodes[i].Width = sizeBefore[i].X;
                selectedNodes[i].Height = sizeBefore[i].Y;
                userControlNevron.SetNodeImageCustomSize(selectedNodes[i]);
                userControlNevron.AdjustLabelPostion(selectedNodes[i]);
            }
            userControlNevron.FixPorts(userControlNevron, selectedNodes);
            userControlNevron.IsUndoInProgress = currentState;
            userControlNevron.nDrawingView.EndInit();
            historyService.Resume();
            Log.Debug("IconSizeChangedCommand Undo end");
        }

        public void Redo()
        {
            Log.Debug("IconSizeChangedCommand Redo begin");
            var historyService = userControlNevron.HistoryService;
            // The caller has already redone the diagram's own history step for the resize, so
            // Undo then Redo leaves the diagram history there, in step with this command; the
            // sizes are then set explicitly.
            historyService.Undo();
            historyService.Redo();
            historyService.Pause();
            var currentState = userControlNevron.IsUndoInProgress;
            userControlNevron.IsUndoInProgress = false;
            userControlNevron.nDrawingView.BeginInit();
            for (int i = 0; i < selectedNodes.Count; i++)
            {
                selectedNodes[i].Width = sizeAfter[i].X;
                selectedNodes[i].Height = sizeAfter[i].Y;
                userControlNevron.SetNodeImageCustomSize(selectedNodes[i]);
                userControlNevron.AdjustLabelPostion(selectedNodes[i]);
            }
            userControlNevron.FixPorts(userControlNevron, selectedNodes);
            userControlNevron.nDrawingView.EndInit();
            historyService.Resume();
            userControlNevron.IsUndoInProgress = currentState;
            Log.Debug("IconSizeChangedCommand Redo end");
        }
    }
}
