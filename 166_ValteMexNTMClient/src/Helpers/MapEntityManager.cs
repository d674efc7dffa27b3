/*
 * Turns map data into diagram shapes and keeps those shapes tied to their data. Nodes become
 * image-filled rectangles, each with a text label joined by a hidden connector. Edges become
 * straight or step connectors glued to ports on those rectangles, and they carry interface, speed
 * and VLAN labels. AddEdges draws an edge whose node pair no other edge shares as a single
 * connector; parallel links are spread apart sideways, and links that belong to an etherchannel
 * are wrapped in an ellipse. Each shape's Tag points back to its data, ports and channel, and
 * other methods read these Tags. User-drawn custom connections are checked, given a new EdgeData,
 * and saved through a SQLite-backed accessor factory that is opened from the map path for each
 * call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using Nevron.Diagram.Shapes;
using Nevron.Diagram.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Models.Topology.Etherchannel;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ConnectionType = ValteMex.NTM.Data.Models.ConnectionType;

namespace ValteMex.NTM.Client.Helpers
{
    public class MapEntityManager
    {
        #region Common
        /// <summary>
        /// Name of the style sheet that the constructor registers and that CreateNodeLabelLink
        /// uses. Both places must use this same string, or the hidden node-label connectors get no
        /// gray stroke style.
        /// </summary>
        private const string NodeLabelLinkStyle = "NodeLabelLinkStyle";
        #endregion

        #region Private fields

        #region Shared Resources
        /// <summary>
        /// Factory bound to the drawing document. It creates the node rectangles and the
        /// etherchannel ellipses.
        /// </summary>
        private readonly NBasicShapesFactory _shapesFactory;
        #endregion // Shared Resources

        #region Settings Resources

        /// <summary>
        /// Sideways distance, in document units, between neighbouring parallel links. It is also
        /// the width of an etherchannel ellipse and the unit, per link, of its height.
        /// </summary>
        internal const float DefaultMultiLinkOffset = 12;
        private const float LinkLabelFontSize = 8f;
        private const float EtherchannelLabelFontSize = 9f;

        #endregion // Settings Resources

        #endregion // Private fields

        #region Nevron
        public NDrawingDocument NDrawDocument { get; set; }
        public NDrawingView NDrawingView { get; set; }
        public UserControlNevron UserControlNevron { get; set; }


        /// <summary>
        /// Rebuilt from the active layer on every read, so it is a snapshot list. Removing items
        /// from it does not remove shapes. Only 1D path shapes with a non-null Tag are included, so
        /// the node-label connectors, which get no Tag here, are left out.
        /// </summary>
        public List<NPathShape> DisplayedEdges
        {
            get
            {
                return
                    NDrawDocument.ActiveLayer.Children(
                        NFilters.Shape1D).OfType<NPathShape>().Where(x => x.Tag != null)
                        .ToList();
            }
        }

        /// <summary>
        /// Each handler is subscribed with its value at the moment a shape is created. A handler
        /// assigned after AddNode or AddEdges runs is not attached to shapes that already exist.
        /// </summary>
        public NodeViewEventHandler ShapeMouseEnter;
        public NodeViewEventHandler ShapeMouseLeave;
        public NodeMouseEventHandler ShapeMouseDown;
        public NodeMouseEventHandler ShapeMouseMove;
        public NodePropertyEventHandler LineOnPropertyChanged; 
        #endregion

        #region Properties
        /// <summary>
        /// Read through the user control on every access, so the manager always works on the
        /// control's current map.
        /// </summary>
        private MapData MapEntity
        {
            get { return UserControlNevron.MapEntity; }
        }

        public NDocumentHistoryService HistoryService
        {
            get { return this.NDrawDocument.HistoryService; }
        }

        public List<String> DisplayFieldsForEdgeLabel
        {
            get
            {
                return UserControlNevron.DisplayFieldsForEdgeLabel;
            }
        }

        public List<String> DisplayFieldsForNodeLabel
        {
            get
            {
                return UserControlNevron.DisplayFieldsForNodeLabel;
            }
        }

        /// <summary>
        /// Keyed by shape Name, which AddNode sets to the node id in invariant culture. This is why
        /// edge code looks nodes up with SourceNodeId.ToString(CultureInfo.InvariantCulture).
        /// ToDictionary throws if two rectangles on the active layer share a Name.
        /// </summary>
        public Dictionary<string, NRectangleShape> DisplayedNodes
        {
            get
            {
                return NDrawDocument.ActiveLayer.Children(NFilters.Shape2D).OfType<NRectangleShape>()
                .ToDictionary(shape => shape.Name, shape => shape);
            }
        }

        #endregion Properties

        /// <summary>
        /// The node-label link style sheet is registered here, before any node is added, because
        /// CreateNodeLabelLink refers to it by name.
        /// </summary>
        public MapEntityManager(NDrawingDocument ndrawDocument, NDrawingView ndrawingView, UserControlNevron userControlNevron)
        {
            NDrawingView = ndrawingView;
            NDrawDocument = ndrawDocument;
            UserControlNevron = userControlNevron;
            _shapesFactory = new NBasicShapesFactory(NDrawDocument);
            this.CreateNodelLableLinkStyle();
        }

        /// <summary>
        /// Adds nodes to MapManager Document.
        /// </summary>
        internal IEnumerable<NRectangleShape> AddNodes(IList<NodeData> nodes)
        {
            // Nodes without a stored location are placed first, so that CreateNode can centre
            // every shape on a real point.
            this.SetPlaceForNewNodes(nodes);
            // ToList makes every AddNode run now instead of later, when the result is enumerated.
            return nodes.Select(this.AddNode).ToList();
        }

        /// <summary>
        /// Creates node with specific properties
        /// </summary>
        /// <param name="node">Node data</param>
        /// <returns>Rectangle shape for node</returns>
        private NRectangleShape CreateNode(NodeData node)
        {

            // The rectangle takes the icon's pixel size, so the shape is exactly as large as its
            // bitmap fill.
            Bitmap bitmap = (Bitmap)IconManager.Instance.GetIcon(node, false, false);
            NRectangleShape nshape = (NRectangleShape)_shapesFactory.CreateShape(BasicShapes.Rectangle);

            nshape.Width = bitmap.Width;
            nshape.Height = bitmap.Height;
            nshape.Location = new NPointF(node.Style.Location);

            nshape.Style = new NStyle
            {
                FillStyle = new NImageFillStyle { Bitmap = bitmap },
                StrokeStyle = new NStrokeStyle(0, Color.Transparent)
            };

            // The id in invariant-culture text is the key used by DisplayedNodes, by edge lookups
            // and by AddCustomConnectionToMap's int.TryParse. Changing this format breaks all
            // three.
            nshape.Name = node.Id.ToString(CultureInfo.InvariantCulture);
            // Node centered to its location
            nshape.Center = new NPointF(node.Style.Location);
            // Node protection
            nshape.Protection = new NAbilities
            {
                ChangeAspectRatio = true,
                Rotate = true,
                InplaceEdit = true
            };
            // Hide one port defined by default
            nshape.Ports.Visible = false;
            return nshape;

        }

        /// <summary>
        /// Adds new node to the Map Manager Document
        /// </summary>
        /// <param name="node">Node data of new node</param>
        internal NRectangleShape AddNode(NodeData node)
        {
            NRectangleShape nshape = CreateNode(node);

            // The rectangle goes into the document first; its port, label and hidden label
            // connector follow.
            UserControlNevron.AddChildNode(nshape);
            // Add port
            this.SetMiddlePort(nshape);
            // Add node text and text link
            string nodeLabel = MapDisplayOptionsHelper.GetNodeLabelByDisplayOptions(this.DisplayFieldsForNodeLabel, node);
            NTextShape nodeText = this.CreateNodeLabel(nodeLabel, nshape);
            UserControlNevron.AddChildNode(nodeText);
            // The hidden connector ties the label to its node; its ends are set explicitly to the
            // rectangle and the text.
            var textLink = this.CreateNodeLabelLink(nshape, nodeText);
            textLink.FromShape = nshape;
            textLink.ToShape = nodeText;
            // Cross-references for later lookups. The rectangle holds a NodeShapeTag with its
            // label and connector. The label holds an array in the fixed order node, rectangle,
            // connector, and readers of that array depend on this order.
            nshape.Tag = new NodeShapeTag(node, nodeText, textLink);
            nodeText.Tag = new object[] { node, nshape, textLink };

            // The stored alignment value is cast numerically onto HorzAlign.
            nodeText.Style.TextStyle.StringFormatStyle.HorzAlign = (HorzAlign)node.Label.TextAlignment;

            nshape.MouseEnter += ShapeMouseEnter;
            nshape.MouseLeave += ShapeMouseLeave;
            nshape.MouseDown+= ShapeMouseDown;
            nshape.MouseMove+= ShapeMouseMove;
            // Brings the label in front so the node rectangle and edges do not cover it.
            nodeText.BringToFront();

            return nshape;
        }

        /// <summary>
        /// Creates an invisible, fully protected connector named after both shapes. It is sent to
        /// the back so it never sits over visible shapes.
        /// </summary>
        private NLineShape CreateNodeLabelLink(NRectangleShape nshape, NTextShape text)
        {
            var link = new NLineShape
            {
                StyleSheetName = NodeLabelLinkStyle,
                Name = string.Format("NodeText_{0}_{1}", nshape.Name, text.Name),
                Visible = false,
                Protection = new NAbilities { All = true }
            };
            UserControlNevron.AddChildNode(link);
            link.SendToBack();
            return link;
        }

        /// <summary>
        /// Centres the label box under the node with 10 units of padding on each side and 7 units
        /// of gap. Example: a text measuring 60x15 under a node whose left is 100, width 40 and
        /// bottom 200 gives x = 100 + 20 - 30 - 10 = 80, y = 207, width 80 and height 20.
        /// </summary>
        private NTextShape CreateNodeLabel(string nodeLabel, NRectangleShape nodeShape)
        {
            SizeF size = TextRenderer.MeasureText(nodeLabel, this.NDrawingView.Font);

            float x = nodeShape.Bounds.LeftBottom.X + nodeShape.Bounds.Width / 2 -
                      size.Width / 2 - 10;
            float y = nodeShape.Bounds.LeftBottom.Y + 7;
            float width = size.Width + 20;
            float height = size.Height + 5;

            NRectangleF rect = new NRectangleF(x, y, width, height);
            var ntext = new NTextShape(nodeLabel, rect)
            {
                Name = string.Format("NodeLabel{0}", nodeShape.Name),
                Style = new NStyle
                {
                    TextStyle = new NTextStyle
                    {
                        ShadowStyle = { Color = Color.White, Type = ShadowType.Hard, OffsetX = new NLength(1), OffsetY = new NLength(0) }
                    },
                    FillStyle = new NColorFillStyle(Color.Transparent)
                },
                Protection = new NAbilities
                {
                    ChangeAspectRatio = true,
                    ResizeX = true,
                    ResizeY = true,
                    Rotate = true,
                    InplaceEdit = true,
                },
            };
            // The default ports are replaced by one dynamic port. TopCenter plus half the height
            // puts it at the label's middle, and it is made the default inward port so connectors
            // glue to that point.
            ntext.CreateShapeElements(ShapeElementsMask.Text);
            ntext.Ports.RemoveAllChildren();
            var port = new NBoundsPort
            {
                Type = PortType.Dynamic,
                Alignment = new NContentAlignment(ContentAlignment.TopCenter),
                Offset = new NSizeF(0, ntext.Bounds.Height / 2)
            };
            ntext.Ports.AddChild(port);
            ntext.Ports.Visible = false;
            ntext.Ports.DefaultInwardPortUniqueId = port.UniqueId;
            return ntext;
        }

        /// <summary>
        /// Replaces every port on the node with one named "Center". TopCenter alignment plus half
        /// the height places it at the shape's middle. History is paused so that these port edits
        /// are not recorded for undo.
        /// </summary>
        public void SetMiddlePort(NRectangleShape node)
        {
            this.HistoryService.Pause();
            node.Ports.RemoveAllChildren();
            NBoundsPort nPort = new NBoundsPort
            {
                Name = "Center",
                Type = PortType.Dynamic,
                Alignment = new NContentAlignment(ContentAlignment.TopCenter),
                Offset = new NSizeF(0, node.Bounds.Height / 2)
            };
            node.Ports.AddChild(nPort);
            node.Ports.DefaultInwardPortUniqueId = nPort.UniqueId;
            this.HistoryService.Resume();
        }

        /// <summary>
        /// Moves the "Center" port back to the middle after the node's height has changed. If the
        /// port is missing, nothing happens. History is paused around the change, as in
        /// SetMiddlePort.
        /// </summary>
        public void SetCenterPort(NRectangleShape node)
        {
            this.HistoryService.Pause();
            var port = node.Ports.GetAttributeByName("Center") as NPort;
            if (port != null)
            {
                port.Offset = new NSizeF(0, node.Bounds.Height / 2);
            }
            this.HistoryService.Resume();
        }

        /// <summary>
        /// Sets nodes coordinates
        /// </summary>
        internal void SetPlaceForNewNodes(IEnumerable<NodeData> nodes)
        {
            List<PointF> existingShapesLocations = new List<PointF>();
            List<NodeData> nodesWithoutCoordinates = new List<NodeData>();

            foreach (var node in nodes)
            {
                var location = node.Style.Location;
                // PointF.Empty, (0,0), means "no coordinates". A node really stored at the origin
                // is therefore also treated as unplaced.
                if (location != PointF.Empty)
                {
                    existingShapesLocations.Add(location);
                }
                else
                {
                    nodesWithoutCoordinates.Add(node);
                }
            }

            // If no node in this batch has a location, the calculator is not built and unplaced
            // nodes keep (0,0). It is only ever built from a non-empty list of existing points.
            if (existingShapesLocations.Count <= 0)
                return;

            NodeLocationCalculator placeCalculator = new NodeLocationCalculator(existingShapesLocations);
            // Each call gives the next placeholder slot, so slots are handed out in the order the
            // nodes appear in the input.
            nodesWithoutCoordinates.ForEach(n => n.Style.Location = placeCalculator.GetNextPlaceholderLocation());

        }

        /// <summary>
        /// Calculates angles for vector strongly defined by begin and end shapes
        /// </summary>
        /// <returns></returns>
        internal PointF VectorAngles(NRectangleShape begin, NRectangleShape end)
        {
            // Calculate cosines and sines for vector (NW gives mirror result if compared to SW)
            double fX = end.Center.X - begin.Center.X;
            double fY = end.Center.Y - begin.Center.Y;

            // Returns the unit direction (cos, sin) from begin to end, not angles in degrees.
            // Example: centres (0,0) and (30,40) give length 50 and the result (0.6, 0.8). Shapes
            // at the same centre give (0,0), which makes every sideways port offset collapse to
            // zero.
            double fPathLength = Math.Sqrt(fX * fX + fY * fY);
            return fPathLength != 0 ? new PointF((float)(fX / fPathLength), (float)(fY / fPathLength)) : new PointF(0, 0);
        }

        /// <summary>
        /// An iterator method: its body runs only while the caller enumerates the result. The
        /// etherchannel building and empty-channel tagging after the loop run only when enumeration
        /// reaches the end, which happens through AddEdges' AddRange. If either node is not
        /// displayed, nothing is yielded.
        /// </summary>
        private IEnumerable<NPathShape> AddMultiLinkEdge(KeyValuePair<Tuple<string, int>, List<EdgeData>> multiLink, DirectDataAccessorsFactory factory, List<EtherchannelEntry> etherChannels, Dictionary<string, NRectangleShape> displayedNodes)
        {
            // Offset calculation to place edges "near" each other
            float cFOffsetValueX = -DefaultMultiLinkOffset * (multiLink.Value.Count - 1) / 2;
            NRectangleShape begin;
            // Both end shapes are taken from the first edge only. Every edge in the group shares
            // that node pair, perhaps reversed, because AddEdges grouped them that way.
            displayedNodes.TryGetValue(multiLink.Value[0].SourceNodeId.ToString(CultureInfo.InvariantCulture), out begin);
            NRectangleShape end;
            displayedNodes.TryGetValue(multiLink.Value[0].TargetNodeId.ToString(CultureInfo.InvariantCulture), out end);


            if (begin != null && end != null)
            {
                // Calculates node direction vector
                var edgesIds = multiLink.Value.Select(x => x.Id).ToList();

                // Channels that contain at least one edge id of this group.
                var validChannels = etherChannels.Where(x => x.Links.Intersect(edgesIds).Any()).ToList();
                // When channels exist, edges are reordered so each channel's members sit next to
                // each other, in that channel's Links order. Ids that are not in this group become
                // null here and are dropped below.
                List<EdgeData> selectedEdges = validChannels.Any() 
                    ? validChannels.SelectMany(x => x.Links.Select(y => multiLink.Value.FirstOrDefault(z => z.Id == y))).ToList() 
                    : multiLink.Value;

                // Adds the group edges that are in no channel, removes nulls, and Union drops
                // duplicates. Example: group ids {1,2,3,4} with channel links [3,1] give the order
                // [3,1,2,4].
                selectedEdges = selectedEdges.Union(multiLink.Value.Except(selectedEdges)).Where(x=>x!=null).ToList();
                // One direction vector serves every line of the group, so all ports are shifted
                // along the same perpendicular.
                PointF angle = VectorAngles(begin, end);
                List<NPathShape> lines = new List<NPathShape>();
              
                // The offset starts at -12*(n-1)/2 and grows by 12 per link, which centres the fan
                // on the straight line between the nodes. Example: 3 links get offsets -12, 0 and
                // 12.
                foreach (var singleLink in selectedEdges)
                {
                    var edgeForChannel = CreateEdgeForChannel(multiLink, factory, cFOffsetValueX, angle, begin, end, singleLink);
                    yield return edgeForChannel;
                    lines.Add(edgeForChannel);
                    cFOffsetValueX += DefaultMultiLinkOffset;
                }

                foreach (var etherchannel in validChannels)
                {
                    // Lines are taken from the front in channel order, which matches the ordering
                    // built above. Each channel gets at most as many lines as it lists links, and
                    // never more than remain.
                    int linkCount = Math.Min(etherchannel.Links.Count, lines.Count);
                    var links = lines.GetRange(0, linkCount);
                    lines.RemoveRange(0, linkCount);
                    BuildEtherhannel(etherchannel, links, begin.NodeData(), end.NodeData());
                }

                // Lines that are in no channel get an empty EtherchannelShapeData instead of null,
                // so code reading the tag can rely on it being set.
                foreach (var item in lines)
                {
                    (item.Tag as EdgeShapeTag).Etherchannel = new EtherchannelShapeData();
                }
            }
        }

        /// <summary>
        /// Calculates etherchannel metrics for etherchannel drawing
        /// </summary>
        /// <param name="channelLinks">links to draw over</param>
        /// <param name="angle">rotation angle</param>
        /// <param name="center">shape center</param>
        /// <param name="shapeHeight">shape height</param>
        internal void CalculateEtherchannel(List<NPathShape> channelLinks, out float angle, out PointF center, out float shapeHeight)
        {
            //Find the middle links in the first and last lines.
            NPathShape firstLink = channelLinks.First();

            // Measures on one segment. A two-point line uses points 0 and 1. A path with more than
            // two points uses segment 1-2 when it is longer than segment 0-1. The same index pair
            // is then used on the last link as well.
            int firstLinkPoint1 = 0;
            int firstLinkPoint2 = 1;
            if (channelLinks.First().Points.Count() > 2 && Math.Pow((firstLink.Points[1].X - firstLink.Points[0].X), 2) +
                Math.Pow((firstLink.Points[1].Y - firstLink.Points[0].Y), 2) < Math.Pow((firstLink.Points[1].X - firstLink.Points[2].X), 2) +
                Math.Pow((firstLink.Points[1].Y - firstLink.Points[2].Y), 2))
            {
                firstLinkPoint1 = 1;
                firstLinkPoint2 = 2;
            }
            // The midpoint of the chosen segment on the first link. Point2 below is the same
            // midpoint on the last link; the centre halfway between them is the middle of the fan.
            PointF point1 = new PointF((firstLink.Points[firstLinkPoint1].X + firstLink.Points[firstLinkPoint2].X) / 2,
                                            (firstLink.Points[firstLinkPoint1].Y + firstLink.Points[firstLinkPoint2].Y) / 2);

            firstLink = channelLinks.Last();
            PointF point2 = new PointF((firstLink.Points[firstLinkPoint1].X + firstLink.Points[firstLinkPoint2].X) / 2,
                                        (firstLink.Points[firstLinkPoint1].Y + firstLink.Points[firstLinkPoint2].Y) / 2);

            //Find the center between them.
            center = new PointF((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2);

            //Calculate the angle of rotation.
                var dx = firstLink.Points[firstLinkPoint2].X - firstLink.Points[firstLinkPoint1].X;
                // The direction comes from the last link's chosen segment, and every link in the
                // fan runs parallel to it.
                var dy = firstLink.Points[firstLinkPoint2].Y - firstLink.Points[firstLinkPoint1].Y;
                var length = Math.Sqrt(dx * dx + dy * dy);
                PointF direction = length != 0
                                  ? new PointF((float)(dx / length), (float)(dy / length))
                                  : new PointF(0, 0);

                // Degrees from the x axis; the sign of y decides which side of the axis. Example:
                // direction (0,1) gives acos(0) = +90, and (0,-1) gives -90. This angle turns the
                // ellipse so its long axis crosses the links.
                angle = (float)((direction.Y > 0 ? Math.Acos(direction.X) : -Math.Acos(direction.X)) * 180.0 / Math.PI);

            //Calculate the total height.
            shapeHeight = (channelLinks.Count + 0.5f) * DefaultMultiLinkOffset;
        }

        /// <summary>
        /// Builds visual representation of etherchannel. see http://docs.nevron.com/0803931e-8fde-4f7d-a487-57da2932179e_ndoc_about_templates.html
        /// </summary>
        /// <param name="channel">etherchannel to build for</param>
        /// <param name="channelLinks">links that make the channel</param>
        /// <param name="sourceNodeData">source node</param>
        /// <param name="targetNodeData">target node</param>
        private void BuildEtherhannel(EtherchannelEntry channel, List<NPathShape> channelLinks, NodeData sourceNodeData, NodeData targetNodeData)
        {
            // Draws the ellipse around the channel's links. Its height is (links + 0.5) * 12, for
            // example 42 for 3 links, and its width is one link spacing, 12.
            var etherchannelShape = (NEllipseShape)_shapesFactory.CreateShape(BasicShapes.Ellipse);
            float angle;
            PointF center;
            float shapeHeight;
            CalculateEtherchannel(channelLinks, out angle, out center, out shapeHeight);

            // Sets the model size and the displayed size to the same values, so the ellipse starts
            // unscaled before it is rotated.
            etherchannelShape.ModelWidth = DefaultMultiLinkOffset;
            etherchannelShape.ModelHeight = shapeHeight;

            etherchannelShape.Width = DefaultMultiLinkOffset;
            etherchannelShape.Height = shapeHeight;
            // The ellipse is rotated about its own centre first and then moved onto the fan
            // centre, so the rotation does not move it off that point.
            etherchannelShape.Rotate(CoordinateSystem.World, angle, etherchannelShape.Center);
            etherchannelShape.Center = new NPointF(center);
            etherchannelShape.Style = new NStyle
            {
                StrokeStyle = new NStrokeStyle(1, MapDisplayOptionsHelper.DefaultEdgeColor),
                FillStyle = new NColorFillStyle(Color.Transparent)
            };

            // Named by channel id, so the shape can be matched to its EtherchannelEntry.
            etherchannelShape.Name = channel.EtherchannelId.ToString(CultureInfo.InvariantCulture);
            etherchannelShape.Protection = new NAbilities
            {
                ChangeAspectRatio = true,
                Rotate = true,
                InplaceEdit = true,
                Select = true
            };
            etherchannelShape.Ports.Visible = false;
            etherchannelShape.Ports.RemoveAllChildren();
            UserControlNevron.AddChildNode(etherchannelShape);

            etherchannelShape.MouseEnter += ShapeMouseEnter;
            etherchannelShape.MouseLeave += ShapeMouseLeave;


            // LabelYOffset is -3/8 of the height, for example -15.75 for a height of 42. The same
            // tag object is shared by the ellipse and by every member line.
            EtherchannelShapeData tag = new EtherchannelShapeData
            {
                Shape = etherchannelShape,
                Links = channelLinks,
                Rotation = angle,
                Channel = channel,
                TargetNode = targetNodeData,
                SourceNode = sourceNodeData,
                LabelYOffset = (-3f * shapeHeight / 8)
            };

            etherchannelShape.Tag = tag;
            foreach (var edgeShape in channelLinks)
            {
                (edgeShape.Tag as EdgeShapeTag).Etherchannel = tag;
            }
            // First throws if either endpoint node id is missing from MapEntity.Nodes, so both
            // channel nodes must be in the map.
            var labels = MapDisplayOptionsHelper.GetInterfaceShortNamesPair(channel.SourceInterfaceId, channel.TargetInterfaceId, 
                 MapEntity.Nodes.First(x => x.Id == channel.SourceNodeId), MapEntity.Nodes.First(x => x.Id == channel.TargetNodeId));

            // The widths, measured with the user control's font, are kept on the tag.
            // SetEtherchannelLabelOffsets uses them to shift a label left by its own width.
            var source1 = TextRenderer.MeasureText(labels.Item1, UserControlNevron.Font);

            var etherChannelFromSourceToTargetLabel = CreateDefaultLineLabel(labels.Item1, "SourceInterface", 0, Color.Transparent, EtherchannelLabelFontSize,
                true);
            tag.SourceLabelWidth = source1.Width;

            var source2 = TextRenderer.MeasureText(labels.Item2, UserControlNevron.Font);

            var etherChannelFromTargetToSourceLabel = CreateDefaultLineLabel(labels.Item2, "TargetInterface", 0, Color.Transparent, EtherchannelLabelFontSize,
                true);
            tag.TargetLabelWidth = source2.Width;

            // The source label must be child 0 and the target label child 1, because
            // SetEtherchannelLabelOffsets reads them by those indexes.
            etherchannelShape.Labels.RemoveAllChildren();
            etherchannelShape.Labels.AddChild(etherChannelFromSourceToTargetLabel);
            etherchannelShape.Labels.AddChild(etherChannelFromTargetToSourceLabel);
            SetEtherchannelLabelOffsets(tag);
        }

        /// <summary>
        /// Places the two interface labels so that the one nearer the left end of the first link is
        /// moved left by its width. delta &gt; 0 means the link runs right to left; the target
        /// label is then shifted left. Example: a target width of 40 gives x = 6 - 40 = -34, and
        /// the source label stays at 18.
        /// </summary>
        internal void SetEtherchannelLabelOffsets(EtherchannelShapeData data)
        {
            var labelSourceToTarget = data.Shape.Labels.GetChildAt(0) as NLogicalLineLabel;
            var labelTargetToSource = data.Shape.Labels.GetChildAt(1) as NLogicalLineLabel;

            var link = data.Links.First();
            var delta = link.Points.First().X - link.Points.Last().X;

            // For straight lines, the sign of the horizontal run alone picks which label is
            // shifted.
            if (link is NLineShape)
            {
                if (delta > 0)
                {
                    labelTargetToSource.Style.TextStyle.Offset = new NPointL(6 - data.TargetLabelWidth, data.LabelYOffset);
                    labelSourceToTarget.Style.TextStyle.Offset = new NPointL(6 + 12, data.LabelYOffset);
                }
                else
                {
                    labelSourceToTarget.Style.TextStyle.Offset = new NPointL(6 + 12 - data.SourceLabelWidth, data.LabelYOffset);
                    labelTargetToSource.Style.TextStyle.Offset = new NPointL(6 + 18, data.LabelYOffset);
                }
                return;
            }

            // For step connectors that are mostly vertical (|dx| < |dy|), the two diagonal cases
            // below are handled first and return early. Every other case falls back to the sign of
            // dx, as for straight lines.
            var deltaY = link.Points.First().Y - link.Points.Last().Y;
            if (delta > 0 && deltaY < 0 && Math.Abs(delta) < Math.Abs(deltaY))
            {
                labelSourceToTarget.Style.TextStyle.Offset = new NPointL(6 + 12 - data.SourceLabelWidth, data.LabelYOffset);
                labelTargetToSource.Style.TextStyle.Offset = new NPointL(6 + 18, data.LabelYOffset);
                return;
            }
            if (delta < 0 && deltaY > 0 && Math.Abs(delta) < Math.Abs(deltaY))
            {
                labelTargetToSource.Style.TextStyle.Offset = new NPointL(6 - data.TargetLabelWidth, data.LabelYOffset);
                labelSourceToTarget.Style.TextStyle.Offset = new NPointL(6 + 12, data.LabelYOffset);
                return;
            }
            if (delta > 0)
            {
                labelTargetToSource.Style.TextStyle.Offset = new NPointL(6 - data.TargetLabelWidth, data.LabelYOffset);
                labelSourceToTarget.Style.TextStyle.Offset = new NPointL(6 + 12, data.LabelYOffset);
            }
            else
            {
                labelSourceToTarget.Style.TextStyle.Offset = new NPointL(6 + 12 - data.SourceLabelWidth, data.LabelYOffset);
                labelTargetToSource.Style.TextStyle.Offset = new NPointL(6 + 18, data.LabelYOffset);
            }
        }

        /// <summary>
        /// Draws one line of a fan. Each end gets its own port, moved sideways by offset * (-sin,
        /// cos) from the shape's middle. Example: direction (0.6,0.8), offset 12, node height 40
        /// give the port offset (-9.6, 27.2). Using the same shift at both ends keeps the line
        /// parallel to the centre line.
        /// </summary>
        private NPathShape CreateEdgeForChannel(KeyValuePair<Tuple<string, int>, List<EdgeData>> multiLink, DirectDataAccessorsFactory factory, float cFOffsetValueX, PointF angle, NRectangleShape begin, NRectangleShape end, EdgeData singleLink)
        {
            NBoundsPort beginPort = new NBoundsPort
            {
                Type = PortType.Dynamic,
                Alignment = new NContentAlignment(ContentAlignment.TopCenter),
                Offset = new NSizeF(cFOffsetValueX * -angle.Y, begin.Bounds.Height / 2 + cFOffsetValueX * angle.X),
                Tag = cFOffsetValueX
            };
            var br = beginPort as NPort;
            begin.Ports.AddChild(br);
            NBoundsPort endPort = new NBoundsPort
            {
                Type = PortType.Dynamic,
                Alignment = new NContentAlignment(ContentAlignment.TopCenter),
                Offset = new NSizeF(cFOffsetValueX * -angle.Y, end.Bounds.Height / 2 + cFOffsetValueX * angle.X),
                Tag = cFOffsetValueX
            };
            var er = endPort as NPort;
            end.Ports.AddChild(er);

            // Creates step connector or line shape.
            NPathShape lineShape;
            // The first edge's Style.Type picks the shape. A null type or the NLineShape type name
            // gives a straight line; anything else gives a step connector.
            if (multiLink.Value[0].Style.Type == null || multiLink.Value[0].Style.Type == typeof(NLineShape).ToString())
            {
                lineShape = new NLineShape();
            }
            else
            {
                lineShape = new NStep2Connector(false);
            }
            lineShape.StyleSheetName = NDR.NameConnectorsStyleSheet;
            // LinkSettings replaces the stroke style, so width and pattern must be set after it,
            // or they would be overwritten.
            UserControlNevron.LockEdge(lineShape);
            lineShape = this.LinkSettings(lineShape);
            // Width is the group size capped at 6. Example: 3 parallel links are each drawn 3
            // wide, and 8 links are drawn 6 wide.
            lineShape.Style.StrokeStyle.Width = multiLink.Value.Count < 6 ? multiLink.Value.Count : 6;
            // Dash patterns apply only when the group has a single edge. Routing edges get cross
            // strokes and half-duplex trunks get backward strokes.
            if (multiLink.Value.Count == 1)
            {
                if (multiLink.Value[0].ConnectionType.Equals(ConnectionType.Routing))
                {
                    lineShape.Style.StrokeStyle.Pattern = LinePattern.CrossStroke;
                }
            }
            if (multiLink.Value.Count == 1)
            {
                if (multiLink.Value[0].ConnectionType.Equals(ConnectionType.HalfDuplexTrunk))
                {
                    lineShape.Style.StrokeStyle.Pattern = LinePattern.BackwardStroke;
                }
            }
            lineShape.Name = multiLink.Key.Item1;
            UserControlNevron.AddChildNode(lineShape);

            // The start plug goes to the port on the shape with the lower diagram Id. The drawn
            // direction therefore does not depend on which node is source and which is target.
            if (begin.Id < end.Id)
            {
                lineShape.StartPlug.Connect(br);
                lineShape.EndPlug.Connect(er);
            }
            else
            {
                lineShape.StartPlug.Connect(er);
                lineShape.EndPlug.Connect(br);
            }

            // Each fan line is labelled with its own edge only, and its interface labels follow
            // the line's orientation.
            EdgeData[] edge = { singleLink };
            lineShape.SendToBack();

            AddLabelsToEdge(lineShape, edge.ToList(), factory, true);
            this.UpdateEdgeLabelsPosition(lineShape);

            // The tag records both ports so that later code can find and move the ports of this
            // particular line.
            lineShape.Tag = new EdgeShapeTag(singleLink.Id)
            {
                Edges = edge,
                BeginPort = br,
                EndPort = er
            };
            lineShape.PropertyChanged += LineOnPropertyChanged;
            lineShape.MouseEnter += ShapeMouseEnter;
            lineShape.MouseLeave += this.ShapeMouseLeave;

            return lineShape;
        }

        /// <summary>
        /// Draws one connector for a whole group of edges, with combined labels. It returns null
        /// when either endpoint is not displayed, and AddEdges filters those nulls out. Unlike fan
        /// lines, these ports get no offset.
        /// </summary>
        public NPathShape AddEdge(KeyValuePair<Tuple<string, int>, List<EdgeData>> multiLink, DirectDataAccessorsFactory factory, Dictionary<string, NRectangleShape> displayedNodes)
        {
            NRectangleShape begin;
            displayedNodes.TryGetValue(multiLink.Value[0].SourceNodeId.ToString(CultureInfo.InvariantCulture), out begin);
            NRectangleShape end;
            displayedNodes.TryGetValue(multiLink.Value[0].TargetNodeId.ToString(CultureInfo.InvariantCulture), out end);
            if (begin != null && end != null)
            {
                // Creates step connector or line shape.
                NPathShape lineShape;
                if (multiLink.Value[0].Style.Type == null || multiLink.Value[0].Style.Type == typeof(NLineShape).ToString())
                {
                    lineShape = new NLineShape();
                }
                else
                {
                    lineShape = new NStep2Connector(false);
                }
                lineShape.StyleSheetName = NDR.NameConnectorsStyleSheet;
                UserControlNevron.LockEdge(lineShape);
                lineShape = this.LinkSettings(lineShape);
                lineShape.Style.StrokeStyle.Width = multiLink.Value.Count < 6 ? multiLink.Value.Count : 6;
                if (multiLink.Value.Count == 1)
                {
                    if (multiLink.Value[0].ConnectionType.Equals(ConnectionType.Routing))
                    {
                        lineShape.Style.StrokeStyle.Pattern = LinePattern.CrossStroke;
                    }
                }
                if (multiLink.Value.Count == 1)
                {
                    if (multiLink.Value[0].ConnectionType.Equals(ConnectionType.HalfDuplexTrunk))
                    {
                        lineShape.Style.StrokeStyle.Pattern = LinePattern.BackwardStroke;
                    }
                }

                lineShape.Name = multiLink.Key.Item1;
                UserControlNevron.AddChildNode(lineShape);

                NBoundsPort end1 = new NBoundsPort
                {
                    Type = PortType.Dynamic,
                    Alignment = new NContentAlignment(ContentAlignment.TopCenter)
                };
                NBoundsPort end2 = new NBoundsPort
                {
                    Type = PortType.Dynamic,
                    Alignment = new NContentAlignment(ContentAlignment.TopCenter)
                };
                // Both branches end with the start plug on the source shape and the end plug on
                // the target. Only which port object is placed on which shape differs.
                if (begin.Id < end.Id)
                {
                    begin.Ports.AddChild(end1);
                    end.Ports.AddChild(end2);
                    lineShape.StartPlug.Connect(end1);
                    lineShape.EndPlug.Connect(end2);
                }
                else
                {
                    end.Ports.AddChild(end1);
                    begin.Ports.AddChild(end2);
                    lineShape.StartPlug.Connect(end2);
                    lineShape.EndPlug.Connect(end1);
                }

                lineShape.SendToBack();
                AddLabelsToEdge(lineShape, multiLink.Value, factory);
                this.UpdateEdgeLabelsPosition(lineShape);

                // Ports are read back from the plugs' inward ports, so the tag holds the ports the
                // line is actually glued to.
                lineShape.Tag = new EdgeShapeTag(multiLink.Value[0].Id)
                {
                    Edges = multiLink.Value.ToArray(),
                    BeginPort = lineShape.StartPlug.InwardPort,
                    EndPort = lineShape.EndPlug.InwardPort
                };
                lineShape.PropertyChanged += LineOnPropertyChanged;
                lineShape.MouseEnter += ShapeMouseEnter;
                lineShape.MouseLeave += this.ShapeMouseLeave;
                return lineShape;
            }

            return null;
        }

        /// <summary>
        /// Handles a line the user drew between two shapes. Lines that are not NLineShape, are
        /// already tagged as edges, or start and end on the same shape are left as they are and
        /// give null. Lines that fail any check after that are removed from the diagram. On
        /// success, the returned new edge is in MapEntity.Edges but has not been saved to the
        /// database.
        /// </summary>
        internal EdgeData AddCustomConnectionToMap(INNode node, ref string message)
        {
            var line = node as NLineShape;
            if (line == null || line.Tag is EdgeShapeTag || line.FromShape.Name == line.ToShape.Name)
            {
                return null;
            }
            int sourceId, targetId;
            // Node shapes are named by numeric id. A line attached to anything else, such as a
            // label named "NodeLabel…", fails to parse and is discarded.
            if (!int.TryParse(line.FromShape.Name, out sourceId)
                || !int.TryParse(line.ToShape.Name, out targetId))
            {
                ForceRemoveCustomLine(line);
                return null;
            }

            if (!this.UserControlNevron.CheckIfManualConnectionDoesntContainSummarizedNodes(sourceId, targetId, ref message))
            {
                ForceRemoveCustomLine(line);
                return null;
            }
            
            var customEdge = MapEntity.Edges.FirstOrDefault(
                x => x.ConnectionType == ConnectionType.Custom &&
                    ((x.SourceNodeId == sourceId && x.TargetNodeId == targetId)
                     || (x.SourceNodeId == targetId && x.TargetNodeId == sourceId)));
            // An existing custom edge in either direction blocks the new line only if one of the
            // displayed edges currently shows it.
            bool customConnectionExists = customEdge != null;

            if (customConnectionExists && ! DisplayedEdges.Any(x => (x.Tag as EdgeShapeTag).Edges[0].DataEquals(customEdge)))
            {
                customConnectionExists = false;
            }
            


            if (customConnectionExists)
            {
                ForceRemoveCustomLine(line);
                return null;
            }

            // Built with the next free id and the custom connection type; see CreateDefaultEdge.
            var edge = CreateDefaultEdge(sourceId, targetId);
            
            // Tries to connect as outgoing connection first
            NBoundsPort beginPort = new NBoundsPort
            {
                Type = PortType.Dynamic,
                Alignment = new NContentAlignment(ContentAlignment.TopCenter)
            };
            line.FromShape.Ports.AddChild(beginPort);
            line.StartPlug.Connect(beginPort);

            // Tries to connect as incoming connection second
            NBoundsPort endPort = new NBoundsPort
            {
                Type = PortType.Dynamic,
                Alignment = new NContentAlignment(ContentAlignment.TopCenter)
            };
            line.ToShape.Ports.AddChild(endPort);
            line.EndPlug.Connect(endPort);

            MapEntity.Edges.Add(edge);

            // Prepares the line
            line.StyleSheetName = NDR.NameConnectorsStyleSheet;
            UserControlNevron.LockEdge(line);
            // Same styling as generated edges. The name "source_target" follows the same pattern
            // that AddEdges uses for its keys.
            line = (NLineShape)LinkSettings(line);
            line.Name = string.Format("{0}_{1}", edge.SourceNodeId, edge.TargetNodeId);
            line.SendToBack();

            // A provider is opened only to build labels and is disposed right after. The map
            // password is taken from the credentials cache for this map path.
            using (var provider = new SQLiteConnectionProvider(MapEntity.MapPath, passwordResolver: () => CredentialsCache.Instance.GetMapPassword(MapEntity.MapPath)))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));

                this.AddLabelsToEdge(line, new List<EdgeData> { edge }, factory);
            }
            // Apply proper labels rendering
            

            this.UpdateEdgeLabelsPosition(line);

            // The tag id is 0 rather than the edge's Id; the edge itself is kept in Edges with its
            // ports.
            line.Tag = new EdgeShapeTag(0)
            {
                Edges = new[] { edge },
                BeginPort = beginPort,
                EndPort = endPort
            };
            line.PropertyChanged += LineOnPropertyChanged;
            line.MouseEnter += ShapeMouseEnter;
            line.MouseLeave += this.ShapeMouseLeave;
            return edge;
        }

        private EdgeData CreateDefaultEdge(int sourceId, int targetId)
        {
            // The next id is the highest in-memory id plus one, or 1 for an empty list. Example:
            // ids {3,7} give 8.
            var freeId = MapEntity.Edges.Count == 0 ? 1 : MapEntity.Edges.Max(x => x.Id) + 1;

            var edge = new EdgeData() {
                SourceNodeId = sourceId,
                SourceNode = MapEntity.Nodes.FirstOrDefault(n => n.Id == sourceId),
                TargetNodeId = targetId,
                TargetNode = MapEntity.Nodes.FirstOrDefault(n => n.Id == targetId),
                ConnectionType = ConnectionType.Custom
            };

            edge.Id = freeId;
            edge.Style = new EdgeStyle
            {
                Type = typeof(NLineShape).ToString()
            };
            return edge;
        }

        /// <summary>
        /// Removes a node's label and rectangle, but only hides the label connector.
        /// AllowRemoveNode is raised just for these removals. Each removal happens only if the
        /// layer allows it and the shape still has a parent, so calling this twice does not fail on
        /// removal. Any failure is rethrown as an ArgumentException that wraps the original.
        /// </summary>
        internal void DeleteNode(NRectangleShape mapNode)
        {
            try
            {
                UserControlNevron.AllowRemoveNode = true;
                NTextShape text = mapNode.LabelShape();
                NLineShape line = text.LabelConnector();
                if (line != null && NDrawDocument.ActiveLayer.CanRemoveChild(line))
                {
                    line.Visible = false;
                }

                if (NDrawDocument.ActiveLayer.CanRemoveChild(text) && text.ParentNode != null)
                {
                    UserControlNevron.RemoveChildNode(text);
                }

                if (NDrawDocument.ActiveLayer.CanRemoveChild(mapNode) && mapNode.ParentNode != null)
                {
                    mapNode.MouseEnter -= ShapeMouseEnter;
                    mapNode.MouseLeave -= ShapeMouseLeave;
                    UserControlNevron.RemoveChildNode(mapNode);
                }
                
                UserControlNevron.AllowRemoveNode = false;
            }
            catch (Exception ex)
            {
                // smoosh exception to message to list on UI
                throw new ArgumentException("Deleting node is failed.", ex);
            }
        }
        /// <summary>
        /// Saves a custom connection. Both endpoint nodes get InvolvedConnectionsCount raised by
        /// one in memory. Only nodes whose IsEditedByUser flag is set by this call are passed to
        /// StoreDiscoveredNodes. A matching custom topology entry is deleted before the new one is
        /// inserted.
        /// </summary>
        internal void AddCustomConnToDb(EdgeData edge)
        {
            using (var provider = new SQLiteConnectionProvider(MapEntity.MapPath, passwordResolver: () => CredentialsCache.Instance.GetMapPassword(MapEntity.MapPath)))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));

                // prepare dta for discovery 
                //  - binary flag always set
                //  - add custom connection to number of the connections
                List<NodeData> effectedNodes = MapEntity.Nodes.Where(n => 
                    n.DiscoveryResult.NodeID.Equals(edge.SourceNodeId) || n.DiscoveryResult.NodeID.Equals(edge.TargetNodeId)).ToList();

                var dataToUpdate = new List<DiscoveredNodeEntry>();
                foreach (var ed in effectedNodes)
                {
                    if (!ed.DiscoveryResult.IsEditedByUser)
                    {
                        ed.DiscoveryResult.IsEditedByUser = true;
                        dataToUpdate.Add(ed.DiscoveryResult);
                    }
                    ed.DiscoveryResult.InvolvedConnectionsCount++;
                }
                if (dataToUpdate.Count > 0)
                {
                    factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(dataToUpdate);
                }
                // The source node is also recorded as the data source, and the target is stored as
                // the mapped node.
                var topologyEntry = new TopologyDataEntry
                {
                    ConnectionType = ConnectionType.Custom,
                    SourceNodeID = edge.SourceNodeId,
                    DataSourceNodeID = edge.SourceNodeId,
                    MappedNodeID = edge.TargetNodeId
                };
                var topologyDataaccessor = factory.GetDataAccessor<IConnectionsDataAccessor>();
                topologyDataaccessor.DeleteCustomConnection(topologyEntry);
                topologyDataaccessor.Insert(new[] { topologyEntry });
            }
        }
        /// <summary>
        /// The reverse of AddCustomConnToDb. It lowers InvolvedConnectionsCount on both endpoint
        /// nodes, stores only nodes newly flagged as user-edited, and deletes the matching custom
        /// topology entry.
        /// </summary>
        internal void DeleteCustomConnFromDb(EdgeData edge)
        {
            using (var provider = new SQLiteConnectionProvider(MapEntity.MapPath, passwordResolver: () => CredentialsCache.Instance.GetMapPassword(MapEntity.MapPath)))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));

                // prepare dta for discovery 
                //  - binary flag always set
                //  - substract custom connection from number of the connections
                List<NodeData> effectedNodes = MapEntity.Nodes.Where(n =>
                    n.DiscoveryResult.NodeID.Equals(edge.SourceNodeId) || n.DiscoveryResult.NodeID.Equals(edge.TargetNodeId)).ToList();
                
                var dataToupdate = new List<DiscoveredNodeEntry>();
                foreach (var dt in effectedNodes)
                {
                    if (!dt.DiscoveryResult.IsEditedByUser)
                    {
                        dt.DiscoveryResult.IsEditedByUser = true;
                        dataToupdate.Add(dt.DiscoveryResult);
                    }
                    dt.DiscoveryResult.InvolvedConnectionsCount--;
                }
                if (dataToupdate.Count > 0)
                {
                    factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(dataToupdate);
                }

                var topologyEntry = new TopologyDataEntry
                {
                    ConnectionType = ConnectionType.Custom,
                    SourceNodeID = edge.SourceNodeId,
                    DataSourceNodeID = edge.SourceNodeId,
                    MappedNodeID = edge.TargetNodeId
                };
                factory.GetDataAccessor<IConnectionsDataAccessor>().DeleteCustomConnection(topologyEntry);
            }
        }
        /// <summary>
        /// Calculates and applies different positions for Link Text for better labels visibility
        /// </summary>
        /// <param name="edge"></param>
        internal void UpdateEdgeLabelsPosition(NPathShape edge)
        {
            // Labels are found by the names AddLabelsToEdge gives them. If either interface label
            // is missing, nothing is moved.
            List<NLogicalLineLabel> textItems =
                edge.Labels.Children(NFilters.TypeNLabel).OfType<NLogicalLineLabel>().ToList();

            NLogicalLineLabel firstLabel = textItems.FirstOrDefault(l => l.Name.Equals("SourceInterface"));
            NLogicalLineLabel secondLabel = textItems.FirstOrDefault(l => l.Name.Equals("TargetInterface"));
            if (firstLabel == null || secondLabel == null)
            {
                return;
            }
            // First throws if there is no "LinkSpeed" label. AddLabelsToEdge always adds it
            // together with the interface labels.
            NLogicalLineLabel vlanLabel = textItems.First(l => l.Name == "LinkSpeed");

            if (edge is NLineShape)
            {
                // Straight lines longer than 250 keep each interface label 80 units from its end.
                // Example: length 400 gives target 80%, source 20% and speed (80+30)/2 = 55%.
                // Shorter lines use the fixed values 30, 70 and 50.
                if (edge.Length > 250f)
                {
                    secondLabel.PercentPosition = (edge.Length - 80f) / edge.Length * 100;
                    firstLabel.PercentPosition = 100f - secondLabel.PercentPosition;
                    vlanLabel.PercentPosition = ((edge.Length - 80f) / edge.Length * 100 + 30) / 2;
                }
                else
                {
                    firstLabel.PercentPosition = 30f;
                    secondLabel.PercentPosition = 70f;
                    vlanLabel.PercentPosition = 50;
                }
            }
            else
            {
                // Step connectors are measured as a horizontal first segment (points 0-1) and a
                // vertical second segment (points 1-2), so they need at least three points.
                var deltaX = Math.Abs(edge.Points[0].X - edge.Points[1].X);
                var deltaY = Math.Abs(edge.Points[1].Y - edge.Points[2].Y);
                var labelPosition = deltaX + deltaY / 2;

                if (deltaY > 250f)
                {
                    // Long vertical runs put the source label 80 units into the vertical part and
                    // the target label 80 units from the end. Example: dx 100, dy 300, length 500
                    // gives source 36%, target 84% and speed 50%.
                    firstLabel.PercentPosition = deltaX / edge.Length * 100f + 80 / edge.Length * 100f;
                    secondLabel.PercentPosition = (edge.Length - 80f) / edge.Length * 100f;
                    vlanLabel.PercentPosition = labelPosition / edge.Length * 100f;
                }
                else
                {
                    // Short vertical runs place the labels at 35%, 65% and 50% of the vertical
                    // part. Example: dx 100, dy 200, length 400 gives 42.5%, 57.5% and 50%.
                    firstLabel.PercentPosition = deltaX / edge.Length * 100f + 0.35f * deltaY / edge.Length * 100f;
                    secondLabel.PercentPosition = deltaX / edge.Length * 100f + 0.65f * deltaY / edge.Length * 100f;
                    vlanLabel.PercentPosition = deltaX / edge.Length * 100f + 0.5f * deltaY / edge.Length * 100f;
                }
            }
        }

        /// <summary>
        /// Adjust the style of link - dash, create size, add arrow...
        /// </summary>
        internal NPathShape LinkSettings(NPathShape link)
        {
            // Replaces the bridge, stroke and end-arrow styles and turns off plug dragging. Any
            // width or pattern set before this call is lost.
            link.Style.BridgeStyle = new NBridgeStyle { Shape = BridgeShape.Arc, Size = new NSizeL(5, 5) };

            link.Style.StrokeStyle = new NStrokeStyle(1, MapDisplayOptionsHelper.DefaultEdgeColor);
            link.Style.EndArrowheadStyle = new NArrowheadStyle { Shape = ArrowheadShape.OpenArrow };
            link.InteractionStyle = new NInteractionStyle { ShapePlugs = false };
            return link;
        }

        internal void CreateNodelLableLinkStyle()
        {
            var nodeLabelLinkStyle = new NStyleSheet
            {
                Name = NodeLabelLinkStyle,
                Style =
                {
                    BridgeStyle = new NBridgeStyle(BridgeShape.Arc, new NSizeL()),
                    StrokeStyle =
                            new NStrokeStyle
                            {
                                Color = Color.Gray,
                                Pattern = LinePattern.BackwardStroke,
                                Factor = 3,
                            }
                }
            };

            // Adds the style sheet to the document under NodeLabelLinkStyle, where the label
            // connectors find it by name.
            NDrawDocument.StyleSheets.AddChild(nodeLabelLinkStyle);
        }

        private string BuildLabel(IEnumerable<string> collection)
        {
            StringBuilder label = new StringBuilder();
            foreach (var s in collection)
            {
                // AppendLine puts each item on its own line, so the result ends with a line break.
                label.AppendLine(s);
            }
            return label.ToString();
        }

        /// <summary>
        /// For every displayed full-duplex trunk with a known VLAN value, adds a VLAN label if
        /// there is none, or updates its text. A new label is visible only when "VLAN" is among the
        /// edge display fields. The visibility of existing labels is not changed.
        /// </summary>
        public void AddMissingVlanLabels()
        {
            var showVlans = this.DisplayFieldsForEdgeLabel.Contains("VLAN");
            using (var provider = new SQLiteConnectionProvider(MapEntity.MapPath, passwordResolver: () => CredentialsCache.Instance.GetMapPassword(MapEntity.MapPath)))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                foreach (var item in DisplayedEdges)
                {
                    var edgeData = ((EdgeShapeTag)item.Tag).Edges;
                    if (edgeData[0].ConnectionType == ConnectionType.FullDuplexTrunk)
                    {
                        var vlanTuple = MapDisplayOptionsHelper.GetEdgeFieldValueByName("VLAN", edgeData[0], factory);


                        if (!vlanTuple.Item1.Equals("Unknown"))
                        {
                            var lin = item.Labels.GetChildByName("VLAN");
                            NLogicalLineLabel vlanLabel = null;
                            if (lin != null)
                            {
                                vlanLabel = lin as NLogicalLineLabel;
                            }
                            if (vlanLabel == null)
                            {
                                vlanLabel = CreateDefaultLineLabel(SplitVlanIntoLines(vlanTuple.Item1), "VLAN", 60, item.Style.StrokeStyle.Color, LinkLabelFontSize);
                                vlanLabel.Style.TextStyle.BackplaneStyle.Shape = BackplaneShape.Rectangle;
                                vlanLabel.Visible = showVlans;
                                item.Labels.AddChild(vlanLabel);

                            }
                            else
                            {
                                
                                string newVlans = SplitVlanIntoLines(vlanTuple.Item1);
                                if (vlanLabel.Text != newVlans)
                                {
                                    vlanLabel.Text = newVlans;
                                }
                            }
                        }
                    }
                }
            }


        }


        /// <summary>
        /// Rebuilds every label of a line. Interface labels are named "SourceInterface" and
        /// "TargetInterface", the speed label "LinkSpeed" and the VLAN label "VLAN";
        /// UpdateEdgeLabelsPosition and AddMissingVlanLabels look labels up by these names. With no
        /// interface pairs, the line is left with no labels at all, including no speed label.
        /// </summary>
        internal void AddLabelsToEdge(NPathShape line, List<EdgeData> edges, DirectDataAccessorsFactory factory, bool useLineOrientation = false)
        {
            line.Labels.RemoveAllChildren();
            // Lines are n to n so multiple network interfaces can be saved under one link
            List<Tuple<string, string>> nodeInterfacesParameters = MapDisplayOptionsHelper.GetInterfaceShortNamesPair(edges);
            if (!nodeInterfacesParameters.Any())
            {
                return;
            }
            // A side's label is blank when every name on that side equals
            // Resources.LSGUICODE_AK0_28. Otherwise it lists all names, one per line.
            var sourceSideLabel = nodeInterfacesParameters.Select(p => p.Item1).Any(n => n != Resources.LSGUICODE_AK0_28)
                ? this.BuildLabel(nodeInterfacesParameters.Select(p => p.Item1)) : string.Empty;
            var sourceSideLine = this.CreateDefaultLineLabel(sourceSideLabel, "SourceInterface", 30, line.Style.StrokeStyle.Color, LinkLabelFontSize, useLineOrientation);
            line.Labels.AddChild(sourceSideLine);

            var targetSideLabel = nodeInterfacesParameters.Select(p => p.Item2).Any(n => n != Resources.LSGUICODE_AK0_28)
                ? this.BuildLabel(nodeInterfacesParameters.Select(p => p.Item2)) : string.Empty;
            string linkSpeed;
            // Manual edges show Resources.LSGUICODE_AC0_25 as their speed. Other edges get the
            // speed text from the helper, and the colour it returns is not used.
            if (edges[0].ConnectionType != ConnectionType.Manual)
            {
                string color; 
                MapDisplayOptionsHelper.GetEdgeColorBySpeed(this.DisplayFieldsForEdgeLabel, edges, out linkSpeed, out color);
            }
            else
            {
                linkSpeed = Resources.LSGUICODE_AC0_25;
            }


            var targetSideLine = this.CreateDefaultLineLabel(targetSideLabel, "TargetInterface", 70, line.Style.StrokeStyle.Color, LinkLabelFontSize, useLineOrientation);
            line.Labels.AddChild(targetSideLine);
            // A speed equal to Resources.LSGUICODE_AK0_28 shows as blank; any other speed is
            // padded with a space on each side.
            string linkSpeedText = linkSpeed != Resources.LSGUICODE_AK0_28 ? string.Format(" {0} ", linkSpeed) : string.Empty;
            var speed = this.CreateDefaultLineLabel(linkSpeedText, "LinkSpeed", 50, line.Style.StrokeStyle.Color, LinkLabelFontSize);
            speed.Style.TextStyle.BackplaneStyle.Shape = BackplaneShape.Rectangle;
            line.Labels.AddChild(speed);

            if (edges[0].ConnectionType == ConnectionType.FullDuplexTrunk)
            {
                var vlanTuple = MapDisplayOptionsHelper.GetEdgeFieldValueByName("VLAN", edges[0], factory);
                if (!vlanTuple.Item1.Equals("Unknown"))
                {
                    var vlanLabel = CreateDefaultLineLabel(SplitVlanIntoLines(vlanTuple.Item1), "VLAN", 60, line.Style.StrokeStyle.Color, LinkLabelFontSize);
                    vlanLabel.Style.TextStyle.BackplaneStyle.Shape = BackplaneShape.Rectangle;
                    line.Labels.AddChild(vlanLabel);
                }
            }
        }

        /// <summary>
        /// Returns a header line (Resources.LSGUICODE_PH0_1 followed by ":") and the VLAN list. Any
        /// value containing "Unknown" gives an empty string. Width is the integer pixel width, so
        /// width / 200 &gt; 0 means 200 pixels or more.
        /// </summary>
        private string SplitVlanIntoLines(string vlan)
        {
            if (vlan.Contains("Unknown"))
            {
                return string.Empty;
            }
            var size = TextRenderer.MeasureText(vlan, UserControlNevron.Font);
            StringBuilder r = new StringBuilder();
            r.AppendLine(Resources.LSGUICODE_PH0_1 +":");
            r.AppendLine(vlan);

            if (size.Width / 200 > 0)
            {
                r.Clear();
                r.AppendLine(Resources.LSGUICODE_PH0_1 + ":");
                
                StringBuilder tmp = new StringBuilder();

                // Spaces are removed and ids are added with ", " after each. Before an id is
                // added, the pending line is written out if adding that id would make it 200
                // pixels or wider.
                foreach (var vNum in vlan.Replace(" ", string.Empty).Split(','))
                {
                    size = TextRenderer.MeasureText($"{tmp}{vNum}, ", UserControlNevron.Font);
                    if (size.Width / 200 != 0)
                    {
                        r.AppendLine(tmp.ToString());
                        tmp.Clear();
                    }

                    tmp.Append(vNum).Append(", ");
                }
                if (tmp.Length != 0)
                {
                    r.AppendLine(tmp.ToString());
                }
                // Cuts from the last comma to the end, which removes the final ", " and the line
                // break after it.
                int trimIndex = r.ToString().LastIndexOf(',');
                r.Remove(trimIndex, r.Length - trimIndex);
            }

            return r.ToString();
        }

        private NLogicalLineLabel CreateDefaultLineLabel(string text, string name, float percentPosition,
            Color borderColor, float fontSize, bool useLineOrientation = false)
        {
            // The label sits at percentPosition along the line. Its backplane is visible and its
            // inner border uses the given colour, usually the line colour.
            NLogicalLineLabel logicalLineLabel = new NLogicalLineLabel(text, Guid.Empty, percentPosition, false, false)
            {
                Name = name,
                UseLineOrientation = useLineOrientation,
                Style = new NStyle
                {
                    TextStyle = new NTextStyle()
                    {
                        BackplaneStyle =
                            new NBackplaneStyle
                            {
                                Visible = true,
                                StandardFrameStyle = new NStandardFrameStyle
                                {
                                    InnerBorderColor = borderColor
                                }
                            },
                        FontStyle = new NFontStyle("Arial", fontSize)

                    }
                }
            };
            return logicalLineLabel;
        }

        /// <summary>
        /// Keeps only edges whose node pair, in either direction, no other edge in the set shares.
        /// Example: A→B, B→A, A→C gives only A→C. Every edge is compared with every other edge.
        /// </summary>
        private List<EdgeData> GetSingleEdges(IEnumerable<EdgeData> edges)
        {
            return edges.Select(edgeData => new { edgeData.Id, data = edgeData })
                        .Where(a => edges.Where(ed => !ed.Equals(a.data)).All(
                            e => (e.SourceNodeId != a.data.SourceNodeId || e.TargetNodeId != a.data.TargetNodeId) && (e.SourceNodeId != a.data.TargetNodeId || e.TargetNodeId != a.data.SourceNodeId))
                        )
                        .Select(a => a.data)
                        .ToList();
        }

        /// <summary>
        /// Edges that are in any etherchannel are never single. The others are still compared
        /// against every edge of the set, channel members included, so sharing a pair with a
        /// channel member also disqualifies an edge.
        /// </summary>
        private List<EdgeData> GetSingleEdges(IEnumerable<EdgeData> edges, List<EtherchannelEntry> etherChannels)
        {
            return edges.Where(x => !etherChannels.Any(y => y.Links.Contains(x.Id)))
                        .Select(edgeData => new { edgeData.Id, data = edgeData })
                        .Where(a => edges.Where(ed => !ed.Equals(a.data)).All(
                            e => (e.SourceNodeId != a.data.SourceNodeId || e.TargetNodeId != a.data.TargetNodeId) && (e.SourceNodeId != a.data.TargetNodeId || e.TargetNodeId != a.data.SourceNodeId))
                        )
                        .Select(a => a.data)
                        .ToList();
        }

        /// <summary>
        /// Adds edges to MapManager Document
        /// </summary>
        internal List<NPathShape> AddEdges(IList<EdgeData> edge, DirectDataAccessorsFactory factory)
        {
            var lines = new List<NPathShape>();
            var etherChannels = factory.GetDataAccessor<IEtherchannelDataAccessor>().GetAll();
            // Manual and full-duplex edges are single only when no other edge of their type shares
            // their pair. Every routing and half-duplex edge is single, so parallel edges of those
            // types get one connector each.
            var customSingleLinks = GetSingleEdges(edge.Where(e => e.ConnectionType == ConnectionType.Manual));
            var l2SingleLinks = GetSingleEdges(edge.Where(e => e.ConnectionType == ConnectionType.FullDuplexTrunk), etherChannels);
            var l3SingleLinks = edge.Where(e => e.ConnectionType == ConnectionType.Routing);
            var singleLinks = l2SingleLinks.Union(customSingleLinks).Union(l3SingleLinks).Union(edge.Where(e => e.ConnectionType == ConnectionType.HalfDuplexTrunk)).ToList();
            var displayNodes = this.DisplayedNodes;
            // Each single edge is drawn with its own key "source_target" plus its connection type.
            foreach (var singleLink in singleLinks)
            {
                var multiLink = new KeyValuePair<Tuple<string, int>, List<EdgeData>>(
                    new Tuple<string, int>(string.Format("{0}_{1}", singleLink.SourceNodeId, singleLink.TargetNodeId), singleLink.ConnectionType), 
                    new List<EdgeData> {singleLink});
                lines.Add(this.AddEdge(multiLink, factory, displayNodes));
            }

            // Extract links between the same nodes.
            var links = new Dictionary<Tuple<string, int>, List<EdgeData>>();
            // Edges that are not single are grouped by node pair and type. The reverse pair joins
            // the same group, so 5→9 and 9→5 trunks both land under ("5_9", type). Tuple keys
            // compare by value.
            foreach (var item in edge)
            {
                if (!singleLinks.Contains(item))
                {
                    var key1 = new Tuple<string, int>(string.Format("{0}_{1}", item.SourceNodeId, item.TargetNodeId), item.ConnectionType);
                    var key2 = new Tuple<string, int>(string.Format("{0}_{1}", item.TargetNodeId, item.SourceNodeId), item.ConnectionType);
                    if (!links.Keys.Any(k => (k.Item1 == key1.Item1 && k.Item2 == key1.Item2) || (k.Item1 == key2.Item1 && k.Item2 == key2.Item2)))
                    {
                        links.Add(key1, new List<EdgeData>());
                    }

                    if (links.ContainsKey(key1))
                    {
                        links[key1].Add(item);
                    }
                    else if (links.ContainsKey(key2))
                    {
                        links[key2].Add(item);
                    }
                }
            }

            // Print links between the same nodes.
            foreach (var item in links)
            {
                // AddRange enumerates the iterator to its end, which is what makes the
                // etherchannel ellipses and empty channel tags get built.
                lines.AddRange(AddMultiLinkEdge(item, factory, etherChannels, displayNodes));
            }

            // Removes the nulls that AddEdge returns for edges whose nodes are not displayed.
            return lines.Where(x => x != null).ToList();
        }

        /// <summary>
        /// Removes the edge from the diagram.
        /// </summary>
        /// <param name="edge">The edge.</param>
        /// <returns>null if edge does not exist in diagram; the undo record otherwise</returns>
        public UndoRedoEdge DeleteEdge(EdgeData edge, List<NPathShape> displayedEdges)
        {
            if (edge == null)
            {
                return null;
            }

            // Takes the first displayed line joining the two node shapes in either direction,
            // whatever its connection type.
            var line = displayedEdges.FirstOrDefault(t =>
                ((t.FromShape.Name == edge.SourceNodeId.ToString(CultureInfo.InvariantCulture) &&
                  t.ToShape.Name == edge.TargetNodeId.ToString(CultureInfo.InvariantCulture)) ||
                 (t.FromShape.Name == edge.TargetNodeId.ToString(CultureInfo.InvariantCulture) &&
                  t.ToShape.Name == edge.SourceNodeId.ToString(CultureInfo.InvariantCulture))));

            if (line == null)
            {
                return null;
            }
            // The line is removed from the caller's list as well, so repeated calls on the same
            // list do not find it again.
            displayedEdges.Remove(line);
            UserControlNevron.AllowRemoveEdge = true;


            var edgeTag = (line.Tag as EdgeShapeTag);
            // An etherchannel ellipse around this line is removed too, once the layer allows it
            // and the ellipse still has a parent.
            if (edgeTag != null && edgeTag.Etherchannel != null && edgeTag.Etherchannel.Shape != null && NDrawDocument.ActiveLayer.CanRemoveChild(edgeTag.Etherchannel.Shape) && edgeTag.Etherchannel.Shape.ParentNode != null)
            {
                UserControlNevron.RemoveChildNode(edgeTag.Etherchannel.Shape);
            }

            // The undo record is created while the line is still in the document.
            var undo = new UndoRedoEdge(line);

            UserControlNevron.RemoveChildNode(line);
            UserControlNevron.AllowRemoveEdge = false;
            return undo;
        }
        internal void ForceRemoveCustomLine(NLineShape line)
        {
            line.SendToBack();
            // The Tag is replaced with an empty array before the line is removed, with
            // AllowRemoveEdge raised only during the removal.
            line.Tag = new object[]{};
            UserControlNevron.AllowRemoveEdge = true;
            UserControlNevron.RemoveChildNode(line);
            UserControlNevron.AllowRemoveEdge = false;
        }
    }
}
