/*
 * Shows a fixed, always-on-top dialog that summarizes the license handed in by the caller. The
 * constructor stores the license, builds the designer controls, and then renders the license
 * fields into the rich text box as a small RTF document, with one bold label and one tab-separated
 * value per paragraph. Once the form loads, a half-second timer keeps forcing top-most placement
 * and foreground focus through user32 calls. Close ends the whole application message loop, not
 * just this form.
 */
using System.Diagnostics;
using System.Text;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using NTUtilities.Licensing.Common;

namespace ValteMex.NTUtilities.Licensor
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Created in OnFormLoad and kept in a field so it stays referenced while it fires for the
        /// life of the form.
        /// </summary>
        private Timer topMostTimer;

        [DllImport("user32.dll")]
        static extern bool SetWindowPos(int hwnd, int hwndAfter, int x, int y, int cx, int cy, uint flags);

        // sets windows on top of other windows on screen
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(int hwnd);
        
        private ILicenseDetail _lic;

        public MainForm(ILicenseDetail lic)
        {            
            _lic = lic;
            // Must run before InitLicenseDetails, which writes into the licenseDetails control
            // that this call creates.
            InitializeComponent();

            InitLicenseDetails();
            TopMost = true;

            // Replaces the placeholder caption set by the designer.
            Text = BuildInfo.ApplicationName;
        }

        private void logoborder_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder3D(e.Graphics, logoborder.ClientRectangle, Border3DStyle.Etched, Border3DSide.Top | Border3DSide.Bottom);
        }
        
        private void logoborder_Resize(object sender, EventArgs e)
        {
            // The border is anchored left and right, so a width change needs a repaint for the
            // etched lines to span the new size.
            logoborder.Invalidate();
        }

        /// <summary>
        /// Initializes the details of the license available in this instance
        /// </summary>
        protected void InitLicenseDetails()
        {
            var rtf = new StringBuilder();
            rtf.Append(@"{\rtf1 ");

            // A null license still yields a readable summary with this build's own name and
            // version instead of failing.
            if (_lic == null)
            {
                AddTextValue(rtf, string.Format("{0} v{1}", BuildInfo.ApplicationName, LicenseInfo.VersionDisplayString), null);
                AddTextValue(rtf, null, null);
                AddTextValue(rtf, "License Type:", "Unknown");
                AddTextValue(rtf, null, "\t(The license could not be loaded)");
            }
            else
            {
                AddTextValue(rtf, _lic.DisplayName, null);
                AddTextValue(rtf, null, null);
                AddTextValue(rtf, "License Type:", _lic.LicenseType.ToString());

                if (!string.IsNullOrEmpty(_lic.ActivationKey))
                    AddTextValue(rtf, "Activation Key:", _lic.ActivationKey);

                if (_lic.CustomerId != null)
                    AddTextValue(rtf, "ValteMex ID:", _lic.CustomerId);

                // Only these three types show a remaining-day count; other types get no Days Left
                // line.
                if (_lic.LicenseType == LicenseType.Subscription ||
                    _lic.LicenseType == LicenseType.Evaluation ||
                    _lic.LicenseType == LicenseType.Conditional)
                    AddTextValue(rtf, "Days Left:", _lic.ExpirationDaysLeft.ToString());
            }

            rtf.Append("}");

            licenseDetails.Rtf = rtf.ToString();
        }

        /// <summary>
        /// Appends one RTF paragraph. For example, ("License Type:", "Evaluation") appends \b
        /// License Type:\b0, then a tab, the value and \par. A null or empty name drops the bold
        /// part, a null or empty value drops the tab, and both empty give a blank line.
        /// </summary>
        protected void AddTextValue(StringBuilder sb, string name, string value)
        {
            if (!string.IsNullOrEmpty(name))
                sb.Append(@"\b " + name + @"\b0 ");
            if (!string.IsNullOrEmpty(value))
                sb.Append("\t" + value);
            sb.Append(" \\par");
        }

        private void close_Click(object sender, EventArgs e)
        {
            // Exits the application rather than closing only this form.
            Application.Exit();
        }

        private void restart_click(object sender, EventArgs e)
        {
            throw new Exception("Not implemented.");
        }

        private void ShowError(string caption, Exception ex)
        {
            MessageBox.Show(this, "There was an error restarting the services." + System.Environment.NewLine + System.Environment.NewLine + ex.Message,
                caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            //use Timer to check every few milli seconds that window is On top (Issue with NOD32 process-name: eguiprox.exe)
            topMostTimer = new System.Windows.Forms.Timer();
            // Fires on the UI thread every 500 ms; nothing in this class stops it.
            topMostTimer.Interval = 500;
            topMostTimer.Tick += new System.EventHandler(TopMostTimerTick);
            topMostTimer.Enabled = true;
        }

        private void TopMostTimerTick(object sender, System.EventArgs e)
        {
            TopMost = true;
            int panelInt = this.Handle.ToInt32();
            // -1 puts the window in the top-most band and flags 3 keep its current size and
            // position, so only the z-order changes.
            SetWindowPos(panelInt, -1, 0, 0, 0, 0, 3);
            SetForegroundWindow(panelInt); // makes window active/clickable
        }
    }
}
