/*
 * Reverses or reapplies an automatic layout of diagram nodes from snapshots taken by the caller:
 * node positions before and after, and pairs of old and new edge lines. Undo and Redo follow the
 * same path with the roles swapped. Inside one document init block they swap edge shapes, set node
 * locations, adjust labels, repair ports and connections, and clear the selection. They then fit
 * the view to content and move each node's map endpoint control, which is placed relative to its
 * node. ConvertEdges is shared by both and keeps etherchannel link order stable.
 */
using Nevron.Diagram;
using Nevron.GraphicsCore;
using ValteMex.Logging;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NevronForm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.NTM.Client.UndoRedo
{
	public class LayoutCommand : IUndoRedoCommand
	{
		private static readonly Log Log = new Log();

		private UserControlNevron userControlNevron;
		/// <summary>
		/// Parallel to nodeLocationBefore and nodeLocationAfter: index i in all three lists refers
		/// to the same node, so the lists must be the same length.
		/// </summary>
		private readonly List<NRectangleShape> nodeShapes;
		private readonly List<NPointF> nodeLocationBefore;
		private readonly List<NPointF> nodeLocationAfter;
		/// <summary>
		/// Item1 is the edge as it was before the layout and Item2 the edge after it; Redo converts
		/// Item1 to Item2 and Undo converts the other way.
		/// </summary>
		private readonly List<Tuple<UndoRedoEdge, UndoRedoEdge>> changedEdges;
		public static string Name { get { return "Layout"; } }
		public string CommandName { get { return Name; } }

		public LayoutCommand(UserControlNevron userControlNevron, List<NRectangleShape> nodeShapes, List<NPointF> nodeLocationBefore,
			List<NPointF> nodeLocationAfter, List<Tuple<UndoRedoEdge, UndoRedoEdge>> changedEdges)
		{
			this.userControlNevron = userControlNevron;
			this.nodeShapes = nodeShapes;
			this.nodeLocationBefore = nodeLocationBefore;
			this.nodeLocationAfter = nodeLocationAfter;
			this.changedEdges = changedEdges;
		}

		public void Undo()
		{
			Log.Debug("LayoutCommand Undo begin");

			// The edge swaps, moves and port fixes are grouped between BeginInit and EndInit so
			// the document is updated as one batch.
			this.userControlNevron.NDrawDocument.BeginInit();

			foreach (Tuple<UndoRedoEdge, UndoRedoEdge> tuple in this.changedEdges)
			{
				this.ConvertEdges(tuple.Item2, tuple.Item1);
			}

			for (int i = 0; i < this.nodeShapes.Count; i++)
			{
				// Labels are placed after the node moves, so AdjustLabelPostion sees the restored
				// location.
				this.nodeShapes[i].Location = this.nodeLocationBefore[i];
				this.userControlNevron.AdjustLabelPostion(this.nodeShapes[i]);
			}

			// Ports and connections are rebuilt only after every node is in place and every edge
			// has been swapped.
			this.userControlNevron.FixPorts(this.userControlNevron, this.nodeShapes);
			this.userControlNevron.UpdateNodeConnections(true);
			this.userControlNevron.RaiseUpdateEdgeDisplayOptions();
			this.userControlNevron.nDrawingView.Selection.DeselectAll();
			this.userControlNevron.SetDeselectedStyle(this.nodeShapes);

			this.userControlNevron.NDrawDocument.EndInit();

			// repaint and fit content
			this.userControlNevron.FitToContentToolStripMenuItemClick();

			// move map endpoints to correct place
			foreach (NRectangleShape shape in this.nodeShapes)
			{
				// Each endpoint move gets its own init block. The connector is adjusted only after
				// EndInit, so it uses the control's new location.
				this.userControlNevron.NDrawDocument.BeginInit();
				int nodeId = shape.NodeData().Id;
				UserControls.MapEndPoint.MapEndPoint mapEndpoint = shape.MapEndPoint();
				var endpointShape = this.userControlNevron.MapEntity.EndPointShapes.FirstOrDefault(x => x.EndPointDataId == nodeId);

				if (mapEndpoint != null && endpointShape != null)
				{
					// The endpoint shape's location is an offset from its node. For example,
					// offset (10, -20) with the node at (100, 50) puts the control at (110, 30).
					mapEndpoint.GetControlInNevronWrapper.Location = new NPointF(endpointShape.Location.X + shape.Location.X, endpointShape.Location.Y + shape.Location.Y);
				}

				this.userControlNevron.NDrawDocument.EndInit();
				this.userControlNevron.AdjustMapEndPointConnector(shape);
			}
			this.userControlNevron.RefreshAllViews();
			Log.Debug("LayoutCommand Undo end");
		}

		/// <summary>
		/// Replaces fromEdge's line in the diagram with toEdge's line and connects the new line to
		/// toEdge's start and end ports.
		/// </summary>
		private void ConvertEdges(UndoRedoEdge fromEdge, UndoRedoEdge toEdge)
		{
			NPathShape lineShape = fromEdge.LineShape;

			EdgeShapeTag edgeShapeTag = lineShape.Tag as EdgeShapeTag;


			NPathShape line = toEdge.LineShape;

			// If the old line is not in the etherchannel's Links, the list is left as is and only
			// the diagram shapes are swapped.
			if (edgeShapeTag != null && edgeShapeTag.Etherchannel != null && edgeShapeTag.Etherchannel.Links != null)
			{
				int index = edgeShapeTag.Etherchannel.Links.IndexOf(lineShape);
				if (index >= 0)
				{
					// The new line goes into the same index the old line held. If Links holds A,
					// old, C, it becomes A, new, C.
					edgeShapeTag.Etherchannel.Links.RemoveAt(index);
					// Because of sorting by port number we need to add ethernet in same order
					edgeShapeTag.Etherchannel.Links.Insert(index, line);
				}
			}

			// A line with no parent node is not in the diagram, so there is nothing to remove.
			if (lineShape.ParentNode != null)
			{
				this.userControlNevron.RemoveChildNode(lineShape);
			}

			this.userControlNevron.AddChildNode(line);
			line.StartPlug.Connect(toEdge.StartPort);
			line.EndPlug.Connect(toEdge.EndPort);
			// SendToBack keeps the line drawn beneath the node shapes.
			line.SendToBack();
		}

		/// <summary>
		/// Mirrors Undo but uses the after-layout positions and converts each edge from Item1 to
		/// Item2.
		/// </summary>
		public void Redo()
		{
			Log.Debug("LayoutCommand Redo begin");

			this.userControlNevron.NDrawDocument.BeginInit();

			foreach (Tuple<UndoRedoEdge, UndoRedoEdge> tuple in this.changedEdges)
			{
				this.ConvertEdges(tuple.Item1, tuple.Item2);
			}

			for (int i = 0; i < this.nodeShapes.Count; i++)
			{
				this.nodeShapes[i].Location = this.nodeLocationAfter[i];
				this.userControlNevron.AdjustLabelPostion(this.nodeShapes[i]);
			}

			this.userControlNevron.FixPorts(this.userControlNevron, this.nodeShapes);
			this.userControlNevron.UpdateNodeConnections(true);
			this.userControlNevron.RaiseUpdateEdgeDisplayOptions();
			this.userControlNevron.nDrawingView.Selection.DeselectAll();
			this.userControlNevron.SetDeselectedStyle(this.nodeShapes);

			this.userControlNevron.NDrawDocument.EndInit();

			// repaint and fit content
			this.userControlNevron.FitToContentToolStripMenuItemClick();

			// move map endpoints to correct place
			foreach (NRectangleShape shape in this.nodeShapes)
			{
				this.userControlNevron.NDrawDocument.BeginInit();
				int nodeId = shape.NodeData().Id;
				UserControls.MapEndPoint.MapEndPoint mapEndpoint = shape.MapEndPoint();
				var endpointShape = this.userControlNevron.MapEntity.EndPointShapes.FirstOrDefault(x => x.EndPointDataId == nodeId);

				if (mapEndpoint != null && endpointShape != null)
				{
					mapEndpoint.GetControlInNevronWrapper.Location = new NPointF(endpointShape.Location.X + shape.Location.X, endpointShape.Location.Y + shape.Location.Y);
				}

				this.userControlNevron.NDrawDocument.EndInit();
				this.userControlNevron.AdjustMapEndPointConnector(shape);
			}
			this.userControlNevron.RefreshAllViews();
			Log.Debug("LayoutCommand Redo end");
		}
	}
}
