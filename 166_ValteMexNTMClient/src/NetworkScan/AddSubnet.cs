/*
 * Dialog that takes an IPv4 subnet address and mask, checks them on each edit and exposes the
 * accepted value as Subnet. A change to either text box runs Validate. Validate enables the add
 * button only when both fields are IPv4 text, the Subnet constructor accepts them and the range
 * check passes. The second constructor fills both boxes for editing an existing subnet and then
 * runs the same checks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Common.Helpers;



namespace ValteMex.NTM.Client.NetworkScan
{
    public class AddSubnet : Form
    {
        #region Constructors

        /// <summary>
        /// Starts with an empty Subnet and the add button disabled until Validate passes.
        /// </summary>
        public AddSubnet()
        {
            InitializeComponent();
            Subnet = new Orion.Core.Models.Discovery.Subnet();
            addBt.Enabled = false;
        }

        /// <summary>
        /// Setting the text boxes raises TextChanged, so Validate runs as each box is filled; the
        /// last call checks the state with both boxes set.
        /// </summary>
        public AddSubnet(string subnetIP, string subnetMask)
            : this()
        {
            Text = Resources.LSGUICODE_YP0_97;
            subnetMaskTb.Text = subnetMask;
            subnetAddressTb.Text = subnetIP;
            addBt.Text = Resources.LSGUICODE_IB0_41;
            Validate();
        }

        #endregion

        /// <summary>
        /// Holds the last Subnet that TryCreateSubnet built; add is enabled only after a successful
        /// build, so on OK it matches the text boxes.
        /// </summary>
        public Orion.Core.Models.Discovery.Subnet Subnet { get; private set; }
        #region Event Handlers
        /// <summary>
        /// The button already carries DialogResult OK from the designer; setting it here too closes
        /// the modal dialog with OK.
        /// </summary>
        private void AddBtClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Replaces Subnet only when the constructor succeeds; on any exception the previous value
        /// stays and the method returns false.
        /// </summary>
        private bool TryCreateSubnet()
        {
            try
            {
                Subnet = new Orion.Core.Models.Discovery.Subnet(subnetAddressTb.Text, subnetMaskTb.Text);
                return true;
            }
            catch
            {
                //if address is not network address
                return false;
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: address format, mask format, Subnet
        /// construction, then the IP range check. For example, an address of "abc" shows the
        /// address error, never reaches the mask or Subnet checks and leaves Subnet unchanged.
        /// </summary>
        private void Validate()
        {
            if (!ValidationHelper.ValidateIPv4(subnetAddressTb.Text))
            {
                addressErrorLab.Visible = true;
                addressErrorLab.Text = Resources.LSGUICODE_IB0_4;
                addBt.Enabled = false;
                return;
            }
            addressErrorLab.Visible = false;
            if (!ValidationHelper.ValidateIPv4(subnetMaskTb.Text))
            {
                maskErrorLab.Visible = true;
                maskErrorLab.Text = Resources.LSGUICODE_IB0_58;
                addBt.Enabled = false;
                return;
            }
            maskErrorLab.Visible = false;
            if (!(addressErrorLab.Visible || maskErrorLab.Visible))
            {
                if (!TryCreateSubnet())
                {
                    subnetErrorLab.Text = Resources.LSGUICODE_VB0_117;
                    subnetErrorLab.Visible = true;
                    addBt.Enabled = false;

                    return;
                }
                if (!SubnetHelper.ValidateSubnetIPRange(Subnet.SubnetIP, Subnet.SubnetMask))
                {
                    subnetErrorLab.Text = Resources.LSGUICODE_AK0_97;
                    subnetErrorLab.Visible = true;
                    addBt.Enabled = false;

                    return;
                }
            }
            // Reached only when all checks pass: clears the subnet and mask errors and enables
            // add.
            subnetErrorLab.Visible = maskErrorLab.Visible = false;
            addBt.Enabled = true;

        }

        /// <summary>
        /// Both text boxes use the same validation, so an edit to either one re-checks the pair.
        /// </summary>
        private void SubnetAddressTbTextChanged(object sender, EventArgs e)
        {
            Validate();
        }

        private void SubnetMaskTbTextChanged(object sender, EventArgs e)
        {
            Validate();
        }
        #endregion

        #region Components
        /// <summary>
        /// Designer container released in Dispose.
        /// </summary>
        private IContainer components;
        private TextBox subnetAddressTb;
        private TextBox subnetMaskTb;
        private Label subnetAddressLab;
        private Label subnetMaskLab;
        private Button addBt;
        private Button cancelBt;
        private Label addressErrorLab;
        private Label maskErrorLab;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label subnetErrorLab;
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Auto-generated code

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(AddSubnet));
            this.subnetAddressTb = new System.Windows.Forms.TextBox();
            this.subnetMaskTb = new System.Windows.Forms.TextBox();
            this.subnetAddressLab = new System.Windows.Forms.Label();
            this.subnetMaskLab = new System.Windows.Forms.Label();
            this.addBt = new System.Windows.Forms.Button();
            this.cancelBt = new System.Windows.Forms.Button();
            this.addressErrorLab = new System.Windows.Forms.Label();
            this.maskErrorLab = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.subnetErrorLab = new System.Windows.Forms.Label();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // subnetAddressTb
            // 
            resources.ApplyResources(this.subnetAddressTb, "subnetAddressTb");
            this.subnetAddressTb.Name = "subnetAddressTb";
            this.subnetAddressTb.TextChanged += new System.EventHandler(this.SubnetAddressTbTextChanged);
            // 
            // subnetMaskTb
            // 
            resources.ApplyResources(this.subnetMaskTb, "subnetMaskTb");
            this.subnetMaskTb.Name = "subnetMaskTb";
            this.subnetMaskTb.TextChanged += new System.EventHandler(this.SubnetMaskTbTextChanged);
            // 
            // subnetAddressLab
            // 
            resources.ApplyResources(this.subnetAddressLab, "subnetAddressLab");
            this.subnetAddressLab.Name = "subnetAddressLab";
            // 
            // subnetMaskLab
            // 
            resources.ApplyResources(this.subnetMaskLab, "subnetMaskLab");
            this.subnetMaskLab.Name = "subnetMaskLab";
            // 
            // addBt
            // 
            resources.ApplyResources(this.addBt, "addBt");
            this.addBt.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.addBt.Name = "addBt";
            this.addBt.UseVisualStyleBackColor = true;
            this.addBt.Click += new System.EventHandler(this.AddBtClick);
            // 
            // cancelBt
            // 
            resources.ApplyResources(this.cancelBt, "cancelBt");
            this.cancelBt.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBt.Name = "cancelBt";
            this.cancelBt.UseVisualStyleBackColor = true;
            // 
            // addressErrorLab
            // 
            resources.ApplyResources(this.addressErrorLab, "addressErrorLab");
            this.addressErrorLab.ForeColor = System.Drawing.Color.Red;
            this.addressErrorLab.Name = "addressErrorLab";
            // 
            // maskErrorLab
            // 
            resources.ApplyResources(this.maskErrorLab, "maskErrorLab");
            this.maskErrorLab.ForeColor = System.Drawing.Color.Red;
            this.maskErrorLab.Name = "maskErrorLab";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancelBt);
            this.flowLayoutPanel1.Controls.Add(this.addBt);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // subnetErrorLab
            // 
            resources.ApplyResources(this.subnetErrorLab, "subnetErrorLab");
            this.subnetErrorLab.ForeColor = System.Drawing.Color.Red;
            this.subnetErrorLab.Name = "subnetErrorLab";
            // 
            // AddSubnet
            // 
            this.AcceptButton = this.addBt;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBt;
            this.Controls.Add(this.subnetErrorLab);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.maskErrorLab);
            this.Controls.Add(this.addressErrorLab);
            this.Controls.Add(this.subnetMaskLab);
            this.Controls.Add(this.subnetAddressLab);
            this.Controls.Add(this.subnetMaskTb);
            this.Controls.Add(this.subnetAddressTb);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddSubnet";
            this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
