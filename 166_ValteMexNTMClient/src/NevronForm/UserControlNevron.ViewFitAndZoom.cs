/*
 * Handles hover tooltips and highlighting for diagram shapes, adds edges for newly placed nodes,
 * fits and zooms the view on chosen nodes, switches the mouse tools and detaches or reattaches
 * document views. Style changes made for hovering or highlighting run while HistoryService is
 * paused, so they are not recorded as undoable steps. The fit methods count the matching shapes:
 * none does nothing or resets the zoom, one zooms to it, and several go through SetViewBounds and
 * then the caller's updateMasterView callback. AttachView re-adds only the views that the last
 * DetachView stored in _views.
 */
namespace ValteMex.NTM.Client.NevronForm
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Nevron.Diagram;
    using Nevron.Diagram.Filters;
    using Nevron.Diagram.Shapes;
    using Nevron.Diagram.WinForm;
    using Nevron.Dom;
    using Nevron.GraphicsCore;

    using ValteMex.Logging;
    using ValteMex.NTM.Client.Helpers;
    using ValteMex.NTM.Client.MapDetails;
    using ValteMex.NTM.Client.NevronLayout;
    using ValteMex.NTM.Client.Properties;
    using ValteMex.NTM.Client.UndoRedo;
    using ValteMex.NTM.Client.UserControls.MapEndPoint;
    using ValteMex.NTM.Data;
    using ValteMex.NTM.Data.Models.Discovery;
    using ValteMex.NTM.Data.Storages;
    using ValteMex.NTM.MapModel.DataAbstractionLayer;
    using ValteMex.NTM.MapModel.Interface;

    using EdgeData = ValteMex.NTM.MapModel.DataAbstractionLayer.EdgeData;
    using MapData = ValteMex.NTM.MapModel.DataAbstractionLayer.MapData;

    public partial class UserControlNevron : UserControl, IMapLayout, IUndoRedo
    {
        /// <summary>
        /// Picks the behaviour by shape type: a rectangle is a node, an ellipse holds an
        /// EtherchannelShapeData, and a path holds an EdgeShapeTag. Nothing happens while a
        /// selection is in progress, and any exception is logged, not rethrown.
        /// </summary>
        internal void NodeShapeMouseEnter(NNodeViewEventArgs args)
        {
            // Only used in the error log message, so the log shows which target was hovered when
            // the failure happened.
            string result = String.Empty;
            try
            {
                if (_selectionStarted)
                {
                    return;
                }

                if (args.Node is NRectangleShape)
                {
                    var rectangle = args.Node as NRectangleShape;
                    // Stored before the node data check, so it is set even for rectangles that
                    // have no node data.
                    lastMouseEnterNode = rectangle;

                    var node = rectangle.NodeData();
                    if (node != null)
                    {
                        if (node.DiscoveryResult != null)
                        {
                            result = string.Format("Target type: {0}; Target details: {1}({2});", "NODE", node.DiscoveryResult.IPAddress, node.DiscoveryResult.SysName);
                        }

                        // Masked nodes get an underlined orange label while hovered.
                        if (node.Masked && rectangle.LabelShape() != null)
                        {
                            HistoryService.Pause();
                            rectangle.LabelShape().Style.TextStyle.FontStyle.Style = FontStyle.Underline;
                            rectangle.LabelShape().Style.TextStyle.FillStyle = new NColorFillStyle(Color.Orange);
                            HistoryService.Resume();
                        }

                        // A new tooltip control is built on each enter, and _nodeToolTip then
                        // refers to the newest one.
                        var toolTipCntrl = new NodeTootip(node, _mapData);
                        _nodeToolTip = new CustomTooltip(toolTipCntrl);
                        TooltipHelper.SetToolTipStyle(_nodeToolTip);
                        _nodeToolTip.Show(TooltipHelper.CalculateTooltipPosition(toolTipCntrl.Size, this));
                        _nodeToolTip.ToolTipText = rectangle.Name;
                    }
                }
                else if (args.Node is NEllipseShape)
                {
                    var ellipse = args.Node as NEllipseShape;
                    HistoryService.Pause();
                    try
                    {

                    var connection = ellipse.Tag as EtherchannelShapeData;
                    // Flattens the edges of every link in the channel and reverses their order.
                    // For example, links A{e1,e2} and B{e3} give e3,e2,e1, so edges[0] is e3.
                    EdgeData[] edges = connection.Links.SelectMany(x => (x.Tag as EdgeShapeTag).Edges).Reverse().ToArray();
                    if (edges != null && edges.Any())
                    {
                        result = string.Format("Target type: {0}; Target details: {1}({2}) - {3}({4});", "Etherchannel", edges[0].SourceNode.DiscoveryResult.IPAddress, edges[0].SourceNode.DiscoveryResult.SysName, edges[0].TargetNode.DiscoveryResult.IPAddress, edges[0].TargetNode.DiscoveryResult.SysName);
                    }

                    // The builder can return null, in which case no tooltip is shown and the
                    // ellipse is not highlighted.
                    var toolTipCntrl = TooltipHelper.BuidFormatedTooltip(edges, this._mapData, this._log, connection);

                    _edgeToolTip = toolTipCntrl == null ? null : new CustomTooltip(toolTipCntrl);
                    if (_edgeToolTip != null)
                    {
                        TooltipHelper.SetToolTipStyle(_edgeToolTip);
                        _edgeToolTip.Show(TooltipHelper.CalculateTooltipPosition(toolTipCntrl.Size, this));
                        _edgeToolTip.ToolTipText = ellipse.Name;
                        // A clone of the stroke style is kept in the tooltip's Tag before the
                        // colour and width are changed, so the pre-highlight values stay
                        // available.
                        _edgeToolTip.Tag = ellipse.Style.StrokeStyle.Clone();
                        HistoryService.Pause();
                        // Labels that are NLogicalLineLabel get their inner border set to the same
                        // highlight colour as the stroke.
                        ellipse.Style.StrokeStyle.Color = Color.FromArgb(51, 153, 255);
                        foreach (var label in ellipse.Labels)
                        {
                            if (label is NLogicalLineLabel)
                            {
                                (label as NLogicalLineLabel).Style.TextStyle.BackplaneStyle.StandardFrameStyle.InnerBorderColor = ellipse.Style.StrokeStyle.Color;
                            }
                        }
                        // The stroke grows by one unit, for example from 2 to 3.
                        ellipse.Style.StrokeStyle.Width = new NLength(ellipse.Style.StrokeStyle.Width.Value + 1);
                        HistoryService.Resume();
                    }
                    }
                    finally
                    {
                        // Runs even if building the tooltip throws, so the history is resumed on
                        // every path through this branch.
                        HistoryService.Resume();
                    }
                }
                else if (args.Node is NPathShape)
                {
                    var path = args.Node as NPathShape;
                    // The path's Tag is expected to be an EdgeShapeTag, and its first edge
                    // supplies the endpoints for the log summary.
                    var edges = (path.Tag as EdgeShapeTag).Edges;
                    if (edges != null && edges.Any())
                    {
                        result = string.Format("Target type: {0}; Target details: {1}({2}) - {3}({4});", "EDGE", edges[0].SourceNode.DiscoveryResult.IPAddress, edges[0].SourceNode.DiscoveryResult.SysName, edges[0].TargetNode.DiscoveryResult.IPAddress, edges[0].TargetNode.DiscoveryResult.SysName);
                    }

                    var toolTipCntrl = TooltipHelper.BuidFormatedTooltip(path, this._mapData, this._log);

                    _edgeToolTip = toolTipCntrl == null ? null : new CustomTooltip(toolTipCntrl);
                    if (_edgeToolTip != null)
                    {   
                        TooltipHelper.SetToolTipStyle(_edgeToolTip);
                        _edgeToolTip.Show(TooltipHelper.CalculateTooltipPosition(toolTipCntrl.Size, this));
                        _edgeToolTip.ToolTipText = path.Name;
                        _edgeToolTip.Tag = path.Style.StrokeStyle.Clone();

                        HistoryService.Pause();
                        path.Style.StrokeStyle.Color = Color.FromArgb(51, 153, 255);
                        foreach (var label in path.Labels)
                        {
                            if (label is NLogicalLineLabel)
                            {
                                (label as NLogicalLineLabel).Style.TextStyle.BackplaneStyle.StandardFrameStyle.InnerBorderColor = path.Style.StrokeStyle.Color;
                            }
                        }
                        path.Style.StrokeStyle.Width = new NLength(path.Style.StrokeStyle.Width.Value + 1);
                        // Removing the handler before adding it keeps it attached only once,
                        // however often the mouse enters the same path.
                        path.MouseLeave -= NodeShapeMouseLeave;
                        path.MouseLeave += NodeShapeMouseLeave;
                        HistoryService.Resume();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the partial summary together with the exception's message and stack trace.
                _log.ErrorFormat("Error during showing of tooltip. {0}"
                    + " Exception message: {1}"
                    + " Exception details: {2}", result, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// True when fewer connections are attached on the map than discovery reported. For
        /// example, 2 attached of 5 involved gives true.
        /// </summary>
        public bool HasHiddenNeighbors(NodeData nodeData)
        {
            return nodeData.AttachedConnections < nodeData.DiscoveryResult.InvolvedConnectionsCount;
        }

        /// <summary>
        /// Passes the work on to mapEntityManager, which returns the created path shapes.
        /// </summary>
        public List<NPathShape> AddEdges(IList<EdgeData> edge, DirectDataAccessorsFactory factory)
        {
            return mapEntityManager.AddEdges(edge, factory);
        }

        private void RunMapDataChangedEvent()
        {
            // The null-conditional call makes this a no-op when nothing is subscribed. Handlers
            // get the current _mapData.
            MapDataChanged?.Invoke(this, new MapDataChangedEventArgs { MapData = _mapData });
        }

        /// <summary>
        /// Adds the node only if no node with the same Id is already in the map data, so duplicates
        /// are skipped.
        /// </summary>
        private void AddNodeDataToMap(NodeData node)
        {
            if (!_mapData.Nodes.Any(n => n.Id == node.Id))
            {
                _mapData.Nodes.Add(node);
            }
        }

        /// <summary>
        /// Opens the map's SQLite file with the password from CredentialsCache. The factory is only
        /// used inside the using block, before the connection is disposed. The optional dictionary
        /// overrides the style type by edge Id, and edges without an entry keep their style.
        /// createdLines wraps each drawn path in an UndoRedoEdge.
        /// </summary>
        public List<EdgeData> AddEdgesForNewNodesOnMap(List<NodeData> newNodeList, out List<UndoRedoEdge> createdLines, Dictionary<int, string> edgesStyleType = null)
        {
            using (var cp = new SQLiteConnectionProvider(_mapData.MapPath, null, () => CredentialsCache.Instance.GetMapPassword(_mapData.MapPath)))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(cp));
                var edges = Controller.MapController.AddEdgesForNewNodes(_mapData, newNodeList, factory);
                if (edgesStyleType != null)
                {
                    foreach (var edge in edges)
                    {
                        string styleType = string.Empty;
                        if (edgesStyleType.TryGetValue(edge.Id, out styleType))
                        {
                            edge.Style.Type = styleType;
                        }
                    }
                }

                createdLines =
                    AddEdges(edges, factory).Select(x => new UndoRedoEdge(x))
                        .ToList();
                return edges;
            }
        }

        /// <summary>
        /// Same query as the overload above, but it only returns the edge data and draws no shapes.
        /// </summary>
        public List<EdgeData> AddEdgesForNewNodesOnMap(List<NodeData> newNodeList)
        {
            using (var cp = new SQLiteConnectionProvider(_mapData.MapPath, null, () => CredentialsCache.Instance.GetMapPassword(_mapData.MapPath)))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(cp));
                return Controller.MapController.AddEdgesForNewNodes(_mapData, newNodeList, factory);
            }
        }

        /// <summary>
        /// Selects rectangles whose node data is in the list. One match zooms to 1 at its location,
        /// and two or more fit the band to all of them and then refresh the master view.
        /// </summary>
        public void FitNodeToView(List<NodeData> nodes, NViewportBand band, Action updateMasterView)
        {
            HistoryService.Pause();
            var shapesToFit =
                RectangleShapes.Where(
                    displayNode =>
                        nodes.Contains(displayNode.Value.NodeData()))
                    .Select(displayNode => displayNode.Value)
                    .ToList();

            switch (shapesToFit.Count())
            {
                case 0:
                    break;
                case 1:
                    Zoom(1, shapesToFit.First().Location);
                    break;
                default:
                    SetViewBounds(shapesToFit, band);
                    updateMasterView();
                    break;
            }

            HistoryService.Resume();
        }

        /// <summary>
        /// Highlights endpoint hosts and node rectangles that match the given nodes and removes the
        /// highlight from the rest, then fits the view to what matched. The style changes happen
        /// between BeginInit and EndInit so they are applied as one batch.
        /// </summary>
        public void HighlightNodesAndFitView(List<NodeData> nodes, NViewportBand band, Action updateMasterView, bool refreshZoom)
        {
            HistoryService.Pause();

            List<NRectangleShape> shapesToFit = new List<NRectangleShape>();

            nDrawingView.BeginInit();
            var toFitEndpointShapes = new List<NWinFormControlHostShape>();
            foreach (var wshape in NDrawDocument.ActiveLayer.Children(NFilters.Shape2D).OfType<NWinFormControlHostShape>())
            {
                // The host shape's name is read as a device id, and int.Parse throws if it is not
                // numeric.
                var deviceId = int.Parse(wshape.Name);
                // FirstOrDefault gives 0 when the id is not a key of EndPoints, and 0 is then
                // taken as "no endpoint".
                var epId = MapEntity.EndPoints.Keys.FirstOrDefault(x => x == deviceId);
                if (epId != 0)
                {
                    var ips = MapEntity.EndPoints[epId];
                    var mapEndPoint = (wshape.Tag as NRectangleShape).MapEndPoint();
                    // An endpoint matches when any of its addresses equals the discovery result of
                    // one of the nodes.
                    if (ips.Intersect(nodes.Select(x => x.DiscoveryResult)).Any())
                    {
                        toFitEndpointShapes.Add(wshape);
                        mapEndPoint.Highlight();
                    }
                    else
                    {
                        mapEndPoint.Unhighlight();
                    }

                    mapEndPoint.GetControlInNevronWrapper.Control = mapEndPoint;
                }
            }

            // Only visible rectangles are considered, so hidden ones keep whatever shadow they
            // had.
            foreach (var rshape in RectangleShapes.Where(n => n.Value.Visible))
            {
                if (nodes.Contains(rshape.Value.NodeData()))
                {
                    rshape.Value.Style.ShadowStyle = _shadowStyle;
                    shapesToFit.Add(rshape.Value);
                }
                else
                {
                    rshape.Value.Style.ShadowStyle = null;
                }
            }

            nDrawingView.EndInit();

            // Rectangles and endpoints are counted together. With exactly one, the branch below
            // checks which list holds it.
            switch (shapesToFit.Count + toFitEndpointShapes.Count)
            {
                case 0:
                    // When nothing matched, the zoom is reset only if the caller asked for it.
                    if (refreshZoom)
                    {
                        Zoom(1);
                    }

                    break;
                case 1:
                    if (shapesToFit.Count == 1)
                    {
                        Zoom(1, shapesToFit.First().Location);
                    }
                    else
                    {
                        Zoom(1, toFitEndpointShapes.First().Location);
                    }

                    break;
                default:
                    SetViewBounds(shapesToFit, band, toFitEndpointShapes);
                    updateMasterView();
                    break;
            }

            HistoryService.Resume();
            // Forces a repaint so the shadow and endpoint changes show at once.
            nDrawingView.Invalidate(true);
            nDrawingView.Refresh();
        }

        /// <summary>
        /// If the bounds of all shapes fit within the control's width and height, zooms to 1
        /// centred on them. Otherwise it zooms to 2 and sizes the band to the bounds, widened on
        /// one axis to the viewport aspect. Bounds 1000x500 (aspect 2) in an 800x600 view (aspect
        /// 1.333) give a band 1000 wide and 750 high. Bounds 400x1000 in the same view give 1000
        /// high and 1333 wide.
        /// </summary>
        public void SetViewBounds(List<NRectangleShape> nodes, NViewportBand band, List<NWinFormControlHostShape> endpointShapes = null)
        {
            var drawables = new NNodeList(nodes);
            if (endpointShapes != null)
            {
                drawables.AddRange(endpointShapes);
            }

            var bounds = NevronDrawLayout.GetBounds(drawables);
            if (bounds.Height <= nDrawingView.Height && bounds.Width <= nDrawingView.Width)
            {
                Zoom(1, bounds.Center);
                return;
            }

            var viewBoundsAspect = bounds.Width / bounds.Height;
            var viewportAspect = (float)nDrawingView.Width / nDrawingView.Height;

            Zoom(2);
            if (viewportAspect > viewBoundsAspect)
            {
                band.Height = bounds.Height;
                band.Width = bounds.Height * viewportAspect;
            }
            else
            {
                band.Width = bounds.Width;
                band.Height = bounds.Width / viewportAspect;
            }

            band.Center = bounds.Center;
        }

        /// <summary>
        /// MapMode is assigned before the switch, so an unknown name is stored before the
        /// ArgumentException is thrown.
        /// </summary>
        public void SetMapCursorTool(string name)
        {
            MapMode = name;
            switch (name)
            {
                case MoveMapMode:
                    connectorTool.Enabled = false;
                    nDrawingView.Controller.Tools.DisableAllTools();
                    nDrawingView.Controller.Tools.EnableTools("Pan tool", "Mouse wheel scroll and zoom tool");
                    break;
                case SelectMapMode:
                    // The disabling is repeated after EnableTools so that pan and connector tools
                    // end up disabled even if _basicTools includes them.
                    nDrawingView.Controller.Tools.DisableTools(NDWFR.ToolCreateConnector, "NtmCreateConnectorTool");
                    connectorTool.Enabled = false;
                    nDrawingView.Controller.Tools.EnableTools(_basicTools);
                    nDrawingView.Controller.Tools.DisableTools("Pan tool", NDWFR.ToolCreateConnector, "NtmCreateConnectorTool");
                    break;
                case ConnectDevicesMapMode:
                    // The custom connectorTool is not enabled here; EnableCustomConnector does
                    // that separately.
                    nDrawingView.Controller.Tools.EnableTools(_basicTools);
                    nDrawingView.Controller.Tools.DisableTools("Pan tool");
                    nDrawingView.Cursor = NtmCreateConnectorTool.DefaultCursor;
                    break;
                default:
                    throw new ArgumentException("Wrong map's tool name.");
            }
        }

        /// <summary>
        /// Turns on the custom connector for straight lines that may be created without being
        /// attached at both ends.
        /// </summary>
        public void EnableCustomConnector()
        {
            connectorTool.Enabled = true;
            connectorTool.ConnectorType = ConnectorType.Line;
            connectorTool.AllowCreateDisconnected = true;
        }

        #region Zoom
        public void ZoomIn()
        {
            nDrawingView.ZoomIn();
        }

        public void ZoomOut()
        {
            nDrawingView.ZoomOut();
        }

        /// <summary>
        /// Zooms to an absolute factor centred on the given scene point. The overload below keeps
        /// the current centre.
        /// </summary>
        public void Zoom(float zoom, NPointF viewportCenter)
        {
            nDrawingView.Zoom(zoom, viewportCenter);
        }

        public void Zoom(float zoom)
        {
            nDrawingView.Zoom(zoom);
        }
        #endregion

        /// <summary>
        /// Keeps the document's view collection in _views so AttachView can add the same views
        /// back.
        /// </summary>
        public void DetachView()
        {
            _views = NDrawDocument.Views;
            foreach (var view in _views)
            {
                NDrawDocument.RemoveView(view);
            }
        }

        public void AttachView()
        {
            foreach (var view in _views)
            {
                NDrawDocument.AddView(view);
            }
        }

        /// <summary>
        /// Works only while the pan tool is enabled, so a double click in other modes changes
        /// nothing.
        /// </summary>
        private void NDrawingViewDoubleClick(object sender, EventArgs e)
        {
            var panTool = nDrawingView.Controller.Tools.GetToolByName("Pan tool");
            if (panTool != null && panTool.Enabled) // hack to fix zoom in and zoom out in two different sizes after double click
            {
                NPointF cursorPosition = nDrawingView.GetMousePositionInScene();
                nDrawingView.ZoomIn(cursorPosition);
                nDrawingView.ZoomOut(cursorPosition);
            }
        }
    }
}
