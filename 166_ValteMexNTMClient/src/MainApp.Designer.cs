namespace ValteMex.NTM.Client {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class MainApp {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainApp));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NewMapMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CloseScanMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importFromOrionNAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lANsurveyerrMapsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.networkAtlasMapsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToExelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.visio2010ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pNGPictureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.networkAtlasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openInNetworkAtlasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportAsMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PDFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.pageSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.redoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.rescanThisNetworkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.mapPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.customPropertyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.customToolsManagerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.specifyVLANToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importBackgroundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeBackgroundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mapLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.IconSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.changeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.mapNavigatorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.displayOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nodePropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reportsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inventoryReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.knownConnectionsReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.switchPortsReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vLANsReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stpReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.arpCacheReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.subnetsReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scheduldeDiscoveriesReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.NtmForumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OnlineTutorialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fAQsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.welcomeScreenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
            this.SubmitTicketToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SupportToolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LogAdjusterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DiagnosticToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GrabSnmpWalkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DiscoveryUtilityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.SoftwareUpdateToolStripMenuIte = new System.Windows.Forms.ToolStripMenuItem();
            this.LicensingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AIPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutNTMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.newNetworkScan = new System.Windows.Forms.ToolStripButton();
            this.newMapButton = new System.Windows.Forms.ToolStripButton();
            this.openMapButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.reScanNetwork = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.undo = new System.Windows.Forms.ToolStripButton();
            this.redo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.print = new System.Windows.Forms.ToolStripButton();
            this.exportVisio = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.select = new System.Windows.Forms.ToolStripButton();
            this.moveMap = new System.Windows.Forms.ToolStripButton();
            this.connectDevices = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
            this.placeBackground = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.zoom = new System.Windows.Forms.ToolStripLabel();
            this.zoomValue = new System.Windows.Forms.ToolStripComboBox();
            this.zoomIn = new System.Windows.Forms.ToolStripButton();
            this.zoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tabbedMdiManager = new Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager(this.components);
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.sideBarNodeDetails = new ValteMex.NTM.Client.MapDetails.SideBarNodeDetails();
            this.SideBarPanel = new ValteMex.NTM.Client.UserControls.SidebarControls.Sidebar();
            this.statusBar = new ValteMex.NTM.Client.UserControls.CustomStatusBar();
            this.mapSearchBox = new ValteMex.NTM.Client.UserControls.SearchBox();
            this.evaluationNoticeBar = new ValteMex.NTM.Client.UserControls.EvaluationNoticeBar();
            this.subscriptionNoticeBar = new ValteMex.NTM.Client.UserControls.SubscriptionNoticeBar();
            this.menuStrip1.SuspendLayout();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedMdiManager)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.reportsToolStripMenuItem,
            this.helpToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.NewMapMenuItem,
            this.openToolStripMenuItem,
            this.CloseScanMenuItem,
            this.importFromOrionNAToolStripMenuItem,
            this.toolStripSeparator10,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.exportToExelToolStripMenuItem,
            this.toolStripSeparator11,
            this.pageSetupToolStripMenuItem,
            this.printPreviewMenuItem,
            this.printMenuItem,
            this.toolStripSeparator16,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator12,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.newNetworkScan;
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            resources.ApplyResources(this.newToolStripMenuItem, "newToolStripMenuItem");
            this.newToolStripMenuItem.Click += new System.EventHandler(this.NewToolStripMenuItemClick);
            // 
            // NewMapMenuItem
            // 
            resources.ApplyResources(this.NewMapMenuItem, "NewMapMenuItem");
            this.NewMapMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.new_map_icon16x16;
            this.NewMapMenuItem.Name = "NewMapMenuItem";
            this.NewMapMenuItem.Click += new System.EventHandler(this.NewMapButtonClick);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.FolderIcon;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            resources.ApplyResources(this.openToolStripMenuItem, "openToolStripMenuItem");
            this.openToolStripMenuItem.Text = global::ValteMex.NTM.Client.Properties.Resources.LSGUICODE_YP0_48;
            this.openToolStripMenuItem.Click += new System.EventHandler(this.OpenToolStripMenuItemClick);
            // 
            // CloseScanMenuItem
            // 
            resources.ApplyResources(this.CloseScanMenuItem, "CloseScanMenuItem");
            this.CloseScanMenuItem.Name = "CloseScanMenuItem";
            this.CloseScanMenuItem.Click += new System.EventHandler(this.CloseScanToolStripMenuItemClick);
            // 
            // importFromOrionNAToolStripMenuItem
            // 
            this.importFromOrionNAToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lANsurveyerrMapsToolStripMenuItem,
            this.networkAtlasMapsToolStripMenuItem});
            this.importFromOrionNAToolStripMenuItem.Name = "importFromOrionNAToolStripMenuItem";
            resources.ApplyResources(this.importFromOrionNAToolStripMenuItem, "importFromOrionNAToolStripMenuItem");
            // 
            // lANsurveyerrMapsToolStripMenuItem
            // 
            this.lANsurveyerrMapsToolStripMenuItem.Name = "lANsurveyerrMapsToolStripMenuItem";
            resources.ApplyResources(this.lANsurveyerrMapsToolStripMenuItem, "lANsurveyerrMapsToolStripMenuItem");
            // 
            // networkAtlasMapsToolStripMenuItem
            // 
            this.networkAtlasMapsToolStripMenuItem.Name = "networkAtlasMapsToolStripMenuItem";
            resources.ApplyResources(this.networkAtlasMapsToolStripMenuItem, "networkAtlasMapsToolStripMenuItem");
            this.networkAtlasMapsToolStripMenuItem.Click += new System.EventHandler(this.ImportFromOrionNaToolStripMenuItemClick);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // saveToolStripMenuItem
            // 
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Text = global::ValteMex.NTM.Client.Properties.Resources.LSGUICODE_YP0_47;
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.SaveToolStripMenuItemClick);
            // 
            // saveAsToolStripMenuItem
            // 
            resources.ApplyResources(this.saveAsToolStripMenuItem, "saveAsToolStripMenuItem");
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Text = global::ValteMex.NTM.Client.Properties.Resources.LSGUICODE_YP0_46;
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.SaveAsToolStripMenuItemClick);
            // 
            // exportToExelToolStripMenuItem
            // 
            this.exportToExelToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.visio2010ToolStripMenuItem,
            this.pNGPictureToolStripMenuItem,
            this.networkAtlasToolStripMenuItem,
            this.PDFToolStripMenuItem});
            this.exportToExelToolStripMenuItem.Name = "exportToExelToolStripMenuItem";
            resources.ApplyResources(this.exportToExelToolStripMenuItem, "exportToExelToolStripMenuItem");
            // 
            // visio2010ToolStripMenuItem
            // 
            resources.ApplyResources(this.visio2010ToolStripMenuItem, "visio2010ToolStripMenuItem");
            this.visio2010ToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.ExportVisio;
            this.visio2010ToolStripMenuItem.Name = "visio2010ToolStripMenuItem";
            this.visio2010ToolStripMenuItem.Click += new System.EventHandler(this.Visio2010ToolStripMenuItemClick);
            // 
            // pNGPictureToolStripMenuItem
            // 
            resources.ApplyResources(this.pNGPictureToolStripMenuItem, "pNGPictureToolStripMenuItem");
            this.pNGPictureToolStripMenuItem.Name = "pNGPictureToolStripMenuItem";
            this.pNGPictureToolStripMenuItem.Click += new System.EventHandler(this.PngPictureToolStripMenuItemClick);
            // 
            // networkAtlasToolStripMenuItem
            // 
            this.networkAtlasToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openInNetworkAtlasToolStripMenuItem,
            this.exportAsMapToolStripMenuItem});
            resources.ApplyResources(this.networkAtlasToolStripMenuItem, "networkAtlasToolStripMenuItem");
            this.networkAtlasToolStripMenuItem.Name = "networkAtlasToolStripMenuItem";
            // 
            // openInNetworkAtlasToolStripMenuItem
            // 
            this.openInNetworkAtlasToolStripMenuItem.Name = "openInNetworkAtlasToolStripMenuItem";
            resources.ApplyResources(this.openInNetworkAtlasToolStripMenuItem, "openInNetworkAtlasToolStripMenuItem");
            this.openInNetworkAtlasToolStripMenuItem.Click += new System.EventHandler(this.OpenMapInNetworkAtlasToolStripMenuItemClick);
            // 
            // exportAsMapToolStripMenuItem
            // 
            this.exportAsMapToolStripMenuItem.Name = "exportAsMapToolStripMenuItem";
            resources.ApplyResources(this.exportAsMapToolStripMenuItem, "exportAsMapToolStripMenuItem");
            this.exportAsMapToolStripMenuItem.Click += new System.EventHandler(this.ExportAsNetworkAtlasMapToolStripMenuItemClick);
            // 
            // PDFToolStripMenuItem
            // 
            resources.ApplyResources(this.PDFToolStripMenuItem, "PDFToolStripMenuItem");
            this.PDFToolStripMenuItem.Name = "PDFToolStripMenuItem";
            this.PDFToolStripMenuItem.Click += new System.EventHandler(this.PDFToolStripMenuItemClick);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // pageSetupToolStripMenuItem
            // 
            resources.ApplyResources(this.pageSetupToolStripMenuItem, "pageSetupToolStripMenuItem");
            this.pageSetupToolStripMenuItem.Name = "pageSetupToolStripMenuItem";
            this.pageSetupToolStripMenuItem.Click += new System.EventHandler(this.PageSetupToolStripMenuItemClick);
            // 
            // printPreviewMenuItem
            // 
            resources.ApplyResources(this.printPreviewMenuItem, "printPreviewMenuItem");
            this.printPreviewMenuItem.Name = "printPreviewMenuItem";
            this.printPreviewMenuItem.Click += new System.EventHandler(this.PrintPreviewToolStripMenuItemClick);
            // 
            // printMenuItem
            // 
            resources.ApplyResources(this.printMenuItem, "printMenuItem");
            this.printMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.print;
            this.printMenuItem.Name = "printMenuItem";
            this.printMenuItem.Click += new System.EventHandler(this.PrintToolStripMenuItemClick);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            resources.ApplyResources(this.toolStripSeparator16, "toolStripSeparator16");
            // 
            // deleteToolStripMenuItem
            // 
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteToolStripMenuItemClick);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItemClick);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoToolStripMenuItem,
            this.redoToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.toolStripSeparator6,
            this.rescanThisNetworkToolStripMenuItem,
            this.toolStripSeparator15,
            this.mapPropertiesToolStripMenuItem,
            this.toolStripSeparator14,
            this.customPropertyToolStripMenuItem,
            this.customToolsManagerMenuItem,
            this.toolStripSeparator7,
            this.specifyVLANToolStripMenuItem,
            this.importBackgroundToolStripMenuItem,
            this.removeBackgroundToolStripMenuItem,
            this.mapLayoutToolStripMenuItem,
            this.IconSettingsToolStripMenuItem,
            this.toolStripSeparator8,
            this.changeToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            // 
            // undoToolStripMenuItem
            // 
            resources.ApplyResources(this.undoToolStripMenuItem, "undoToolStripMenuItem");
            this.undoToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.back;
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            this.undoToolStripMenuItem.Click += new System.EventHandler(this.UndoToolStripMenuItemClick);
            // 
            // redoToolStripMenuItem
            // 
            resources.ApplyResources(this.redoToolStripMenuItem, "redoToolStripMenuItem");
            this.redoToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.forward;
            this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
            this.redoToolStripMenuItem.Click += new System.EventHandler(this.RedoToolStripMenuItemClick);
            // 
            // selectAllToolStripMenuItem
            // 
            resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.SelectAllToolStripMenuItemClick);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // rescanThisNetworkToolStripMenuItem
            // 
            resources.ApplyResources(this.rescanThisNetworkToolStripMenuItem, "rescanThisNetworkToolStripMenuItem");
            this.rescanThisNetworkToolStripMenuItem.Name = "rescanThisNetworkToolStripMenuItem";
            this.rescanThisNetworkToolStripMenuItem.Click += new System.EventHandler(this.ReScanNetworkClick);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            resources.ApplyResources(this.toolStripSeparator15, "toolStripSeparator15");
            // 
            // mapPropertiesToolStripMenuItem
            // 
            resources.ApplyResources(this.mapPropertiesToolStripMenuItem, "mapPropertiesToolStripMenuItem");
            this.mapPropertiesToolStripMenuItem.Name = "mapPropertiesToolStripMenuItem";
            this.mapPropertiesToolStripMenuItem.Click += new System.EventHandler(this.MapPropertiesToolStripMenuItemClick);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
            // 
            // customPropertyToolStripMenuItem
            // 
            resources.ApplyResources(this.customPropertyToolStripMenuItem, "customPropertyToolStripMenuItem");
            this.customPropertyToolStripMenuItem.Name = "customPropertyToolStripMenuItem";
            this.customPropertyToolStripMenuItem.Click += new System.EventHandler(this.CustomPropertyEditorToolStripMenuItemClick);
            // 
            // customToolsManagerMenuItem
            // 
            this.customToolsManagerMenuItem.Name = "customToolsManagerMenuItem";
            resources.ApplyResources(this.customToolsManagerMenuItem, "customToolsManagerMenuItem");
            this.customToolsManagerMenuItem.Click += new System.EventHandler(this.CustomToolsManagerStripMenuItemClick);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // specifyVLANToolStripMenuItem
            // 
            this.specifyVLANToolStripMenuItem.Name = "specifyVLANToolStripMenuItem";
            resources.ApplyResources(this.specifyVLANToolStripMenuItem, "specifyVLANToolStripMenuItem");
            // 
            // importBackgroundToolStripMenuItem
            // 
            resources.ApplyResources(this.importBackgroundToolStripMenuItem, "importBackgroundToolStripMenuItem");
            this.importBackgroundToolStripMenuItem.Name = "importBackgroundToolStripMenuItem";
            this.importBackgroundToolStripMenuItem.Text = global::ValteMex.NTM.Client.Properties.Resources.LSGUICODE_YP0_44;
            this.importBackgroundToolStripMenuItem.Click += new System.EventHandler(this.ImportBackgroundToolStripMenuItemClick);
            // 
            // removeBackgroundToolStripMenuItem
            // 
            resources.ApplyResources(this.removeBackgroundToolStripMenuItem, "removeBackgroundToolStripMenuItem");
            this.removeBackgroundToolStripMenuItem.Name = "removeBackgroundToolStripMenuItem";
            this.removeBackgroundToolStripMenuItem.Text = global::ValteMex.NTM.Client.Properties.Resources.LSGUICODE_YP0_45;
            this.removeBackgroundToolStripMenuItem.Click += new System.EventHandler(this.RemoveBackgroundToolStripMenuItemClick);
            // 
            // mapLayoutToolStripMenuItem
            // 
            resources.ApplyResources(this.mapLayoutToolStripMenuItem, "mapLayoutToolStripMenuItem");
            this.mapLayoutToolStripMenuItem.Name = "mapLayoutToolStripMenuItem";
            // 
            // IconSettingsToolStripMenuItem
            // 
            resources.ApplyResources(this.IconSettingsToolStripMenuItem, "IconSettingsToolStripMenuItem");
            this.IconSettingsToolStripMenuItem.Name = "IconSettingsToolStripMenuItem";
            this.IconSettingsToolStripMenuItem.Click += new System.EventHandler(this.IconSettingsToolStripMenuItemClick);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zoomInToolStripMenuItem,
            this.zoomOutToolStripMenuItem,
            this.toolStripSeparator5,
            this.mapNavigatorToolStripMenuItem,
            this.displayOptionsToolStripMenuItem,
            this.nodePropertiesToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            // 
            // zoomInToolStripMenuItem
            // 
            resources.ApplyResources(this.zoomInToolStripMenuItem, "zoomInToolStripMenuItem");
            this.zoomInToolStripMenuItem.Name = "zoomInToolStripMenuItem";
            this.zoomInToolStripMenuItem.Click += new System.EventHandler(this.ZoomInToolStripMenuItemClick);
            // 
            // zoomOutToolStripMenuItem
            // 
            resources.ApplyResources(this.zoomOutToolStripMenuItem, "zoomOutToolStripMenuItem");
            this.zoomOutToolStripMenuItem.Name = "zoomOutToolStripMenuItem";
            this.zoomOutToolStripMenuItem.Click += new System.EventHandler(this.ZoomOutToolStripMenuItemClick);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // mapNavigatorToolStripMenuItem
            // 
            this.mapNavigatorToolStripMenuItem.Checked = true;
            this.mapNavigatorToolStripMenuItem.CheckOnClick = true;
            this.mapNavigatorToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.mapNavigatorToolStripMenuItem, "mapNavigatorToolStripMenuItem");
            this.mapNavigatorToolStripMenuItem.Name = "mapNavigatorToolStripMenuItem";
            this.mapNavigatorToolStripMenuItem.Click += new System.EventHandler(this.MapNavigatorToolStripMenuItemClick);
            // 
            // displayOptionsToolStripMenuItem
            // 
            this.displayOptionsToolStripMenuItem.Checked = true;
            this.displayOptionsToolStripMenuItem.CheckOnClick = true;
            this.displayOptionsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.displayOptionsToolStripMenuItem, "displayOptionsToolStripMenuItem");
            this.displayOptionsToolStripMenuItem.Name = "displayOptionsToolStripMenuItem";
            this.displayOptionsToolStripMenuItem.CheckedChanged += new System.EventHandler(this.DisplayOptionsToolStripMenuItemCheckedChanged);
            // 
            // nodePropertiesToolStripMenuItem
            // 
            resources.ApplyResources(this.nodePropertiesToolStripMenuItem, "nodePropertiesToolStripMenuItem");
            this.nodePropertiesToolStripMenuItem.Name = "nodePropertiesToolStripMenuItem";
            this.nodePropertiesToolStripMenuItem.Click += new System.EventHandler(this.NodePropertiesToolStripMenuItemClick);
            // 
            // reportsToolStripMenuItem
            // 
            this.reportsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newReportToolStripMenuItem});
            this.reportsToolStripMenuItem.Name = "reportsToolStripMenuItem";
            resources.ApplyResources(this.reportsToolStripMenuItem, "reportsToolStripMenuItem");
            // 
            // newReportToolStripMenuItem
            // 
            this.newReportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.inventoryReportToolStripMenuItem,
            this.knownConnectionsReportToolStripMenuItem,
            this.switchPortsReportToolStripMenuItem,
            this.vLANsReportToolStripMenuItem,
            this.stpReportToolStripMenuItem,
            this.arpCacheReportToolStripMenuItem,
            this.subnetsReportToolStripMenuItem,
            this.scheduldeDiscoveriesReportToolStripMenuItem});
            this.newReportToolStripMenuItem.Name = "newReportToolStripMenuItem";
            resources.ApplyResources(this.newReportToolStripMenuItem, "newReportToolStripMenuItem");
            // 
            // inventoryReportToolStripMenuItem
            // 
            resources.ApplyResources(this.inventoryReportToolStripMenuItem, "inventoryReportToolStripMenuItem");
            this.inventoryReportToolStripMenuItem.Name = "inventoryReportToolStripMenuItem";
            this.inventoryReportToolStripMenuItem.Click += new System.EventHandler(this.InventoryReportToolStripMenuItemClick);
            // 
            // knownConnectionsReportToolStripMenuItem
            // 
            resources.ApplyResources(this.knownConnectionsReportToolStripMenuItem, "knownConnectionsReportToolStripMenuItem");
            this.knownConnectionsReportToolStripMenuItem.Name = "knownConnectionsReportToolStripMenuItem";
            this.knownConnectionsReportToolStripMenuItem.Click += new System.EventHandler(this.KnownConnectionsReportToolStripMenuItemClick);
            // 
            // switchPortsReportToolStripMenuItem
            // 
            resources.ApplyResources(this.switchPortsReportToolStripMenuItem, "switchPortsReportToolStripMenuItem");
            this.switchPortsReportToolStripMenuItem.Name = "switchPortsReportToolStripMenuItem";
            this.switchPortsReportToolStripMenuItem.Click += new System.EventHandler(this.SwitchPortsReportToolStripMenuItemClick);
            // 
            // vLANsReportToolStripMenuItem
            // 
            resources.ApplyResources(this.vLANsReportToolStripMenuItem, "vLANsReportToolStripMenuItem");
            this.vLANsReportToolStripMenuItem.Name = "vLANsReportToolStripMenuItem";
            this.vLANsReportToolStripMenuItem.Click += new System.EventHandler(this.VLaNsReportToolStripMenuItemClick);
            // 
            // stpReportToolStripMenuItem
            // 
            resources.ApplyResources(this.stpReportToolStripMenuItem, "stpReportToolStripMenuItem");
            this.stpReportToolStripMenuItem.Name = "stpReportToolStripMenuItem";
            this.stpReportToolStripMenuItem.Click += new System.EventHandler(this.STPReportToolStripMenuItemClick);
            // 
            // arpCacheReportToolStripMenuItem
            // 
            resources.ApplyResources(this.arpCacheReportToolStripMenuItem, "arpCacheReportToolStripMenuItem");
            this.arpCacheReportToolStripMenuItem.Name = "arpCacheReportToolStripMenuItem";
            this.arpCacheReportToolStripMenuItem.Click += new System.EventHandler(this.ARPCacheReportToolStripMenuItemClick);
            // 
            // subnetsReportToolStripMenuItem
            // 
            resources.ApplyResources(this.subnetsReportToolStripMenuItem, "subnetsReportToolStripMenuItem");
            this.subnetsReportToolStripMenuItem.Name = "subnetsReportToolStripMenuItem";
            this.subnetsReportToolStripMenuItem.Click += new System.EventHandler(this.SubnetsReportToolStripMenuItemClick);
            // 
            // scheduldeDiscoveriesReportToolStripMenuItem
            // 
            this.scheduldeDiscoveriesReportToolStripMenuItem.Name = "scheduldeDiscoveriesReportToolStripMenuItem";
            resources.ApplyResources(this.scheduldeDiscoveriesReportToolStripMenuItem, "scheduldeDiscoveriesReportToolStripMenuItem");
            this.scheduldeDiscoveriesReportToolStripMenuItem.Click += new System.EventHandler(this.ScheduledDiscoveriesReportToolStripMenuItemClick);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem1,
            this.NtmForumToolStripMenuItem,
            this.OnlineTutorialToolStripMenuItem,
            this.fAQsToolStripMenuItem,
            this.welcomeScreenToolStripMenuItem,
            this.toolStripSeparator19,
            this.SubmitTicketToolStripMenuItem,
            this.SupportToolsToolStripMenuItem,
            this.toolStripSeparator17,
            this.SoftwareUpdateToolStripMenuIte,
            this.LicensingToolStripMenuItem,
            this.AIPToolStripMenuItem,
            this.toolStripSeparator18,
            this.aboutNTMToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // helpToolStripMenuItem1
            // 
            this.helpToolStripMenuItem1.Image = global::ValteMex.NTM.Client.Properties.Resources.Help;
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            resources.ApplyResources(this.helpToolStripMenuItem1, "helpToolStripMenuItem1");
            this.helpToolStripMenuItem1.Click += new System.EventHandler(this.HelpToolStripMenuItem1Click);
            // 
            // NtmForumToolStripMenuItem
            // 
            this.NtmForumToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.Thwack;
            this.NtmForumToolStripMenuItem.Name = "NtmForumToolStripMenuItem";
            resources.ApplyResources(this.NtmForumToolStripMenuItem, "NtmForumToolStripMenuItem");
            this.NtmForumToolStripMenuItem.Click += new System.EventHandler(this.NtmForumToolStripMenuItemClick);
            // 
            // OnlineTutorialToolStripMenuItem
            // 
            this.OnlineTutorialToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.Video1;
            this.OnlineTutorialToolStripMenuItem.Name = "OnlineTutorialToolStripMenuItem";
            resources.ApplyResources(this.OnlineTutorialToolStripMenuItem, "OnlineTutorialToolStripMenuItem");
            this.OnlineTutorialToolStripMenuItem.Click += new System.EventHandler(this.OnlineTutorialToolStripMenuItemClick);
            // 
            // fAQsToolStripMenuItem
            // 
            this.fAQsToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.FAQ;
            this.fAQsToolStripMenuItem.Name = "fAQsToolStripMenuItem";
            resources.ApplyResources(this.fAQsToolStripMenuItem, "fAQsToolStripMenuItem");
            this.fAQsToolStripMenuItem.Click += new System.EventHandler(this.FAQsToolStripMenuItemClick);
            // 
            // welcomeScreenToolStripMenuItem
            // 
            this.welcomeScreenToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.Welcome;
            this.welcomeScreenToolStripMenuItem.Name = "welcomeScreenToolStripMenuItem";
            resources.ApplyResources(this.welcomeScreenToolStripMenuItem, "welcomeScreenToolStripMenuItem");
            this.welcomeScreenToolStripMenuItem.Click += new System.EventHandler(this.WelcomeScreenToolStripMenuItemClick);
            // 
            // toolStripSeparator19
            // 
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            resources.ApplyResources(this.toolStripSeparator19, "toolStripSeparator19");
            // 
            // SubmitTicketToolStripMenuItem
            // 
            this.SubmitTicketToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.SubmitTicket;
            this.SubmitTicketToolStripMenuItem.Name = "SubmitTicketToolStripMenuItem";
            resources.ApplyResources(this.SubmitTicketToolStripMenuItem, "SubmitTicketToolStripMenuItem");
            this.SubmitTicketToolStripMenuItem.Click += new System.EventHandler(this.SubmitTicketToolStripMenuItemClick);
            // 
            // SupportToolsToolStripMenuItem
            // 
            this.SupportToolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LogAdjusterToolStripMenuItem,
            this.DiagnosticToolStripMenuItem,
            this.GrabSnmpWalkToolStripMenuItem,
            this.DiscoveryUtilityToolStripMenuItem});
            this.SupportToolsToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.Support;
            this.SupportToolsToolStripMenuItem.Name = "SupportToolsToolStripMenuItem";
            resources.ApplyResources(this.SupportToolsToolStripMenuItem, "SupportToolsToolStripMenuItem");
            // 
            // LogAdjusterToolStripMenuItem
            // 
            this.LogAdjusterToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.LogAdjuster;
            this.LogAdjusterToolStripMenuItem.Name = "LogAdjusterToolStripMenuItem";
            resources.ApplyResources(this.LogAdjusterToolStripMenuItem, "LogAdjusterToolStripMenuItem");
            this.LogAdjusterToolStripMenuItem.Click += new System.EventHandler(this.LogAdjusterToolStripMenuItemClick);
            // 
            // DiagnosticToolStripMenuItem
            // 
            this.DiagnosticToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.DiagnosticsFile;
            this.DiagnosticToolStripMenuItem.Name = "DiagnosticToolStripMenuItem";
            resources.ApplyResources(this.DiagnosticToolStripMenuItem, "DiagnosticToolStripMenuItem");
            this.DiagnosticToolStripMenuItem.Click += new System.EventHandler(this.DiagnosticToolStripMenuItemClick);
            // 
            // GrabSnmpWalkToolStripMenuItem
            // 
            this.GrabSnmpWalkToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.Grab;
            this.GrabSnmpWalkToolStripMenuItem.Name = "GrabSnmpWalkToolStripMenuItem";
            resources.ApplyResources(this.GrabSnmpWalkToolStripMenuItem, "GrabSnmpWalkToolStripMenuItem");
            this.GrabSnmpWalkToolStripMenuItem.Click += new System.EventHandler(this.GrabSnmpWalkToolStripMenuItem_Click);
            // 
            // DiscoveryUtilityToolStripMenuItem
            // 
            this.DiscoveryUtilityToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.DiscoveryLog;
            this.DiscoveryUtilityToolStripMenuItem.Name = "DiscoveryUtilityToolStripMenuItem";
            resources.ApplyResources(this.DiscoveryUtilityToolStripMenuItem, "DiscoveryUtilityToolStripMenuItem");
            this.DiscoveryUtilityToolStripMenuItem.Click += new System.EventHandler(this.DiscoveryUtilityToolStripMenuItemClick);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            resources.ApplyResources(this.toolStripSeparator17, "toolStripSeparator17");
            // 
            // SoftwareUpdateToolStripMenuIte
            // 
            this.SoftwareUpdateToolStripMenuIte.Image = global::ValteMex.NTM.Client.Properties.Resources.Update;
            this.SoftwareUpdateToolStripMenuIte.Name = "SoftwareUpdateToolStripMenuIte";
            resources.ApplyResources(this.SoftwareUpdateToolStripMenuIte, "SoftwareUpdateToolStripMenuIte");
            this.SoftwareUpdateToolStripMenuIte.Click += new System.EventHandler(this.SoftwareUpdateToolStripMenuIteClick);
            // 
            // LicensingToolStripMenuItem
            // 
            this.LicensingToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.Licence;
            this.LicensingToolStripMenuItem.Name = "LicensingToolStripMenuItem";
            resources.ApplyResources(this.LicensingToolStripMenuItem, "LicensingToolStripMenuItem");
            this.LicensingToolStripMenuItem.Click += new System.EventHandler(this.LicensingToolStripMenuItemClick);
            // 
            // AIPToolStripMenuItem
            // 
            this.AIPToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.AppImprovement;
            this.AIPToolStripMenuItem.Name = "AIPToolStripMenuItem";
            resources.ApplyResources(this.AIPToolStripMenuItem, "AIPToolStripMenuItem");
            this.AIPToolStripMenuItem.Click += new System.EventHandler(this.AipToolStripMenuItemClick);
            // 
            // toolStripSeparator18
            // 
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            resources.ApplyResources(this.toolStripSeparator18, "toolStripSeparator18");
            // 
            // aboutNTMToolStripMenuItem
            // 
            this.aboutNTMToolStripMenuItem.Image = global::ValteMex.NTM.Client.Properties.Resources.AboutNTM;
            this.aboutNTMToolStripMenuItem.Name = "aboutNTMToolStripMenuItem";
            resources.ApplyResources(this.aboutNTMToolStripMenuItem, "aboutNTMToolStripMenuItem");
            this.aboutNTMToolStripMenuItem.Click += new System.EventHandler(this.AboutNtmToolStripMenuItemClick);
            // 
            // toolStrip
            // 
            this.toolStrip.GripMargin = new System.Windows.Forms.Padding(10);
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newNetworkScan,
            this.newMapButton,
            this.openMapButton,
            this.toolStripSeparator9,
            this.reScanNetwork,
            this.toolStripSeparator1,
            this.undo,
            this.redo,
            this.toolStripSeparator13,
            this.print,
            this.exportVisio,
            this.toolStripSeparator3,
            this.select,
            this.moveMap,
            this.connectDevices,
            this.toolStripSeparator20,
            this.placeBackground,
            this.toolStripSeparator2,
            this.zoom,
            this.zoomValue,
            this.zoomIn,
            this.zoomOut,
            this.toolStripSeparator4});
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // newNetworkScan
            // 
            this.newNetworkScan.Image = global::ValteMex.NTM.Client.Properties.Resources.newNetworkScan;
            resources.ApplyResources(this.newNetworkScan, "newNetworkScan");
            this.newNetworkScan.Name = "newNetworkScan";
            this.newNetworkScan.Click += new System.EventHandler(this.NewNetworkScanClick);
            // 
            // newMapButton
            // 
            resources.ApplyResources(this.newMapButton, "newMapButton");
            this.newMapButton.Image = global::ValteMex.NTM.Client.Properties.Resources.new_map_icon16x16;
            this.newMapButton.Name = "newMapButton";
            this.newMapButton.Click += new System.EventHandler(this.NewMapButtonClick);
            // 
            // openMapButton
            // 
            this.openMapButton.Image = global::ValteMex.NTM.Client.Properties.Resources.FolderIcon;
            resources.ApplyResources(this.openMapButton, "openMapButton");
            this.openMapButton.Name = "openMapButton";
            this.openMapButton.Click += new System.EventHandler(this.OpenToolStripMenuItemClick);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // reScanNetwork
            // 
            resources.ApplyResources(this.reScanNetwork, "reScanNetwork");
            this.reScanNetwork.Image = global::ValteMex.NTM.Client.Properties.Resources.rescanThisNetwork;
            this.reScanNetwork.Name = "reScanNetwork";
            this.reScanNetwork.Click += new System.EventHandler(this.ReScanNetworkClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // undo
            // 
            this.undo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.undo, "undo");
            this.undo.Image = global::ValteMex.NTM.Client.Properties.Resources.back;
            this.undo.Name = "undo";
            this.undo.Click += new System.EventHandler(this.UndoClick);
            // 
            // redo
            // 
            this.redo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.redo, "redo");
            this.redo.Image = global::ValteMex.NTM.Client.Properties.Resources.forward;
            this.redo.Name = "redo";
            this.redo.Click += new System.EventHandler(this.RedoClick);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // print
            // 
            resources.ApplyResources(this.print, "print");
            this.print.Image = global::ValteMex.NTM.Client.Properties.Resources.print;
            this.print.Name = "print";
            this.print.Click += new System.EventHandler(this.PrintClick);
            // 
            // exportVisio
            // 
            resources.ApplyResources(this.exportVisio, "exportVisio");
            this.exportVisio.Image = global::ValteMex.NTM.Client.Properties.Resources.ExportVisio;
            this.exportVisio.Name = "exportVisio";
            this.exportVisio.Click += new System.EventHandler(this.ExportVisioClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // select
            // 
            this.select.Checked = true;
            this.select.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.select, "select");
            this.select.Image = global::ValteMex.NTM.Client.Properties.Resources.select;
            this.select.Name = "select";
            this.select.Click += new System.EventHandler(this.SelectClick);
            // 
            // moveMap
            // 
            resources.ApplyResources(this.moveMap, "moveMap");
            this.moveMap.Image = global::ValteMex.NTM.Client.Properties.Resources.moveMap;
            this.moveMap.Name = "moveMap";
            this.moveMap.Click += new System.EventHandler(this.MoveMapClick);
            // 
            // connectDevices
            // 
            resources.ApplyResources(this.connectDevices, "connectDevices");
            this.connectDevices.Image = global::ValteMex.NTM.Client.Properties.Resources.custom_connections;
            this.connectDevices.Name = "connectDevices";
            this.connectDevices.Click += new System.EventHandler(this.ConnectDevicesClick);
            // 
            // toolStripSeparator20
            // 
            this.toolStripSeparator20.Name = "toolStripSeparator20";
            resources.ApplyResources(this.toolStripSeparator20, "toolStripSeparator20");
            // 
            // placeBackground
            // 
            resources.ApplyResources(this.placeBackground, "placeBackground");
            this.placeBackground.Image = global::ValteMex.NTM.Client.Properties.Resources.PlaceBackground_Icon;
            this.placeBackground.Name = "placeBackground";
            this.placeBackground.Click += new System.EventHandler(this.PlaceBackgroundClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // zoom
            // 
            this.zoom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.zoom, "zoom");
            this.zoom.Name = "zoom";
            // 
            // zoomValue
            // 
            resources.ApplyResources(this.zoomValue, "zoomValue");
            this.zoomValue.Name = "zoomValue";
            this.zoomValue.SelectedIndexChanged += new System.EventHandler(this.ZoomValueSelectedIndexChanged);
            this.zoomValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ZoomValueKeyDown);
            this.zoomValue.Click += new System.EventHandler(this.ZoomValueClick);
            // 
            // zoomIn
            // 
            this.zoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.zoomIn, "zoomIn");
            this.zoomIn.Image = global::ValteMex.NTM.Client.Properties.Resources.zoomIn;
            this.zoomIn.Name = "zoomIn";
            this.zoomIn.Click += new System.EventHandler(this.ZoomInClick);
            // 
            // zoomOut
            // 
            this.zoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.zoomOut, "zoomOut");
            this.zoomOut.Image = global::ValteMex.NTM.Client.Properties.Resources.zoomOut;
            this.zoomOut.Name = "zoomOut";
            this.zoomOut.Click += new System.EventHandler(this.ZoomOutClick);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // tabPage1
            // 
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            // 
            // tabPage4
            // 
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Name = "tabPage4";
            // 
            // tabPage5
            // 
            resources.ApplyResources(this.tabPage5, "tabPage5");
            this.tabPage5.Name = "tabPage5";
            // 
            // tabPage6
            // 
            resources.ApplyResources(this.tabPage6, "tabPage6");
            this.tabPage6.Name = "tabPage6";
            // 
            // tabPage7
            // 
            resources.ApplyResources(this.tabPage7, "tabPage7");
            this.tabPage7.Name = "tabPage7";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "add_icon.png");
            this.imageList1.Images.SetKeyName(1, "add_inactive_icon.png");
            this.imageList1.Images.SetKeyName(2, "close_icon.png");
            this.imageList1.Images.SetKeyName(3, "close_inactive_icon.png");
            this.imageList1.Images.SetKeyName(4, "router3.gif");
            this.imageList1.Images.SetKeyName(5, "router4.gif");
            this.imageList1.Images.SetKeyName(6, "Visio.png");
            this.imageList1.Images.SetKeyName(7, "tree_icon.png");
            // 
            // tabbedMdiManager
            // 
            this.tabbedMdiManager.AllowHorizontalTabGroups = false;
            this.tabbedMdiManager.AllowVerticalTabGroups = false;
            appearance1.AlphaLevel = ((short)(220));
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.tabbedMdiManager.Appearance = appearance1;
            this.tabbedMdiManager.MdiParent = this;
            this.tabbedMdiManager.TabGroupSettings.CloseButtonLocation = Infragistics.Win.UltraWinTabs.TabCloseButtonLocation.HeaderArea;
            this.tabbedMdiManager.TabGroupSettings.TabButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
            this.tabbedMdiManager.TabSettings.AllowDrag = Infragistics.Win.UltraWinTabbedMdi.MdiTabDragStyle.None;
            this.tabbedMdiManager.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.tabbedMdiManager.ViewStyle = Infragistics.Win.UltraWinTabbedMdi.ViewStyle.VisualStudio2005;
            this.tabbedMdiManager.InitializeContextMenu += new Infragistics.Win.UltraWinTabbedMdi.MdiTabContextMenuEventHandler(this.UltraTabbedMdiManagerInitializeContextMenu);
            this.tabbedMdiManager.TabClosing += new Infragistics.Win.UltraWinTabbedMdi.CancelableMdiTabEventHandler(this.UltraTabbedMdiManagerTabClosing);
            this.tabbedMdiManager.TabClosed += new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.UltraTabbedMdiManagerOnTabClosed);
            this.tabbedMdiManager.TabSelecting += new Infragistics.Win.UltraWinTabbedMdi.CancelableMdiTabEventHandler(this.UltraTabbedMdiManagerTabSelecting);
            this.tabbedMdiManager.TabSelected += new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.UltraTabbedMdiManagerTabSelected);
            this.tabbedMdiManager.TabActivated += new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.UltraTabbedMdiManagerOnTabActivated);
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // splitter2
            // 
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.Name = "splitter2";
            this.splitter2.TabStop = false;
            // 
            // sideBarNodeDetails
            // 
            resources.ApplyResources(this.sideBarNodeDetails, "sideBarNodeDetails");
            this.sideBarNodeDetails.IsClosing = false;
            this.sideBarNodeDetails.Name = "sideBarNodeDetails";
            // 
            // SideBarPanel
            // 
            resources.ApplyResources(this.SideBarPanel, "SideBarPanel");
            this.SideBarPanel.BackColor = System.Drawing.SystemColors.Control;
            this.SideBarPanel.IsAppCloosing = false;
            this.SideBarPanel.Name = "SideBarPanel";
            this.SideBarPanel.NavigatorOwner = null;
            // 
            // statusBar
            // 
            this.statusBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(245)))), ((int)(((byte)(250)))));
            resources.ApplyResources(this.statusBar, "statusBar");
            this.statusBar.Name = "statusBar";
            // 
            // mapSearchBox
            // 
            this.mapSearchBox.ActiveFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.mapSearchBox.ActiveForeColor = System.Drawing.Color.Black;
            this.mapSearchBox.ActiveImage = ((System.Drawing.Image)(ValteMex.NTM.Client.Properties.Resources.close_inactive_icon));
            resources.ApplyResources(this.mapSearchBox, "mapSearchBox");
            this.mapSearchBox.BackColor = System.Drawing.SystemColors.Control;
            this.mapSearchBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mapSearchBox.InActiveFont = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Italic);
            this.mapSearchBox.InActiveForeColor = System.Drawing.Color.Gray;
            this.mapSearchBox.InActiveImage = ((System.Drawing.Image)(ValteMex.NTM.Client.Properties.Resources.Search_16x16));
            this.mapSearchBox.InActiveText = "Search this map";
            this.mapSearchBox.Name = "mapSearchBox";
            this.mapSearchBox.DeactivatedSearch += new System.EventHandler(this.OnDeactivatedSearch);
            this.mapSearchBox.SearchTextChanged += new System.EventHandler(this.MapSearchBoxTextChanged);
            // 
            // evaluationNoticeBar
            // 
            resources.ApplyResources(this.evaluationNoticeBar, "evaluationNoticeBar");
            this.evaluationNoticeBar.Name = "evaluationNoticeBar";
            // 
            // subscriptionNoticeBar
            // 
            resources.ApplyResources(this.subscriptionNoticeBar, "subscriptionNoticeBar");
            this.subscriptionNoticeBar.Name = "subscriptionNoticeBar";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitter2);
            this.Controls.Add(this.sideBarNodeDetails);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.SideBarPanel);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.mapSearchBox);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.evaluationNoticeBar);
            this.Controls.Add(this.subscriptionNoticeBar);
            this.Controls.Add(this.menuStrip1);
            this.IsMdiContainer = true;
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainApp";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainAppFormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainAppKeyDown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedMdiManager)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem NewMapMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem CloseScanMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importFromOrionNAToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lANsurveyerrMapsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem networkAtlasMapsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToExelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem visio2010ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pNGPictureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem networkAtlasToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openInNetworkAtlasToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportAsMapToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem PDFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mapToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem pageSetupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printPreviewMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem redoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem rescanThisNetworkToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripMenuItem mapPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripMenuItem customPropertyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem customToolsManagerMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem specifyVLANToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importBackgroundToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeBackgroundToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mapLayoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem IconSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem changeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoomInToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoomOutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        internal System.Windows.Forms.ToolStripMenuItem mapNavigatorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem displayOptionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nodePropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reportsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem inventoryReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem knownConnectionsReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem switchPortsReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem vLANsReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stpReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem arpCacheReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem subnetsReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scheduldeDiscoveriesReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem NtmForumToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OnlineTutorialToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fAQsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem welcomeScreenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator19;
        private System.Windows.Forms.ToolStripMenuItem SubmitTicketToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SupportToolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem LogAdjusterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem DiagnosticToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem GrabSnmpWalkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem DiscoveryUtilityToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripMenuItem SoftwareUpdateToolStripMenuIte;
        private System.Windows.Forms.ToolStripMenuItem LicensingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AIPToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
        private System.Windows.Forms.ToolStripMenuItem aboutNTMToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton newNetworkScan;
        private System.Windows.Forms.ToolStripButton newMapButton;
        private System.Windows.Forms.ToolStripButton openMapButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripButton reScanNetwork;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton undo;
        private System.Windows.Forms.ToolStripButton redo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripButton print;
        private System.Windows.Forms.ToolStripButton exportVisio;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton select;
        private System.Windows.Forms.ToolStripButton moveMap;
        private System.Windows.Forms.ToolStripButton connectDevices;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator20;
        private System.Windows.Forms.ToolStripButton placeBackground;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripLabel zoom;
        private System.Windows.Forms.ToolStripComboBox zoomValue;
        private System.Windows.Forms.ToolStripButton zoomIn;
        private System.Windows.Forms.ToolStripButton zoomOut;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.ImageList imageList1;
        private Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager tabbedMdiManager;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Splitter splitter2;
        private ValteMex.NTM.Client.MapDetails.SideBarNodeDetails sideBarNodeDetails;
        private ValteMex.NTM.Client.UserControls.SidebarControls.Sidebar SideBarPanel;
        private ValteMex.NTM.Client.UserControls.CustomStatusBar statusBar;
        private ValteMex.NTM.Client.UserControls.SearchBox mapSearchBox;
        private ValteMex.NTM.Client.UserControls.EvaluationNoticeBar evaluationNoticeBar;
        private ValteMex.NTM.Client.UserControls.SubscriptionNoticeBar subscriptionNoticeBar;
    }
}
