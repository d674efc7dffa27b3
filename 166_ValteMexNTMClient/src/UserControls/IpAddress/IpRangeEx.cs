/*
 * Provides a WinForms control for entering one start/end IP address range and classifying it as
 * Empty, Correct, Warning or Error. Typing in either box resets the state to Correct and raises
 * ControlActivity. Leaving the control runs ValidateRange, which normalizes both addresses,
 * compares them as 32-bit numbers and sets State, and State in turn drives the icon in warningBox.
 * Two ValidationBar instances are stacked under the boxes. A host toggles them through
 * WarningBarVisibility and ErrorBarVisibility, which share the first bar between the warning and
 * error styles and use the second only when both must show.
 */
namespace ValteMex.NTM.Client.UserControls.IpAddress
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Net;
    using System.Windows.Forms;

    using ValteMex.NTM.Client.NetworkScan;
    using ValteMex.NTM.Client.Properties;

    public class IpRangeEx : UserControl
    {
        /// <summary>
        /// Help-link key handed to the warning-style bar each time it is restyled.
        /// </summary>
        private const string LargeIPRangeHelpLinkData = "OrionNTMPHLearnMoreNetSelection";

        /// <summary>
        /// Upper bar, created in the constructor; it shows whichever of the warning or error
        /// messages appeared first and is restyled as the other bar properties change.
        /// </summary>
        private readonly ValidationBar firstValidationBar;

        /// <summary>
        /// Lower bar, always in error style; it is shown only when the upper bar already holds the
        /// warning and an error must also be visible.
        /// </summary>
        private readonly ValidationBar secondValidationBar;

        /// <summary>
        /// Backing value for State; written only through the State setter so the icon stays in
        /// step.
        /// </summary>
        private IpRangeState state;

        private IContainer components;

        private Button remove;

        private Button addBt;

        private TextBox startIp;

        private TextBox endIp;

        private TextBox textBox1;

        private TextBox textBox2;

        private PictureBox warningBox;

        private FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// Returns the parsed address in canonical form when the text parses, otherwise the raw
        /// text unchanged.
        /// </summary>
        public string StartAddress
        {
            get
            {
                IPAddress address;
                IPAddress.TryParse(this.startIp.Text, out address);
                if (address != null)
                {
                    return address.ToString();
                }

                return this.startIp.Text;
            }
        }

        public string EndAddress
        {
            get
            {
                IPAddress address;
                IPAddress.TryParse(this.endIp.Text, out address);
                if (address != null)
                {
                    return address.ToString();
                }

                return this.endIp.Text;
            }
        }

        /// <summary>
        /// Getter with side effects: it writes the trimmed text back, which fires
        /// StartIpTextChanged when the text changes, and it sets the stop icon visible whenever the
        /// result is false.
        /// </summary>
        public bool IsValidStartIp
        {
            get
            {
                this.startIp.Text = this.startIp.Text.Trim();
                IPAddress ipAddress;
                bool isValidStartIp = (IPAddress.TryParse(this.startIp.Text, out ipAddress)
                                              || !string.IsNullOrWhiteSpace(this.startIp.Text));
                this.warningBox.Image = Resources.stop;
                this.warningBox.Visible = !isValidStartIp;
                return isValidStartIp;
            }
        }

        public bool IsValidEndIp
        {
            get
            {
                this.endIp.Text = this.endIp.Text.Trim();
                IPAddress ipAddress;
                bool isValidEndIp = (IPAddress.TryParse(this.endIp.Text, out ipAddress)
                                            || !string.IsNullOrWhiteSpace(this.endIp.Text));
                this.warningBox.Image = Resources.stop;
                this.warningBox.Visible = !isValidEndIp;
                return isValidEndIp;
            }
        }

        /// <summary>
        /// Parses both boxes and sets State as the result. It returns false for blank, unparsable
        /// or reversed input, and true for Correct or Warning.
        /// </summary>
        public bool ValidateRange()
        {
            // Blank or whitespace-only input in either box is an error, not an empty range.
            if (string.IsNullOrWhiteSpace(this.startIp.Text) || string.IsNullOrWhiteSpace(this.endIp.Text))
            {
                this.State = IpRangeState.Error;
                return false;
            }

            var address = this.startIp.Text.Trim();
            var range = this.endIp.Text.Trim();
            if (string.IsNullOrEmpty(address) && string.IsNullOrEmpty(range))
            {
                this.State = IpRangeState.Empty;
                return true;
            }

            IPAddress firstAddress;
            IPAddress secondAddress;
            if (!IPAddress.TryParse(address, out firstAddress) || !IPAddress.TryParse(range, out secondAddress))
            {
                this.State = IpRangeState.Error;
                return false;
            }

            // Writing the canonical text raises TextChanged, which sets State to Correct and
            // raises ControlActivity. The State assignments below run afterwards, so they decide
            // the final state.
            this.warningBox.Visible = false;
            this.startIp.Text = firstAddress.ToString();
            this.endIp.Text = secondAddress.ToString();

            uint f = BitConverter.ToUInt32(Enumerable.Reverse(firstAddress.GetAddressBytes()).ToArray(), 0);
            uint l = BitConverter.ToUInt32(Enumerable.Reverse(secondAddress.GetAddressBytes()).ToArray(), 0);
            long size;
            // A start above the end is rejected, so size is never negative.
            if (f <= l)
            {
                size = l - f;
            }
            else
            {
                this.State = IpRangeState.Error;
                return false;
            }

            if (size > 2000)
            {
                this.State = IpRangeState.Warning;
                return true;
            }

            this.State = IpRangeState.Correct;
            return true;
        }

        [DefaultValue(true)]
        public bool AddButtonVisibility
        {
            get
            {
                return this.addBt.Visible;
            }

            // Also hides textBox1 and textBox2 and shrinks the control from 127 to 30 pixels. The
            // getter reads only addBt.Visible, which WinForms reports as false while the control
            // itself is not shown.
            set
            {
                this.Height = value ? 127 : 30;
                this.textBox1.Visible = value;
                this.textBox2.Visible = value;
                this.addBt.Visible = value;
            }
        }

        [DefaultValue(true)]
        public bool RemoveButtonVisibility
        {
            get
            {
                return this.remove.Visible;
            }

            set
            {
                this.remove.Visible = value;
            }
        }

        [DefaultValue(false)]
        public bool WarningBoxVisibility
        {
            get
            {
                return this.warningBox.Visible;
            }

            set
            {
                this.warningBox.Visible = value;
            }
        }

        /// <summary>
        /// True only when the upper bar is visible and styled as a warning.
        /// </summary>
        [DefaultValue(false)]
        public bool WarningBarVisibility
        {
            get
            {
                return this.firstValidationBar.Style == ValidationBarStyle.Warning
                       && this.firstValidationBar.Visible;
            }

            set
            {
                // If an error already occupies the upper bar, the error moves to the lower bar and
                // the warning takes the upper one.
                if (value)
                {
                    if (this.firstValidationBar.Style == ValidationBarStyle.Error
                          && this.firstValidationBar.Visible)
                    {
                        this.secondValidationBar.Visible = true;
                    }

                    this.firstValidationBar.SetStyle(
                       ValidationBarStyle.Warning,
                       Resources.LSGUICODE_YP0_55,
                       LargeIPRangeHelpLinkData);
                    this.firstValidationBar.Visible = true;
                }
                else
                {
                    if (this.secondValidationBar.Visible)
                    {
                        this.firstValidationBar.SetStyle(
                           ValidationBarStyle.Error,
                           Resources.LSGUICODE_YP0_57,
                           null);
                        this.secondValidationBar.Visible = false;
                    }
                    else if (this.firstValidationBar.Style == ValidationBarStyle.Warning)
                    {
                        this.firstValidationBar.Visible = false;
                    }
                }
            }
        }

        [DefaultValue(false)]
        public bool ErrorBarVisibility
        {
            // Reports an error shown in either bar.
            get
            {
                if (this.firstValidationBar.Style == ValidationBarStyle.Error
                    && this.firstValidationBar.Visible)
                {
                    return this.firstValidationBar.Visible;
                }

                return this.secondValidationBar.Visible;
            }

            set
            {
                // If a warning already holds the upper bar, the error goes to the lower bar.
                // Otherwise the upper bar becomes the error and the lower bar is hidden.
                if (value)
                {
                    if (this.firstValidationBar.Style == ValidationBarStyle.Warning
                          && this.firstValidationBar.Visible)
                    {
                        this.secondValidationBar.Visible = true;
                    }
                    else
                    {
                        this.firstValidationBar.SetStyle(
                           ValidationBarStyle.Error,
                           Resources.LSGUICODE_YP0_57,
                           null);
                        this.firstValidationBar.Visible = true;
                        this.secondValidationBar.Visible = false;
                    }
                }
                else
                {
                    // Hiding an error in the upper bar also restyles it back to the warning, so a
                    // later WarningBarVisibility = true starts from the default style.
                    if (this.firstValidationBar.Style == ValidationBarStyle.Error
                          && this.firstValidationBar.Visible)
                    {
                        this.firstValidationBar.Visible = false;
                        this.firstValidationBar.SetStyle(
                           ValidationBarStyle.Warning,
                           Resources.LSGUICODE_YP0_55,
                           LargeIPRangeHelpLinkData);
                    }

                    this.secondValidationBar.Visible = false;
                }
            }
        }

        public IpRangeState State
        {
            get
            {
                return this.state;
            }

            // Empty has no case here, so it leaves the icon as it was and only records the state.
            private set
            {
                switch (value)
                {
                    case IpRangeState.Correct:
                        this.warningBox.Visible = false;
                        break;
                    case IpRangeState.Warning:
                        this.warningBox.Image = Resources.warning_16x16;
                        this.warningBox.Visible = true;
                        break;
                    case IpRangeState.Error:
                        this.warningBox.Image = Resources.stop;
                        this.warningBox.Visible = true;
                        break;
                }

                this.state = value;
            }
        }

        /// <summary>
        /// The bars are created after InitializeComponent so they can be parented to the finished
        /// control. The upper bar sits at y=63, and the lower bar is placed 10 pixels below the
        /// upper bar's height.
        /// </summary>
        public IpRangeEx()
        {
            this.InitializeComponent();
            this.startIp.Focus();
            this.firstValidationBar = new ValidationBar
                                      {
                                          Parent = this,
                                          Location = new Point(6, 63),
                                          Visible = false,
                                      };
            this.firstValidationBar.SetStyle(
               ValidationBarStyle.Warning,
               Resources.LSGUICODE_YP0_55,
               LargeIPRangeHelpLinkData);

            this.secondValidationBar = new ValidationBar
                                       {
                                           Parent = this,
                                           Location = new Point(
                                              6,
                                              this.firstValidationBar.Location.Y + this.firstValidationBar.Height + 10),
                                           Visible = false,
                                       };
            this.secondValidationBar.SetStyle(
               ValidationBarStyle.Error,
               Resources.LSGUICODE_YP0_57,
               null);
        }

        public IpRangeEx(string startIpAddress, string endIpAddress)
            : this()
        {
            this.FillIpRange(startIpAddress, endIpAddress);
        }

        /// <summary>
        /// Setting the text raises both TextChanged handlers, so State becomes Correct and
        /// ControlActivity fires twice. No validation runs until the control loses focus.
        /// </summary>
        public void FillIpRange(string startIpAddress, string endIpAddress)
        {
            this.startIp.Text = startIpAddress;
            this.endIp.Text = endIpAddress;
        }

        /// <summary>
        /// Subscriptions are forwarded to addBt.Click, so handlers receive the button as sender.
        /// </summary>
        public event EventHandler AddIpButton
        {
            add
            {
                this.addBt.Click += value;
            }

            remove
            {
                this.addBt.Click -= value;
            }
        }

        /// <summary>
        /// Subscriptions are forwarded to the remove button's Click, so handlers receive that
        /// button as sender.
        /// </summary>
        public event EventHandler RemoveIpButton
        {
            add
            {
                this.remove.Click += value;
            }

            remove
            {
                this.remove.Click -= value;
            }
        }

        /// <summary>
        /// Raised on every text change in either box and when focus leaves the control, with the
        /// originating control as sender.
        /// </summary>
        public event EventHandler ControlActivity;

        /// <summary>
        /// Any edit clears the previous verdict; the range is validated again on Leave.
        /// </summary>
        private void StartIpTextChanged(object sender, EventArgs args)
        {
            this.warningBox.Visible = false;
            this.State = IpRangeState.Correct;
            this.ControlActivity?.Invoke(sender, args);
        }

        private void EndIpTextChanged(object sender, EventArgs args)
        {
            this.warningBox.Visible = false;
            this.State = IpRangeState.Correct;
            this.ControlActivity?.Invoke(sender, args);
        }

        /// <summary>
        /// Validation runs before ControlActivity, so handlers see the updated State.
        /// </summary>
        private void IpRangeExLeave(object sender, EventArgs args)
        {
            this.ValidateRange();
            this.ControlActivity?.Invoke(sender, args);
        }

        /// <summary>
        /// Disposes designer-owned components. The bars and child controls are disposed through the
        /// base control's Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions, sizes and texts come from the control's resource file. The only wiring added
        /// here is the two TextChanged handlers and the Leave handler.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(IpRangeEx));
            this.remove = new Button();
            this.addBt = new Button();
            this.startIp = new TextBox();
            this.endIp = new TextBox();
            this.textBox1 = new TextBox();
            this.textBox2 = new TextBox();
            this.warningBox = new PictureBox();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            ((ISupportInitialize)this.warningBox).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.remove, "remove");
            this.remove.Name = "remove";
            this.remove.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.addBt, "addBt");
            this.addBt.Name = "addBt";
            this.addBt.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.startIp, "startIp");
            this.startIp.Name = "startIp";
            this.startIp.TextChanged += this.StartIpTextChanged;

            resources.ApplyResources(this.endIp, "endIp");
            this.endIp.Name = "endIp";
            this.endIp.TextChanged += this.EndIpTextChanged;

            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";

            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.Name = "textBox2";

            resources.ApplyResources(this.warningBox, "warningBox");
            this.warningBox.Name = "warningBox";
            this.warningBox.TabStop = false;

            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.remove);
            this.flowLayoutPanel1.Controls.Add(this.warningBox);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.endIp);
            this.Controls.Add(this.startIp);
            this.Controls.Add(this.addBt);
            this.Name = "IpRangeEx";
            this.Leave += this.IpRangeExLeave;
            ((ISupportInitialize)this.warningBox).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
