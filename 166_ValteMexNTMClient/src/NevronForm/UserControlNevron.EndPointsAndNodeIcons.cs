/*
 * Manages endpoint sources, their summary controls and node icons inside the diagram control. The
 * endpoint lookups read _mapData.EndPoints, which maps a source node id to its discovered endpoint
 * entries, and turn those entries into NodeData through _mapData.Nodes.ById. AddChildNode and
 * RemoveChildNode keep the RectangleShapes and WinFormControlHostShapes lookups in step with the
 * active layer. The transform handler writes a moved summary control's position back into
 * EndPointData as an offset from its parent node. Several flags guard against re-entry while
 * labels, bounds and bitmaps are being adjusted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using Nevron.Diagram.Shapes;
using Nevron.Diagram.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.NTM.Strings;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Topology.Common;
using DiscoveredNodeEntry = ValteMex.NTM.Data.Models.Discovery.DiscoveredNodeEntry;

namespace ValteMex.NTM.Client.NevronForm {
	public partial class UserControlNevron : UserControl, IMapLayout, IUndoRedo {
		/// <summary>
		/// Sets which node context-menu items are shown or enabled for the current selection,
		/// working from map data rather than from the shapes' own state.
		/// </summary>
		void AdjustNodeContextMenu(List<NRectangleShape> rectangleShapes)
        {
			// The tool and detail items are hidden as soon as any selected shape's node has the
			// IndependentEndPoint role; shape names must parse as node ids.
			nodeDetailsToolStripMenuItem.Visible = toolStripSeparator1.Visible = toolsetToolStripMenuItem.Visible = wintoolsToolStripMenuItem.Visible =
				customToolsToolStripMenuItem.Visible = toolStripSeparator6.Visible = !rectangleShapes.Any(n => _mapData.Nodes.FirstOrDefault(node => node.Id == int.Parse(n.Name))?.DiscoveryResult.Roles.Contains(NodeRole.IndependentEndPoint) == true);

			// These items stay enabled only while fewer than two 2D shapes are selected, so a
			// multi-selection greys them out.
			nodeDetailsToolStripMenuItem.Enabled = toolsetToolStripMenuItem.Enabled = wintoolsToolStripMenuItem.Enabled =
				customToolsToolStripMenuItem.Enabled = nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D).Count is var multiSelect && multiSelect < 2;
			var roles = new List<NodeRole>();
			foreach (NRectangleShape shape in rectangleShapes) {
				var node = shape.NodeData().DiscoveryResult;
				if (node.PrimaryRole.HasValue) {
					roles.Add(node.PrimaryRole.Value);
				} else if (node.Roles.Any()) { 
					roles.Add(node.Roles.First());
				}
			}

			bool multiMapEndpointNodeSelected = false;
			// Summarize is offered for a shape that is a key in EndPoints but has no summary
			// control yet, or for one that has a control while some of its endpoints are still
			// shown unsummarized on the map.
			foreach (NRectangleShape shape in rectangleShapes) {
				UserControls.MapEndPoint.MapEndPoint mapEndPoint = shape.MapEndPoint();
				int node = shape.NodeData().Id;
				if (!_mapData.EndPoints.ContainsKey(node) || mapEndPoint is not null)
                {
					if (mapEndPoint is null)
						continue;
					if (!_mapData.Nodes.Where(i => !i.IsSummarized).Intersect(EndPointsByNodeId(node) ?? new List<NodeData>()).Any())
						continue;
				}
				multiMapEndpointNodeSelected = true;
				break;
			}
			summarizetoolStripMenuItem.Visible = multiMapEndpointNodeSelected;
			// Unsummarize only needs one selected shape that already carries a summary control.
			unSummarizeToolStripMenuItem.Visible = rectangleShapes.Any(shape => shape.MapEndPoint() is not null);
			multiMapEndpointNodeSelected = false;

			// Move-to-summarize is offered when a selected node is listed as an endpoint of some
			// source, and that source either already has summarized endpoints or has a summary
			// control.
			foreach (var x in rectangleShapes.Select(x => x.NodeData()).ToList()) {
				var endPoint =
					_mapData.EndPoints.FirstOrDefault(value => value.Value.Contains(x.DiscoveryResult));
				if (endPoint.IsNull()) {
					continue;
				}
				List<NodeData> endpoint = EndPointsByNodeId(endPoint.Key);
				RectangleShapes.TryGetValue(endPoint.Key, out NRectangleShape endPointRectangle);
				bool CanBeShownOption = endpoint != null && endpoint.Any(x => x.IsSummarized);

				if ((endpoint!=null && CanBeShownOption) || (endPointRectangle is not null && endPointRectangle.MapEndPoint() is not null && !CanBeShownOption)) {
					multiMapEndpointNodeSelected = true;
					break;
				}

			}
			moveToSummarizeToolStripMenuItem.Visible = multiMapEndpointNodeSelected;
		}

		/// <summary>
		/// Sets the _isMapOpening flag; pair each call with ResumeOffsetCalculation, which clears
		/// it.
		/// </summary>
		public void SuspendOffsetCalculation() {
			_isMapOpening = true;
		}

		public void EnableDisablePasteMenuItem(bool enable)
		{
			tPasteStripMenuItem.Enabled = enable;
		}

		public void ResumeOffsetCalculation() {
			_isMapOpening = false;
		}

		/// <summary>
		/// Treats a shadow style on the label's owning node shape as the sign that the node is
		/// selected.
		/// </summary>
		bool IsParentShapeSelected(NTextShape node) {
			return node.NodeShape().Style.ShadowStyle != null;
		}

		/// <summary>
		/// Never returns null: an unknown source yields an empty list, and entries whose NodeID has
		/// no NodeData in the map are dropped.
		/// </summary>
		public List<NodeData> EndPointsByNodeId(Int32 sourceNodeId) {
			_mapData.EndPoints.TryGetValue(sourceNodeId, out var endPoints);
			if (endPoints == null) {
				return new List<NodeData>();
			}
			var nodes = new List<NodeData>();
			foreach (var endPoint in endPoints) {
				if (_mapData.Nodes.ById.TryGetValue(endPoint.NodeID, out var node)) {
					nodes.Add(node);
				}
			}

			return nodes;
		}

		/// <summary>
		/// Same lookup as EndPointsByNodeId, keeping only endpoints whose NodeData is marked
		/// summarized.
		/// </summary>
		public List<NodeData> SummarizedEndPointsByNodeId(Int32 sourceNodeId) {
			_mapData.EndPoints.TryGetValue(sourceNodeId, out var endPoints);
			if (endPoints == null) {
				return new List<NodeData>();
			}
			var nodes = new List<NodeData>();
			foreach (var endPoint in endPoints) {
				if (_mapData.Nodes.ById.TryGetValue(endPoint.NodeID, out var node) && node.IsSummarized) {
					nodes.Add(node);
				}
			}

			return nodes;
		}

		/// <summary>
		/// Linear scan over all sources that returns the first source listing this endpoint id, or
		/// null if none does; with several matches the dictionary's enumeration order decides.
		/// </summary>
		public int? SourceIdByEndpointId(Int32 endPointNodeId)
		{
			foreach (KeyValuePair<int, List<DiscoveredNodeEntry>> endPoint in _mapData.EndPoints)
			{
				var FindEndPoint = endPoint.Value.Any(i => i.NodeID == endPointNodeId);
				if (FindEndPoint)
					return endPoint.Key;
			}
			return null;
		}

		/// <summary>
		/// Rebuilds summary controls from the stored endpoint shapes, matching each to a node shape
		/// whose name equals its EndPointDataId.
		/// </summary>
		public void AddMapEndPointShapes() {
			if (_mapData.EndPointShapes.IsEmpty())
				return;

			var nRectangleShapes = RectangleShapes.Values.ToList();

			foreach (var endPoint in _mapData.EndPointShapes) {
				NRectangleShape nodeShape =
					nRectangleShapes.FirstOrDefault(node => node.Name == endPoint.EndPointDataId.ToString());
				if (nodeShape is not null) {
					var node = nodeShape.NodeData();
					var summarieInNodes = EndPointsByNodeId(node.Id);
					
					if (summarieInNodes != null)
					{
						// Keeps only summarized endpoints, and keeps any of them only when the
						// source node itself is in the map's node list.
						summarieInNodes = summarieInNodes.Where(p => p.IsSummarized && _mapData.Nodes.Contains(node)).ToList();
						MapEndPointHelper.AddSummaryControlWithEndPoints(nodeShape, summarieInNodes, this, NodesDrapDropManager, null, endPoint);
					}
				}
			}
		}

		/// <summary>
		/// A rectangle is keyed by its name parsed as a node id, and a control host by its
		/// control's connected node id; assigning through the indexer means a later shape with the
		/// same id replaces the earlier entry.
		/// </summary>
		public void AddChildNode(INNode child) {
			if (child is NRectangleShape node) {
				RectangleShapes[Int32.Parse(node.Name)] = node;
			}
			else if (child is NWinFormControlHostShape nodeWin) {
				WinFormControlHostShapes[((UserControls.MapEndPoint.MapEndPoint)nodeWin.Control).ConnectedToNode.Id] = nodeWin;
			}
			NDrawDocument.ActiveLayer.AddChild(child);
		}

		/// <summary>
		/// Mirrors AddChildNode, so the name must parse the same way or the removal throws before
		/// the shape leaves the layer.
		/// </summary>
		public void RemoveChildNode(INNode child) {
			if (child is NRectangleShape node) {
				RectangleShapes.Remove(Int32.Parse(node.Name));
			}
			else if (child is NWinFormControlHostShape nodeWin) {
				WinFormControlHostShapes.Remove(((UserControls.MapEndPoint.MapEndPoint)nodeWin.Control).ConnectedToNode.Id);
			}
			NDrawDocument.ActiveLayer.RemoveChild(child);
		}

		private void EventSinkServiceOnNodeTransformChanged(NNodeEventArgs args) {
			// During undo only the inward port is re-centred to half the node height; every other
			// adjustment below is skipped.
			if (IsUndoInProgress && args.Node is NRectangleShape shape && shape.Ports.DefaultInwardPort != null) {
				shape.Ports.DefaultInwardPort.Offset = new NSizeF(0, shape.Bounds.Height / 2);
			}
			if (IsUndoInProgress) {
				return;
			}

			// A label whose node is selected is repositioned with its node; the flag blocks the
			// transform events that AdjustLabelPostion raises from recursing, and it is cleared
			// afterwards.
			if (args.Node is NTextShape && IsParentShapeSelected(args.Node as NTextShape)) {
				if (!_supressTransformChanged) {
					_supressTransformChanged = true;
					AdjustLabelPostion((args.Node as NTextShape).NodeShape());
				}
				_supressTransformChanged = false;
				return;
			}

			// Any other label move counts as a user drag: the nearest edge is recorded unless
			// suppressed, then the offset is stored.
			if (args.Node is NTextShape && !SupressLabelMoving) {
				var textShape = args.Node as NTextShape;

				if (!SuppressSetLableOffset)
					textShape.NodeShape().NodeData().Label.NearestCenterOfEdge = GetTheNearestEdge(textShape, textShape.NodeShape());
				SetTextShapeOffset(args.Node as NTextShape, false);
			}

			// A moved summary control finds its node through Tag and stores its location as an
			// offset, e.g. control at (160,40) and node at (100,50) give (60,-10), plus its size.
			if (args.Node is NWinFormControlHostShape)
			{
				NWinFormControlHostShape Node = args.Node as NWinFormControlHostShape;
				NRectangleShape Parent = Node.Tag as NRectangleShape;
				AdjustMapEndPointConnector(Parent);
				Parent.MapEndPoint().EndPointData.Location = new PointF(Node.Location.X - Parent.Location.X, Node.Location.Y - Parent.Location.Y);
				Parent.MapEndPoint().EndPointData.Size = Node.Bounds.Size.ToSizeF();
				
			}
			

			if (args.Node is NRectangleShape nodeShape) {
				// SupressLabelMoving stops the label moves triggered here from being handled as
				// user drags in the branch above.
				SupressLabelMoving = true;
				AdjustLabelPostion(nodeShape);
				SupressLabelMoving = false;
				UserControls.MapEndPoint.MapEndPoint MapEndpoint = nodeShape.MapEndPoint();
				if (MapEndpoint != null)
				{
					AdjustMapEndPointConnector(nodeShape);
					// After a node moves, its summary control's location is stored again relative
					// to the node's new position.
					MapEndpoint.EndPointData.Location = new PointF((MapEndpoint.GetControlInNevronWrapper.Location.X - nodeShape.Location.X), (MapEndpoint.GetControlInNevronWrapper.Location.Y - nodeShape.Location.Y));
				}
				
			}

			// Every handled transform ends by refitting the view to the content.
			FitToContentToolStripMenuItemClick();
		}
		
		/// <summary>
		/// Does nothing unless the node has a summary connector whose end plug is attached to a
		/// polygon shape.
		/// </summary>
		public void AdjustMapEndPointConnector(NRectangleShape nodeShape)
		{
			var connector = nodeShape.MapEndPointConnector();
			if (connector is null)
			{
				return;
			}
			if ((connector.EndPlug.InwardPort).Shape is not NPolygonShape MapendpointControlshape)
				return;

			// The position change is wrapped in BeginInit and EndInit so the document treats it as
			// one batched update.
			NDrawDocument.BeginInit();
			MapEndPointHelper.SetConnectorEndPointPosition(nodeShape.MapEndPoint().GetControlInNevronWrapper, nodeShape, MapendpointControlshape);
			NDrawDocument.EndInit();
		}

		/// <summary>
		/// _isNodesBoundsChangedSuspended blocks re-entry while the node size is being written; it
		/// is cleared on every path out of this method.
		/// </summary>
		internal bool SetNodeImageCustomSize(NRectangleShape nodeShape) {

			if (_isNodesBoundsChangedSuspended || nodeShape == null || IsUndoInProgress) {
				return false;
			}
			_isNodesBoundsChangedSuspended = true;
			NodeData currentNodeData;
			if ((currentNodeData = nodeShape.NodeData()) != null) {
				NodeData node = nodeShape.NodeData();
				if (node != null) {
					// Bounds are rounded up, so 31.2 by 40.0 is stored as 32 by 40.
					var width = (float) Math.Ceiling(nodeShape.Bounds.Size.Width);
					var height = (float)Math.Ceiling(nodeShape.Bounds.Size.Height);
					node.Size = new SizeF(width, height);
					_isNodesBoundsChangedSuspended = false;
					// The neighbour variant of the icon is requested only for a selected node that
					// has fewer attached connections than its discovery result involves.
					return UpdateNodeIcon(node, nodeShape, node.AttachedConnections < node.DiscoveryResult.InvolvedConnectionsCount && IsNodeSelected(nodeShape));
				}
			}
			_isNodesBoundsChangedSuspended = false;
			return false;
		}

		/// <summary>
		/// Returns true only when the fill bitmap was actually replaced; it returns false while
		/// bounds changes are suppressed or the map has no nodes.
		/// </summary>
		public bool UpdateNodeIcon(NodeData nodeData, NRectangleShape nodeShape, bool hasNeighbours = false, bool hovered = false) {
			if (_suppressNodeBoundsChanged || !_mapData.Nodes.Any()) {
				return false;
			}
			var bitmap = (Bitmap) IconManager.Instance.GetIcon(nodeData, hasNeighbours, hovered);
			var currentFillStyle = nodeShape.Style.FillStyle;
			// Bitmaps are compared by reference, so an icon equal to the current fill leaves the
			// shape untouched.
			if (currentFillStyle is NImageFillStyle && (nodeShape.Style.FillStyle as NImageFillStyle).Bitmap == bitmap) {
				_isNodesBoundsChangedSuspended = false;
				return false;
			}
			// History is paused and _isBitmapChanging is set while the fill and port offset
			// change, so this is not recorded as a user edit.
			HistoryService.Pause();
			_isBitmapChanging = true;
			if (nodeShape.Ports.DefaultInwardPort != null) {
				nodeShape.Ports.DefaultInwardPort.Offset = new NSizeF(0, nodeShape.Bounds.Height / 2);
			}
			nodeShape.Style.FillStyle = new NImageFillStyle(bitmap);
			_isBitmapChanging = false;
			HistoryService.Resume();
			// Copies the size onto the map's entry with the same id, which keeps it in step when
			// nodeData is a separate object.
			var data = _mapData.Nodes.FirstOrDefault(x => x.Id == nodeData.Id);
			if (data != null)
				data.Size = nodeData.Size;
			return true;
		}
	};
}
