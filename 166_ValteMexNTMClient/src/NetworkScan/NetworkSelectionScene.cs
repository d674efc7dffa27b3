/*
 * Implements a Windows Forms wizard step where the user picks what to discover: IP ranges in a
 * stack of IpRangeEx controls, subnets in a grid, and specific nodes and do-not-scan entries in
 * two multi-line text boxes. InitScene copies a DiscoverySettingsWizardAdapter job configuration
 * into these controls, but only while they are all still empty. FillData clears the
 * configuration's lists and rebuilds them from the controls through GetAllIpAddresses. Edits call
 * ValidateScene, which combines CheckIsSceneFilled, the IpRangeEx states and
 * SpecificNodesValidation, and sends the result out through EnableSaveNextButtons, while the
 * UpdateXxxSummary methods keep the side count labels current. GetSummaryControls turns a filled
 * configuration into rows for the wizard's summary panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.UserControls.IpAddress;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Orion.Topology.Common;
using ValteMex.Net.ApplicationImprovementProgramLibrary;
using IpAddressRange = ValteMex.NTM.Data.Models.IpAddressRange;

namespace ValteMex.NTM.Client.NetworkScan
{
    /// <summary>
    /// Implements ISummarySupportable through GetSummaryControls and ColumnCount; the header row
    /// built by GetSummaryControls has three labels, matching the column count of three.
    /// </summary>
    internal class NetworkSelectionScene : BaseScene, ISummarySupportable
    {
        /// <summary>
        /// Passed as the last argument of the subnet warning bar's SetStyle call, together with the
        /// large-subnet warning text.
        /// </summary>
        private const string LargeSubnetHelpLinkData = "OrionNTMPHLearnMoreNetSelection";
        /// <summary>
        /// Marker stored in a grid row's Tag while that row holds a huge subnet;
        /// RemoveSubnetWarningImages shows or hides the subnet warning bar by searching the rows
        /// for this Tag.
        /// </summary>
        private const string ImgHugeSubnetName = "HugeSubnetWarning";

        private static readonly Log Log = new Log();

        /// <summary>
        /// Location of the first range control, captured in InitializeSettings before any control
        /// is added; IpRangeRemoveIpButton restacks the remaining controls from this point in
        /// 30-pixel steps.
        /// </summary>
        Point firstIpControlLocation;
        /// <summary>
        /// Scratch location for the next range control: the location of the control it is added
        /// under, moved down by 30 pixels.
        /// </summary>
        Point newRangeIpLocation;
        /// <summary>
        /// Only the SNMP entries of the job's valid credentials, collected in InitScene and handed
        /// to the seed-router dialog; stays null if InitScene never received a wizard adapter.
        /// </summary>
        private List<SnmpCredentials> listSnmpCredentials;
        /// <summary>
        /// Name suffix for added range controls; it is incremented before each use, so on a fresh
        /// scene the added controls are named ipRangeEx2, ipRangeEx3 and so on, and
        /// IpRangeRemoveIpButton finds a control by that name.
        /// </summary>
        private int ipRangeControlCounter = 1;
        /// <summary>
        /// InitScene clears this while it writes the text boxes, so their TextChanged handlers
        /// update only the summaries and skip the watermark and validation work.
        /// </summary>
        private bool isValidationEnabled = true;
        /// <summary>
        /// Header "check all" box that NetworkSelectionSceneLoad places over the grid's first
        /// column.
        /// </summary>
        CheckBox ckBox;
        /// <summary>
        /// Error bar under the specific nodes box; SpecificNodesValidation shows it with the number
        /// of the first rejected line.
        /// </summary>
        private ValidationBar specificNodesValidationBar;
        /// <summary>
        /// Error bar under the do-not-scan box, driven by the same validation method as the
        /// specific nodes bar.
        /// </summary>
        private ValidationBar doNotScanValidationBar;
        /// <summary>
        /// Warning bar on the subnet page; it is visible while at least one grid row is tagged as a
        /// huge subnet.
        /// </summary>
        private ValidationBar subnetValidationBar;

        /// <summary>
        /// Raised with true or false so the host can enable or disable its Save and Next buttons;
        /// every raise site first checks that there are subscribers.
        /// </summary>
        public event Action<bool> EnableSaveNextButtons;

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkSelectionScene" /> class.
        /// </summary>
        internal NetworkSelectionScene()
        {
            // InitializeComponent must run first because InitializeSettings reads designer
            // controls such as ipRange and the positions of the text boxes.
            InitializeComponent();
            InitializeSettings();
        }

        /// <summary>
        /// Initialize UI controls with information from the input data object
        /// </summary>
        /// <param name="data">object containing discovery parameters data</param>
        public override void InitScene(IInitDataForScene data)
        {
            // Scrolls the page back to the top before ipRange is repositioned, because child
            // locations inside an auto-scrolling container are measured from the current scroll
            // offset.
            ipRangeTab.AutoScrollPosition = new Point(0, 0);
            //we believe, specific location is required to keep correct spacing
            ipRange.Location = new System.Drawing.Point(13, 32);
            // Holds the most recently added range control, so each extra configured range is
            // placed under the one before it.
            IpRangeEx firstRange = this.ipRange;

            var wizardAdapter = data as DiscoverySettingsWizardAdapter;
            if (wizardAdapter != null)
            {
                // The Where clause lets only SnmpCredentials through, so the as cast in Select
                // never yields null here.
                listSnmpCredentials = wizardAdapter.JobConfiguration.ValidCredentials.Where(item => item is SnmpCredentials).Select(t => t as SnmpCredentials).ToList();

                var controlsList = ipRangeTab.Controls.OfType<IpRangeEx>().ToList();

                // Loading happens only while every input is empty, so coming back to this step
                // after the user has typed neither overwrites nor duplicates their entries.
                if (IsFirstEntry(controlsList))
                {
                    if (wizardAdapter.JobConfiguration.IPRanges.Count != 0)
                    {
                        // IsFirstEntry has already required exactly one range control; it is
                        // removed and ipRange is added back, so the designer control becomes the
                        // single entry that receives the first configured range.
                        foreach (var item in controlsList)
                        {
                            ipRangeTab.Controls.Remove(item);
                        }
                        this.ipRangeTab.Controls.Add(this.ipRange);
                        this.ipRange.FillIpRange(wizardAdapter.JobConfiguration.IPRanges[0].Start, wizardAdapter.JobConfiguration.IPRanges[0].End);
                        this.ipRange.ValidateRange();
                        // The first control never shows Remove, and the Add button stays on the
                        // bottom control; AddIpRangeControlInDown moves Add down as ranges are
                        // appended.
                        this.ipRange.RemoveButtonVisibility = false;
                        this.ipRange.AddButtonVisibility = true;

                        // if there are more IPRagange than one
                        for (int i = 1; i < wizardAdapter.JobConfiguration.IPRanges.Count; i++)
                        {
                            // Each further range gets a new control under the previous one; with
                            // three configured ranges on a fresh scene, index 0 fills ipRange and
                            // indexes 1 and 2 create ipRangeEx2 and ipRangeEx3.
                            firstRange = AddIpRangeControlInDown(firstRange);
                            firstRange.FillIpRange(wizardAdapter.JobConfiguration.IPRanges[i].Start, wizardAdapter.JobConfiguration.IPRanges[i].End);
                            firstRange.ValidateRange();
                        }
                    }

                    // False makes the warning and error bars reflect the loaded ranges even when
                    // only one control is present.
                    RefreshValidationBars(false);

                    // Addresses come first and then host names, one per line, in the order the
                    // configuration holds them.
                    var specificNodesText = new StringBuilder();
                    foreach (var ipAddress in wizardAdapter.JobConfiguration.IPAddresses)
                    {
                        specificNodesText.AppendLine(ipAddress);
                    }
                    foreach (var hostName in wizardAdapter.JobConfiguration.HostNames)
                    {
                        specificNodesText.AppendLine(hostName);
                    }
                    // Hidden here because the text assignment below runs while validation is
                    // disabled, and IpAddressesTextChanged then returns before its watermark step.
                    if (specificNodesText.Length != 0)
                    {
                        watermarkLab.Visible = false;
                    }

                    // AddSubnetToGrid skips null and duplicate subnets and flags huge ones in the
                    // row.
                    foreach (var subnet in wizardAdapter.JobConfiguration.Subnets)
                    {
                        AddSubnetToGrid(subnet);
                    }

                    isValidationEnabled = false;
                    ipAddressesTb.Text = specificNodesText.ToString();
                    // A null DoNotScanIPs list is replaced by an empty list inside the
                    // configuration itself before the join, so later readers such as
                    // GetSummaryControls can count it.
                    doNotScanIPs.Text = string.Join(Environment.NewLine,
                        wizardAdapter.JobConfiguration.DoNotScanIPs ?? (wizardAdapter.JobConfiguration.DoNotScanIPs = new List<string>()));
                    isValidationEnabled = true;
                }
            }

            // Runs whether or not anything was loaded, so the four count labels always match the
            // current controls.
            UpdateSummaryPanel();
        }

        /// <summary>
        /// Fills the data into the source data object.
        /// </summary>
        /// <param name="data">object with discovery parameters data</param>
        /// <returns>object with discovery parameters data</returns>
        public override IDataToModify FillData(IDataToModify data)
        {
            // Input that is not a wizard adapter is replaced by a new adapter, so the returned
            // object can differ from the argument.
            var discoveredSettings = data as DiscoverySettingsWizardAdapter ?? new DiscoverySettingsWizardAdapter();

            // The five lists are replaced, not appended to, so each call builds the configuration
            // from the current controls alone, with nothing left over from earlier calls.
            discoveredSettings.JobConfiguration.IPRanges = new List<IpAddressRange>();
            discoveredSettings.JobConfiguration.IPAddresses = new List<string>();
            discoveredSettings.JobConfiguration.Subnets = new List<Subnet>();
            discoveredSettings.JobConfiguration.HostNames = new List<string>();
            discoveredSettings.JobConfiguration.DoNotScanIPs = new List<string>();

            discoveredSettings = GetAllIpAddresses(discoveredSettings);

            return discoveredSettings;
        }

        /// <summary>
        /// Is it first entry into form
        /// </summary>
        /// <param name="contrRange">Ip range collection</param>
        /// <returns>true - data vas not loaded</returns>
        private bool IsFirstEntry(List<IpRangeEx> contrRange)
        {
            // True only when the grid has no rows, both text boxes are empty, and there is exactly
            // one range control whose start and end are both empty; joining start and end tests
            // both fields in one null-or-empty check.
            return subnetGrid.Rows.Count == 0 && String.IsNullOrEmpty(ipAddressesTb.Text) 
                && contrRange.Count == 1 
                && String.IsNullOrEmpty(contrRange[0].EndAddress + contrRange[0].StartAddress)
                && string.IsNullOrEmpty(doNotScanIPs.Text);
        }

        /// <summary>
        /// Gets list of all Ip Addresses
        /// </summary>
        /// <param name="discoveredSettings">DiscoverySettingsWizardAdapter object for filling</param>
        /// <returns>Populated DiscoverySettingsWizardAdapter object</returns>
        private DiscoverySettingsWizardAdapter GetAllIpAddresses(DiscoverySettingsWizardAdapter discoveredSettings)
        {
            // add all ip ranges
            foreach (var secondStep in ipRangeTab.Controls.OfType<IpRangeEx>())
            {
                // Each range control becomes an IpAddressRange; format or argument exceptions from
                // the constructor mean an unfinished or invalid pair, so that control is skipped,
                // while any other exception propagates.
                IpAddressRange addressRange;
                try
                {
                    addressRange = new IpAddressRange(secondStep.StartAddress, secondStep.EndAddress);
                }
                catch (Exception ex)
                {
                    if (ex is FormatException || ex is ArgumentNullException || ex is ArgumentException)
                    {
                        // just ignore
                        continue;
                    }

                    throw;
                }

                discoveredSettings.JobConfiguration.IPRanges.Add(addressRange);
            }

            // add all selected Specific selections
            if (!String.IsNullOrEmpty(ipAddressesTb.Text))
            {
                string[] newLines;
                // Refreshes the specific nodes validation bar for the current lines; the parsing
                // below reads the raw text of the box.
                this.SpecificNodesValidation(this.ipAddressesTb.Lines, this.specificNodesValidationBar, out newLines);
                // Each piece is tested in order as a range, a single address, CIDR notation and
                // finally a host name; the first match decides where it goes, and a piece that
                // matches none is left out.
                foreach (var str in ipAddressesTb.Text.Split(Environment.NewLine.ToCharArray()))
                {
                    string strRange;
                    IPAddress ipAddress;
                    string strCidrRange;
                    if (SubnetHelper.IsIpRange(str, out strRange))
                    {
                        var ips = strRange.Split('-');
                        discoveredSettings.JobConfiguration.IPRanges.Add(new IpAddressRange(ips[0], ips[1]));
                    }
                    else if (IPAddress.TryParse(str, out ipAddress))
                    {
                        // The parsed address is stored in its canonical text form, so the same
                        // address typed twice collapses in the Distinct call below.
                        discoveredSettings.JobConfiguration.IPAddresses.Add(ipAddress.ToString());
                    }
                    else if (SubnetHelper.IsCidrNotation(str, out strCidrRange))
                    {
                        // A CIDR entry is split at the slash into the network address and the
                        // prefix length, the prefix is converted by CidrToDecimalMask, and the
                        // pair becomes a Subnet; a StatStorage event is recorded, and any failure
                        // in this block drops the line.
                        try
                        {
                            var splitedCidr = strCidrRange.Split('/');
                            StatStorage.Write("NTM", StatStorage.CommonAppEvents.VersionAndLicense, @"CIDR conversion performed");
                            discoveredSettings.JobConfiguration.Subnets.Add(
                                new Subnet(splitedCidr[0], SubnetHelper.CidrToDecimalMask(int.Parse(splitedCidr[1]))));
                        }
                        catch (Exception)
                        {
                            // just ignore
                        }
                    }
                    else if (ValidationHelper.ValidateHostName(str))
                    {
                        discoveredSettings.JobConfiguration.HostNames.Add(str);
                    }
                }

                // Only the address list is de-duplicated; ranges, subnets and host names keep any
                // repeats.
                discoveredSettings.JobConfiguration.IPAddresses = discoveredSettings.JobConfiguration.IPAddresses.Distinct().ToList();
            }

            // add all selected Subnets
            foreach (DataGridViewRow row in subnetGrid.Rows)
            {
                // Grid column 0 is the check box, 1 the subnet address and 2 the mask; every row
                // is exported whether or not it is checked.
                discoveredSettings.JobConfiguration.Subnets.Add(new Subnet(row.Cells[1].Value.ToString(), row.Cells[2].Value.ToString()));
            }

            // add do not scan ips
            string[] doNotScanNewLines;
            if (!string.IsNullOrEmpty(doNotScanIPs.Text))
            {
                // The do-not-scan lines are stored only when every non-empty line validates, and
                // then as typed rather than in their normalized form; a single bad line means none
                // are stored.
                if (SpecificNodesValidation(doNotScanIPs.Lines, doNotScanValidationBar, out doNotScanNewLines))
                {
                    discoveredSettings.JobConfiguration.DoNotScanIPs.AddRange(doNotScanIPs.Lines);
                }
            }

            return discoveredSettings;
        }

        /// <summary>
        /// Initializes the settings for current scene.
        /// </summary>
        private void InitializeSettings()
        {
            // Scene title, step name, header texts and Order are properties inherited from
            // BaseScene.
            this.SceneTitle = Properties.Resources.LSGUICODE_IB0_25;
            this.StepName = "netwSelecLab";
            this.HeaderTittle = this.SceneTitle;
            this.HeaderText = Properties.Resources.LSGUICODE_IB0_26;
            this.Order = 3;
            // Captured before any range control is added, so it is the anchor for later
            // restacking.
            firstIpControlLocation = ipRange.Location;
            ipRange.AddButtonVisibility = true;
            ipRange.RemoveButtonVisibility = false;
            // The designer wires only Add and Remove for ipRange, so its ControlActivity handler
            // is attached here; AddIpRangeControlInDown attaches all three handlers to each
            // control it creates.
            ipRange.ControlActivity += IpRangeExOnControlActivity;
            this.AdditionalHeaderGradientText = Properties.Resources.LSGUICODE_IB0_53;
            this.subnetGrid.AutoGenerateColumns = false;

            // The focus handlers hide a watermark while its box has focus and show it again on
            // leaving only if the box is empty.
            ipAddressesTb.GotFocus += IpAddressesTbGotFocus;
            ipAddressesTb.LostFocus += IpAddressesTbLostFocus;
            doNotScanIPs.GotFocus += DoNotScanTbGotFocus;
            doNotScanIPs.LostFocus += DoNotScanTbLostFocus;

            // The bar sits 8 pixels below the text box and 3 pixels right of its left edge, hidden
            // until validation fails; BringToFront keeps it above the other controls on the tab
            // page.
            this.specificNodesValidationBar = new ValidationBar { Parent = this.specificNodesTab };
            this.specificNodesValidationBar.Location = new Point(
                this.ipAddressesTb.Location.X + 3,
                this.ipAddressesTb.Location.Y + this.ipAddressesTb.Height + 8);
            specificNodesValidationBar.Visible = false;
            specificNodesValidationBar.SetStyle(ValidationBarStyle.Error, Properties.Resources.LSGUICODE_YP0_57);
            specificNodesValidationBar.BringToFront();

            // Same placement and error style as the specific nodes bar, on the do-not-scan page.
            doNotScanValidationBar = new ValidationBar { Parent = this.tabPageDoNotscan };
            this.doNotScanValidationBar.Location = new Point(
                this.doNotScanIPs.Location.X + 3,
                this.doNotScanIPs.Location.Y + this.doNotScanIPs.Height + 8);
            doNotScanValidationBar.Visible = false;
            doNotScanValidationBar.SetStyle(ValidationBarStyle.Error, Properties.Resources.LSGUICODE_YP0_57);
            doNotScanValidationBar.BringToFront();

            // Placed 6 pixels below the help link and 3 pixels left of the arrow label; Warning
            // style carries the help link data, and MaximumSize limits its width to the tab page
            // at its current height.
            this.subnetValidationBar = new ValidationBar { Parent = this.seedRouterTab };
            this.subnetValidationBar.Location = new Point(
                    this.linkArrowsLab.Location.X - 3,
                    this.subnetsHelpLink.Location.Y + this.subnetsHelpLink.Height + 6);
            this.subnetValidationBar.Visible = false;
            this.subnetValidationBar.SetStyle(ValidationBarStyle.Warning, Properties.Resources.LSGUICODE_YP0_55, LargeSubnetHelpLinkData);
            subnetValidationBar.MaximumSize = new Size(this.seedRouterTab.Width, this.subnetValidationBar.Height);
            subnetValidationBar.BringToFront();

			// Wraps the resource text in a fixed RTF header and font table, so the read-only box
			// shows it with one set font and size.
			richTextBox1.Rtf = @"{\rtf1\ansi\ansicpg1251\deff0\deflang1058{\fonttbl{\f0\fnil\fcharset0 Arial Unicode MS;}{\f1\fnil\fcharset204 Arial Unicode MS;}}\viewkind4\uc1\pard\lang1033\f0\fs17 " + Properties.Resources.LSGUICODE_AK0_112 + @" \lang1058\f1\par}";
		}

		/// <summary>
		/// handles the click event of button that add iprangeex
		/// </summary>
		private void IpRangeAddIpButton(object sender, EventArgs e)
        {
            // The sender is the Add button, and its direct parent is the range control it belongs
            // to.
            var ipRangeParent = (IpRangeEx)((Button)sender).Parent;
            // A new control is added only when this range validates and no range on the tab is in
            // Error state, so no new row can be appended while any existing one is wrong.
            if (ipRangeParent.ValidateRange())
            {
                if (ipRangeTab.Controls.OfType<IpRangeEx>().All(i => i.State != IpRangeState.Error))
                {
                    AddIpRangeControlInDown(ipRangeParent);
                }
            }
            // False keeps the bars visible even when only one control exists.
            RefreshValidationBars(false);
            UpdateIpRangeSummary();
        }

        /// <summary>
        /// refreshes validation bars and help messages for all iprangeex 
        /// </summary>
        /// <param name="ignorIfEmptyOneRange">ignor validation if one empty iprangeex</param>
        private void RefreshValidationBars(bool ignorIfEmptyOneRange)
        {
            // The last range control alone shows the shared warning and error bars, summing the
            // states of all controls; with no range controls nothing is changed.
            var viewedControls = ipRangeTab.Controls.OfType<IpRangeEx>().ToList();
            var lastRange = viewedControls.LastOrDefault();
            if (lastRange == null) return;
            // When asked to ignore, a lone empty control hides its bars and warning box, so a
            // fresh or emptied tab shows no errors.
            if (ignorIfEmptyOneRange && 
                viewedControls.Count == 1 && 
                string.IsNullOrEmpty(lastRange.StartAddress + lastRange.EndAddress))
            {
                lastRange.WarningBarVisibility = false;
                lastRange.ErrorBarVisibility = false;
                lastRange.WarningBoxVisibility = false;
                return;
            }
            // For example, with three controls where the second is in Warning and none in Error,
            // the last control shows the warning bar and hides the error bar.
            lastRange.WarningBarVisibility = viewedControls.Any(a => a.State == IpRangeState.Warning);
            lastRange.ErrorBarVisibility = viewedControls.Any(a => a.State == IpRangeState.Error);

            // This only disables the buttons; enabling them again is left to ValidateScene.
            if (viewedControls.Last().ErrorBarVisibility && EnableSaveNextButtons != null)
            {
                EnableSaveNextButtons.Invoke(false);
            }
        }

        /// <summary>
        /// delete ips range
        /// </summary>
        private void IpRangeRemoveIpButton(object sender, EventArgs e)
        {
            // At least one range control is always kept; trying to remove the only one shows a
            // message instead.
            if (this.ipRangeTab.Controls.OfType<IpRangeEx>().Count() == 1)
            {
                MessageBox.Show(Properties.Resources.LSGUICODE_IB0_6);
                return;
            }
            else
            {
                // The range control is taken as the grandparent of the clicked button.
                var ipControlForDelete = (IpRangeEx)((Button)sender).Parent.Parent;
                if (ipControlForDelete != null)
                {
                    // Find searches only the tab's direct children by name, and counter-based
                    // names keep each added control's name distinct.
                    this.ipRangeTab.Controls.Remove(
                        this.ipRangeTab.Controls.Find(ipControlForDelete.Name, false).FirstOrDefault());
                    // If the removed control carried the Add button, the new last control gets it,
                    // so Add stays at the bottom of the stack.
                    if (ipControlForDelete.AddButtonVisibility)
                    {
                        this.ipRangeTab.Controls.OfType<IpRangeEx>().Last().AddButtonVisibility = true;
                    }
                    var ipRangeElements = this.ipRangeTab.Controls.OfType<IpRangeEx>();
                    // A lone remaining control hides Remove, matching the rule that the only
                    // control cannot be removed.
                    if (ipRangeElements.Count() == 1)
                    {
                        ipRangeElements.Last().RemoveButtonVisibility = false;
                    }
                }

                // Restacking lays the remaining controls out from firstIpControlLocation downward
                // in 30-pixel steps, closing the gap; with controls at Y, Y+30 and Y+60 and the
                // middle one removed, the others end up at Y and Y+30.
                if (this.ipRangeTab.Controls.OfType<IpRangeEx>().Last() != ipControlForDelete)
                {
                    var newLocation = new System.Drawing.Point(firstIpControlLocation.X, firstIpControlLocation.Y);
                    foreach (IpRangeEx control in this.ipRangeTab.Controls.OfType<IpRangeEx>())
                    {
                        control.Location = newLocation;
                        newLocation.Y += 30;
                    }
                }
            }
            // True keeps a lone empty control left after removal free of bars.
            RefreshValidationBars(true);
            UpdateIpRangeSummary();
        }

        /// <summary>
        /// Specific nodes values changed
        /// </summary>
        private void IpAddressesTextChanged(object sender, EventArgs e)
        {
            // The count label updates even while validation is disabled during InitScene.
            UpdateSpecificNodesSummary();
            if (!isValidationEnabled) return;
            watermarkLab.Visible = string.IsNullOrEmpty(this.ipAddressesTb.Text);
            // With nothing entered anywhere, the error bar is hidden, so clearing the box leaves
            // no stale message.
            if (!CheckIsSceneFilled())
            {
                specificNodesValidationBar.Visible = false;
            }
            this.ValidateScene();
        }

        private void IpAddressesTbLostFocus(object sender, EventArgs e)
        {
            watermarkLab.Visible = String.IsNullOrEmpty(ipAddressesTb.Text);
        }

        private void IpAddressesTbGotFocus(object sender, EventArgs e)
        {
            watermarkLab.Visible = false;
        }

        private void DoNotScanTbLostFocus(object sender, EventArgs e)
        {
            this.doNotScanWaterMark.Visible = String.IsNullOrEmpty(this.doNotScanIPs.Text);
        }

        private void DoNotScanTbGotFocus(object sender, EventArgs e)
        {
            this.doNotScanWaterMark.Visible = false;
        }

        /// <summary>
        /// Add ip range control down
        /// </summary>
        /// <param name="existingControl">last ip range control</param>
        /// <returns>new control</returns>
        private IpRangeEx AddIpRangeControlInDown(IpRangeEx existingControl)
        {
            // The previous control loses Add and gains Remove, so Add always sits on the newest
            // control and every other control can be removed.
            existingControl.AddButtonVisibility = false;
            existingControl.RemoveButtonVisibility = true;
            ipRangeControlCounter++;
            newRangeIpLocation = existingControl.Location;
            newRangeIpLocation.Y += 30;
            // The new control goes 30 pixels below the given one, and its width is 40 pixels less
            // than the scene.
            var range = new IpRangeEx
            {
                Name = "ipRangeEx" + ipRangeControlCounter,
                Location = newRangeIpLocation,
            };
            range.Width = this.Width - 40;
            range.AddIpButton += IpRangeAddIpButton;
            range.RemoveIpButton += IpRangeRemoveIpButton;
            range.ControlActivity += IpRangeExOnControlActivity;
            this.ipRangeTab.Controls.Add(range);
            // The control just added is last in the collection, so focus moves to it.
            this.ipRangeTab.Controls.OfType<IpRangeEx>().Last().Focus();
            return range;
        }

        /// <summary>
        /// ip range value changed.
        /// </summary>
        private void IpRangeExOnControlActivity(object sender, EventArgs eventArgs)
        {
            // Order matters: the summary first, then ValidateScene, which may enable the buttons,
            // then the bars with a lone empty control ignored.
            UpdateIpRangeSummary();
            this.ValidateScene();
            RefreshValidationBars(true);
        }

        /// <summary>
        /// Gets a value indicating whether [scene validation].
        /// </summary>
        /// <value><c>true</c> if [scene validation]; otherwise, <c>false</c>.</value>
        internal override bool IsValid
        {
            // The getter has side effects: it hides the specific nodes bar, may insert text, and
            // rewrites both boxes with normalized lines.
            get
            {
                specificNodesValidationBar.Visible = false;

                // A validation request while a text box has focus becomes a line break at the
                // caret and the step is refused; the caret moves by 2, the length of the CR LF
                // newline, so it lands at the start of the new line.
                if (ipAddressesTb.Focused)
                {
                    int cursorPos = ipAddressesTb.SelectionStart;
                    ipAddressesTb.Text = ipAddressesTb.Text.Insert(cursorPos, Environment.NewLine);
                    ipAddressesTb.SelectionStart = cursorPos + 2;
                    return false;
                }
                if (doNotScanIPs.Focused)
                {
                    int cursorPos = doNotScanIPs.SelectionStart;
                    doNotScanIPs.Text = doNotScanIPs.Text.Insert(cursorPos, Environment.NewLine);
                    doNotScanIPs.SelectionStart = cursorPos + 2;
                    return false;
                }

                var controls = ipRangeTab.Controls.OfType<IpRangeEx>().ToList();

                // Nothing entered in ranges, specific nodes or the grid means the step is not
                // valid.
                if (!CheckIsSceneFilled()) return false;

                // Range checks are skipped only for the single empty control; otherwise the last
                // control is revalidated and any control in Error refuses the step.
                if (controls.Count != 1 || !String.IsNullOrEmpty(controls.First().StartAddress + controls.First().EndAddress))
                {
                    controls.Last().ValidateRange();
                    if (
                        controls.Any(i => i.State == IpRangeState.Error))
                    {
                        return false;
                    }
                }
                string[] newLines;
                if (!SpecificNodesValidation(ipAddressesTb.Lines, specificNodesValidationBar, out newLines))
                {
                    return false;
                }
                // On success the box is rewritten with normalized lines: spaces removed and
                // addresses in canonical form.
                ipAddressesTb.Lines = newLines;

                // Reset so the do-not-scan box gets the lines of its own validation run.
                newLines = null;
                if (!String.IsNullOrEmpty(doNotScanIPs.Text) && !SpecificNodesValidation(doNotScanIPs.Lines, doNotScanValidationBar, out newLines))
                {
                    return false;
                }

             
                doNotScanIPs.Lines = newLines;
       
                return true;
            }
        }

        /// <summary>
        /// Runs the same checks as IsValid but without focus handling or rewriting, raises
        /// EnableSaveNextButtons with the result and returns it; a lone empty range control counts
        /// as error-free.
        /// </summary>
        public bool ValidateScene()
        {
            var ipRangeExControls = ipRangeTab.Controls.OfType<IpRangeEx>().ToList();
            var hasErrors = ipRangeTab.Controls.OfType<IpRangeEx>().Any(i => i.State == IpRangeState.Error);

            if (ipRangeExControls.Count == 1 && string.IsNullOrEmpty(ipRangeExControls.First().StartAddress + ipRangeExControls.First().EndAddress))
            {
                hasErrors = false;
            }
            string[] newLines;
            // Short-circuit order means SpecificNodesValidation, and its bar update, runs only
            // when the scene has some content, and the do-not-scan box is checked only when it has
            // text.
            var valid = CheckIsSceneFilled()
                && SpecificNodesValidation(ipAddressesTb.Lines, specificNodesValidationBar, out newLines)
                && !hasErrors
                && (string.IsNullOrEmpty(doNotScanIPs.Text) || SpecificNodesValidation(doNotScanIPs.Lines, doNotScanValidationBar, out newLines));

            if (EnableSaveNextButtons != null)
            {
                EnableSaveNextButtons.Invoke(valid);
            }

            return valid;
        }

        /// <summary>
        /// True at the first line containing a non-whitespace character; an empty array or
        /// all-blank lines give false.
        /// </summary>
        private bool HasNonEmptyLines(string[] lines)
        {
            foreach (var line in lines)
            {
                if (!string.IsNullOrWhiteSpace(line))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Filled when any of three sources has content: a non-blank specific nodes line, a range
        /// control with a start or end, or a grid row; do-not-scan entries alone do not count.
        /// </summary>
        private bool CheckIsSceneFilled()
        {
            var ipRangeExControls = ipRangeTab.Controls.OfType<IpRangeEx>().ToList();

            var sceneFilled = this.HasNonEmptyLines(ipAddressesTb.Lines)
                || !ipRangeExControls.All(t => string.IsNullOrEmpty(t.EndAddress + t.StartAddress))
                || this.subnetGrid.Rows.Cast<DataGridViewRow>().Count() != 0;
            if (!sceneFilled)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check Spesific nodes
        /// </summary>
        /// <returns>true - validation success</returns>
        private bool SpecificNodesValidation(string[] inputLines, ValidationBar validationBar, out string[] text)
        {
            // Each non-empty line, with spaces removed, is tried as a range, an address, a CIDR
            // block whose subnet range validates, and then a host name; matching lines go into
            // text in normalized form, and a line matching none records its 1-based number and
            // clears allValid.
            var allValid = true;
            var newlines = new List<string>();
            var numList = new List<int>();
            var countList = inputLines.Count();
            for (int ind = 0; ind < countList; ind++)
            {
                if (!String.IsNullOrEmpty(inputLines[ind]))
                {
                    string str = inputLines[ind].Replace(" ", string.Empty);
                    string strRange;
                    if (SubnetHelper.IsIpRange(str, out strRange))
                    {
                        newlines.Add(strRange);
                        continue;
                    }

                    IPAddress ipAddress;
                    if (IPAddress.TryParse(str, out ipAddress))
                    {
                        newlines.Add(ipAddress.ToString());
                        continue;
                    }

                    string strCidrRange;
                    if (SubnetHelper.IsCidrNotation(str, out strCidrRange))
                    {
                        Subnet sunBnetIPRange;
                        try
                        {
                            var splitedCidr = strCidrRange.Split('/');
                            StatStorage.Write("NTM", StatStorage.CommonAppEvents.VersionAndLicense, @"CIDR conversion performed");
                            sunBnetIPRange = new Subnet(splitedCidr[0], SubnetHelper.CidrToDecimalMask(int.Parse(splitedCidr[1])));
                        }
                        catch (Exception)
                        {
                            allValid = false;
                            continue;
                        }

                        // A CIDR block that parses but fails ValidateSubnetIPRange falls through
                        // to the host name check.
                        if (SubnetHelper.ValidateSubnetIPRange(sunBnetIPRange.SubnetIP, sunBnetIPRange.SubnetMask))
                        {
                            newlines.Add(strCidrRange);
                            continue;
                        }
                    }

                    if (ValidationHelper.ValidateHostName(str))
                    {
                        newlines.Add(str);
                        continue;
                    }
                    else
                    {
                        if (ind != inputLines.Count() - 1)
                        {
                            for (var i = ind; i < inputLines.Count(); i++)
                            {
                                newlines.Add(inputLines[i]);
                            }
                        }
                        else
                        {
                            // When the rejected line is the last one, it is kept with its spaces
                            // removed.
                            newlines.Add(str);
                        }

                        numList.Add(ind + 1);
                        allValid = false;
                    }
                }
            }
            if (!allValid)
            {
                validationBar.SetValidationMessage(string.Format(Properties.Resources.LSGUICODE_IB0_38,
                    numList[0].ToString(CultureInfo.InvariantCulture),
                    (numList.Count - 1 != 0 ? string.Format(Properties.Resources.LSGUICODE_YP0_58, numList.Count - 1) : string.Empty)));
                validationBar.Visible = true;
                text = newlines.ToArray();
                return false;
            }
            else
            {
                validationBar.Visible = false;
                text = newlines.ToArray();
                return true;
            }
        }

        /// <summary>
        /// A duplicate needs both the address and the mask to match exactly as strings, so the same
        /// address with a different mask is added as a new row.
        /// </summary>
        private bool CheckForDuplicates(Subnet subnet)
        {
            return subnetGrid.Rows.Cast<DataGridViewRow>()
                .Any(rowItem =>
                    rowItem.Cells[1].Value.ToString().Equals(subnet.SubnetIP) &&
                    rowItem.Cells[2].Value.ToString().Equals(subnet.SubnetMask));
        }

        /// <summary>
        /// add a subnet to grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddSubnetBtClick(object sender, EventArgs e)
        {
            // Opens the subnet dialog; the scene is revalidated only when a row was really added.
            var addSubEntry = new AddSubnet();
            if (addSubEntry.ShowDialog() == DialogResult.OK)
            {
                if (AddSubnetToGrid(addSubEntry.Subnet))
                {
                    this.ValidateScene();
                }
            }
        }

        /// <summary>
        /// Add seed router to subnet grid.
        /// </summary>
        private void AddRouterBtClick(object sender, EventArgs e)
        {
            // The seed-router dialog gets the SNMP credentials collected in InitScene; each subnet
            // it returns is added with duplicates skipped, and the scene is validated once
            // afterwards.
            var addSeedRouterEntry = new AddSeedRouter(listSnmpCredentials);

            if (addSeedRouterEntry.ShowDialog() == DialogResult.OK)
            {
                foreach (var subnet in addSeedRouterEntry.Subnets)
                {
                    AddSubnetToGrid(subnet);
                }
                this.ValidateScene();
            }
        }

        private void SubnetGridCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Address and mask cells cannot be edited inline; they change only through the
            // double-click dialog, which leaves the check box column as the only editable one.
            if (e.ColumnIndex == 1 || e.ColumnIndex == 2)
            {
                e.Cancel = true;
            }
        }

        private void NetworkSelectionSceneLoad(object sender, EventArgs e)
        {
            // Places a 15 by 15 check box at the grid's top-left corner, over the header of the
            // check box column.
            this.ckBox = new CheckBox
            {
                Size = new Size(15, 15),
                Location = new Point(5, 5)
            };
            this.ckBox.CheckedChanged += this.CheckBoxCheckedChanged;
            this.subnetGrid.Controls.Add(this.ckBox);

            // Column 0 is switched to bool with true and false values, so the (bool) casts in the
            // other handlers and the false value set by AddSubnetToGrid fit the column.
            this.subnetGrid.Columns[0].ValueType = typeof(bool);
            var checkBoxColumn = this.subnetGrid.Columns[0] as DataGridViewCheckBoxColumn;
            if (checkBoxColumn != null)
            {
                checkBoxColumn.FalseValue = false;
                checkBoxColumn.TrueValue = true;
            }
            // The Save and Next buttons start disabled when the scene loads.
            if (EnableSaveNextButtons != null)
            {
                EnableSaveNextButtons(false);
            }
        }

        private void CheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // Every row's check cell takes the header box's state; EndEdit commits any pending
            // cell edit first so it cannot overwrite the new value.
            for (var i = 0; i < this.subnetGrid.RowCount; i++)
            {
                this.subnetGrid.EndEdit();
                this.subnetGrid[0, i].Value = this.ckBox.Checked;
            }
            // Remove Selected is enabled only while at least one row is checked.
            this.removeSelectedBtn.Enabled = this.subnetGrid.Rows.Cast<DataGridViewRow>().Any(r => (bool)r.Cells[0].Value);

        }

        private void SubnetGridRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            UpdateSubnetsSummary();
        }

        private void SubnetGridRowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            UpdateSubnetsSummary();
        }

        /// <summary>
        /// validate for grid
        /// </summary>
        private void SubnetGridCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Committing on a check box click applies the value at once, so CellValueChanged runs
            // and updates the Remove button without waiting for the cell to lose focus.
            if (e.ColumnIndex == 0)
            {
                this.subnetGrid.EndEdit();
            }
        }

        private void TabControlSelected(object sender, TabControlEventArgs e)
        {
            this.ValidateScene();
        }

        /// <summary>
        /// Removes the selected items from subnet grid
        /// </summary>
        private void RemoveSelectedBtnClick(object sender, EventArgs e)
        {
            // Rows whose check value equals true are removed, then the header box is cleared and
            // Remove is disabled, since no checked rows remain.
            RemoveSubnetsFromGrid(this.subnetGrid.Rows.Cast<DataGridViewRow>().Where(subnet => subnet.Cells[0].Value.Equals(true)).ToList());
            this.ckBox.CheckState = CheckState.Unchecked;

            this.removeSelectedBtn.Enabled = false;
            this.ValidateScene();
        }

        private void SubnetGridCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the check column only commits the value and refreshes the Remove
            // button.
            if (e.ColumnIndex == 0)
            {
                this.subnetGrid.EndEdit();
                this.removeSelectedBtn.Enabled = this.subnetGrid.Rows.Cast<DataGridViewRow>().Any(r => (bool)r.Cells[0].Value);
                return;
            }

            // A negative row index is the header row, which has no subnet to edit.
            if (e.RowIndex < 0)
            {
                return;
            }

            // The dialog starts with the row's current address and mask; on OK the row is
            // rewritten and its huge-subnet flag is computed again.
            var addSubEntry = new AddSubnet((string)this.subnetGrid.Rows[e.RowIndex].Cells[1].Value, (string)this.subnetGrid.Rows[e.RowIndex].Cells[2].Value);

            if (addSubEntry.ShowDialog() == DialogResult.OK)
            {
                this.subnetGrid.Rows[e.RowIndex].Cells[1].Value = addSubEntry.Subnet.SubnetIP;
                this.subnetGrid.Rows[e.RowIndex].Cells[2].Value = addSubEntry.Subnet.SubnetMask;
                ValidateHugeSubnet(addSubEntry.Subnet, this.subnetGrid.Rows[e.RowIndex]);
            }

            subnetGrid.EndEdit();
        }

        /// <summary>
        /// Refreshes all four count labels: ranges, subnets, specific nodes and do-not-scan
        /// entries.
        /// </summary>
        private void UpdateSummaryPanel()
        {
            this.UpdateIpRangeSummary();
            this.UpdateSubnetsSummary();
            this.UpdateSpecificNodesSummary();
            this.UpdateDoNotScanSummary();
        }

        private void UpdateIpRangeSummary()
        {
            var controls = ipRangeTab.Controls.OfType<IpRangeEx>().ToArray();
            // The label turns bold when any control has a start or an end, but the number counts
            // only controls with both; one full and one half-filled control gives a bold label
            // with count 1.
            if (controls.Any() && controls.FirstOrDefault(r => r.StartAddress != string.Empty
                || r.EndAddress != string.Empty) != null)
            {
                this.ipRangeValLbl.Font = new Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold);
                this.ipRangeValLbl.ForeColor = Color.Black;
                this.ipRangeValLbl.Text = string.Format(Properties.Resources.LSGUICODE_YP0_95, ipRangeTab.Controls.OfType<IpRangeEx>().Count(i =>
                            !string.IsNullOrEmpty(i.StartAddress) && !string.IsNullOrEmpty(i.EndAddress)));
            }
            else
            {
                this.ipRangeValLbl.Font = new Font("Microsoft Sans Serif", 8.25f);
                this.ipRangeValLbl.ForeColor = Color.FromArgb(100, 100, 100);
                this.ipRangeValLbl.Text = Properties.Resources.LSGUICODE_YP0_96;
            }
        }

        private void UpdateSubnetsSummary()
        {
            // Counts every grid row, checked or not.
            if (this.subnetGrid.Rows.Count > 0)
            {
                this.subnetValLbl.Font = new Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold);
                this.subnetValLbl.ForeColor = Color.Black;
                this.subnetValLbl.Text = string.Format(Properties.Resources.LSGUICODE_YP0_95, this.subnetGrid.Rows.Count);
            }
            else
            {
                this.subnetValLbl.Font = new Font("Microsoft Sans Serif", 8.25f);
                this.subnetValLbl.ForeColor = Color.FromArgb(100, 100, 100);
                this.subnetValLbl.Text = Properties.Resources.LSGUICODE_YP0_96;
            }
        }

        private void UpdateSpecificNodesSummary()
        {
            // Whitespace-only lines are ignored; the lines "a", "" and " b " give a count of 2.
            if (this.ipAddressesTb.Lines.Any(l => l.Trim().Length > 0))
            {
                this.specNodeValLbl.Font = new Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold);
                this.specNodeValLbl.ForeColor = Color.Black;
                this.specNodeValLbl.Text = string.Format(Properties.Resources.LSGUICODE_YP0_95, this.ipAddressesTb.Lines.Count(l => l.Trim().Length > 0));
            }
            else
            {
                this.specNodeValLbl.Font = new Font("Microsoft Sans Serif", 8.25f);
                this.specNodeValLbl.ForeColor = Color.FromArgb(100, 100, 100);
                this.specNodeValLbl.Text = Properties.Resources.LSGUICODE_YP0_96;
            }
        }

        private void UpdateDoNotScanSummary()
        {
            if (this.doNotScanIPs.Lines.Any(l => l.Trim().Length > 0))
            {
                this.doNotScanValLbl.Font = new Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold);
                this.doNotScanValLbl.ForeColor = Color.Black;
                this.doNotScanValLbl.Text = string.Format(Properties.Resources.LSGUICODE_YP0_95, this.doNotScanIPs.Lines.Count(l => l.Trim().Length > 0));
            }
            else
            {
                this.doNotScanValLbl.Font = new Font("Microsoft Sans Serif", 8.25f);
                this.doNotScanValLbl.ForeColor = Color.FromArgb(100, 100, 100);
                this.doNotScanValLbl.Text = Properties.Resources.LSGUICODE_YP0_96;
            }
        }

        private void SubnetGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // After a check cell changes, the value is committed and Remove Selected is enabled
            // only while a row is checked.
            if (e.ColumnIndex == 0)
            {
                this.subnetGrid.EndEdit();
                this.removeSelectedBtn.Enabled = this.subnetGrid.Rows.Cast<DataGridViewRow>().Any(r => (bool)r.Cells[0].Value);
            }
        }

        private void SubnetsHelpLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the offline help with the subnets topic key.
            OfflineHelpViewer.Show("subnets");
        }

        /// <summary>
        /// Returns false for a null or duplicate subnet; otherwise adds an unchecked row, applies
        /// the huge-subnet check to it and returns true.
        /// </summary>
        private bool AddSubnetToGrid(Subnet subnet)
        {
            if (subnet == null)
            {
                return false;
            }
            if (CheckForDuplicates(subnet))
            {
                return false;
            }

            var index = this.subnetGrid.Rows.Add(false, subnet.SubnetIP, subnet.SubnetMask);
            var row = this.subnetGrid.Rows[index];
            ValidateHugeSubnet(subnet, row);

            return true;
        }

        /// <summary>
        /// Removes the subnets from grid and updates the subnet validation bar visibility and the subnet summary data
        /// </summary>
        /// <param name="subnetsToRemove">List of grid rows to remove</param>
        private void RemoveSubnetsFromGrid(List<DataGridViewRow> subnetsToRemove)
        {
            // An empty or null list does nothing.
            if (subnetsToRemove == null || subnetsToRemove.Count == 0)
            {
                return;
            }
            // Flags are cleared before the rows are removed, so the visibility check in
            // RemoveSubnetWarningImages, which runs while the rows are still in the grid, already
            // ignores them.
            this.RemoveSubnetWarningImages(subnetsToRemove);

            foreach (DataGridViewRow subnet in subnetsToRemove)
            {
                this.subnetGrid.Rows.Remove(subnet);
            }
        }

        private void RemoveSubnetWarningImages(IEnumerable<DataGridViewRow> rows)
        {
            if (rows == null)
            {
                return;
            }
            foreach (var row in rows)
            {
                // Clears the warning icon and the Tag of each given row; afterwards the subnet
                // warning bar stays visible only if some other row still carries the huge-subnet
                // marker.
                var cell = row.Cells[1] as CustomCells.TextAndImageCell;

                Image image = null;
                cell.Image = null;
                row.Tag = image;
            }

            this.subnetValidationBar.Visible = this.subnetGrid.Rows.Cast<DataGridViewRow>()
                .Any(r => r.Tag != null && r.Tag.ToString().Equals(ImgHugeSubnetName));
        }

        /// <summary>
        /// Returns early when either argument is null.
        /// </summary>
        private void ValidateHugeSubnet(Subnet subnet, DataGridViewRow row)
        {
            if (subnet == null || row == null)
            {
                return;
            }

            // The old flag is cleared first, so an edited subnet that is no longer huge loses its
            // icon and its marker.
            this.RemoveSubnetWarningImages(new[] { row });

            bool isHugeSubnet = SubnetHelper.IsHugeSubnet(subnet);

            if (!isHugeSubnet)
            {
                return;
            }

            // A huge subnet shows the warning bar, tags the row with the marker and puts the
            // warning icon on the right side of the subnet cell.
            this.subnetValidationBar.Visible = true;
            row.Tag = ImgHugeSubnetName;

            var cell = row.Cells[1] as CustomCells.TextAndImageCell;
            cell.IsImagePositionLeft = false;
            cell.Image = Properties.Resources.warning_16x16;
        }

        /// <summary>
        /// Creates a list with all summary fields for the data given
        /// Should contain all control that should be displayed in the Summary Panel, per column
        /// </summary>
        /// <param name="data">Discovery ettings object containing the data for the summary</param>
        /// <returns>Array of arrays each containing the controls needed to display a line in the summary panel for his position</returns>
        public System.Collections.Generic.List<System.Windows.Forms.Control[]> GetSummaryControls(DiscoverySettingsWizardAdapter data)
        {
            // Each result entry is one summary row of controls; the first row holds the scene
            // name, the IP ranges caption and an empty value label, and each later section adds a
            // caption and value pair that AddValues fills.
            Padding defaultPadding = SummaryHelper.GetDefaultPadding();

            // Each of the four sections counts at least one line, because an empty section still
            // shows its "no selection" text; for example 2 addresses and 1 host name, no ranges, 3
            // subnets and no do-not-scan entries give 3 + 1 + 3 + 1 = 8.
            var summaryNumberOfLines = Math.Max(1, data.JobConfiguration.IPAddresses.Count + data.JobConfiguration.HostNames.Count) +
                                       Math.Max(1, data.JobConfiguration.IPRanges.Count) +
                                       Math.Max(1, data.JobConfiguration.Subnets.Count) +
                                       Math.Max(1, data.JobConfiguration.DoNotScanIPs.Count);

            var result = new List<Control[]>
            {
                new[] {
                        SummaryHelper.GetSimpleLabel(string.Format(Properties.Resources.LSGUICODE_MD0_1, this.SceneTitle), SummaryHelper.GetSceneNamePadding(), SummaryHelper.GetSceneNameFont(), SummaryHelper.GetTagString(summaryNumberOfLines, 1)),
                        SummaryHelper.GetSimpleLabel(Properties.Resources.LSGUICODE_SR0_12, defaultPadding, null, SummaryHelper.GetTagString(Math.Max(1, data.JobConfiguration.IPRanges.Count), 1)),
                        SummaryHelper.GetSimpleLabel(string.Empty, defaultPadding)
                }
            };
            AddValues(data.JobConfiguration.IPRanges.Select(IPRangeToString).ToList(), result, defaultPadding, Properties.Resources.LSGUICODE_SR0_10);

            result.Add(new[] {
                        SummaryHelper.GetSimpleLabel(Properties.Resources.LSGUICODE_SR0_9, defaultPadding, null, SummaryHelper.GetTagString(Math.Max(1, data.JobConfiguration.Subnets.Count), 1)),
                        SummaryHelper.GetSimpleLabel(string.Empty, defaultPadding)
                    });
            AddValues(data.JobConfiguration.Subnets.Select(SubnetToString).ToList(), result, defaultPadding, Properties.Resources.LSGUICODE_SR0_10);

            // Union merges addresses and host names and drops duplicates across both lists.
            var ipAddressesAndHostnames = data.JobConfiguration.IPAddresses.Union(data.JobConfiguration.HostNames).ToList();
            result.Add(new[] {
                        SummaryHelper.GetSimpleLabel(Properties.Resources.LSGUICODE_SR0_13, defaultPadding, null, SummaryHelper.GetTagString(Math.Max(1, ipAddressesAndHostnames.Count), 1)),
                        SummaryHelper.GetSimpleLabel(string.Empty, defaultPadding)
                    });
            AddValues(ipAddressesAndHostnames, result, defaultPadding, Properties.Resources.LSGUICODE_SR0_10);

            // variable for "do not scan" summary
            var doNotScanIpsData = data.JobConfiguration.DoNotScanIPs.ToList();

            result.Add(new[] {
                SummaryHelper.GetSimpleLabel(Properties.Resources.LSGUICODE_MG0_9, defaultPadding, null, SummaryHelper.GetTagString(Math.Max(1, doNotScanIpsData.Count), 1)), 
                SummaryHelper.GetSimpleLabel(string.Empty, defaultPadding) });

            AddValues(doNotScanIpsData, result, defaultPadding, Properties.Resources.LSGUICODE_SR0_10);

            Log.Debug("Summary controls for NetworkSelectionScene were created");

            return result;
        }

        private string IPRangeToString(IpAddressRange iPRange)
        {
            return string.Format(Properties.Resources.LSGUICODE_MD0_2, iPRange.Start, iPRange.End);
        }

        /// <summary>
        /// The last control of the last row must be the value label: with no values it shows
        /// noSelection in the disabled color, otherwise it shows the first value and each further
        /// value gets a new single-label row.
        /// </summary>
        private void AddValues(List<string> values, List<Control[]> result, Padding defaultPadding, string noSelection)
        {
            var valLabel = result.Last().Last();
            if (values.Count == 0)
            {
                valLabel.Text = noSelection;
                valLabel.ForeColor = SummaryHelper.GetDisabledTextColor();
            }
            else
            {
                valLabel.Text = values[0];
                for (int i = 1; i < values.Count; i++)
                {
                    result.Add(new Control[] {
                                SummaryHelper.GetSimpleLabel(values[i], defaultPadding)
                            });
                }
            }
        }

        private string SubnetToString(Subnet subnet)
        {
            return string.Format(Properties.Resources.LSGUICODE_SR0_11, subnet.SubnetIP, subnet.SubnetMask);
        }

        /// <summary>
        /// Gets the number of columns the summary information is displayed upon for this scene
        /// </summary>
        public int ColumnCount
        {
            // Three columns, matching the three labels of the header row.
            get { return 3; }
        }

        /// <summary>
        /// Works like IpAddressesTextChanged for the do-not-scan box: the count always updates, the
        /// watermark and validation steps run only while validation is enabled.
        /// </summary>
        private void DoNotScanIPsTextChanged(object sender, EventArgs e)
        {
            UpdateDoNotScanSummary();

            if (!isValidationEnabled) return;
            this.doNotScanWaterMark.Visible = String.IsNullOrEmpty(this.doNotScanIPs.Text);
            if (!CheckIsSceneFilled())
            {
                specificNodesValidationBar.Visible = false;
            }
            this.ValidateScene();
        }

        #region Component Designer generated code

        /// <summary>
        /// Container for designer components; Dispose releases it when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from the form's resources; the tab control holds the subnet, IP range,
        /// specific nodes and do-not-scan pages in that order, and text change, grid, button, Load
        /// and tab selection handlers are wired here, while focus and ControlActivity handlers are
        /// attached in InitializeSettings.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkSelectionScene));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ip6InfoLbl = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.doNotScanLbl = new System.Windows.Forms.Label();
            this.ipRangeValLbl = new System.Windows.Forms.Label();
            this.ipRangeLbl = new System.Windows.Forms.Label();
            this.specNodeLbl = new System.Windows.Forms.Label();
            this.subnetLbl = new System.Windows.Forms.Label();
            this.subnetValLbl = new System.Windows.Forms.Label();
            this.specNodeValLbl = new System.Windows.Forms.Label();
            this.doNotScanValLbl = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.netSumLbl1 = new System.Windows.Forms.Label();
            this.specificNodesTab = new System.Windows.Forms.TabPage();
            this.specificNodesHelpPanel = new System.Windows.Forms.TableLayoutPanel();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.watermarkLab = new System.Windows.Forms.Label();
            this.ipAddressesTb = new System.Windows.Forms.TextBox();
            this.spesNodesTitleLab = new System.Windows.Forms.Label();
            this.seedRouterTab = new System.Windows.Forms.TabPage();
            this.linkArrowsLab = new System.Windows.Forms.Label();
            this.subnetsHelpLink = new System.Windows.Forms.LinkLabel();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.addRouterBt = new System.Windows.Forms.Button();
            this.addSubnetBt = new System.Windows.Forms.Button();
            this.removeSelectedBtn = new System.Windows.Forms.Button();
            this.subnetGrid = new System.Windows.Forms.DataGridView();
            this.SelectForDiscovery = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.SubnetColumn = new CustomCells.TextAndImageColumn();
            this.SubnetmaskColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ipRangeTab = new System.Windows.Forms.TabPage();
            this.endAddressLab = new System.Windows.Forms.Label();
            this.startAddressLab = new System.Windows.Forms.Label();
            this.ipRange = new IpRangeEx();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageDoNotscan = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.doNotScanWaterMark = new System.Windows.Forms.Label();
            this.doNotScanIPs = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.specificNodesTab.SuspendLayout();
            this.specificNodesHelpPanel.SuspendLayout();
            this.seedRouterTab.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.subnetGrid)).BeginInit();
            this.ipRangeTab.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageDoNotscan.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.ip6InfoLbl, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ip6InfoLbl
            // 
            resources.ApplyResources(this.ip6InfoLbl, "ip6InfoLbl");
            this.ip6InfoLbl.BackColor = System.Drawing.Color.FromArgb(255, 255, 206);
            this.ip6InfoLbl.Name = "ip6InfoLbl";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.doNotScanLbl, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.ipRangeValLbl, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.ipRangeLbl, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.specNodeLbl, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.subnetLbl, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.subnetValLbl, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.specNodeValLbl, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.doNotScanValLbl, 1, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // doNotScanLbl
            // 
            resources.ApplyResources(this.doNotScanLbl, "doNotScanLbl");
            this.doNotScanLbl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.doNotScanLbl.Name = "doNotScanLbl";
            // 
            // ipRangeValLbl
            // 
            resources.ApplyResources(this.ipRangeValLbl, "ipRangeValLbl");
            this.ipRangeValLbl.Name = "ipRangeValLbl";
            // 
            // ipRangeLbl
            // 
            resources.ApplyResources(this.ipRangeLbl, "ipRangeLbl");
            this.ipRangeLbl.Name = "ipRangeLbl";
            // 
            // specNodeLbl
            // 
            resources.ApplyResources(this.specNodeLbl, "specNodeLbl");
            this.specNodeLbl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.specNodeLbl.Name = "specNodeLbl";
            // 
            // subnetLbl
            // 
            resources.ApplyResources(this.subnetLbl, "subnetLbl");
            this.subnetLbl.Name = "subnetLbl";
            // 
            // subnetValLbl
            // 
            resources.ApplyResources(this.subnetValLbl, "subnetValLbl");
            this.subnetValLbl.Name = "subnetValLbl";
            // 
            // specNodeValLbl
            // 
            resources.ApplyResources(this.specNodeValLbl, "specNodeValLbl");
            this.specNodeValLbl.Name = "specNodeValLbl";
            // 
            // doNotScanValLbl
            // 
            resources.ApplyResources(this.doNotScanValLbl, "doNotScanValLbl");
            this.doNotScanValLbl.Name = "doNotScanValLbl";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.netSumLbl1);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // netSumLbl1
            // 
            resources.ApplyResources(this.netSumLbl1, "netSumLbl1");
            this.netSumLbl1.Name = "netSumLbl1";
            // 
            // specificNodesTab
            // 
            resources.ApplyResources(this.specificNodesTab, "specificNodesTab");
            this.specificNodesTab.BackColor = System.Drawing.SystemColors.Control;
            this.specificNodesTab.Controls.Add(this.specificNodesHelpPanel);
            this.specificNodesTab.Controls.Add(this.watermarkLab);
            this.specificNodesTab.Controls.Add(this.ipAddressesTb);
            this.specificNodesTab.Controls.Add(this.spesNodesTitleLab);
            this.specificNodesTab.Name = "specificNodesTab";
            // 
            // specificNodesHelpPanel
            // 
            resources.ApplyResources(this.specificNodesHelpPanel, "specificNodesHelpPanel");
            this.specificNodesHelpPanel.Controls.Add(this.label7, 0, 4);
            this.specificNodesHelpPanel.Controls.Add(this.label6, 0, 3);
            this.specificNodesHelpPanel.Controls.Add(this.label5, 0, 2);
            this.specificNodesHelpPanel.Controls.Add(this.label4, 0, 1);
            this.specificNodesHelpPanel.Controls.Add(this.label3, 0, 1);
            this.specificNodesHelpPanel.Controls.Add(this.label2, 0, 0);
            this.specificNodesHelpPanel.Name = "specificNodesHelpPanel";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.label2.Name = "label2";
            // 
            // watermarkLab
            // 
            this.watermarkLab.BackColor = System.Drawing.Color.White;
            this.watermarkLab.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.watermarkLab, "watermarkLab");
            this.watermarkLab.Name = "watermarkLab";
            // 
            // ipAddressesTb
            // 
            resources.ApplyResources(this.ipAddressesTb, "ipAddressesTb");
            this.ipAddressesTb.Name = "ipAddressesTb";
            this.ipAddressesTb.TextChanged += new System.EventHandler(this.IpAddressesTextChanged);
            // 
            // spesNodesTitleLab
            // 
            resources.ApplyResources(this.spesNodesTitleLab, "spesNodesTitleLab");
            this.spesNodesTitleLab.Name = "spesNodesTitleLab";
            // 
            // seedRouterTab
            // 
            resources.ApplyResources(this.seedRouterTab, "seedRouterTab");
            this.seedRouterTab.BackColor = System.Drawing.SystemColors.Control;
            this.seedRouterTab.Controls.Add(this.linkArrowsLab);
            this.seedRouterTab.Controls.Add(this.subnetsHelpLink);
            this.seedRouterTab.Controls.Add(this.tableLayoutPanel5);
            this.seedRouterTab.Name = "seedRouterTab";
            // 
            // linkArrowsLab
            // 
            resources.ApplyResources(this.linkArrowsLab, "linkArrowsLab");
            this.linkArrowsLab.BackColor = System.Drawing.Color.Transparent;
            this.linkArrowsLab.ForeColor = System.Drawing.Color.RoyalBlue;
            this.linkArrowsLab.Name = "linkArrowsLab";
            // 
            // subnetsHelpLink
            // 
            this.subnetsHelpLink.ActiveLinkColor = System.Drawing.Color.MediumBlue;
            resources.ApplyResources(this.subnetsHelpLink, "subnetsHelpLink");
            this.subnetsHelpLink.BackColor = System.Drawing.Color.Transparent;
            this.subnetsHelpLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.subnetsHelpLink.LinkColor = System.Drawing.Color.RoyalBlue;
            this.subnetsHelpLink.Name = "subnetsHelpLink";
            this.subnetsHelpLink.TabStop = true;
            this.subnetsHelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SubnetsHelpLinkLinkClicked);
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel6, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.subnetGrid, 0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.addRouterBt, 0, 1);
            this.tableLayoutPanel6.Controls.Add(this.addSubnetBt, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.removeSelectedBtn, 0, 3);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // addRouterBt
            // 
            resources.ApplyResources(this.addRouterBt, "addRouterBt");
            this.addRouterBt.Name = "addRouterBt";
            this.addRouterBt.UseVisualStyleBackColor = true;
            this.addRouterBt.Click += new System.EventHandler(this.AddRouterBtClick);
            // 
            // addSubnetBt
            // 
            resources.ApplyResources(this.addSubnetBt, "addSubnetBt");
            this.addSubnetBt.Name = "addSubnetBt";
            this.addSubnetBt.UseVisualStyleBackColor = true;
            this.addSubnetBt.Click += new System.EventHandler(this.AddSubnetBtClick);
            // 
            // removeSelectedBtn
            // 
            resources.ApplyResources(this.removeSelectedBtn, "removeSelectedBtn");
            this.removeSelectedBtn.Name = "removeSelectedBtn";
            this.removeSelectedBtn.UseVisualStyleBackColor = true;
            this.removeSelectedBtn.Click += new System.EventHandler(this.RemoveSelectedBtnClick);
            // 
            // subnetGrid
            // 
            this.subnetGrid.AllowUserToAddRows = false;
            this.subnetGrid.AllowUserToDeleteRows = false;
            this.subnetGrid.AllowUserToResizeColumns = false;
            this.subnetGrid.AllowUserToResizeRows = false;
            this.subnetGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.subnetGrid.BackgroundColor = System.Drawing.Color.White;
            this.subnetGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.subnetGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.subnetGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.subnetGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SelectForDiscovery,
            this.SubnetColumn,
            this.SubnetmaskColumn});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.subnetGrid.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.subnetGrid, "subnetGrid");
            this.subnetGrid.Name = "subnetGrid";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.subnetGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.subnetGrid.RowHeadersVisible = false;
            this.subnetGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.subnetGrid.ShowEditingIcon = false;
            this.subnetGrid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.SubnetGridCellBeginEdit);
            this.subnetGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.SubnetGridCellContentClick);
            this.subnetGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.SubnetGridCellDoubleClick);
            this.subnetGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.SubnetGridCellValueChanged);
            this.subnetGrid.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.SubnetGridRowsAdded);
            this.subnetGrid.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.SubnetGridRowsRemoved);
            // 
            // SelectForDiscovery
            // 
            this.SelectForDiscovery.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.SelectForDiscovery.FalseValue = "0";
            this.SelectForDiscovery.FillWeight = 30.45685F;
            this.SelectForDiscovery.Frozen = true;
            resources.ApplyResources(this.SelectForDiscovery, "SelectForDiscovery");
            this.SelectForDiscovery.Name = "SelectForDiscovery";
            this.SelectForDiscovery.TrueValue = "1";
            // 
            // SubnetColumn
            // 
            this.SubnetColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SubnetColumn.FillWeight = 135.1812F;
            resources.ApplyResources(this.SubnetColumn, "SubnetColumn");
            this.SubnetColumn.Image = null;
            this.SubnetColumn.Name = "SubnetColumn";
            this.SubnetColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // SubnetmaskColumn
            // 
            this.SubnetmaskColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SubnetmaskColumn.FillWeight = 134.362F;
            resources.ApplyResources(this.SubnetmaskColumn, "SubnetmaskColumn");
            this.SubnetmaskColumn.Name = "SubnetmaskColumn";
            // 
            // ipRangeTab
            // 
            resources.ApplyResources(this.ipRangeTab, "ipRangeTab");
            this.ipRangeTab.BackColor = System.Drawing.SystemColors.Control;
            this.ipRangeTab.Controls.Add(this.endAddressLab);
            this.ipRangeTab.Controls.Add(this.startAddressLab);
            this.ipRangeTab.Controls.Add(this.ipRange);
            this.ipRangeTab.Name = "ipRangeTab";
            // 
            // endAddressLab
            // 
            resources.ApplyResources(this.endAddressLab, "endAddressLab");
            this.endAddressLab.Name = "endAddressLab";
            // 
            // startAddressLab
            // 
            resources.ApplyResources(this.startAddressLab, "startAddressLab");
            this.startAddressLab.Name = "startAddressLab";
            // 
            // ipRange
            // 
            this.ipRange.AddButtonVisibility = false;
            this.ipRange.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ipRange, "ipRange");
            this.ipRange.Name = "ipRange";
            this.ipRange.RemoveButtonVisibility = false;
            this.ipRange.AddIpButton += new System.EventHandler(this.IpRangeAddIpButton);
            this.ipRange.RemoveIpButton += new System.EventHandler(this.IpRangeRemoveIpButton);
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.seedRouterTab);
            this.tabControl.Controls.Add(this.ipRangeTab);
            this.tabControl.Controls.Add(this.specificNodesTab);
            this.tabControl.Controls.Add(this.tabPageDoNotscan);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.TabControlSelected);
            // 
            // tabPageDoNotscan
            // 
            this.tabPageDoNotscan.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageDoNotscan.Controls.Add(this.tableLayoutPanel3);
            this.tabPageDoNotscan.Controls.Add(this.doNotScanWaterMark);
            this.tabPageDoNotscan.Controls.Add(this.doNotScanIPs);
            this.tabPageDoNotscan.Controls.Add(this.label14);
            resources.ApplyResources(this.tabPageDoNotscan, "tabPageDoNotscan");
            this.tabPageDoNotscan.Name = "tabPageDoNotscan";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.label1, 0, 4);
            this.tableLayoutPanel3.Controls.Add(this.label8, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.label9, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.label10, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.label11, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.label12, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.label1.Name = "label1";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.label12.Name = "label12";
            // 
            // doNotScanWaterMark
            // 
            this.doNotScanWaterMark.BackColor = System.Drawing.Color.White;
            this.doNotScanWaterMark.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.doNotScanWaterMark, "doNotScanWaterMark");
            this.doNotScanWaterMark.Name = "doNotScanWaterMark";
            // 
            // doNotScanIPs
            // 
            resources.ApplyResources(this.doNotScanIPs, "doNotScanIPs");
            this.doNotScanIPs.Name = "doNotScanIPs";
            this.doNotScanIPs.TextChanged += new System.EventHandler(this.DoNotScanIPsTextChanged);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Properties.Resources.icon_info;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // richTextBox1
            // 
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            // 
            // NetworkSelectionScene
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.richTextBox1);
            this.Name = "NetworkSelectionScene";
            this.Load += new System.EventHandler(this.NetworkSelectionSceneLoad);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.specificNodesTab.ResumeLayout(false);
            this.specificNodesTab.PerformLayout();
            this.specificNodesHelpPanel.ResumeLayout(false);
            this.specificNodesHelpPanel.PerformLayout();
            this.seedRouterTab.ResumeLayout(false);
            this.seedRouterTab.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.subnetGrid)).EndInit();
            this.ipRangeTab.ResumeLayout(false);
            this.ipRangeTab.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabPageDoNotscan.ResumeLayout(false);
            this.tabPageDoNotscan.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label ip6InfoLbl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label specNodeValLbl;
        private System.Windows.Forms.Label specNodeLbl;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label netSumLbl1;
        private System.Windows.Forms.TabPage specificNodesTab;
        private System.Windows.Forms.TableLayoutPanel specificNodesHelpPanel;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label watermarkLab;
        private System.Windows.Forms.TextBox ipAddressesTb;
        private System.Windows.Forms.Label spesNodesTitleLab;
        private System.Windows.Forms.TabPage seedRouterTab;
        private System.Windows.Forms.Label linkArrowsLab;
        private System.Windows.Forms.LinkLabel subnetsHelpLink;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.Button addRouterBt;
        private System.Windows.Forms.Button addSubnetBt;
        private System.Windows.Forms.Button removeSelectedBtn;
        /// <summary>
        /// Three columns: the check box, the subnet address with room for an icon, and the mask.
        /// </summary>
        private System.Windows.Forms.DataGridView subnetGrid;
        private System.Windows.Forms.TabPage ipRangeTab;
        private System.Windows.Forms.Label endAddressLab;
        private System.Windows.Forms.Label startAddressLab;
        /// <summary>
        /// The first range control; it is never removed for good, and InitScene re-adds it as the
        /// single entry before loading ranges.
        /// </summary>
        private IpRangeEx ipRange;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.Label ipRangeValLbl;
        private System.Windows.Forms.Label ipRangeLbl;
        private System.Windows.Forms.Label subnetValLbl;
        private System.Windows.Forms.Label subnetLbl;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Starts with "1" and "0" string values, which NetworkSelectionSceneLoad replaces with
        /// bool values.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn SelectForDiscovery;
        /// <summary>
        /// An image-capable column, so ValidateHugeSubnet can show a warning icon in the subnet
        /// cell.
        /// </summary>
        private CustomCells.TextAndImageColumn SubnetColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn SubnetmaskColumn;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.TabPage tabPageDoNotscan;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label doNotScanWaterMark;
        private System.Windows.Forms.TextBox doNotScanIPs;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label doNotScanLbl;
        private System.Windows.Forms.Label doNotScanValLbl;

        #endregion
    }
}
