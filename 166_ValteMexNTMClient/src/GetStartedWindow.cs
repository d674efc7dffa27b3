/*
 * Shows a start window with a first entry for a new map, up to seven recent map files and two
 * sample maps. The user's choice goes back to the owning form through the delegates
 * NewNetworkScan, OpenMapAction and CloseGetStartedWindow, which the handlers invoke without null
 * checks, so the owner must assign all three before showing the window. Each file item keeps its
 * full path in ToolTipText. The click handlers check that path with File.Exists, and they remove
 * the item after showing a message if the file is gone. While either list has focus, AcceptButton
 * is cleared so Enter does not press the new-scan button.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ValteMex.NTM.Client.Filters;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.Tools;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Common;
using ValteMex.NTM.Data.Filters;

#endregion

namespace ValteMex.NTM.Client
{
    public class GetStartedWindow : Form
    {
        /// <summary>
        /// InitializeComponent must run first, because the fill and help-tip steps use list views
        /// and controls created there.
        /// </summary>
        public GetStartedWindow(IEnumerable<string> openRecentList, bool dontShowState = false)
        {
            InitializeComponent();
            FillOpenRecent(openRecentList);
            FillSampleMaps();
            dontShowAgaineCheckBox.CheckState = dontShowState ? CheckState.Checked : CheckState.Unchecked;
            LoadHelpTips();
        }

        /// <summary>
        /// Invoked directly by NewScanButtonClick, so it must be assigned before the button can be
        /// clicked.
        /// </summary>
        public Action NewNetworkScan;

        private void FillOpenRecent(IEnumerable<string> openRecentList)
        {
            // The first entry has no path and uses image 0. OpenRecentLstViewMouseClick relies on
            // it staying at index 0.
            var newScanItem = new ListViewItem(Resources.LSGUICODE_YP0_73) { ImageIndex = 0 };
            openRecentLstView.Items.Insert(0, newScanItem);
            // Only the first seven paths are shown, so ten paths give a list of eight items
            // including the first entry. The visible text is just the file name, and the full path
            // goes in the tooltip for the click handler to read.
            foreach (string path in openRecentList.Take(7))
            {
                newScanItem = new ListViewItem(System.IO.Path.GetFileName(path));
                newScanItem.ToolTipText = path;
                newScanItem.ImageIndex = 1;
                openRecentLstView.Items.Add(newScanItem);
            }
        }

        private void FillSampleMaps()
        {
            // These files are not checked for existence here; a missing sample is only detected
            // and removed when clicked.
            string baseDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                @"ValteMex\Network Topology Mapper\UserMaps\SampleMaps");

            // GetFileName keeps only the text after the last path separator of the resource
            // string, so the string is shown as a bare name.
            var newItem = new ListViewItem(Path.GetFileName(Resources.LSGUICODE_LK0_7));
            newItem.ToolTipText = Path.Combine(baseDir, "sample_map_1.sntm");
            newItem.ImageIndex = 1;
            sampleMapsListView.Items.Add(newItem);

            newItem = new ListViewItem(Path.GetFileName(Resources.LSGUICODE_LK0_6));
            newItem.ToolTipText = Path.Combine(baseDir, "sample_map_2.sntm");
            newItem.ImageIndex = 1;
            sampleMapsListView.Items.Add(newItem);
        }

        private void OpenRecentLstViewMouseMove(object sender, MouseEventArgs args)
        {
            ListView listView = (ListView)sender;
            ListViewItem item = listView.GetItemAt(args.X, args.Y);
            // The hand cursor marks that only clicks landing on an item do anything.
            openRecentLstView.Cursor = item == null ? Cursors.Default : Cursors.Hand;
        }

        /// <summary>
        /// Receives a map path, or null for the first entry, and a flag that every caller here
        /// passes as false.
        /// </summary>
        public Action<string, bool> OpenMapAction { get; set; }

        private void OpenRecentLstViewSelectedIndexChanged(object sender, EventArgs args)
        {
            // Selection is cleared at once so items never stay highlighted; clicks are handled in
            // MouseClick instead.
            openRecentLstView.SelectedItems.Clear();
        }

        private void OpenRecentLstViewMouseClick(object sender, MouseEventArgs args)
        {
            if (args.Button == MouseButtons.Right)
            {
                return;
            }

            ListView listView = (ListView)sender;
            ListViewItem item = listView.GetItemAt(args.X, args.Y);

            if (item != null)
            {
                // The first entry opens with a null path through OpenMapAction rather than calling
                // NewNetworkScan. Because of the early return, this item is never removed, so the
                // index test stays valid.
                if (item.Index == 0)
                {
                    OpenMapAction(null, false);
                    return;
                }

                // The existence check happens at click time, so a recent file deleted since the
                // list was built is caught here.
                if (File.Exists(item.ToolTipText))
                {
                    OpenMapAction(item.ToolTipText, false);
                }
                else
                {
                    MessageBox.Show(Resources.LSGUICODE_YP0_94, Resources.LSGUICODE_VB0_61,
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Removal affects only this window's list, not the openRecentList the caller
                    // passed in.
                    openRecentLstView.Items.Remove(item);
                }
            }
        }

        private void OpenRecentLstViewEnter(object sender, EventArgs args)
        {
            // Clearing AcceptButton lets Enter act on the list instead of starting a new scan. The
            // Leave handler restores the button.
            AcceptButton = null;
        }

        private void OpenRecentLstViewLeave(object sender, EventArgs args)
        {
            AcceptButton = btnNewNetworkScan;
        }

        public Action<bool> CloseGetStartedWindow { get; set; }

        private void GetStartedWindowFormClosed(object sender, FormClosedEventArgs args)
        {
            // Runs on every way of closing, so the owner always gets the current checkbox state.
            CloseGetStartedWindow(dontShowAgaineCheckBox.CheckState == CheckState.Checked);
        }

        private void NewScanButtonClick(object sender, EventArgs args)
        {
            NewNetworkScan();
        }

        private void VideoPicBoxClick(object sender, EventArgs args)
        {
            // Process.Start with a web address hands it to the system's default handler, normally
            // the browser.
            System.Diagnostics.Process.Start("http://www.vendor.example/embedded_in_products/productLink.aspx?id=NTM_Getting_Started_Video");
        }

        private void OnlineManualLinkLblLinkClicked(object sender, LinkLabelLinkClickedEventArgs args)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/embedded_in_products/productLink.aspx?id=NTM_Documentation");
        }

        private void CommunityLinkLblLinkClicked(object sender, LinkLabelLinkClickedEventArgs args)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/embedded_in_products/productLink.aspx?id=NTM_Community");
        }

        private void SupportLinkLblLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://knowledgebase.vendor.example/kb/categories/Network+Topology+Mapper/");
        }

        private void SampleMapsListViewMouseClick(object sender, MouseEventArgs args)
        {
            if (args.Button == MouseButtons.Right)
            {
                return;
            }

            var listView = (ListView)sender;
            var item = listView.GetItemAt(args.X, args.Y);

            if (item != null)
            {
                // Same flow as the recent list, but with no special first entry; every item is a
                // file path.
                if (File.Exists(item.ToolTipText))
                {
                    OpenMapAction(item.ToolTipText, false);
                    return;
                }
                MessageBox.Show(Resources.LSGUICODE_YP0_94, Resources.LSGUICODE_VB0_61, MessageBoxButtons.OK, MessageBoxIcon.Information);
                sampleMapsListView.Items.Remove(item);
            }
        }

        private void SampleMapsListViewLeave(object sender, EventArgs e)
        {
            AcceptButton = btnNewNetworkScan;
        }

        private void SampleMapsListViewEnter(object sender, EventArgs e)
        {
            AcceptButton = null;
        }

        private void SampleMapsListViewMouseMove(object sender, MouseEventArgs args)
        {
            var listView = (ListView)sender;
            var item = listView.GetItemAt(args.X, args.Y);
            sampleMapsListView.Cursor = item == null ? Cursors.Default : Cursors.Hand;
        }

        private void SampleMapsListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            sampleMapsListView.SelectedItems.Clear();
        }

        private void LoadHelpTips()
        {
            // The filter keeps help-tip elements whose type attribute equals ToolSet and whose
            // ToolSetInstalled flag matches the actual install state. For example, with the
            // toolset installed, only tips marked true pass.
            var helpTipsBuilder = new HelpTipBuilder(ConfigsLocationHolder.HelpTipsConfigFilePath);
            var filtersManager = new FiltersManager();

            filtersManager.AddFilter(new GenericFilter<XElement>(HelpTipAttributes.Type,
                e => (string)e.Attribute(HelpTipAttributes.Type) == HelpTipType.ToolSet &&
                     (bool)e.Attribute(HelpTipAttributes.ToolSetInstalled) == ToolsStarter.IsToolsetInstalled()));

            var helpTips = helpTipsBuilder.GetHelpTips(filtersManager);

            helpTip.ShowHelpTips(helpTips);
            // The heading and tip control are hidden together when no tip passed the filter.
            lblHelpTip.Visible = helpTip.Visible = helpTips.Count > 0;
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the image list, so disposing it here releases those images with the
            // form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both list views use openRecentImgList as SmallImageList, so ImageIndex 0 and 1 mean the
        /// same folder and file icons in each. Layout is suspended while children are added and
        /// resource values applied, then resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GetStartedWindow));
            this.openRecentLstView = new ListView();
            this.openRecentImgList = new ImageList(this.components);
            this.btnNewNetworkScan = new Button();
            this.headerPicBox = new PictureBox();
            this.footerPanal = new Panel();
            this.dontShowAgaineCheckBox = new CheckBox();
            this.mainPanel = new Panel();
            this.rightPanel = new Panel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.lblHelpTip = new Label();
            this.rightLayoutPanel = new TableLayoutPanel();
            this.supportLinkLbl = new LinkLabel();
            this.communityLinkLbl = new LinkLabel();
            this.lblLearnMore = new Label();
            this.onlineManualLinkLbl = new LinkLabel();
            this.panel2 = new Panel();
            this.pictureBox2 = new PictureBox();
            this.middlePanel = new Panel();
            this.middleLayoutPanel = new TableLayoutPanel();
            this.videoPicBox = new PictureBox();
            this.lblWatchVideo = new Label();
            this.label4 = new Label();
            this.lblWhatYouCanDo = new Label();
            this.label3 = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.splitPanel = new Panel();
            this.pictureBox1 = new PictureBox();
            this.leftPanel = new Panel();
            this.sampleMapsLabel = new Label();
            this.leftLayoutPanel = new TableLayoutPanel();
            this.lblCreateNew = new Label();
            this.arrowPicBox = new PictureBox();
            this.lblOpenRecent = new Label();
            this.sampleMapsListView = new ListView();
            this.helpTip = new HelpTipControl();
            ((ISupportInitialize)(this.headerPicBox)).BeginInit();
            this.footerPanal.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.rightPanel.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.rightLayoutPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.middlePanel.SuspendLayout();
            this.middleLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(this.videoPicBox)).BeginInit();
            this.splitPanel.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.leftPanel.SuspendLayout();
            this.leftLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(this.arrowPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // openRecentLstView
            // 
            this.openRecentLstView.Activation = ItemActivation.OneClick;
            this.openRecentLstView.BackColor = Color.FromArgb(242, 242, 242);
            this.openRecentLstView.BorderStyle = BorderStyle.None;
            resources.ApplyResources(this.openRecentLstView, "openRecentLstView");
            this.openRecentLstView.MultiSelect = false;
            this.openRecentLstView.Name = "openRecentLstView";
            this.openRecentLstView.ShowGroups = false;
            this.openRecentLstView.ShowItemToolTips = true;
            this.openRecentLstView.SmallImageList = this.openRecentImgList;
            this.openRecentLstView.UseCompatibleStateImageBehavior = false;
            this.openRecentLstView.View = View.List;
            this.openRecentLstView.SelectedIndexChanged += new EventHandler(this.OpenRecentLstViewSelectedIndexChanged);
            this.openRecentLstView.Enter += new EventHandler(this.OpenRecentLstViewEnter);
            this.openRecentLstView.Leave += new EventHandler(this.OpenRecentLstViewLeave);
            this.openRecentLstView.MouseClick += new MouseEventHandler(this.OpenRecentLstViewMouseClick);
            this.openRecentLstView.MouseMove += new MouseEventHandler(this.OpenRecentLstViewMouseMove);
            // 
            // openRecentImgList
            // 
            this.openRecentImgList.ImageStream = ((ImageListStreamer)(resources.GetObject("openRecentImgList.ImageStream")));
            this.openRecentImgList.TransparentColor = Color.Transparent;
            this.openRecentImgList.Images.SetKeyName(0, "FolderIcon.png");
            this.openRecentImgList.Images.SetKeyName(1, "FileIcon.png");
            // 
            // btnNewNetworkScan
            // 
            resources.ApplyResources(this.btnNewNetworkScan, "btnNewNetworkScan");
            this.btnNewNetworkScan.Image = Resources.newNetworkScan;
            this.btnNewNetworkScan.Name = "btnNewNetworkScan";
            this.btnNewNetworkScan.UseVisualStyleBackColor = true;
            this.btnNewNetworkScan.Click += new EventHandler(this.NewScanButtonClick);
            // 
            // headerPicBox
            // 
            resources.ApplyResources(this.headerPicBox, "headerPicBox");
            this.headerPicBox.Image = Resources.GettingStarted_Header;
            this.headerPicBox.Name = "headerPicBox";
            this.headerPicBox.TabStop = false;
            // 
            // footerPanal
            // 
            this.footerPanal.BackColor = Color.FromArgb(229, 229, 229);
            this.footerPanal.Controls.Add(this.dontShowAgaineCheckBox);
            resources.ApplyResources(this.footerPanal, "footerPanal");
            this.footerPanal.Name = "footerPanal";
            // 
            // dontShowAgaineCheckBox
            // 
            resources.ApplyResources(this.dontShowAgaineCheckBox, "dontShowAgaineCheckBox");
            this.dontShowAgaineCheckBox.Name = "dontShowAgaineCheckBox";
            this.dontShowAgaineCheckBox.UseVisualStyleBackColor = true;
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = Color.FromArgb(242, 242, 242);
            this.mainPanel.Controls.Add(this.rightPanel);
            this.mainPanel.Controls.Add(this.panel2);
            this.mainPanel.Controls.Add(this.middlePanel);
            this.mainPanel.Controls.Add(this.splitPanel);
            this.mainPanel.Controls.Add(this.leftPanel);
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Name = "mainPanel";
            // 
            // rightPanel
            // 
            this.rightPanel.Controls.Add(this.tableLayoutPanel2);
            this.rightPanel.Controls.Add(this.rightLayoutPanel);
            resources.ApplyResources(this.rightPanel, "rightPanel");
            this.rightPanel.Name = "rightPanel";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.lblHelpTip, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.helpTip, 0, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // lblHelpTip
            // 
            resources.ApplyResources(this.lblHelpTip, "lblHelpTip");
            this.lblHelpTip.ForeColor = Color.FromArgb(65, 65, 65);
            this.lblHelpTip.Name = "lblHelpTip";
            // 
            // rightLayoutPanel
            // 
            resources.ApplyResources(this.rightLayoutPanel, "rightLayoutPanel");
            this.rightLayoutPanel.Controls.Add(this.supportLinkLbl, 0, 3);
            this.rightLayoutPanel.Controls.Add(this.communityLinkLbl, 0, 2);
            this.rightLayoutPanel.Controls.Add(this.lblLearnMore, 0, 0);
            this.rightLayoutPanel.Controls.Add(this.onlineManualLinkLbl, 0, 1);
            this.rightLayoutPanel.Name = "rightLayoutPanel";
            // 
            // supportLinkLbl
            // 
            this.supportLinkLbl.ActiveLinkColor = Color.DodgerBlue;
            resources.ApplyResources(this.supportLinkLbl, "supportLinkLbl");
            this.supportLinkLbl.LinkBehavior = LinkBehavior.HoverUnderline;
            this.supportLinkLbl.LinkColor = Color.FromArgb(0, 51, 153);
            this.supportLinkLbl.Name = "supportLinkLbl";
            this.supportLinkLbl.TabStop = true;
            this.supportLinkLbl.LinkClicked += new LinkLabelLinkClickedEventHandler(this.SupportLinkLblLinkClicked);
            // 
            // communityLinkLbl
            // 
            this.communityLinkLbl.ActiveLinkColor = Color.DodgerBlue;
            resources.ApplyResources(this.communityLinkLbl, "communityLinkLbl");
            this.communityLinkLbl.LinkBehavior = LinkBehavior.HoverUnderline;
            this.communityLinkLbl.LinkColor = Color.FromArgb(0, 51, 153);
            this.communityLinkLbl.Name = "communityLinkLbl";
            this.communityLinkLbl.TabStop = true;
            this.communityLinkLbl.LinkClicked += new LinkLabelLinkClickedEventHandler(this.CommunityLinkLblLinkClicked);
            // 
            // lblLearnMore
            // 
            resources.ApplyResources(this.lblLearnMore, "lblLearnMore");
            this.lblLearnMore.ForeColor = Color.FromArgb(65, 65, 65);
            this.lblLearnMore.Name = "lblLearnMore";
            // 
            // onlineManualLinkLbl
            // 
            this.onlineManualLinkLbl.ActiveLinkColor = Color.DodgerBlue;
            resources.ApplyResources(this.onlineManualLinkLbl, "onlineManualLinkLbl");
            this.onlineManualLinkLbl.LinkBehavior = LinkBehavior.HoverUnderline;
            this.onlineManualLinkLbl.LinkColor = Color.FromArgb(0, 51, 153);
            this.onlineManualLinkLbl.Name = "onlineManualLinkLbl";
            this.onlineManualLinkLbl.TabStop = true;
            this.onlineManualLinkLbl.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnlineManualLinkLblLinkClicked);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.pictureBox2);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImage = Resources.NTM_GS_VerticalSeperator;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // middlePanel
            // 
            this.middlePanel.Controls.Add(this.middleLayoutPanel);
            resources.ApplyResources(this.middlePanel, "middlePanel");
            this.middlePanel.Name = "middlePanel";
            // 
            // middleLayoutPanel
            // 
            resources.ApplyResources(this.middleLayoutPanel, "middleLayoutPanel");
            this.middleLayoutPanel.Controls.Add(this.videoPicBox, 0, 6);
            this.middleLayoutPanel.Controls.Add(this.lblWatchVideo, 0, 5);
            this.middleLayoutPanel.Controls.Add(this.label4, 0, 4);
            this.middleLayoutPanel.Controls.Add(this.lblWhatYouCanDo, 0, 0);
            this.middleLayoutPanel.Controls.Add(this.label3, 0, 3);
            this.middleLayoutPanel.Controls.Add(this.label1, 0, 1);
            this.middleLayoutPanel.Controls.Add(this.label2, 0, 2);
            this.middleLayoutPanel.Name = "middleLayoutPanel";
            // 
            // videoPicBox
            // 
            resources.ApplyResources(this.videoPicBox, "videoPicBox");
            this.videoPicBox.BackgroundImage = Resources.Video;
            this.videoPicBox.Cursor = Cursors.Hand;
            this.videoPicBox.Name = "videoPicBox";
            this.videoPicBox.TabStop = false;
            this.videoPicBox.Click += new EventHandler(this.VideoPicBoxClick);
            // 
            // lblWatchVideo
            // 
            resources.ApplyResources(this.lblWatchVideo, "lblWatchVideo");
            this.lblWatchVideo.ForeColor = Color.FromArgb(65, 65, 65);
            this.lblWatchVideo.Name = "lblWatchVideo";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // lblWhatYouCanDo
            // 
            resources.ApplyResources(this.lblWhatYouCanDo, "lblWhatYouCanDo");
            this.lblWhatYouCanDo.ForeColor = Color.FromArgb(65, 65, 65);
            this.lblWhatYouCanDo.Name = "lblWhatYouCanDo";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // splitPanel
            // 
            this.splitPanel.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.splitPanel, "splitPanel");
            this.splitPanel.Name = "splitPanel";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = Resources.NTM_GS_VerticalSeperator;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.sampleMapsLabel);
            this.leftPanel.Controls.Add(this.leftLayoutPanel);
            this.leftPanel.Controls.Add(this.lblOpenRecent);
            this.leftPanel.Controls.Add(this.openRecentLstView);
            this.leftPanel.Controls.Add(this.sampleMapsListView);
            resources.ApplyResources(this.leftPanel, "leftPanel");
            this.leftPanel.Name = "leftPanel";
            // 
            // sampleMapsLabel
            // 
            resources.ApplyResources(this.sampleMapsLabel, "sampleMapsLabel");
            this.sampleMapsLabel.ForeColor = Color.FromArgb(65, 65, 65);
            this.sampleMapsLabel.Name = "sampleMapsLabel";
            // 
            // leftLayoutPanel
            // 
            resources.ApplyResources(this.leftLayoutPanel, "leftLayoutPanel");
            this.leftLayoutPanel.Controls.Add(this.lblCreateNew, 0, 0);
            this.leftLayoutPanel.Controls.Add(this.btnNewNetworkScan, 0, 1);
            this.leftLayoutPanel.Controls.Add(this.arrowPicBox, 0, 2);
            this.leftLayoutPanel.Name = "leftLayoutPanel";
            // 
            // lblCreateNew
            // 
            resources.ApplyResources(this.lblCreateNew, "lblCreateNew");
            this.lblCreateNew.ForeColor = Color.FromArgb(65, 65, 65);
            this.lblCreateNew.Name = "lblCreateNew";
            // 
            // arrowPicBox
            // 
            this.arrowPicBox.BackgroundImage = Resources.Arrow;
            resources.ApplyResources(this.arrowPicBox, "arrowPicBox");
            this.arrowPicBox.Name = "arrowPicBox";
            this.arrowPicBox.TabStop = false;
            // 
            // lblOpenRecent
            // 
            resources.ApplyResources(this.lblOpenRecent, "lblOpenRecent");
            this.lblOpenRecent.ForeColor = Color.FromArgb(65, 65, 65);
            this.lblOpenRecent.Name = "lblOpenRecent";
            // 
            // sampleMapsListView
            // 
            this.sampleMapsListView.Activation = ItemActivation.OneClick;
            this.sampleMapsListView.BackColor = Color.FromArgb(242, 242, 242);
            this.sampleMapsListView.BorderStyle = BorderStyle.None;
            resources.ApplyResources(this.sampleMapsListView, "sampleMapsListView");
            this.sampleMapsListView.MultiSelect = false;
            this.sampleMapsListView.Name = "sampleMapsListView";
            this.sampleMapsListView.ShowGroups = false;
            this.sampleMapsListView.ShowItemToolTips = true;
            this.sampleMapsListView.SmallImageList = this.openRecentImgList;
            this.sampleMapsListView.UseCompatibleStateImageBehavior = false;
            this.sampleMapsListView.View = View.List;
            this.sampleMapsListView.SelectedIndexChanged += new EventHandler(this.SampleMapsListViewSelectedIndexChanged);
            this.sampleMapsListView.Enter += new EventHandler(this.SampleMapsListViewEnter);
            this.sampleMapsListView.Leave += new EventHandler(this.SampleMapsListViewLeave);
            this.sampleMapsListView.MouseClick += new MouseEventHandler(this.SampleMapsListViewMouseClick);
            this.sampleMapsListView.MouseMove += new MouseEventHandler(this.SampleMapsListViewMouseMove);
            // 
            // helpTip
            // 
            resources.ApplyResources(this.helpTip, "helpTip");
            this.helpTip.LinkBehavior = LinkBehavior.HoverUnderline;
            this.helpTip.LinkColor = Color.FromArgb(0, 51, 153);
            this.helpTip.Name = "helpTip";
            this.helpTip.TabStop = true;
            // 
            // GetStartedWindow
            // 
            this.AcceptButton = this.btnNewNetworkScan;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.footerPanal);
            this.Controls.Add(this.headerPicBox);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GetStartedWindow";
            this.FormClosed += new FormClosedEventHandler(this.GetStartedWindowFormClosed);
            ((ISupportInitialize)(this.headerPicBox)).EndInit();
            this.footerPanal.ResumeLayout(false);
            this.footerPanal.PerformLayout();
            this.mainPanel.ResumeLayout(false);
            this.rightPanel.ResumeLayout(false);
            this.rightPanel.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.rightLayoutPanel.ResumeLayout(false);
            this.rightLayoutPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox2)).EndInit();
            this.middlePanel.ResumeLayout(false);
            this.middlePanel.PerformLayout();
            this.middleLayoutPanel.ResumeLayout(false);
            this.middleLayoutPanel.PerformLayout();
            ((ISupportInitialize)(this.videoPicBox)).EndInit();
            this.splitPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.leftPanel.ResumeLayout(false);
            this.leftPanel.PerformLayout();
            this.leftLayoutPanel.ResumeLayout(false);
            this.leftLayoutPanel.PerformLayout();
            ((ISupportInitialize)(this.arrowPicBox)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Created in InitializeComponent as the owner of the image list; Dispose releases it.
        /// </summary>
        private IContainer components;
        private ImageList openRecentImgList;
        private ListView openRecentLstView;
        private Button btnNewNetworkScan;
        private PictureBox headerPicBox;
        private Panel footerPanal;
        private CheckBox dontShowAgaineCheckBox;
        private Panel mainPanel;
        private Panel leftPanel;
        private Panel splitPanel;
        private PictureBox pictureBox1;
        private Panel rightPanel;
        private Panel panel2;
        private PictureBox pictureBox2;
        private Panel middlePanel;
        private Label lblOpenRecent;
        private PictureBox arrowPicBox;
        private Label lblCreateNew;
        private Label lblWhatYouCanDo;
        private TableLayoutPanel leftLayoutPanel;
        private Label lblWatchVideo;
        private TableLayoutPanel middleLayoutPanel;
        private Label label4;
        private Label label3;
        private Label label1;
        private Label label2;
        private TableLayoutPanel rightLayoutPanel;
        private LinkLabel supportLinkLbl;
        private LinkLabel communityLinkLbl;
        private Label lblLearnMore;
        private LinkLabel onlineManualLinkLbl;
        private PictureBox videoPicBox;
        private Label sampleMapsLabel;
        private ListView sampleMapsListView;
        private TableLayoutPanel tableLayoutPanel2;
        private Label lblHelpTip;
        private HelpTipControl helpTip;
    }
}
