/*
 * A single row of the map history list, with a title, a details line, a clickable view label and a
 * remove picture. The constructor builds the designer controls and then applies the fonts, colours
 * and view-label text chosen by the MapHistoryItemType. The style therefore comes from the type
 * passed at construction, and setting ItemType later does not restyle the row. Clicking view
 * raises ViewItem. Clicking remove first asks the user to confirm for both known types, then
 * raises RemoveItem.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls.MapNotificationBar.MapHistory
{
    public partial class MapHistoryItem : UserControl
    {
        public event EventHandler ViewItem;
        public event EventHandler RemoveItem;

        #region Public Properties

        public string Title
        {
            get
            {
                return this.lblTitle.Text;
            }
            set
            {
                this.lblTitle.Text = value;
            }
        }

        public string Details
        {
            get
            {
                return this.lblDescription.Text;
            }
            set
            {
                this.lblDescription.Text = value;
            }
        }

        /// <summary>
        /// Holds whatever key the owner assigns: MapHistoryList stores a scan-result file path for
        /// Results rows and a numeric history id for Report rows.
        /// </summary>
        public string OID { get; set; }

        public MapHistoryItemType ItemType { get; set; }

        #endregion

        public MapHistoryItem(MapHistoryItemType itemType)
        {
            // Must run before SetStyleByType, because styling writes to the labels that
            // InitializeComponent creates.
            this.InitializeComponent();

            this.ItemType = itemType;
            this.SetStyleByType();
        }

        private void SetStyleByType()
        {
            // Any other type value leaves the designer's default fonts, colours and view text in
            // place.
            switch (this.ItemType)
            {
                case MapHistoryItemType.Report:
                    this.btnView.Text = Properties.Resources.LSGUICODE_AK0_21;
                    this.btnView.ForeColor = Color.FromArgb(52, 102, 154);

                    this.lblTitle.Font = new Font("Microsoft Sans Serif", 7, FontStyle.Bold);
                    // The chained assignment gives the description and the view label the same
                    // regular font instance.
                    this.lblDescription.Font = this.btnView.Font = new Font("Microsoft Sans Serif", 7, FontStyle.Regular);
                    this.lblTitle.ForeColor = this.lblDescription.ForeColor = Color.FromArgb(100, 101, 99);

                    this.BorderStyle = BorderStyle.None;
                    this.BackColor = Color.FromArgb(250, 249, 249);

                    break;

                case MapHistoryItemType.Results:
                    this.btnView.Text = Properties.Resources.LSGUICODE_AK0_22;
                    this.btnView.ForeColor = Color.FromArgb(52, 102, 154);

                    this.lblTitle.Font = this.btnView.Font = new Font("Microsoft Sans Serif", 7, FontStyle.Bold);
                    this.lblDescription.Font = new Font("Microsoft Sans Serif", 7, FontStyle.Regular);
                    this.lblTitle.ForeColor = this.lblDescription.ForeColor = Color.Black;

                    this.BorderStyle = BorderStyle.None;
                    this.BackColor = Color.FromArgb(255, 255, 225);

                    // The handler is attached once per row and draws a one-pixel border around
                    // DisplayRectangle on every repaint.
                    this.Paint += (sender, e) =>
                    {
                        ControlPaint.DrawBorder(e.Graphics, this.DisplayRectangle, Color.FromArgb(239, 220, 141), ButtonBorderStyle.Solid);
                    };

                    break;

            }
        }

        private void BtnViewClick(object sender, EventArgs e)
        {
            // The row itself is passed as the sender so the listener can read its ItemType and
            // OID.
            this.ViewItem(this, e);
        }

        private void BtnRemoveClick(object sender, EventArgs e)
        {
            // Because of the && operator, the dialog appears only for the matching type. Button2
            // (No) is the default, so pressing Enter cancels the removal.
            if (this.ItemType.Equals(MapHistoryItemType.Results) && MessageBox.Show(Properties.Resources.LSGUICODE_AK0_2, Properties.Resources.LSGUICODE_AK0_3, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                return;
            }

            if (this.ItemType.Equals(MapHistoryItemType.Report) && MessageBox.Show(Properties.Resources.LSGUICODE_AK0_23, Properties.Resources.LSGUICODE_AK0_24, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                return;
            }

            // Reached only when the user answered Yes, or when the type is neither Report nor
            // Results.
            this.RemoveItem(this, e);
        }
    }
}
