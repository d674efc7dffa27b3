/*
 * Hosts a Nevron drawing view and document as a WinForms control that shows a network map: nodes
 * are rectangle shapes keyed by integer id, and edges are path shapes that carry a non-null Tag.
 * The constructor first builds the designer components, then runs UserComponentInit to wire
 * document and view events and strip creation tools. It then records the remaining tool names,
 * adds the connector tool, reads configuration and creates the MapEntityManager with the node
 * mouse callbacks. Commits to the document history feed the UndoRedoManager through
 * HistoryServiceOnTransactionCommited. The public events let the hosting form react to map,
 * selection, copy/paste and undo/redo changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using Nevron.Diagram.WinForm;
using Nevron.Diagram.Shapes;
using Nevron.Dom;
using Nevron.GraphicsCore;
using ValteMex.Logging;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Client.MapDetails;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.Tools;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Common;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;

namespace ValteMex.NTM.Client.NevronForm
{
    public partial class UserControlNevron : UserControl, IMapLayout, IUndoRedo
    {
        private const float LabelHeightCoeficient = 1.05f;

        #region event

        public event EventHandler EditMapPropertiesClick;
        public event EventHandler<EventArgs> CustomPropertiesUpdated;
        public event EventHandler<NodeDetailsUpdatedEventArgs> NodeDetailsUpdated;
        public event Action<EdgeData> NotifyRemoveCustomConnection;
        public event Action<EdgeData> NotifyAddCustomConnection;
        public event Action<List<EdgeData>> MultiRemoveCustomConnection;
        public event Action<List<EdgeData>> MultiAddCustomConnection;
        public event System.Action UpdateNetworkTree;
        public event System.Action RefreshHistoryForAllTabs;
        public event System.Action RecalculateEndPointsForAllTabs;
        public event Action<string, List<NodeData>, List<NodeData>> UpdateNetworkTreeChecks;
        public event System.Action UpdateEdgeDisplayOptions;
        public event System.Action UpdateZoomValue;
        public event System.Action UpdateStatusBar;
        public event System.Action UpdateUndoRedoButtons;
        public event System.Action DisableTransactionCommited;
        public event System.Action EnableTransactionCommited;
        public event EventHandler<SideBarNodeDetailsEventArgs> NodeDetailsAppear;
        public event EventHandler<MapDataChangedEventArgs> MapDataChanged;
        public event EventHandler<EventArgs> NodeDetailsClear;
        
        /// <summary>
        /// Fires when nodes/shaped/edges copied from a map.
        /// </summary>
        public event EventHandler<CopyPasteEventArgs> NodesCopy;
        
        /// <summary>
        /// Fires when nodes/shaped/edges copied/pasted on a map.
        /// </summary>
        public event EventHandler<CopyPasteEventArgs> NodesPaste;

        public event EventHandler<EventArgs> OnContextMenuOpening;
        public event EventHandler<EventArgs> OnNeedToSetDragDropManager;

        public event CheckIfNodeRoleCanBeUpdatedDelegate CheckIfNodeRoleCanBeUpdated;

        #endregion

        private readonly Log _log = new Log();
        internal bool SupressLabelMoving { get; set; }
        /// <summary>
        /// One-pixel stroke in a light blue shade, kept for drawing the outline of selected shapes.
        /// </summary>
        private readonly NStrokeStyle _selectedStyle = new NStrokeStyle(1, Color.FromArgb(125, 162, 206), LinePattern.Solid);
        
        /// <summary>
        /// Solid shadow with a zero offset, so it surrounds the shape evenly instead of falling to
        /// one side.
        /// </summary>
        private readonly NShadowStyle _selectedShadowStyle = new NShadowStyle(ShadowType.Solid, Color.FromArgb(194, 221, 252), new NPointL(0, 0));
        /// <summary>
        /// Only the colour is set here; the constructor then sets the type to Solid, the offset to
        /// zero and the scale to 1.11, so the shadow extends slightly past every edge of the shape.
        /// </summary>
        private readonly NShadowStyle _shadowStyle = new NShadowStyle(ColorTranslator.FromHtml("#ffe89e"));
        private readonly NStrokeStyle _deselectedStyle = new NStrokeStyle(0, Color.Transparent);
        public readonly UndoRedoManager UndoRedoManager;

        private readonly string[] _basicTools;
        /// <summary>
        /// Holds one of the three mode strings declared below, and starts in select mode.
        /// </summary>
        internal string MapMode = SelectMapMode;
        public const string MoveMapMode = "MoveMap";
        public const string SelectMapMode = "Select";
        public const string ConnectDevicesMapMode = "ConnectDevices";
        public NDrawingDocument NDrawDocument;
        /// <summary>
        /// Added to the controller after _basicTools is captured, so its name is not among the
        /// basic tools.
        /// </summary>
        private NtmCreateConnectorTool connectorTool = new NtmCreateConnectorTool();
        private const int AutoSummarizeEndpointsThreshold = 50; 
        /// <summary>
        /// Instance holding CurrentMapData
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private MapData _mapData;

        private NDiagramElement _lastSelectedCustomConnection = null;
        private object deleteNodesLock = new object();
        private object undoRedoLock = new object();
        private NRectangleShape lastEnteredNode;
        private MapEntityManager mapEntityManager;
        internal bool SuppressSetLableOffset = false;
        private INView[] _views;
        private ContextMenuStrip MapContextMenu;
        private CustomTooltip _edgeToolTip;
        public NDrawingView nDrawingView;
        private CustomTooltip _nodeToolTip;
        private bool _selectionStarted = false;
        private bool _isNodesBoundsChangedSuspended = false;
        private bool _isMapOpening = false;
        private bool _supressTransformChanged = false;
        private bool _suppressNodeBoundsChanged = false;
        private bool _isBitmapChanging = false;
        private NodesDrapDropManager _nodesDrapDropManager;
        private OnManualConnectionAddingDelegate OnManualConnectionAdding;

        private bool isFirstMoveElements = true;
        private bool isFirstResizeElements = true;
        private NRectangleShape lastMouseEnterNode;
        private bool _wasRightMouseUp;

        private IContainer components;
        private ContextMenuStrip NodeContextMenu;
        private ToolStripMenuItem nodeDetailsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem deleteNodeToolStripMenuItem;
        private ToolStripMenuItem toolsetToolStripMenuItem;
        private ToolStripMenuItem wintoolsToolStripMenuItem;
        private ToolStripMenuItem setBackgroundImageToolStripMenuItem;
        private ToolStripMenuItem fitBackgroundToScreenToolStripMenuItem;
        private ToolStripMenuItem zoomInToolStripMenuItem;
        private ToolStripMenuItem zoomOutToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem removeBackgroundToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem editMapPropertiesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem reCalculateToolStripMenuItem;
        private ToolStripMenuItem remoteDesktopToolStripMenuItem;
        private ToolStripMenuItem traceRouteToolStripMenuItem;
        private ToolStripMenuItem pingToolStripMenuItem;
        private ToolStripMenuItem telnetToolStripMenuItem;
        private ToolStripMenuItem toolsetTracerouteToolStripMenuItem;
        private ToolStripMenuItem enhancedPingToolStripMenuItem;
        private ToolStripMenuItem lookupIPToolStripMenuItem;
        private ToolStripMenuItem lookupHostnameToolStripMenuItem;
        private ToolStripMenuItem cpuGaugeToolStripMenuItem;
        private ToolStripMenuItem switchportMapperToolStripMenuItem;
        private ToolStripMenuItem customToolsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator getToolSetSeparator;
        private ToolStripMenuItem getTheseToolsMenuItem;
        private ContextMenuStrip CustomConnectionContextMenu;
        private ToolStripMenuItem removeConnectionToolStripMenuItem;
        private ToolStripMenuItem iconSettingsToolStripMenuItem;
        private ToolStripMenuItem iconSizeToolStripMenuItem;
        private ToolStripMenuItem smallToolStripMenuItem;
        private ToolStripMenuItem mediumToolStripMenuItem;
        private ToolStripMenuItem largeToolStripMenuItem;
        private ToolStripMenuItem restoreDefaultSizeStripMenuItem;
        private ToolStripMenuItem addNeighborsToolStripMenuItem;
        private ToolStripMenuItem CopyStripMenuItem;
        private ToolStripMenuItem tPasteStripMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem placeTextStripMenuItem;
        private ToolStripMenuItem rightOfNodeToolStripMenuItem;
        private ToolStripMenuItem leftOfNodeToolStripMenuItem;
        private ToolStripMenuItem topOfNodeToolStripMenuItem;
        private ToolStripMenuItem bottomOfNodeToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem summarizetoolStripMenuItem;
        private ToolStripMenuItem moveToSummarizeToolStripMenuItem;
        private ToolStripMenuItem unSummarizeToolStripMenuItem;

        /// <summary>
        /// Every read first calls InitializeDragDropManager, so callers get whatever that call
        /// leaves in the backing field rather than a value cached here.
        /// </summary>
        public NodesDrapDropManager NodesDrapDropManager
        {
            get
            {
                InitializeDragDropManager();
                return _nodesDrapDropManager;
            }
        }

        public MapEntityManager MapEntityManager
        {
            get { return mapEntityManager; }
        }

        /// <summary>
        /// Created empty in the constructor, so it is never null after construction.
        /// </summary>
        internal Dictionary<int, List<string>> DirtyNodes { get; private set; }
        /// <summary>
        /// This list and the one below start empty in the constructor.
        /// </summary>
        internal List<EdgeData> CustomConnectionsToAdd { get; set; }
        internal List<EdgeData> CustomConnectionsToRemove { get; set; }

        internal bool AllowRemoveNode { get; set; }
        internal bool AllowRemoveEdge { get; set; }
        internal bool WasOnlyCreated { get; set; }
        internal bool IsMapSchedulChecked { get; set; }

        internal bool IsUndoInProgress { get; set; }

        public bool MapClosing { get; set; }

        internal DateTime LastUndoRedoTime { get; set; }

        private NRectangleShape lastSelectingNode;
        private DateTime lastSelectingNodeTime;
        private bool isNodeDeleting = false;
        internal List<DiscoveredNodeEntry> SharedDiscoveryNodes { get; set; }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MapData MapEntity
        {
            get { return _mapData; }
            set
            {
		        // Runs before the field is replaced, so the handler sees the old and new paths; a
		        // null map on either side is passed as a null path.
		        ProcessMapPathChanging(this._mapData == null ? null : this._mapData.MapPath, value == null ? null : value.MapPath);
                _mapData = value;
                if (this._mapData != null)
                {
                    // Only the newly assigned map gets the subscription; a null value leaves
                    // nothing subscribed.
                    this._mapData.MapPathChanging += this.ProcessMapPathChanging; 
                }
            }
        }

        #region Protected  and Public Methods

        /// <summary>
        /// Collects the discovery results of nodes currently drawn on the map, in the enumeration
        /// order of RectangleShapes.
        /// </summary>
        public List<DiscoveredNodeEntry> GetExistingDiscoveredNodeEntries()
        {
            var res = new List<DiscoveredNodeEntry>();
            foreach (var existingNode in RectangleShapes.Select(i => i.Value))
            {
                // Shape names hold node ids as text, so int.Parse throws on a name that is not an
                // integer; a shape with no node of that id in the map data is skipped.
                var nodeData = _mapData.Nodes.FirstOrDefault(n => n.Id == int.Parse(existingNode.Name));
                if (nodeData != null)
                    res.Add(nodeData.DiscoveryResult);
            }
            return res;
        }

        internal Dictionary<int, NRectangleShape> RectangleShapes { get; set; }
        internal Dictionary<int, NWinFormControlHostShape> WinFormControlHostShapes { get; set; }
        /// <summary>
        /// Builds a new list on every read: one-dimensional shapes on the active layer that are
        /// NPathShape and carry a non-null Tag.
        /// </summary>
        public List<NPathShape> DisplayedEdges
        { 
            get { return NDrawDocument.ActiveLayer.Children(NFilters.Shape1D).OfType<NPathShape>().Where(x => x.Tag != null).ToList(); }
        }

        public NDocumentHistoryService HistoryService
        {
            get { return NDrawDocument.HistoryService; }
        }

        public List<string> DisplayFieldsForNodeLabel { get; set; }
        public List<string> DisplayFieldsForEdgeLabel { get; set; }

        #endregion

        #region user_control_init and event handlers

        /// <summary>
        /// The order matters: InitializeComponent creates the view and document that
        /// UserComponentInit uses, and the basic tool list is read only after UserComponentInit has
        /// removed the creation tools.
        /// </summary>
        public UserControlNevron()
        {
            InitializeComponent();
            _mapData = new MapData();
            UserComponentInit();
            // Taken before the connector tool is added, so it lists the built-in tools that
            // survived the removal of every tool named with "Create".
            _basicTools = nDrawingView.Controller.Tools.Cast<NTool>().Select(t => t.Name).ToArray();
            nDrawingView.Controller.Tools.Add(connectorTool);
            _shadowStyle.Type = ShadowType.Solid;
            _shadowStyle.Offset = new NPointL(0, 0);
            _shadowStyle.Scale = 1.11f;
            
            var showRecalculationOption = false;
            // A missing or unparsable setting leaves the flag false, so the recalculation menu
            // item stays hidden unless the setting is exactly a boolean true.
            bool.TryParse(ConfigurationManager.AppSettings.Get("ShowRecalculationOption"), out showRecalculationOption);
            reCalculateToolStripMenuItem.Visible = showRecalculationOption;

            IconManager.Instance.LoadConfiguration(ConfigsLocationHolder.IconsConfigFilePath);
            DisplayFieldsForNodeLabel = new List<string>(){ "NodeName", "IPAddress" };
            DisplayFieldsForEdgeLabel = new List<string>()
            {
                "LinkSpeed", "LinkSpeed_LinkSpeed1", "LinkSpeed_LinkSpeed10", "LinkSpeed_LinkSpeed100",
                "LinkSpeed_LinkSpeed1000", "LinkSpeed_LinkSpeed1GB"
            };
            Disposed += OnDisposed;
            DirtyNodes = new Dictionary<int, List<string>>();
            CustomConnectionsToAdd = new List<EdgeData>();
            CustomConnectionsToRemove = new List<EdgeData>();
            // The manager receives the node mouse handlers of this control, so mouse events on
            // shapes it creates come back here.
            mapEntityManager = new MapEntityManager(NDrawDocument, nDrawingView, this)
            {
                ShapeMouseEnter = NodeShapeMouseEnter,
                ShapeMouseLeave = NodeShapeMouseLeave,
                ShapeMouseDown = NodeShapeMouseDown,
                ShapeMouseMove = NodeShapeMouseMove,
                LineOnPropertyChanged = LineOnPropertyChanged
            };

            // From here on, every history transaction commit goes through the filtering handler
            // before it reaches undo/redo.
            HistoryService.TransactionCommited += HistoryServiceOnTransactionCommited;
            UndoRedoManager = new UndoRedoManager(HistoryService);

        }

        public void SetOnManualConnectionAdding(OnManualConnectionAddingDelegate method)
        {
            this.OnManualConnectionAdding = method;
        }

        /// <summary>
        /// Turns raw Nevron history commits into undo/redo commands, and ignores commits made while
        /// undo or redo is running or when the undo stack is empty.
        /// </summary>
        private void HistoryServiceOnTransactionCommited(object sender, EventArgs eventArgs)
        {
            if (UndoRedoManager.IsUndoingOrRedoing || HistoryService.UndoStack.Count == 0) return;

            var lastUndoElement = HistoryService.UndoStack[HistoryService.UndoStack.Count - 1];

            // The flag toggles on every matching commit, so a command is added only on every
            // second one: the first commit just flips the flag to false, and the second adds a
            // ResizeElementsCommand and flips it back. For example, four resize commits add
            // commands on the second and fourth.
            if (lastUndoElement.Description.Equals(ResizeElementsCommand.Name))
            {
                if (!isFirstResizeElements)
                    UndoRedoManager.AddCommand(new ResizeElementsCommand(this));
                    
                isFirstResizeElements = !isFirstResizeElements;
            }
            else if (lastUndoElement.Description.Equals(MoveElementsCommand.Name))
            {
                // Same pairing as for resize: a MoveElementsCommand is added on the second, fourth
                // and later even-numbered move commits only.
                if (!isFirstMoveElements)
                    UndoRedoManager.AddCommand(new MoveElementsCommand(this));
                
                isFirstMoveElements = !isFirstMoveElements;
            }
            else if (lastUndoElement.Description.Equals(DeleteElementsCommand.Name))
            {
                var transaction = lastUndoElement;
                if (transaction == null) return;

                // If any operation in a delete transaction is the routing manager pause/resume
                // step, the whole transaction is removed from the undo stack, so it cannot be
                // undone through the history service.
                for (var i = 0; i < transaction.Operations.Count; i++)
                {
                    if (transaction.Operations[i].Description.Equals("Pause/resume routing manager"))
                    {
                        HistoryService.UndoStack.RemoveAt(HistoryService.UndoStack.Count - 1);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches before attaching, so repeated calls leave each handler subscribed once rather
        /// than firing several times per selection.
        /// </summary>
        public void EnableSelectionEvents()
        {
            DisableSelectionEvents();
            nDrawingView.EventSinkService.NodeSelecting += EventSinkServiceNodeSelecting;
            nDrawingView.EventSinkService.NodeDeselecting += EventSinkServiceNodeDeselecting;
            nDrawingView.EventSinkService.MultiSelectionEnded += EventSinkServiceOnMultiSelectionEnded;
        }

        /// <summary>
        /// Detaches the three selection handlers; UserComponentInit attaches them through
        /// EnableSelectionEvents.
        /// </summary>
        public void DisableSelectionEvents()
        {
            nDrawingView.EventSinkService.NodeSelecting -= EventSinkServiceNodeSelecting;
            nDrawingView.EventSinkService.NodeDeselecting -= EventSinkServiceNodeDeselecting;
            nDrawingView.EventSinkService.MultiSelectionEnded -= EventSinkServiceOnMultiSelectionEnded;
        }

        /// <summary>
        /// Prepares the view and document inside BeginInit/EndInit, resets the shape dictionaries
        /// and clears all children before any handlers are attached.
        /// </summary>
        public void UserComponentInit()
        {
            nDrawingView.BeginInit();
            NDrawDocument.BeginInit();
            nDrawingView.Size = ClientSize;
            // Fresh dictionaries, so shapes from an earlier initialisation are no longer tracked.
            RectangleShapes = new Dictionary<int, NRectangleShape>();
            WinFormControlHostShapes = new Dictionary<int, NWinFormControlHostShape>();
            RemoveAllChildren(true);

            NDrawDocument.EventSinkService.NodeRemoving += EventSinkServiceNodeRemoving;
            NDrawDocument.EventSinkService.NodeMouseEnter += NodeMouseEnter;
            NDrawDocument.EventSinkService.NodeDragOver += EventSinkServiceOnNodeDragOver;
            EnableSelectionEvents();
            nDrawingView.PropertyChanged += NDrawingViewOnPropertyChanged;
            nDrawingView.ToolActivated += NDrawingViewOnToolActivated;
            nDrawingView.ToolDeactivated += NDrawingViewOnToolDeactivated;
            EnableShapeFormEvents();
            NDrawDocument.EventSinkService.NodeDoubleClick += EventSinkServiceOnNodeDoubleClick;
            NDrawDocument.EventSinkService.NodeMouseDown += EventSinkServiceOnNodeMouseDown;
            NDrawDocument.EventSinkService.NodeMouseUp += EventSinkServiceOnNodeMouseUp;
            NDrawDocument.AttributePropertyChanged += NDrawDocumentOnAttributePropertyChanged;

            // Widens the painting device margin around the view by 300.
            nDrawingView.SmartPaintService.AmbientDeviceInflate = 300;
            
            // Fits the document to the control's client size with zero margins.
            NDrawDocument.SizeToContent(new NSizeF(ClientSize), new NMargins(0));
            NDrawDocument.BackgroundStyle.FrameStyle.Visible = false;
            var moveTool = ((NMoveTool)nDrawingView.Controller.Tools.GetToolByName(NDWFR.ToolMove));
            // Stops the move tool from copying shapes during a drag.
            moveTool.AllowDuplication = false;

            // ToList is needed because removing tools while enumerating the live collection would
            // throw; every tool whose name contains "Create" is removed, so users cannot create
            // shapes through the built-in tools.
            nDrawingView.Controller.Tools.OfType<NTool>().Where(t => t.Name.Contains("Create")).ToList().ForEach(t =>
            {
                nDrawingView.Controller.Tools.Remove(t);
            });
            nDrawingView.InteractiveAppearance.SelectedTextFillStyle = new NColorFillStyle(Color.Black);
            nDrawingView.InteractiveAppearance.SelectedStrokeStyle.Color = Color.Black;
            // Dashed light-blue outline used as the view's stroke style.
            nDrawingView.Style.StrokeStyle = new NStrokeStyle(1, Color.FromArgb(125, 162, 206), LinePattern.Dash);
            NDrawDocument.EndInit();
            nDrawingView.EndInit();
            // Subscribes to icon rule changes from the shared IconManager instance.
            IconManager.Instance.IconRuleChanged += InstanceOnRuleIconChanged;

            // Fills the custom tools menu with entries that call OnToolClick.
            ToolsStarter.LoadCustomTools(customToolsToolStripMenuItem, OnToolClick);
        }

        /// <summary>
        /// A right-button release on a node marks the right click and adjusts the node context menu
        /// to every rectangle shape currently selected, so the menu matches a multi-node selection
        /// and not only the node under the pointer.
        /// </summary>
        private void EventSinkServiceOnNodeMouseUp(NNodeMouseEventArgs args)
        {
            if (args.Button == MouseButtons.Right && args.Node is NRectangleShape)
            {
                _wasRightMouseUp = true;
                var selectedNodes = nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D).OfType<NRectangleShape>().ToList();
                AdjustNodeContextMenu(selectedNodes);
            }
        }

        #endregion

    }
}
