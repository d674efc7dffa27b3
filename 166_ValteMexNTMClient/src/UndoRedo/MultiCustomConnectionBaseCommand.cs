/*
 * Holds the work shared by the multi-connection undo steps: copies of the edges and their drawn
 * lines, and two routines that put them all on the map or take them off. Adding updates the map's
 * edge list, the database, the diagram shapes and each endpoint node's connection count, and
 * removing reverses each part. Both routines pause history and wrap the drawing view in BeginInit
 * and EndInit, resuming history before endpoints are recalculated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Nevron.Diagram;
using ValteMex.Logging;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UndoRedo
{
    public abstract class MultiCustomConnectionBaseCommand
    {
        protected readonly List<EdgeData> Edges;
        protected readonly NevronForm.UserControlNevron UserControlNevron;

        private readonly List<UndoRedoEdge> lineShapes;
        protected static readonly Log Log = new Log();

        protected MultiCustomConnectionBaseCommand(List<EdgeData> edges, NevronForm.UserControlNevron userControlNevron,
            List<UndoRedoEdge> lineShapes)
        {
            // Both lists are copied, so later changes to the caller's lists do not change this
            // command. Null line entries are dropped here, so the loops below need no null check.
            Edges = new List<EdgeData>(edges);
            UserControlNevron = userControlNevron;
            this.lineShapes = new List<UndoRedoEdge>(lineShapes.Where(line => line != null));
        }

        protected void AddConnections()
        {
            string message = null;
            // The control may set message while checking. The add goes ahead when at least one
            // edge passes the check. When none passes, including when Edges is empty, the warning
            // is shown if one was set and the history view is refreshed instead.
            if (!Edges.Any(i => UserControlNevron.CheckIfManualConnectionDoesntContainSummarizedNodes(i.SourceNodeId, i.TargetNodeId, ref message)))
            {
                if (!string.IsNullOrEmpty(message))
                {
                    MessageBox.Show(message, Resources.LSGUICODE_YP0_50, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }

                UserControlNevron.RaiseRefreshHistory();
                return;
            }

            // Pausing history keeps the shape edits below from being recorded as new history
            // entries while this step is replayed.
            UserControlNevron.HistoryService.Pause();
            UserControlNevron.MapEntity.Edges.AddRange(Edges);
            Edges.ForEach(i => UserControlNevron.MapEntityManager.AddCustomConnToDb(i));
            UserControlNevron.nDrawingView.BeginInit();
            foreach (var line in lineShapes)
            {
                UserControlNevron.AddChildNode(line.LineShape);
                line.LineShape.StartPlug.Connect(line.StartPort);
                line.LineShape.EndPlug.Connect(line.EndPort);
                line.LineShape.SendToBack();

                if (line.LineShape.FromShape is NRectangleShape fromNode)
                {
                    // Only rectangle shapes carry node data; the matching decrement is in
                    // RemoveConnections.
                    fromNode.NodeData().DiscoveryResult.InvolvedConnectionsCount++;
                }

                if (line.LineShape.ToShape is NRectangleShape toNode)
                {
                    toNode.NodeData().DiscoveryResult.InvolvedConnectionsCount++;
                }
            }

            UserControlNevron.FixLinksForNodes();
            UserControlNevron.nDrawingView.EndInit();
            UserControlNevron.HistoryService.Resume();
            UserControlNevron.RecalculateEndpoints();
            UserControlNevron.RaiseMultiAddCustomConnection(Edges);
        }

        protected void RemoveConnections()
        {
            UserControlNevron.HistoryService.Pause();
            UserControlNevron.nDrawingView.BeginInit();
            foreach (var edge in Edges)
            {
                // Edges are matched by DataEquals rather than by reference, and only the first
                // match is removed. The database delete runs whether or not a match was found.
                var index = UserControlNevron.MapEntity.Edges.FindIndex(x => x.DataEquals(edge));
                if (index >= 0)
                {
                    UserControlNevron.MapEntity.Edges.RemoveAt(index);
                }

                UserControlNevron.MapEntityManager.DeleteCustomConnFromDb(edge);
            }

            foreach (var line in lineShapes)
            {
                if (line.LineShape.FromShape is NRectangleShape fromNode)
                {
                    fromNode.NodeData().DiscoveryResult.InvolvedConnectionsCount--;
                }

                if (line.LineShape.ToShape is NRectangleShape toNode)
                {
                    toNode.NodeData().DiscoveryResult.InvolvedConnectionsCount--;
                }

                // Only lines still attached to the diagram are detached, but the node counts are
                // decremented for every stored line.
                if (line.LineShape.ParentNode != null)
                {
                    UserControlNevron.RemoveChildNode(line.LineShape);
                }
            }

            UserControlNevron.FixLinksForNodes();
            UserControlNevron.nDrawingView.EndInit();
            UserControlNevron.HistoryService.Resume();
            UserControlNevron.RecalculateEndpoints();
        }
    }
}
