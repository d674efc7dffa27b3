/*
 * Backs one step of a network scan wizard that edits a scan's name, hop count, an ICMP flag and a
 * bridge-table flag. InitScene copies a DiscoverySettingsWizardAdapter into the controls and
 * FillData copies them back, so the two must stay mirror images, including the inverted bridge
 * checkbox. The hop box and name box handlers clean and check input as it is typed; the name
 * handler also raises EnableSaveNextButtons. IsValid repeats the name rules when the wizard asks.
 * GetSummaryControls builds label rows from an adapter for a summary view laid out in ColumnCount
 * columns.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Resources = ValteMex.NTM.Client.Properties.Resources;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.Logging;

#endregion

namespace ValteMex.NTM.Client.NetworkScan
{
    internal partial class DiscoverySettingsScene : BaseScene, ISummarySupportable
    {
        private static readonly Log Log = new Log();

        internal DiscoverySettingsScene()
            : base()
        {
            this.InitializeComponent();
            this.SceneTitle = Resources.LSGUICODE_IB0_28;
            this.StepName = "discovSetLab";
            this.HeaderTittle = Resources.LSGUICODE_IB0_15;
            this.HeaderText = Resources.LSGUICODE_IB0_27;
            this.Order = 4;
        }

        internal override bool IsValid
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.scanNameTb.Text) && this.regex.IsMatch(this.scanNameTb.Text) && this.scanNameTb.Text.Length <= 100)
                    return true;

                this.validLab.Visible = true;
                this.scanNameTb.Focus();
                return false;
            }
        }

        #region events

        /// <summary>
        /// Raised on every scan name change with true when the name passes all three checks, so the
        /// wizard can enable or disable its Save and Next buttons.
        /// </summary>
        public event Action<bool> EnableSaveNextButtons;

        #endregion events

        public override void InitScene(IInitDataForScene data)
        {
            var adapter = data as DiscoverySettingsWizardAdapter;
            if (adapter != null)
            {
                this.scanNameTb.Text = adapter.JobConfiguration.Name;
                this.numberHopsTb.Text = adapter.JobConfiguration.HopCount.ToString(CultureInfo.InvariantCulture);
                this.ignoreNodesChBox.Checked = adapter.JobConfiguration.DisableICMP;
                // The checkbox is inverted: checked means bridges are excluded, so it shows the
                // negation of IncludeBridge, and FillData negates it back.
                this.bridgeCheckBox.Checked = !adapter.IncludeBridge;
            }
        }

        public override IDataToModify FillData(IDataToModify dataToModify)
        {
            // Reuses the incoming adapter when it is one, so fields not edited on this step keep
            // their values; otherwise it starts from a new adapter.
            var adapter = dataToModify as DiscoverySettingsWizardAdapter ?? new DiscoverySettingsWizardAdapter();
            adapter.JobConfiguration.Name = this.scanNameTb.Text.Trim();
            // Convert.ToInt32 needs the hop box to hold digits; the TextChanged and Leave handlers
            // clear non-digit text, cap it at 10 and turn empty text into "0".
            adapter.JobConfiguration.HopCount = Convert.ToInt32(this.numberHopsTb.Text);
            adapter.JobConfiguration.DisableICMP = this.ignoreNodesChBox.Checked;
            adapter.IncludeBridge = !this.bridgeCheckBox.Checked;
            return adapter;
        }

        #region controls

        private void NumberHopsTbKeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and backspace (character code 8) reach the box; every other key is
            // swallowed by setting Handled.
            if (char.IsDigit(e.KeyChar) || e.KeyChar == 8)
            {
                // Only checks further when the box already holds two characters and they are not
                // all selected, since typing over a full selection replaces the text.
                if ((this.numberHopsTb.SelectionLength != this.numberHopsTb.Text.Length) && (this.numberHopsTb.Text.Length == 2))
                {
                    if (e.KeyChar == 8)
                    {
                        this.numberHopsTb.Text.Remove(this.numberHopsTb.Text.Length - 1, 1);
                    }
                    else if (!this.IsStringValid(this.numberHopsTb.Text + e.KeyChar))
                    {
                        // Selecting everything lets the next digit replace the text, and Handled
                        // drops the rejected key.
                        this.numberHopsTb.SelectAll();
                        e.Handled = true;
                    }
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns false for text int.Parse cannot read and, after showing a message box, for
        /// negative numbers; true otherwise.
        /// </summary>
        private bool IsStringValid(string inString)
        {
            try
            {
                if (int.Parse(inString) < 0)
                {
                    MessageBox.Show(Resources.LSGUICODE_IB0_29);
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        private void NumberHopsTbTextChanged(object sender, EventArgs e)
        {
            // Caps the hop count at 10. Typing "4" after "1" gives "14", which becomes "10".
            // Setting Text here raises TextChanged again, which stops because "10" needs no
            // change.
            // Pasted text skips the key filter: digits too long for an int are capped the same
            // way, and other text is cleared, which Leave turns into "0", so FillData gets a number.
            int hops;
            if (!this.numberHopsTb.Text.Any())
                return;
            if (!int.TryParse(this.numberHopsTb.Text, out hops))
                this.numberHopsTb.Text = this.numberHopsTb.Text.All(char.IsDigit) ? 10.ToString(CultureInfo.InvariantCulture) : string.Empty;
            else if (hops > 10)
                this.numberHopsTb.Text = 10.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The name must be one or more characters with no control characters and none of the
        /// listed punctuation, and the lookahead rejects reserved device names such as CON, NUL,
        /// COM1 or LPT2 (with or without an extension) and names starting with a dot; IgnoreCase
        /// makes "con" fail too.
        /// </summary>
        private readonly Regex regex = new Regex(@"^(?!^(PRN|AUX|CLOCK\$|NUL|CON|COM\d|LPT\d|\..*)(\..+)?$)[^\x00-\x1f\\?*&$#@%<>:\"";|/]+$", RegexOptions.IgnoreCase);

        private void ScanNameTbTextChanged(object sender, EventArgs e)
        {
            // Checks run in order and only the first failure sets the message, so a 101-character
            // name with a bad character reports the length error.
            bool invalidName = false;
            if (string.IsNullOrWhiteSpace(this.scanNameTb.Text))
            {
                this.validLab.Text = Resources.LSGUICODE_YP0_53;
                invalidName = true;
            }
            else if (this.scanNameTb.Text.Length > 100)
            {
                this.validLab.Text = Resources.LSGUICODE_YP0_56;
                invalidName = true;
            }
            else if (!this.regex.IsMatch(this.scanNameTb.Text))
            {
                this.validLab.Text = Resources.LSGUICODE_YP0_54;
                invalidName = true;
            }

            // The label is hidden again as soon as the name becomes valid, so a leftover message
            // never lingers.
            this.validLab.Visible = invalidName;

            if (this.EnableSaveNextButtons != null)
                this.EnableSaveNextButtons(!invalidName);
        }

        private void NumberHopsTbLeave(object sender, EventArgs e)
        {
            // Turns an empty hop box into "0" when focus moves away, so FillData has a number to
            // convert.
            if (!this.numberHopsTb.Text.Any())
                this.numberHopsTb.Text = 0.ToString(CultureInfo.InvariantCulture);
        }

        private void WhatHopsLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OfflineHelpViewer.Show("hops");
        }

        private void LearnMoreLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OfflineHelpViewer.Show("ignorenodes");
        }

        private void LinkLabel3LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OfflineHelpViewer.Show("bridgetables");
        }

        #endregion controls

        #region ISummarySupportable

        public List<Control[]> GetSummaryControls(DiscoverySettingsWizardAdapter data)
        {
            var padding = SummaryHelper.GetDefaultPadding();
            // The tag count is 2 plus one per flag row added below, so it equals the number of
            // rows returned: with ICMP disabled and bridges included it is 3.
            List<Control[]> items = new List<Control[]>
                              {
                                  new Control[]{
                                                   SummaryHelper.GetSimpleLabel(
                                                                                string.Format(Resources.LSGUICODE_MD0_1, this.SceneTitle),
                                                                                SummaryHelper.GetSceneNamePadding(),
                                                                                SummaryHelper.GetSceneNameFont(),
                                                                                SummaryHelper.GetTagString(2 + (data.JobConfiguration.DisableICMP ? 1 : 0) + (!data.IncludeBridge ? 1 : 0), 1)),
                                                   SummaryHelper.GetSimpleLabel(Resources.LSGUICODE_SR0_15, padding),
                                                   SummaryHelper.GetSimpleLabel(data.JobConfiguration.Name, padding)
                                               },
                                  new Control[]{
                                                   SummaryHelper.GetSimpleLabel(Resources.LSGUICODE_SR0_16, padding),
                                                   SummaryHelper.GetSimpleLabel(data.JobConfiguration.HopCount.ToString(CultureInfo.InvariantCulture), padding)
                                               }
                                          };
            // Each optional row holds a single label, tagged with GetTagString(1, 2), unlike the
            // two fixed rows of label pairs.
            if (data.JobConfiguration.DisableICMP)
            {
                items.Add(new Control[] { SummaryHelper.GetSimpleLabel(Resources.LSGUICODE_SR0_17, padding, null, SummaryHelper.GetTagString(1, 2)) });
            }

            if (!data.IncludeBridge)
            {
                items.Add(new Control[] { SummaryHelper.GetSimpleLabel(Resources.LSGUICODE_SR0_18, padding, null, SummaryHelper.GetTagString(1, 2)) });
            }
            Log.Debug("Summary controls for DiscoverySettingsScene were created");

            return items;
        }

        /// <summary>
        /// Three matches the widest row, the first, which holds the scene title, a caption and the
        /// scan name.
        /// </summary>
        public int ColumnCount
        {
            get { return 3; }
        }

        #endregion ISummarySupportable
    }
}
