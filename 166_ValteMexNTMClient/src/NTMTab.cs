/*
 * Hosts a map view control on a form and rebuilds a notification bar above it: a history list read
 * from the map's SQLite file and, under it, an information panel about the map's discovery
 * profile. DrawMapNotificationBar clears the other controls, then lays the panels out top to
 * bottom by passing a running height through SetHistoryPanel and then SetInfoPanel. When the
 * history list asks for an automatic merge, it is left off the form and MergeScheduledResults is
 * raised once the bar is built. Removing an item from the history list redraws the whole bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.UserControls.MapNotificationBar;
using ValteMex.NTM.Client.UserControls.MapNotificationBar.MapHistory;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models;
using System.Linq;
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client
{
    public class NTMTab : Form
    {
        public bool IsUpdatedInBackground;

        private IContainer components;

        public NTMTab()
        {
            InitializeComponent();
        }

        public bool IsClosing { get; set; }

        private ValteMex.NTM.Client.NevronForm.UserControlNevron userControlNevron;

        public ValteMex.NTM.Client.NevronForm.UserControlNevron UserControlNevron
        {
            get { return this.userControlNevron; }
            set { this.userControlNevron = value; }
        }

        public event EventHandler MergeScheduledResults;

        public void DrawMapNotificationBar()
        {
            // Every control except the map view is dropped, so each redraw starts from an empty
            // bar and repeated calls do not stack panels.
            var controlsList = this.Controls.Cast<Control>().Where(control => !(control is
                ValteMex.NTM.Client.NevronForm.UserControlNevron)).ToList();
            for (int i = controlsList.Count - 1; i >= 0; i--)
            {
                this.Controls.Remove(controlsList[i]);
            }

            // Running layout offset: SetHistoryPanel sets it to the list's height (left at 0 if
            // the list is not shown), and SetInfoPanel places its panel below that and adds its
            // own height.
            int height = 0;
            var isProcessStarted = SetHistoryPanel(ref height);
            this.SetInfoPanel(ref height);
            // The merge is raised only after the info panel is placed, so the bar is already built
            // when subscribers react.
            if (isProcessStarted)
            {
                this.MergeScheduledResults.Invoke(this, new EventArgs());
            }
            return;
        }

        private bool SetHistoryPanel(ref int height)
        {
            // The provider is disposed when this block ends, so DrawData and the
            // StartAutomaticMerge check must run inside it.
            using (var connectionProvider = new SQLiteConnectionProvider(UserControlNevron.MapEntity.MapPath, null,
                () => CredentialsCache.Instance.GetMapPassword(UserControlNevron.MapEntity.MapPath)))
            {
                var mapHistoryPanel = new MapHistoryList(connectionProvider)
                {
                    Location = new System.Drawing.Point(5, 5),
                    Width = this.Width - 23,
                    Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top |
                                                                     System.Windows.Forms.AnchorStyles.Left)
                                                                    | System.Windows.Forms.AnchorStyles.Right)))),
                };
                // Passes the list's own merge request on through this tab's event, keeping the
                // list as sender.
                mapHistoryPanel.MergeScheduledResults += (sender, e) =>
                {
                    MergeScheduledResults.Invoke(sender, e);
                };
                mapHistoryPanel.DrawData();
                // A list that starts an automatic merge is not added to the form; height stays 0
                // and the caller raises the merge event.
                if (mapHistoryPanel.StartAutomaticMerge)
                {
                    return true;
                }

                this.Controls.Add(mapHistoryPanel);
                mapHistoryPanel.BringToFront();
                height = mapHistoryPanel.Height;
                mapHistoryPanel.RemoveItem += RemoveItemClick;
            }
            return false;
        }
        private void SetInfoPanel(ref int height)
        {
            JobProfile profile = DiscoveryProfileHelper.GetProfile(UserControlNevron.MapEntity.MapPath);
            // Skips the panel when the map has no profile, when the helper already holds this
            // profile id, or when no rectangle shape is free of connections on its inward ports.
            if (profile == null || NotificationBarMessageRejection1Helper.IsProfileIdExists(profile.Id.ToString()) ||
                !this.UserControlNevron.RectangleShapes.Any(n => n.Value.GetShapesConnectedToInwardPorts().Count == 0))
            {
                return;
            }

            // With no history list the panel lands at y 10 (5 + 5); after a 40-pixel list it lands
            // at y 45.
            if (height == 0)
            {
                height = 5;
            }
            var informationPanel = new InfoPanel(profile.Id.ToString())
            {
                Title = Resources.LSGUICODE_AK0_109,
                Details = Resources.LSGUICODE_AK0_110,
                LearnMore = Resources.LSGUICODE_PH0_7,
                Location = new System.Drawing.Point(10, height + 5),
                Width = this.Width - 33,
                Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top |
                                                                 System.Windows.Forms.AnchorStyles.Left)
                                                                | System.Windows.Forms.AnchorStyles.Right)))),
            };
            this.Controls.Add(informationPanel);
            informationPanel.BringToFront();
            informationPanel.LearnMoreClicked += this.InfoOnLearnMoreClicked;
            height += informationPanel.Height;
        }

        private void InfoOnLearnMoreClicked()
        {
            string helpFilePath = Path.Combine(Application.StartupPath, "Help\\NTMAdminGuide.pdf");
            // A missing help file is ignored silently; if the shell cannot open an existing one, a
            // message containing the path is shown instead.
            if (File.Exists(helpFilePath))
            {
                try
                {
                    System.Diagnostics.Process.Start(helpFilePath);
                }
                catch (Exception)
                {
                    MessageBox.Show(string.Format(ValteMex.NTM.Client.Properties.Resources.LSGUICODE_MD0_22, helpFilePath));
                }
            }
        }

        private void RemoveItemClick(object sender, EventArgs e)
        {
            // Each removal rebuilds the entire bar, so the info panel's position is recomputed
            // from the list's new height.
            this.DrawMapNotificationBar();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NTMTab));
            this.userControlNevron = new ValteMex.NTM.Client.NevronForm.UserControlNevron();
            this.SuspendLayout();
            // 
            // userControlNevron
            // 
            this.userControlNevron.DisplayFieldsForEdgeLabel = ((List<string>)(resources.GetObject("userControlNevron.DisplayFieldsForEdgeLabel")));
            this.userControlNevron.DisplayFieldsForNodeLabel = ((List<string>)(resources.GetObject("userControlNevron.DisplayFieldsForNodeLabel")));
            resources.ApplyResources(this.userControlNevron, "userControlNevron");
            this.userControlNevron.Name = "userControlNevron";
            // 
            // NTMTab
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.userControlNevron);
            this.Name = "NTMTab";
            this.MinimumSize = new System.Drawing.Size(520, 0);
            this.ResumeLayout(false);
        }
    }
}
