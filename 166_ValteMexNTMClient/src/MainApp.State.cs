using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabbedMdi;
using Nevron.Diagram;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.MapDetails;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.NevronForm.DragAndDrop.Interfaces;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Client.UserControls.SidebarControls;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;
using Resources = ValteMex.NTM.Client.Properties.Resources;
using ValteMex.NTM.Data.Storages;

namespace ValteMex.NTM.Client
{
    /// <summary>
    /// The main window's state: the map of the active tab, the sidebar sections, the drag and drop
    /// of discovered nodes, the copy buffer and the flags its partial files share.
    /// </summary>
    public partial class MainApp : Form
    {
        private readonly object syncRootForDiscovery = new object();
        private readonly List<IInitDataForScene> DiscoverySettingsList = new List<IInitDataForScene>();
        private readonly DiscoveredNodesSidebarControl discoveredNodesSidebarView;
        private readonly NodesShortcutsSidebarControl nodesShortcutsSidebarView;
        private readonly NodeDisplayOptionsControl nodeDisplayOptionsSidebarView;
        private readonly EdgeDisplayOptionsControl edgeDisplayOptionsSidebarView;
        private readonly MapLayoutsUserControl mapLayoutsSidebarView;
        private readonly NodesDrapDropManager _nodesDrapDropManager = new NodesDrapDropManager();
        private readonly Timer scheduleRefreshTimer;
        private IMapNavigator mapNavigator;
        private GetStartedWindow getStartedWindow;
        private CopyPasteEventArgs _copyPasteEventArgs;
        private List<DiscoveredNodeEntry> _sharedDiscoveryNodes;
        private string initialMapPath;
        private bool openningMap;
        private bool drawingMap;
        private bool forceClose;
        private bool skipFillTree;
        private bool skipFillShortcutsTree;
        private bool _newScanDB;
        private bool _tabWasDeletedOrCreated;
        private bool _disableTabSwitching;
        private bool isNewNetworkScanClick;
        private bool isScanResultDialogActive;
        private bool isSingleNodeUpdating;

        public MainApp()
        {
            InitializeComponent();

            discoveredNodesSidebarView = new DiscoveredNodesSidebarControl { Dock = DockStyle.Top };
            discoveredNodesSidebarView.NetworkTreeAfterSelect += NetworkTreeSidebarControlNetworkTreeAfterSelect;
            discoveredNodesSidebarView.NetworkTreeAfterGroupSelect += NetworkTreeSidebarControlNetworkTreeAfterGroupSelect;
            discoveredNodesSidebarView.NetworkTreeAfterNodeDoubleClick += NetworkTreeSidebarControlNetworkTreeAfterNodeDoubleClick;
            discoveredNodesSidebarView.AfterAddToSummaryClick += NetworkTreeSidebarControlNetworkTreeAfterAddToSummaryClick;

            nodesShortcutsSidebarView = new NodesShortcutsSidebarControl { Dock = DockStyle.Top };
            nodesShortcutsSidebarView.NetworkTreeAfterSelect += NetworkTreeSidebarControlNetworkTreeAfterSelect;
            nodesShortcutsSidebarView.NetworkTreeAfterGroupSelect += NetworkTreeSidebarControlNetworkTreeAfterGroupSelect;
            nodesShortcutsSidebarView.NetworkTreeAfterNodeDoubleClick += NetworkTreeSidebarControlNetworkTreeAfterNodeDoubleClick;
            nodesShortcutsSidebarView.AfterAddToSummaryClick += NetworkTreeSidebarControlNetworkTreeAfterAddToSummaryClick;

            nodeDisplayOptionsSidebarView = new NodeDisplayOptionsControl { Dock = DockStyle.Top };
            nodeDisplayOptionsSidebarView.NodeDisplayOptionsSelectionChanged += NodeDisplayOptionsSelectionChanged;

            edgeDisplayOptionsSidebarView = new EdgeDisplayOptionsControl { Dock = DockStyle.Top };
            edgeDisplayOptionsSidebarView.EdgeDisplayOptionsSelectionChanged += EdgeDisplayOptionsSelectionChanged;

            mapLayoutsSidebarView = new MapLayoutsUserControl { Dock = DockStyle.Top };
            mapLayoutsSidebarView.MapLayoutSelectionChanged += MapLayoutChangeRaised;
            mapLayoutsSidebarView.AlignButtonClick += AlignButtonsClick;
            mapLayoutsSidebarView.SummarizeAllButtonClick += SummarizeAllButtonClicked;
            mapLayoutsSidebarView.UnsummarizeAllButtonClick += UnsummarizeAllButtonClicked;

            // Docked controls stack from the top in reverse order of adding.
            SideBarPanel.Controls.AddRange(new Control[]
            {
                mapLayoutsSidebarView, edgeDisplayOptionsSidebarView, nodeDisplayOptionsSidebarView,
                nodesShortcutsSidebarView, discoveredNodesSidebarView
            });
            mapNavigator = SideBarPanel;

            _nodesDrapDropManager.SetDragAndDropSourceControls(new List<INodeDragAndDropControl>
            {
                discoveredNodesSidebarView, nodesShortcutsSidebarView
            });

            scheduleRefreshTimer = new Timer(components);
        }

        /// <summary>
        /// Shows a map: in a new tab, or, when isNewWindow is false, in the given tab or else the
        /// active one. The map file is drawn as DrawExistingMap draws it; merge status is not
        /// highlighted.
        /// </summary>
        private void DrawMap(MapData mapData, bool isNewWindow = true, bool highLightMergeStatus = false, MdiTab tab = null)
        {
            var target = tab ?? (isNewWindow ? null : tabbedMdiManager.ActiveTab);
            DrawExistingMap(mapData, target == null ? null : target.Form as NTMTab, false);
        }

        /// <summary>
        /// Draws the map's nodes, then the edges the sidebar filters leave shown (their labels are
        /// read from the map file), the summarized end points and the VLAN labels. The node
        /// shapes drawn are added to addedNodes for the layout that follows.
        /// </summary>
        private void DrawData(UserControlNevron nevron, MapData mapData, List<NRectangleShape> addedNodes)
        {
            addedNodes.AddRange(nevron.AddNodes(mapData.Nodes));
            if (mapData.Edges.Count > 0 && !string.IsNullOrEmpty(mapData.MapPath))
            {
                using (var provider = new SQLiteConnectionProvider(mapData.MapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)))
                {
                    var factory = new DirectDataAccessorsFactory();
                    factory.Initialize(new DefaultStorage(provider));
                    nevron.AddEdges(FilterShownEdges(mapData), factory);
                }
            }

            nevron.AddMapEndPointShapes();
            nevron.AddMissingVlanLabels();
        }

        /// <summary>
        /// Lays out the selected nodes with the named layout behind the wait screen, the way the
        /// align buttons align them; the layout runs on the UI thread.
        /// </summary>
        private void PerformLayoutForSelectedNodes(string layoutName)
        {
            var waitingDialog = new ProgressDialogVisualizer
            {
                ProgressDialogText = Resources.LSGUICODE_VK0_1,
                ProgressDialogLabelText = Resources.LSGUICODE_VK0_2,
                StartPosition = FormStartPosition.CenterScreen,
                Center = new Point(Location.X + (Width / 2), Location.Y + (Height / 2))
            };

            waitingDialog.ShowWaitScreen(() => Invoke(new MethodInvoker(() => UserControlNevron.AcceptLayoutForSelectedNodes(layoutName))));
        }

        /// <summary>After a scan, VLAN labels missing from the active map's edges are added.</summary>
        private void AddMissingVlanLabels()
        {
            if (UserControlNevron != null)
            {
                UserControlNevron.AddMissingVlanLabels();
            }
        }

        /// <summary>
        /// Docks the map navigator back into the sidebar: the floating navigator window, if it was
        /// the one in use, is hidden and the sidebar previews the active map.
        /// </summary>
        private void MapNavigatorWindowOnSnap(object sender, EventArgs e)
        {
            if (mapNavigator != SideBarPanel)
            {
                mapNavigator.HideNavigator();
                mapNavigator = SideBarPanel;
            }

            if (UserControlNevron != null)
            {
                mapNavigator.DrawingView = UserControlNevron.nDrawingView;
            }
        }

        /// <summary>The command line: the first argument is a map file to open.</summary>
        public string[] Args { get; set; }

        /// <summary>The map control of the active tab.</summary>
        internal UserControlNevron UserControlNevron { get; set; }

        /// <summary>The file of the active tab's map; empty when no map is open.</summary>
        public string CurrentMapPath
        {
            get { return UserControlNevron == null || UserControlNevron.MapEntity == null ? null : UserControlNevron.MapEntity.MapPath; }
        }

        /// <summary>Whether nodes were copied and can be pasted.</summary>
        private bool BufferIsNotEmpty
        {
            get { return _copyPasteEventArgs != null; }
        }
    }
}
