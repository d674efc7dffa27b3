/*
 * A base undo/redo command for moving or resizing diagram shapes that leaves the geometry change
 * itself to the diagram's history service. The constructor must run after the move transaction is
 * on the history's undo stack. It reads the last entry to record which shapes changed, and which
 * text shapes changed without their owning node. Undo and Redo then run the follow-up work with
 * history recording paused. They redraw edges, etherchannel pairs included, refresh node icons
 * from the new bounds, re-anchor map endpoint connectors and reset text offsets. The two methods
 * do these steps in different orders. Subclasses supply only CommandName.
 */
using Nevron.Diagram;
using Nevron.Dom;
using ValteMex.Logging;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using System.Collections.Generic;
using System.Linq;



namespace ValteMex.NTM.Client.UndoRedo
{
	public abstract class MoveElementsBaseCommand : IUndoRedoCommand
	{
		private static readonly Log Log = new Log();

		private readonly UserControlNevron userControlNevron;

		/// <summary>
		/// Every shape that was the target of a property change in the captured transaction.
		/// </summary>
		private readonly List<NShape> shapes;

		/// <summary>
		/// Text shapes that have a Tag and whose node shape, found through NodeShape(), is not
		/// among the moved shapes, meaning labels that were moved on their own.
		/// </summary>
		private readonly List<NTextShape> textShapes;

		public abstract string CommandName { get; }

		protected MoveElementsBaseCommand(UserControlNevron userControlNevron)
		{
			this.userControlNevron = userControlNevron;

			NDocumentHistoryService history = this.userControlNevron.HistoryService;
			// Uses the newest undo entry, so the history must hold at least one entry when the
			// command is created.
			this.shapes = GetShapesFromTransaction(history.UndoStack[history.UndoStack.Count - 1]);
			this.textShapes = this.shapes.Where(x => x is NTextShape).Cast<NTextShape>()
				.Where(x => x.Tag != null && !this.shapes.Contains(x.NodeShape())).ToList();
		}

		public void Undo()
		{
			Log.DebugFormat("{0} Undo begin", CommandName);
			NDocumentHistoryService history = this.userControlNevron.HistoryService;
			// Pause and Resume bracket the link repairs so they run while history recording is
			// paused.
			history.Pause();
			foreach (NPathShape lineShape in this.userControlNevron.DisplayedEdges)
			{
				// Every displayed edge between the same two node shapes is redrawn, in either
				// direction. For example, A→B and B→A both count. This happens once for each
				// etherchannel-tagged edge in that pair.
				if (lineShape.Tag is EdgeShapeTag edgeShapeTag && edgeShapeTag.Etherchannel != null)
				{
					// unconditionally redraw all related ethernet links to eliminate port halo artifacts
					this.userControlNevron.FixLinksForNodes(this.userControlNevron.DisplayedEdges.Where(e => e.FromShape == lineShape.FromShape && e.ToShape == lineShape.ToShape
																									 || e.FromShape == lineShape.ToShape && e.ToShape == lineShape.FromShape).ToList());
				}
			}
			
			// A general link repair for all nodes runs after the pair-specific repairs.
			this.userControlNevron.FixLinksForNodes();
			history.Resume();

			foreach (NShape shape in this.shapes)
			{
				// A moved node re-anchors its own map endpoint connector. A moved endpoint control
				// instead finds its node by ConnectedToNode.Id in RectangleShapes and re-anchors
				// that node.
				if (shape is NRectangleShape rect)
				{
					this.userControlNevron.AdjustMapEndPointConnector(rect);
				}
				else if (shape is NWinFormControlHostShape ctrl)
				{
					MapEndPoint mapEndpoint = ctrl.Control as MapEndPoint;
					NRectangleShape rectShape = this.userControlNevron.RectangleShapes.FirstOrDefault(i => i.Key == mapEndpoint.ConnectedToNode.Id).Value;
					this.userControlNevron.AdjustMapEndPointConnector(rectShape);
					
				}
			}
			// Icons are refreshed from the shapes' current bounds after the connectors are
			// updated.
			this.UpdateNodeIcons(shapes);
			foreach (NTextShape shape in this.textShapes)
			{
				// Each independently moved label gets its text offset recomputed.
				this.userControlNevron.SetTextShapeOffset(shape, false);
			}
			Log.DebugFormat("{0} Undo end", CommandName);
		}

		/// <summary>
		/// Update node icon after resizing (we need to redraw node icon every time node node size changes)
		/// </summary>
		/// <param name="shapes">List of altered shapes</param>
		private void UpdateNodeIcons(List<NShape> shapes)
		{
			// Writes each node shape's current location and bounds size back into its node data
			// before the icon is redrawn.
			foreach (NRectangleShape shape in shapes.Where(x => x is NRectangleShape).Cast<NRectangleShape>())
			{
				ValteMex.NTM.MapModel.DataAbstractionLayer.NodeData nodeData = shape.NodeData();
				nodeData.Style.Location = shape.Location.ToPointF();
				nodeData.Size = new System.Drawing.SizeF(shape.Bounds.Width, shape.Bounds.Height);
				// The icon is drawn in its selected form only when the node is selected and also
				// has hidden neighbours.
				bool showAsSelected = this.userControlNevron.HasHiddenNeighbors(nodeData) && this.userControlNevron.IsNodeSelected(shape);
				this.userControlNevron.UpdateNodeIcon(nodeData, shape, showAsSelected, false);
			}
		}

		private static List<NShape> GetShapesFromTransaction(NTransaction transaction)
		{
			List<NShape> result = new List<NShape>();
			if (transaction == null)
			{
				return result;
			}
			// If the first operation is a nested transaction, only that inner transaction's
			// operations are read. Otherwise the top-level operations are read.
			NTransaction innerTransaction = transaction.Operations[0] as NTransaction;
			if (innerTransaction != null)
			{
				result.AddRange(innerTransaction.Operations.OfType<NElementPropertyChangeOperation>().Where(x => x.Element is NShape).Select(x => x.Element).Cast<NShape>());
			}
			else
			{
				result.AddRange(transaction.Operations.OfType<NElementPropertyChangeOperation>().Where(x => x.Element is NShape).Select(x => x.Element).Cast<NShape>());
			}
			return result;
		}

		public void Redo()
		{
			Log.DebugFormat("{0} Redo begin", CommandName);
			NDocumentHistoryService history = this.userControlNevron.HistoryService;
			history.Pause();
			// Unlike Undo, Redo resets text offsets first and refreshes icons before the general
			// link repair, all while history is paused.
			foreach (NTextShape shape in this.textShapes)
			{
				this.userControlNevron.SetTextShapeOffset(shape, false);
			}
			foreach (NPathShape lineShape in this.userControlNevron.DisplayedEdges)
			{
				if (lineShape.Tag is EdgeShapeTag edgeShapeTag && edgeShapeTag.Etherchannel != null)
				{
					// unconditionally redraw all related ethernet links to eliminate port halo artifacts
					this.userControlNevron.FixLinksForNodes(this.userControlNevron.DisplayedEdges.Where(e => e.FromShape == lineShape.FromShape && e.ToShape == lineShape.ToShape
																									 || e.FromShape == lineShape.ToShape && e.ToShape == lineShape.FromShape).ToList());
				}
			}
			this.UpdateNodeIcons(shapes);
			this.userControlNevron.FixLinksForNodes();
			history.Resume();
			// Connectors are re-anchored after history resumes, the same way as in Undo.
			foreach (NShape shape in shapes)
			{
				if (shape is NRectangleShape rect)
				{
					this.userControlNevron.AdjustMapEndPointConnector(rect);
				}
				else if (shape is NWinFormControlHostShape ctrl)
				{
					MapEndPoint mapEndpoint = ctrl.Control as MapEndPoint;
					NRectangleShape rectShape = this.userControlNevron.RectangleShapes.FirstOrDefault(i => i.Key == mapEndpoint.ConnectedToNode.Id).Value;
					this.userControlNevron.AdjustMapEndPointConnector(rectShape);

				}

			}
			Log.DebugFormat("{0} Redo end", CommandName);
		}
	}
}
