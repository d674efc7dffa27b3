/*
 * Handles the events of the Nevron drawing view that this user control hosts, and keeps the
 * underlying map model, undo history and UI in step with what the user does on the diagram.
 * Selection runs in two stages: EventSinkServiceNodeSelecting sets _selectionStarted, and
 * EventSinkServiceOnMultiSelectionEnded applies the selected styling and clears the flag again.
 * Purely visual changes are wrapped in HistoryService.Pause/Resume so that they never become undo
 * entries. The connector tool opens a history transaction when it is activated, and its
 * deactivation either rolls that transaction back or replaces it with a CustomConnectionCommand.
 * The map file is locked while it is in use and unlocked on disposal or when the path changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Linq;
using Nevron.Collections;
using Nevron.Diagram;
using Nevron.Diagram.Shapes;
using Nevron.Diagram.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;
using Nevron.UI.WinForm.Controls;
using ValteMex.Logging;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Client.NevronLayout;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.NTM.Strings;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Alerting;
using Resources = ValteMex.NTM.Client.Properties.Resources;

namespace ValteMex.NTM.Client.NevronForm
{
	public partial class UserControlNevron : UserControl, IMapLayout, IUndoRedo
	{
		#region Public methods
		
		/// <summary>
		/// Turns a label's current position into an offset from the edge of its node named by
		/// NearestCenterOfEdge, and stores it in nodeData.Label.Offset. While the map is opening,
		/// when the text shape is null or when SuppressSetLableOffset is set, the method does
		/// nothing unless updateAnyWay forces it.
		/// </summary>
		internal void SetTextShapeOffset(NTextShape textShape, bool updateAnyWay = false)
		{
			if (_isMapOpening || textShape == null || SuppressSetLableOffset)
			{
				if (!updateAnyWay)
				{
					return;
				}
			}

			// The text shape's Tag must be an object[] holding both the NodeData and the node's
			// NRectangleShape. If either one is missing, the method leaves the offset unchanged.
			var nTags = textShape.Tag as object[];
			if (nTags == null)
			{
				return;
			}

			var nodeData = (NodeData) nTags.FirstOrDefault(x => x is NodeData);
			var nodeShape = (NRectangleShape) nTags.FirstOrDefault(x => x is NRectangleShape);

			if (nodeData == null || nodeShape == null)
			{
				return;
			}

			// set Offset relatively to the left top corner of node shape
			float offsetX = 0;
			float offsetY = 0;
            float topOfLabelUnderNode = 0;


            //if position of the text is centered then change the offset accordingly
            switch (nodeData.Label.NearestCenterOfEdge)
            {
                // Bottom: X is the difference between the horizontal centres, and Y is the gap
                // from the node's bottom edge to the label's top. For example, a node at (100,100)
                // sized 40x40 and a label at (110,150) sized 20x10 give offsetX = 120-120 = 0,
                // offsetY = 150-140 = 10 and topOfLabelUnderNode = 155-120 = 35.
                case LabelNearestCenterOfEdge.Bottom:
                    offsetX = textShape.Location.X + textShape.Width / 2 -
                              (nodeShape.Location.X + nodeShape.Width / 2);
                    offsetY = textShape.Location.Y - (nodeShape.Location.Y + nodeShape.Height);
                    topOfLabelUnderNode = textShape.Location.Y + textShape.Height / 2 - (nodeShape.Location.Y + nodeShape.Height / 2);                   
                    break;
                // Right: X runs from the node's left edge to the label's right edge, and Y is the
                // difference between the vertical centres. topOfLabelUnderNode gets the same value
                // as offsetY here.
                case LabelNearestCenterOfEdge.Right:
                    offsetX = textShape.Location.X + textShape.Width - nodeShape.Location.X;
                    offsetY = textShape.Location.Y + textShape.Height / 2 - (nodeShape.Location.Y  + nodeShape.Height / 2);
                    topOfLabelUnderNode = textShape.Location.Y + textShape.Height / 2 - (nodeShape.Location.Y + nodeShape.Height / 2);                    
                    break;
                case LabelNearestCenterOfEdge.Left:
                    // Left: X is the gap from the node's right edge to the label's left edge, and
                    // Y is the difference between the vertical centres. As with Right,
                    // topOfLabelUnderNode equals offsetY.
                    offsetX = textShape.Location.X - (nodeShape.Location.X + nodeShape.Width);
                    offsetY = textShape.Location.Y + textShape.Height / 2 - (nodeShape.Location.Y + nodeShape.Height / 2);
                    topOfLabelUnderNode = textShape.Location.Y + textShape.Height / 2 - (nodeShape.Location.Y + nodeShape.Height / 2);                   
                    break;
                // Top: Y is the gap from the label's bottom to the node's top, and it is positive
                // when the label sits above the node. A NearestCenterOfEdge value matching no case
                // leaves all three values at 0, so the method falls through and stores (0,0).
                case LabelNearestCenterOfEdge.Top:
                    offsetX = textShape.Location.X + textShape.Width / 2 - (nodeShape.Location.X + nodeShape.Width / 2);
                    offsetY = nodeShape.Location.Y - (textShape.Location.Y + textShape.Height);
                    topOfLabelUnderNode = nodeShape.Location.Y + nodeShape.Height/2 - (textShape.Location.Y + textShape.Height/2);
                    break;
            }
            // Snaps Top and Bottom labels to the horizontal centre when the centres are within 20
            // units, keeping only the vertical gap. In the Bottom example above, offsetX is 0, so
            // the offset becomes (0,10) and AdjustLabelPostion moves the label onto it.
            if (Math.Abs(offsetX) <= 20f)
            {
                if (nodeData.Label.NearestCenterOfEdge == LabelNearestCenterOfEdge.Top ||
                    nodeData.Label.NearestCenterOfEdge == LabelNearestCenterOfEdge.Bottom)
                {
                    nodeData.Label.Offset = new PointF(0, offsetY); // set the new offset for label in network map
                    // move label to the new position of the map
                    AdjustLabelPostion(textShape.NodeShape());
                    return;
                }
            }
            // Snaps Left and Right labels to the vertical centre when the centres are within 20
            // units. offsetY equals topOfLabelUnderNode for these edges, so the stored Y becomes 0
            // and the label is then moved into place.
            if (Math.Abs(topOfLabelUnderNode) <= 20f)
            {
                if (nodeData.Label.NearestCenterOfEdge ==LabelNearestCenterOfEdge.Right ||
                    nodeData.Label.NearestCenterOfEdge == LabelNearestCenterOfEdge.Left)
                {
                    nodeData.Label.Offset = new PointF(offsetX, offsetY - topOfLabelUnderNode); // set the new offset for label in network map
                    // move label to the new position of the map
                    AdjustLabelPostion(textShape.NodeShape());
                    return;
                }
            }
            // No snap applied, so the raw offset is stored and the label is not repositioned; it
            // stays where it was dropped.
            nodeData.Label.Offset = new PointF(offsetX, offsetY); // set the new offset for label in network map
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Re-applies custom image sizes to node shapes and refreshes endpoint icons after an icon
		/// rule changes. History is paused around the loop so that this visual refresh never
		/// appears as an undo step.
		/// </summary>
		private void InstanceOnRuleIconChanged(object sender, IconRuleChangedEventArgs args)
        {
            HistoryService.Pause();
            
            foreach (var shape in RectangleShapes.Select(i => i.Value))
            {
                if (shape.NodeData() != null)
                {
                    SetNodeImageCustomSize(shape);
                }

                var endPoint = shape.MapEndPoint();
                if (endPoint != null)
                {
                    endPoint.UpdateIcons();
                    // After the icons are updated, the endpoint is assigned again as the wrapper's
                    // hosted control.
                    endPoint.GetControlInNevronWrapper.Control = endPoint;

                }
            }
            HistoryService.Resume();
        }

        private void EventSinkServiceOnNodeDragOver(NNodeDragEventArgs args)
		{
			// Marking the drag-over as both handled and processed means the view's own drag-over
			// handling does not act on it.
			args.Handled = true;
			args.Processed = true;
		}

		private void OnDisposed(object sender, EventArgs eventArgs)
		{
            // Unsubscribes from the IconManager singleton so it stops calling into this disposed
            // control, then saves the icon configuration and releases the lock on the current map
            // file, if one exists.
            IconManager.Instance.IconRuleChanged -= InstanceOnRuleIconChanged;
            IconManager.Instance.SaveConfiguration(ConfigsLocationHolder.IconsConfigFilePath);
		    if (MapEntity != null)
		    {
                FileLockHelper.Unlock(MapEntity.MapPath);
            }            
        }

        private void ProcessMapPathChanging(string oldPath, string newPath)
        {
            // The old path is unlocked only when it differs from the new one, ignoring case. The
            // new path is locked in every case, including when the path is unchanged.
            if (String.Compare(oldPath, newPath, StringComparison.InvariantCultureIgnoreCase) != 0)//not equal
            {
                FileLockHelper.Unlock(oldPath);
            }
            FileLockHelper.Lock(newPath);
        }

        private void NDrawingViewOnToolActivated(object sender, EventArgs eventArgs)
		{
			if (connectorTool.Enabled) 
			{
                // Opens the history transaction for the connection about to be drawn.
                // NDrawingViewOnToolDeactivated must later commit it or roll it back.
                HistoryService.StartTransaction(CustomConnectionCommand.Name);
			    ConnectorToolActivated = true;			    
			}
		}

		private void NDrawingViewOnToolDeactivated(object sender, EventArgs eventArgs)
		{
			if (connectorTool.Enabled) 
			{
                // Rolls the transaction back when nothing is selected, or when the selection is
                // not a line shape, so that an aborted drag leaves no history.
                ConnectorToolActivated = false;
                // transaction has not started, so ignore the Tool activation, return
                if (nDrawingView.Selection.NodesCount == 0)
                {
                    HistoryService.Rollback();
                    return;
                }

                var firstTempNode = nDrawingView.Selection.FirstNode;
                var newConnection = firstTempNode as NLineShape;
                if (newConnection == null)
                {
                    HistoryService.Rollback();
                    return;
                }

                var fromShape = newConnection.FromShape as NRectangleShape;
                var toShape = newConnection.ToShape as NRectangleShape;

                // A line with a missing end, or one that starts and ends on the same rectangle, is
                // rolled back and force-removed. History is paused during the removal so the
                // removal itself is not recorded.
                if (fromShape == null || toShape == null || (fromShape != null && toShape != null && fromShape == toShape))
                {
                    HistoryService.Rollback();
                    HistoryService.Pause();
                    mapEntityManager.ForceRemoveCustomLine(newConnection);
                    HistoryService.Resume();                       

                    return;
                }

                nDrawingView.Selection.DeselectAll();                

                // Shape form events stay disabled only while AddCustomConnectionToMap runs.
                // errorMessage is filled through the ref parameter when the method returns null.
                DisableShapeFormEvents();
                var errorMessage = string.Empty;
                var customConnectionData = mapEntityManager.AddCustomConnectionToMap(firstTempNode, ref errorMessage);
                
                EnableShapeFormEvents();

                if (customConnectionData != null)
				{
                    mapEntityManager.AddCustomConnToDb(customConnectionData);
                    // Nevron's commit may push its own undo entry. Comparing the counts removes
                    // only an entry this commit added, never an older one, because the undo step
                    // is supplied instead by the dummy transaction and the
                    // CustomConnectionCommand.
                    var initialCount = this.HistoryService.UndoStack.Count;
                    HistoryService.Commit();
                    if (initialCount < this.HistoryService.UndoStack.Count)
                    {
                        this.HistoryService.UndoStack.RemoveAt(this.HistoryService.UndoStack.Count - 1);
                    }

                    this.NotifyAddCustomConnection(customConnectionData);

                    // clear undo/redo history and add custom connection at the end of the stack
                    AddDummyTransaction(CustomConnectionCommand.Name);
                    UndoRedoManager.AddCommand(new CustomConnectionCommand(this._mapData, customConnectionData, this, mapEntityManager, newConnection, newConnection.StartPlug.InwardPort, newConnection.EndPlug.InwardPort));

                    // Update UndoRedo button states ( enabled/disabled)
                    this.UpdateUndoRedoButtons();

                    HistoryService.Pause();
                    // Re-routes every displayed edge between the two shapes, in either direction,
                    // so the new connection fits in with any existing ones. History is paused so
                    // the re-routing is not recorded.
                    FixLinksForNodes(
                        DisplayedEdges.Where(
                                e =>
                                    (e.FromShape == fromShape && e.ToShape == toShape) ||
                                    (e.FromShape == toShape && e.ToShape == fromShape))
                            .ToList());
                    HistoryService.Resume();
                    RecalculateEndpoints();
                }
                else
					{
                    // On failure, the transaction is committed and the top undo entry is removed
                    // whenever the stack is not empty. A warning box is then shown only if
                    // AddCustomConnectionToMap supplied a message.
                    HistoryService.Commit();
                    if (this.HistoryService.UndoStack.Count > 0)
                    {
                        this.HistoryService.UndoStack.RemoveAt(this.HistoryService.UndoStack.Count - 1);
                    }
					if (!String.IsNullOrEmpty(errorMessage))
					{
						MessageBox.Show(errorMessage, Resources.LSGUICODE_YP0_50, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}					
				}				
			}        
        }
        /// <summary>
        /// Pushes onto the Nevron undo stack an NTransaction that carries only a description and
        /// records no changes.
        /// </summary>
        internal void AddDummyTransaction(string description)
        {
            this.HistoryService.UndoStack.Add(new NTransaction(description));
        }

		/// <summary>
		/// Checks if node is already invisible (summarized) on nevron map.
		/// </summary>
		/// <param name="nodeId"></param>
		/// <param name="nodeName"></param>
		/// <returns></returns>
		internal bool NodeSummarizedOnMap(int nodeId, ref string nodeName)
		{
			// Matches only nodes that have the given id and are summarized. nodeName is filled
			// with the display name only when the caller passed null or an empty string, so a
			// supplied name is kept.
			var node = MapEntity.Nodes.FirstOrDefault(i => i.Id == nodeId && i.IsSummarized);
			if (node != null)
			{
				if (string.IsNullOrEmpty(nodeName))
					nodeName = node.DiscoveryResult.DisplayName;

				return true;
			}
			return false;
		}

		internal bool CheckIfManualConnectionDoesntContainSummarizedNodes(int id1, int id2, ref string message)
		{
			// Copying the event to a local makes the null check and the call use the same
			// delegate. With no subscriber the connection is allowed, and a subscriber can veto it
			// and set message through ref.
			var handler = OnManualConnectionAdding;
			return (handler == null || handler(id1, id2, ref message));
		}
		#endregion

		#region IMapLayout

		public IDrawingComponent GetDrawingComponent()
		{
		    // Without a document there is nothing to wrap, so the method throws. Otherwise it
		    // returns a new NevronComponent around the view and this control.
		    if (nDrawingView.Document == null)
		    {
                throw new ArgumentNullException("ArgumentNullException: nDrawingView.Document is empty");
            }
            return new NevronComponent(nDrawingView,this);
		}
	    #endregion
		
        #region Private methods

        private void NDrawingViewOnPropertyChanged(NNodePropertyEventArgs args)
        {
            // Only panning (ViewportOrigin) and scaling change the visible zoom, so other property
            // changes are ignored.
            if (args.PropertyName == "ViewportOrigin" || args.PropertyName == "ScaleX" ||
                args.PropertyName == "ScaleY")
            {
                UpdateZoomValue();
            }
        }

        private void NDrawDocumentOnAttributePropertyChanged(NNodeAttributePropertyEventArgs args)
        {
            if (args.PropertyName == "MapLayout" || args.PropertyName == "FillStyle")
            {
                // Sets the menu text according to whether the background is an image fill laid out
                // as Box, so the item reflects the current fit state.
                var style = NDrawDocument.BackgroundStyle.FillStyle;
                if (style is NImageFillStyle &&
                    (style as NImageFillStyle).TextureMappingStyle.MapLayout == MapLayout.Box)
                {
                    fitBackgroundToScreenToolStripMenuItem.Text = Resources.LSGUICODE_YP0_37;
                }
                else
                {
                    fitBackgroundToScreenToolStripMenuItem.Text = Resources.LSGUICODE_YP0_36;
                }
            }
        }

        private void NDrawDocumentKeyDown(NNodeKeyEventArgs args)
		{
            // Ctrl+Z undoes and Ctrl+Y redoes. Ctrl with the numeric keypad plus or minus
            // (Keys.Add and Keys.Subtract) zooms in or out.
            if (args.Control && args.KeyCode == Keys.Z)
            {
                Undo();
            }
            else if (args.Control && args.KeyCode == Keys.Y)
            {
                Redo();
            }
            else if (args.Control && args.KeyCode == Keys.Add)
            {
                ZoomIn();
            }
            else if (args.Control && args.KeyCode == Keys.Subtract)
            {
                ZoomOut();
            }          
        }

        public bool IsNodeSelected(NRectangleShape shape)
		{
		    // Selection is read from the shape's stroke style: a node counts as selected when its
		    // stroke style matches _selectedStyle.
		    return shape.Style.StrokeStyle == _selectedStyle;
		}

		internal void EventSinkServiceOnMultiSelectionEnded(object sender, EventArgs args)
		{
            HistoryService.Pause();

			var shape2DList = nDrawingView.Selection.Nodes.OfType<NRectangleShape>().ToList(); 
            // A selection finished with the right mouse button first adapts the node context menu
            // to the selected shapes. The flag is then reset.
            if (_wasRightMouseUp)
            {
                AdjustNodeContextMenu(shape2DList);
                _wasRightMouseUp = false;
            }
            // This is true only when none of the selected rectangles maps to a node with the
            // NetworkSegment role. Each selected rectangle's Name must parse as an integer node
            // id, or int.Parse throws.
            var currentShapeIsNetwork = !nDrawingView.Selection.Nodes.Filter(Nevron.Diagram.Filters.NFilters.Shape2D)
                .OfType<NRectangleShape>().Any(n => _mapData.Nodes.FirstOrDefault(node => node.Id == int.Parse(n.Name)) != null && _mapData.Nodes.FirstOrDefault(node => node.Id == int.Parse(n.Name)).DiscoveryResult.Roles.Contains(NodeRole.NetworkSegment));
			foreach (var shape in shape2DList)
		    {
		        shape.Style.StrokeStyle = _selectedStyle;
                shape.Style.ShadowStyle = _selectedShadowStyle;
                TriggerNeighboursMoveOptions(shape, true);

                if (shape.LabelConnector() != null)
                {
                    shape.LabelConnector().Visible = true;
                }

		        var nodeData = shape.NodeData();
		        // The last argument tells UpdateNodeIcon whether the node has fewer attached
		        // connections than its discovery result involves.
		        UpdateNodeIcon(nodeData, shape, nodeData.AttachedConnections < nodeData.DiscoveryResult.InvolvedConnectionsCount);
            }
            foreach (var i in nDrawingView.Selection.Nodes.OfType<NTextShape>())
            {
                i.LabelConnector().Visible = true;
            }
			// selecting shapes started calling on EventSinkServiceOnNodeSelecting 
			// and finished by EventSinkServiceOnMultiSelectionEnded, so press flag is down now
			_selectionStarted = false;

            // Details are shown only when exactly one rectangle is selected and it is not a
            // network segment. In every other case the details are cleared.
            if ((shape2DList.Count == 1) & currentShapeIsNetwork)
            {
                // Get last selected shape
                ShowNodeDetails(false, null);
            }
            else
            {
                ClearNodeDetails();
            }
            // When only edges are selected, the method returns early, so their protection is left
            // unchanged.
            if (nDrawingView.Selection.Nodes.Filter(Nevron.Diagram.Filters.NFilters.Shape2D).OfType<NRectangleShape>().FirstOrDefault() == null)//only lines are selected
            {
                HistoryService.Resume();
                return;
            }
            // Tagged edges in a selection that includes nodes cannot be moved but keep their
            // editable endpoints, so dragging the nodes carries the edges along.
            foreach (var i in nDrawingView.Selection.Nodes.Filter(Nevron.Diagram.Filters.NFilters.Shape1D).OfType<NPathShape>().Where(x => x.Tag != null))
            {
                i.Protection = new NAbilities
                {
                    MoveX = false,
                    MoveY = false,
                    ChangeStartPoint = true,
                    ChangeEndPoint = true,
                    InplaceEdit = true
                };
            }

            HistoryService.Resume();

        }

        /// <summary>
        /// Restores the unselected stroke style and removes the shadow on each given shape, without
        /// touching history or labels.
        /// </summary>
        public void SetDeselectedStyle(List<NRectangleShape> nodeShapes)
		{
		    foreach (var node2D in nodeShapes)
		    {
		        node2D.Style.StrokeStyle = _deselectedStyle;
		        node2D.Style.ShadowStyle = null;
		    }
		}

		internal void EventSinkServiceNodeDeselecting(NNodeCancelEventArgs args)
		{
            if (args.Node == null)
                return;

            HistoryService.Pause();

			var shape2D = args.Node as NRectangleShape;
			if (shape2D != null)
			{
			    // Resets the styling, stops neighbours from moving with this node and hides its
			    // label connector. The icon is refreshed only when the node has fewer attached
			    // connections than involved ones.
			    var node2D = args.Node as NRectangleShape;
			    node2D.Style.StrokeStyle = _deselectedStyle;
			    node2D.Style.ShadowStyle = null;

			    TriggerNeighboursMoveOptions(args.Node as NShape, false);

			    (args.Node as NRectangleShape).LabelConnector().Visible = false;

			    var nodeData = shape2D.NodeData();
			    if (nodeData.AttachedConnections < nodeData.DiscoveryResult.InvolvedConnectionsCount)
			    {
			        UpdateNodeIcon(nodeData, shape2D, false);
			    }
			}
			else if (args.Node is NPathShape shape1D && shape1D.Tag != null)
			{
			    // Tagged edges are locked again when they are deselected. Untagged edges refuse
			    // deselection altogether, through args.Cancel.
			    LockEdge(args.Node as NPathShape);
			}
			else if (args.Node is NPathShape && (args.Node as NPathShape).Tag == null)
			{
			    //  For case when user has selected edge and runs trigger and deselect
			    args.Cancel = true;
			}
			else if (args.Node is NTextShape)
			{
			    (args.Node as NTextShape).LabelConnector().Visible = false;
			}

		    HistoryService.Resume();
		}

		internal void EventSinkServiceNodeSelecting(NNodeCancelEventArgs args)
		{
            // Node will be selected only once due to using of events:
            // EventSinkService_NodeSelecting, EventSinkService_NodeSelected, EventSinkService_MultiSelectionEnded

            // may be selected rectangle
			var shape = args.Node as NRectangleShape;
			if (shape != null)
			{
				// Records the node and the time it started being selected, for use by other
				// handlers.
				lastSelectingNodeTime = DateTime.Now;
				lastSelectingNode = shape;
				
				// A label connector without a source is attached to this shape. History is paused
				// so the attachment is not undoable.
				if (shape.LabelConnector().FromShape == null)
				{
                    HistoryService.Pause();
					shape.LabelConnector().FromShape = args.Node as NRectangleShape;
                    HistoryService.Resume();

                }
			    
                var nodeData = shape.NodeData();
			    if (nodeData.AttachedConnections < nodeData.DiscoveryResult.InvolvedConnectionsCount)
			    {
			        UpdateNodeIcon(nodeData, shape, true);
			    }
                
			}
            
			// selecting shapes has just began, call for all selected and selecting shapes will finish on EventSinkService_MultiSelectionEnded
			_selectionStarted = true;		
		}


		private void EventSinkServiceOnNodeDoubleClick(NNodeViewEventArgs args)
		{
			var shape = args.Node as NRectangleShape;
			if (shape != null)
			{
                // Replaces any selection with just the double-clicked shape. Details open for any
                // node except a network segment, for which they are cleared.
                nDrawingView.Selection.DeselectAll();
                nDrawingView.Selection.ClickSelect(shape);            
			    if (!shape.NodeData().DiscoveryResult.Roles.Contains(NodeRole.NetworkSegment))
			    {
			        ShowNodeDetails(true, shape.NodeData().DiscoveryResult);
			    }
			    else
			    {
			        ClearNodeDetails();
			    }        
			}
		}

		private void EventSinkServiceNodeRemoving(NChildNodeCancelEventArgs args)
		{
			// Rectangles and polygons are governed by AllowRemoveNode and paths by
			// AllowRemoveEdge. Because the path check comes before the general NShape branch,
			// paths use AllowRemoveEdge, and children that are not shapes are never cancelled
			// here.
			if (args.Child is NRectangleShape || args.Child is NPolygonShape)
			{
				args.Cancel = !AllowRemoveNode;
			}
			else if (args.Child is NPathShape)
			{
				args.Cancel = !AllowRemoveEdge;
			}
		    else if (args.Child is NShape)
		    {
		        args.Cancel = !AllowRemoveNode;
		    }
		}

		private void NodeMouseEnter(NNodeViewEventArgs args)
		{
			// Chooses the view's context menu from the element under the mouse. Non-custom edges
			// leave the current menu in place, and a custom connection is remembered in
			// _lastSelectedCustomConnection so its menu can act on it.
			if ((args.HitNode is NRectangleShape) || (args.HitNode is NRectanglePath))
			{
				nDrawingView.ContextMenuStrip = NodeContextMenu;
			}
			else if ((args.Node is NStep2Connector) || (args.HitNode is NLinePath))
            {
                var shapeEdge = args.Node as NDiagramElement;
                if (shapeEdge != null && shapeEdge.Tag != null)
                {
                    var tag = shapeEdge.Tag as EdgeShapeTag;
                    if (tag != null && tag.Edges.Any())
                    {
                        if (tag.Edges[0].ConnectionType == (int)NtmTopologyConnectionType.CustomConnection)
                        {
                            _lastSelectedCustomConnection = shapeEdge;
                            nDrawingView.ContextMenuStrip = CustomConnectionContextMenu;
                            args.Handled = true;
                            return;
                        }
                    }
                }
            }
			else
			{
				// Empty space
				nDrawingView.ContextMenuStrip = MapContextMenu;
			}
		}

		private void LineOnPropertyChanged(NNodePropertyEventArgs args)
		{
			// Only a change of ExpandedSize on a tagged path repositions its edge labels.
			if (args.PropertyName.Equals("ExpandedSize"))
			{
				var shapeLine = (NPathShape) args.Node;
				if (shapeLine.Tag != null)
				{
					mapEntityManager.UpdateEdgeLabelsPosition(shapeLine);
				}
			}
		}

		private void UserControlNevronLoad(object sender, EventArgs e)
		{
			try
			{
				// Switching the skin manager off and on again restarts it for this control. A
				// failure is only logged as a warning and does not stop the load.
				NSkinManager.Instance.Enabled = false;
				NSkinManager.Instance.Enabled = true;
			}
			catch (Exception ex)
			{
				_log.Warn("Error has occurred during restarting UI skin manager.", ex);
			}
		}

		#endregion

		private void CopyStripMenuItemClick(object sender, EventArgs e)
		{
			// Both menu items only raise the matching events and leave the copy and paste work to
			// the subscribers.
			RaiseCopyMenuClick();
		}

		private void PasteStripMenuItemClick(object sender, EventArgs e)
		{
			RaisePasteMenuClick();
		}
		
		private void MapContextMenuOpening(object sender, CancelEventArgs e)
        {
            // Raises OnContextMenuOpening with this control as sender, only when the event has
            // subscribers.
            if (OnContextMenuOpening != null)
            {
                OnContextMenuOpening(this, new EventArgs());
            }
        }
    }
}
