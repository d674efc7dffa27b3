/*
 * Builds a sidebar panel of icon buttons and raises this control's events when they are clicked.
 * FillList fills a one-column table, top to bottom, with a label and a flow panel of buttons for
 * each group: one button per layout name passed in, then the NodeAlignment members split into
 * align and distribute groups, then the two summarize buttons. Every button goes through one of
 * the CreateButton overloads, which set its image, tooltip, Name and Click handler. The event
 * delegates are read only while FillList runs, so subscribers must attach before it is called.
 */
namespace ValteMex.NTM.Client.UserControls.SidebarControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    using ValteMex.NTM.Client.Helpers;
    using ValteMex.NTM.Client.Properties;

    using Resources = ValteMex.NTM.Client.Properties.Resources;

    public class MapLayoutsUserControl : SidebarCollapsibleControl
    {
        /// <summary>
        /// Each of these delegates is read when FillList builds the buttons and is attached to
        /// their Click events as it stands then; a handler added to an event after FillList will
        /// not be called by the buttons.
        /// </summary>
        internal event EventHandler MapLayoutSelectionChanged;
        internal event EventHandler AlignButtonClick;
        internal event EventHandler SummarizeAllButtonClick;
        internal event EventHandler UnsummarizeAllButtonClick;

        /// <summary>
        /// Each control added goes into the next row of this one-column table, so the order of the
        /// Add calls in FillList is the top-to-bottom order on screen.
        /// </summary>
        readonly System.Windows.Forms.TableLayoutPanel containerPanel;
        readonly System.Windows.Forms.ToolTip toolTip;

        public MapLayoutsUserControl()
        {
            InitializeComponent();
            toolTip = new System.Windows.Forms.ToolTip();
            containerPanel = new System.Windows.Forms.TableLayoutPanel
                {
                    Dock = System.Windows.Forms.DockStyle.Fill,
                    AutoSize = false,
                    AutoScroll = false,
                    ColumnCount = 1,
                    RowCount = 6,
                    CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.None,
                    Visible = true,
                    GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.AddRows,
                    Padding = new System.Windows.Forms.Padding(headerLabel.Location.X, 0, 0, 0)
                };
            containerPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            mainContentPanel.Controls.Add(containerPanel);
        }

        /// <summary>
        /// Adds eight controls in all, a label and a panel for each of four groups, so the table
        /// grows past its six declared rows through AddRows. Each call appends another full set,
        /// with nothing removed first.
        /// </summary>
        public void FillList(IEnumerable<string> layouts)
        {
            this.AddAutoArrageButtons(layouts);
            this.AddAlignButtons();
            this.AddSummarizationButtons();
        }

        /// <summary>
        /// Unlike the other groups, these two buttons take their images and tooltips straight from
        /// Resources rather than building resource names from a format.
        /// </summary>
        private void AddSummarizationButtons()
        {
            // Label
            containerPanel.Controls.Add(
                new System.Windows.Forms.Label { Text = Resources.LSGUICODE_MD0_43, AutoSize = true });

            // Sub-Panel
            var subPanel =
                new System.Windows.Forms.FlowLayoutPanel
                {
                    FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight,
                    Padding = new System.Windows.Forms.Padding(0),
                    Height = 48
                };
            containerPanel.Controls.Add(subPanel);

            // Buttons
            subPanel.Controls.Add(
                this.CreateButton(new Size(30, 30), "SummarizeAll", Resources.NTM_SummarizeAll, Resources.LSGUICODE_MD0_44, this.SummarizeAllButtonClick));
            subPanel.Controls.Add(
                this.CreateButton(new Size(30, 30), "UnsummarizeAll", Resources.NTM_UnsummarizeAll, Resources.LSGUICODE_MD0_45, this.UnsummarizeAllButtonClick));
        }

        /// <summary>
        /// Adds one 38x38 button per layout name; for a layout N the image is the embedded resource
        /// "...NTM_N.png" and the tooltip is the resource string "layout_N". An empty sequence
        /// still adds the label and an empty panel.
        /// </summary>
        private void AddAutoArrageButtons(IEnumerable<string> layouts)
        {
            // Label
            containerPanel.Controls.Add(
                new System.Windows.Forms.Label { Text = Resources.LSGUICODE_VI0_8, AutoSize = true });

            // Sub-Panel
            var subPanel =
                new System.Windows.Forms.FlowLayoutPanel
                {
                    FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight,
                    Padding = new System.Windows.Forms.Padding(0),
                    Height = 48
                };
            containerPanel.Controls.Add(subPanel);

            // Buttons
            foreach (string layout in layouts)
            {
                // The 48 px panel height fits one row of buttons: 38 px plus the default 3 px
                // margin on each side makes 44.
                subPanel.Controls.Add(
                    this.CreateButton(new Size(38, 38), layout, "ValteMex.NTM.Client.Resources.MapLayouts.NTM_{0}.png", "layout_{0}", this.MapLayoutSelectionChanged));
            }
        }

        private void AddAlignButtons()
        {
            // Split Enum into 2 groups
            List<string> alignments =
                Enum.GetNames(typeof(NodeAlignment)).Where(name => !name.Contains("Distribute")).ToList();
            List<string> distributions =
                Enum.GetNames(typeof(NodeAlignment)).Where(name => name.Contains("Distribute")).ToList();

            // Image and Size Formats
            const string TooltipResourceFormat = "alignment_{0}";
            // Alignment images get an "Align" prefix before the member name and distribution
            // images do not; both groups use the tooltip key "alignment_" plus the member name.
            const string ImageFormatWhite = "ValteMex.NTM.Client.Resources.MapLayouts.NTM_Align{0}.png";
            const string ImageFormatBlack = "ValteMex.NTM.Client.Resources.MapLayouts.NTM_{0}.png";
            Size ButtonSize = new Size(30, 30);

            // Align Labels
            containerPanel.Controls.Add(
                new System.Windows.Forms.Label { Text = Resources.LSGUICODE_VI0_9, AutoSize = true });

            // Sub-Panel
            var alignPanel =
                new System.Windows.Forms.FlowLayoutPanel
                {
                    FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight,
                    Padding = new System.Windows.Forms.Padding(0),
                    Width = 130,
                    Height = 72
                };
            containerPanel.Controls.Add(alignPanel);

            // Alignments
            foreach (string name in alignments)
            {
                alignPanel.Controls.Add(
                    this.CreateButton(ButtonSize, name, ImageFormatWhite, TooltipResourceFormat, this.AlignButtonClick));
            }

            // Distribution Labels
            containerPanel.Controls.Add(
                new System.Windows.Forms.Label { Text = Resources.LSGUICODE_VI0_10, AutoSize = true });

            // Sub-Panel
            var distributePanel =
                new System.Windows.Forms.FlowLayoutPanel
                {
                    FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight,
                    Padding = new System.Windows.Forms.Padding(0),
                    Width = 130,
                    AutoSize = true
                };
            containerPanel.Controls.Add(distributePanel);

            // Distributions
            foreach (string name in distributions)
            {
                distributePanel.Controls.Add(
                    this.CreateButton(ButtonSize, name, ImageFormatBlack, TooltipResourceFormat, this.AlignButtonClick));
            }
        }

        /// <summary>
        /// Fills both formats with the button name. A missing embedded image gives a button without
        /// an image, and a missing tooltip key gives a null from GetObject. The Name is set to the
        /// layout or enum name, so a Click handler can tell the choice from the sending button.
        /// </summary>
        private Button CreateButton(Size size, string name, string imageResourceFormat, string tooltipResourceFormat, EventHandler onClickHandler)
        {
            var button = new Button
                {
                    Image = this.GetImage(string.Format(imageResourceFormat, name)),
                    ImageAlign = ContentAlignment.MiddleCenter,
                    Size = size,
                    Name = name,
                    FlatStyle = FlatStyle.Standard
                };

            this.toolTip.SetToolTip(
                button, (string)Resources.ResourceManager.GetObject(string.Format(tooltipResourceFormat, name)));

            button.Click += onClickHandler;

            return button;
        }
        
        /// <summary>
        /// Same button setup as the overload above, but with the image and tooltip passed in
        /// directly.
        /// </summary>
        private Button CreateButton(Size size, string name, Image image, string tooltip, EventHandler onClickHandler)
        {
            var button = new Button
            {
                Image = image,
                ImageAlign = ContentAlignment.MiddleCenter,
                Size = size,
                Name = name,
                FlatStyle = FlatStyle.Standard
            };

            this.toolTip.SetToolTip(button, tooltip);

            button.Click += onClickHandler;

            return button;
        }

        /// <summary>
        /// Looks the name up as an embedded resource of this assembly; when no stream is found it
        /// returns null instead of throwing.
        /// </summary>
        private Bitmap GetImage(string name)
        {
            Stream m = Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format(name));
            return m == null ? null : new Bitmap(m);
        }

        /// <summary>
        /// The height is fixed at MinExpandedHeight, which InitializeComponent sets to 310,
        /// whatever buttons were added.
        /// </summary>
        public override int GetRequiredHeight()
        {
            return MinExpandedHeight;
        }

        #region Visual Components
        private System.ComponentModel.IContainer components;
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
            this.SuspendLayout();

            // 
            // Style
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(200)))), ((int)(((byte)(204)))));
            this.MinExpandedHeight = 310;
            this.Name = "MapLayoutsUserControl";
            this.Size = new System.Drawing.Size(278, 400);

            this.ResumeLayout(false);
        }
        #endregion
    }
}
