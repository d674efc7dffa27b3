namespace ValteMex.NTM.Client.NevronForm
{
    partial class NodeTootip
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NodeTootip));
            this.mainContainer = new Infragistics.Win.Misc.UltraPanel();
            this.basePanel = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lblNodeName = new System.Windows.Forms.Label();
            this.pollingMethod = new System.Windows.Forms.Label();
            this.rolesFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.lblPollingMethod = new System.Windows.Forms.Label();
            this.vendor = new System.Windows.Forms.Label();
            this.nodeName = new System.Windows.Forms.Label();
            this.machineType = new System.Windows.Forms.Label();
            this.lblVendor = new System.Windows.Forms.Label();
            this.rolesLbl = new System.Windows.Forms.Label();
            this.systemName = new System.Windows.Forms.Label();
            this.lblIPAddress = new System.Windows.Forms.Label();
            this.lblMachineType = new System.Windows.Forms.Label();
            this.lblHostName = new System.Windows.Forms.Label();
            this.hostName = new System.Windows.Forms.Label();
            this.lblSystemName = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.ipAddress = new System.Windows.Forms.Label();
            this.pollingIP = new System.Windows.Forms.Label();
            this.lblKnownNeighbors = new System.Windows.Forms.Label();
            this.knownNeighbors = new System.Windows.Forms.Label();
            this.lblMore = new System.Windows.Forms.Label();
            this.sourcePanel = new System.Windows.Forms.Panel();
            this.ipAddresses = new NTM.Client.UserControls.SpacedLabel();
            this.mainContainer.ClientArea.SuspendLayout();
            this.mainContainer.SuspendLayout();
            this.basePanel.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainContainer
            // 
            resources.ApplyResources(this.mainContainer, "mainContainer");
            this.mainContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            // 
            // mainContainer.ClientArea
            // 
            this.mainContainer.ClientArea.Controls.Add(this.basePanel);
            this.mainContainer.ClientArea.Controls.Add(this.sourcePanel);
            this.mainContainer.Name = "mainContainer";
            // 
            // basePanel
            // 
            resources.ApplyResources(this.basePanel, "basePanel");
            this.basePanel.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.basePanel.Controls.Add(this.lblMore, 0, 1);
            this.basePanel.Name = "basePanel";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.lblNodeName, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.pollingMethod, 1, 8);
            this.tableLayoutPanel2.Controls.Add(this.rolesFlowLayoutPanel, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.lblPollingMethod, 0, 8);
            this.tableLayoutPanel2.Controls.Add(this.vendor, 1, 7);
            this.tableLayoutPanel2.Controls.Add(this.nodeName, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.machineType, 1, 6);
            this.tableLayoutPanel2.Controls.Add(this.lblVendor, 0, 7);
            this.tableLayoutPanel2.Controls.Add(this.rolesLbl, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.systemName, 1, 5);
            this.tableLayoutPanel2.Controls.Add(this.lblIPAddress, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.lblMachineType, 0, 6);
            this.tableLayoutPanel2.Controls.Add(this.lblHostName, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.hostName, 1, 4);
            this.tableLayoutPanel2.Controls.Add(this.lblSystemName, 0, 5);
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel1, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.ipAddresses, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.lblKnownNeighbors, 0, 9);
            this.tableLayoutPanel2.Controls.Add(this.knownNeighbors, 1, 9);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // lblNodeName
            // 
            resources.ApplyResources(this.lblNodeName, "lblNodeName");
            this.lblNodeName.Name = "lblNodeName";
            // 
            // pollingMethod
            // 
            resources.ApplyResources(this.pollingMethod, "pollingMethod");
            this.pollingMethod.Name = "pollingMethod";
            // 
            // rolesFlowLayoutPanel
            // 
            resources.ApplyResources(this.rolesFlowLayoutPanel, "rolesFlowLayoutPanel");
            this.rolesFlowLayoutPanel.Name = "rolesFlowLayoutPanel";
            // 
            // lblPollingMethod
            // 
            resources.ApplyResources(this.lblPollingMethod, "lblPollingMethod");
            this.lblPollingMethod.Name = "lblPollingMethod";
            // 
            // vendor
            // 
            resources.ApplyResources(this.vendor, "vendor");
            this.vendor.Name = "vendor";
            // 
            // nodeName
            // 
            resources.ApplyResources(this.nodeName, "nodeName");
            this.nodeName.Name = "nodeName";
            // 
            // machineType
            // 
            resources.ApplyResources(this.machineType, "machineType");
            this.machineType.Name = "machineType";
            // 
            // lblVendor
            // 
            resources.ApplyResources(this.lblVendor, "lblVendor");
            this.lblVendor.Name = "lblVendor";
            // 
            // rolesLbl
            // 
            resources.ApplyResources(this.rolesLbl, "rolesLbl");
            this.rolesLbl.Name = "rolesLbl";
            // 
            // systemName
            // 
            resources.ApplyResources(this.systemName, "systemName");
            this.systemName.Name = "systemName";
            // 
            // lblIPAddress
            // 
            resources.ApplyResources(this.lblIPAddress, "lblIPAddress");
            this.lblIPAddress.Name = "lblIPAddress";
            // 
            // lblMachineType
            // 
            resources.ApplyResources(this.lblMachineType, "lblMachineType");
            this.lblMachineType.Name = "lblMachineType";
            // 
            // lblHostName
            // 
            resources.ApplyResources(this.lblHostName, "lblHostName");
            this.lblHostName.Name = "lblHostName";
            // 
            // hostName
            // 
            resources.ApplyResources(this.hostName, "hostName");
            this.hostName.Name = "hostName";
            // 
            // lblSystemName
            // 
            resources.ApplyResources(this.lblSystemName, "lblSystemName");
            this.lblSystemName.Name = "lblSystemName";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.ipAddress);
            this.flowLayoutPanel1.Controls.Add(this.pollingIP);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // ipAddress
            // 
            resources.ApplyResources(this.ipAddress, "ipAddress");
            this.ipAddress.Name = "ipAddress";
            // 
            // pollingIP
            // 
            resources.ApplyResources(this.pollingIP, "pollingIP");
            this.pollingIP.Name = "pollingIP";
            // 
            // lblKnownNeighbors
            // 
            resources.ApplyResources(this.lblKnownNeighbors, "lblKnownNeighbors");
            this.lblKnownNeighbors.Name = "lblKnownNeighbors";
            // 
            // knownNeighbors
            // 
            resources.ApplyResources(this.knownNeighbors, "knownNeighbors");
            this.knownNeighbors.Name = "knownNeighbors";
            // 
            // lblMore
            // 
            resources.ApplyResources(this.lblMore, "lblMore");
            this.lblMore.Name = "lblMore";
            // 
            // sourcePanel
            // 
            resources.ApplyResources(this.sourcePanel, "sourcePanel");
            this.sourcePanel.BackColor = System.Drawing.Color.Transparent;
            this.sourcePanel.Name = "sourcePanel";
            // 
            // ipAddresses
            // 
            resources.ApplyResources(this.ipAddresses, "ipAddresses");
            this.ipAddresses.Name = "ipAddresses";
            this.ipAddresses.Spacing = 3;
            // 
            // NodeTootip
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mainContainer);
            this.Name = "NodeTootip";
            this.mainContainer.ClientArea.ResumeLayout(false);
            this.mainContainer.ClientArea.PerformLayout();
            this.mainContainer.ResumeLayout(false);
            this.mainContainer.PerformLayout();
            this.basePanel.ResumeLayout(false);
            this.basePanel.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Infragistics.Win.Misc.UltraPanel mainContainer;
        private System.Windows.Forms.Panel sourcePanel;
        private System.Windows.Forms.TableLayoutPanel basePanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label lblNodeName;
        private System.Windows.Forms.Label pollingMethod;
        private System.Windows.Forms.FlowLayoutPanel rolesFlowLayoutPanel;
        private System.Windows.Forms.Label lblPollingMethod;
        private System.Windows.Forms.Label vendor;
        private System.Windows.Forms.Label nodeName;
        private System.Windows.Forms.Label machineType;
        private System.Windows.Forms.Label lblVendor;
        private System.Windows.Forms.Label rolesLbl;
        private System.Windows.Forms.Label systemName;
        private System.Windows.Forms.Label lblIPAddress;
        private System.Windows.Forms.Label lblMachineType;
        private System.Windows.Forms.Label lblHostName;
        private System.Windows.Forms.Label hostName;
        private System.Windows.Forms.Label lblSystemName;
        private System.Windows.Forms.Label lblMore;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label ipAddress;
        private System.Windows.Forms.Label pollingIP;
        private UserControls.SpacedLabel ipAddresses;
        private System.Windows.Forms.Label lblKnownNeighbors;
        private System.Windows.Forms.Label knownNeighbors;
    }
}
