/*
 * Shared base for undo commands that add or remove a user-drawn connection between two ports,
 * holding the edge model, its line shape and both end ports. Subclasses implement Undo and Redo by
 * calling RemoveConnection and AddConnection with a history service. Both methods change the map
 * model and the database, and they make the shape edits with diagram history paused so those edits
 * add no diagram undo steps. Each finishes by raising a notice and recalculating endpoints.
 */
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using ValteMex.Logging;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.UndoRedo
{
    public abstract class CustomConnectionBaseCommand : IUndoRedoCommand
    {
        protected static readonly Log Log = new Log();
        private readonly MapData mapData;
        private readonly EdgeData edgeData;
        protected readonly UserControlNevron UserControlNevron;
        private readonly MapEntityManager mapEntityManager;
        private readonly NPathShape line;
        private readonly NPort fromShape;
        private readonly NPort toShape;

        public abstract string CommandName { get; }

        protected CustomConnectionBaseCommand(MapData mapData, EdgeData edgeData, UserControlNevron userControlNevron, MapEntityManager mapEntityManager, NPathShape line, NPort fromShape, NPort toShape)
        {
            this.edgeData = edgeData;
            this.mapData = mapData;
            UserControlNevron = userControlNevron;
            this.mapEntityManager = mapEntityManager;
            this.line = line;
            this.fromShape = fromShape;
            this.toShape = toShape;
        }

        public abstract void Undo();

        public abstract void Redo();

        /// <summary>
        /// All 1D shapes are deselected first, so the line is not left in the selection when it is
        /// detached; it is removed only while it still has a parent.
        /// </summary>
        protected void RemoveConnection(NDocumentHistoryService historyService)
        {
            historyService.Pause();
            UserControlNevron.nDrawingView.Selection.Deselect(UserControlNevron.nDrawingView.Selection.Nodes.Filter(NFilters.Shape1D));
            if (line.ParentNode != null)
            {
                UserControlNevron.RemoveChildNode(line);
            }
            UserControlNevron.HistoryService.Resume();

            // The edge leaves the in-memory map and the database before FixLinksForNodes runs, so
            // links are fixed against the map without it.
            mapData.Edges.Remove(edgeData);
            mapEntityManager.DeleteCustomConnFromDb(edgeData);

            historyService.Pause();
            UserControlNevron.FixLinksForNodes();
            UserControlNevron.HistoryService.Resume();
            UserControlNevron.RaiseNotifyRemoveCustomConnection(edgeData);
            UserControlNevron.RecalculateEndpoints();
        }

        protected void AddConnection(NDocumentHistoryService historyService)
        {
            string error = null;
            // The connection is added only when neither end node is summarized; otherwise the
            // check's message, if any, is shown, history is refreshed and nothing is changed.
            if (UserControlNevron.CheckIfManualConnectionDoesntContainSummarizedNodes(edgeData.SourceNodeId, edgeData.TargetNodeId, ref error))
            {
                mapData.Edges.Add(edgeData);
                mapEntityManager.AddCustomConnToDb(edgeData);

                historyService.Pause();
                UserControlNevron.AddChildNode(line);
                line.StartPlug.Connect(fromShape);
                line.EndPlug.Connect(toShape);
                // After the stylesheet is applied, the stroke is reset to a solid line of width 1
                // with flat caps, miter joins and a fixed colour, so a re-added line looks the
                // same however it was styled before.
                line.StyleSheetName = NDR.NameConnectorsStyleSheet;
                if (line.Style.StrokeStyle.Width.Value != 1)
                {
                    line.Style.StrokeStyle.Width = new Nevron.GraphicsCore.NLength(1);
                }

                line.Style.StrokeStyle.CustomPattern = 0;
                line.Style.StrokeStyle.Pattern = Nevron.GraphicsCore.LinePattern.Solid;
                line.Style.StrokeStyle.Factor = 1;
                line.Style.StrokeStyle.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
                line.Style.StrokeStyle.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                line.Style.StrokeStyle.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                line.Style.StrokeStyle.DashMode = Nevron.GraphicsCore.DashMode.Round;
                line.Style.StrokeStyle.Color = System.Drawing.Color.FromArgb(255, 223, 220, 216);

                // Sending the line to the back keeps it beneath the node shapes, and deselecting
                // it leaves nothing selected after the add.
                line.SendToBack();
                UserControlNevron.nDrawingView.Selection.Deselect(line);
                UserControlNevron.FixLinksForNodes();
                historyService.Resume();
                UserControlNevron.RaiseNotifyAddCustomConnection(edgeData);
                UserControlNevron.RecalculateEndpoints();
            }
            else
            {
                if(!string.IsNullOrEmpty(error))
                    MessageBox.Show(error, Resources.LSGUICODE_YP0_50, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                UserControlNevron.RaiseRefreshHistory();
            }

        }
    }
}
