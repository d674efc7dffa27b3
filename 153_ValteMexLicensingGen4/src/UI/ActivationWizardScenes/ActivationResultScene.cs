/*
 * Shows the outcome of an activation stored in the shared ActivationParameters and tells the
 * wizard which state it is in. The constructor requires a product name and builds the controls.
 * InitializeScene then rewrites the labels from Success, ProductFriendlyName and
 * ActivationResultErrorMessage. GetState reports the state through RaiseStateChanged, and it runs
 * again whenever a scene control changes. On failure, the support text is shown with the support
 * ticket address made clickable, and clicking it starts that address.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
namespace ValteMex.Licensing.Gen4.UI.ActivationWizardScenes
{
    /// <summary>
    /// The result scene displayed after the evaluation extension activation has completed
    /// </summary>
    internal class ActivationResultScene : ActivationSceneBase
    {
        /// <summary>
        /// The base constructor already rejects null parameters, and this adds the product name
        /// check. Both a null and an empty name throw before any control is created.
        /// </summary>
        public ActivationResultScene(ILicenseServices services, ActivationParameters activationParameters)
            : base(services, activationParameters)
        {
            if (string.IsNullOrEmpty(this.activationParameters.ProductName))
            {
                throw new ArgumentNullException("productName");
            }
            this.InitializeComponent();
            // This is placeholder text: InitializeScene replaces it on both the success and the
            // failure branch.
            this.activationResultLabel.Text = Properties.Resources.LICFCODE_AK0_28;
        }

        protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
        {
            this.GetState();
        }

        /// <summary>
        /// Success and failure differ only in the first flag, (false, false, true) against (true,
        /// false, true).
        /// </summary>
        public override void GetState()
        {
            if (this.activationParameters.Success)
            {
                this.RaiseStateChanged(new SceneStateChangeEventArgs(false, false, true));
            }
            else
            {
                this.RaiseStateChanged(new SceneStateChangeEventArgs(true, false, true));
            }
        }

        public override void InitializeScene()
        {
            if (!this.activationParameters.Success)
            {
                this.activationResultLabel.Text = Properties.Resources.ActivationResult_Result_Failure;
                this.activationMsgLabel.Text = Properties.Resources.ActivationResult_Message_Failure;
                // When an error message exists it comes first, then a blank line, then the support
                // text. For example, "Timeout" becomes "Timeout", two newlines, then the support
                // message.
                if (!string.IsNullOrEmpty(this.activationParameters.ActivationResultErrorMessage))
                {
                    this.activationSupportlMsgLabel.Text = this.activationParameters.ActivationResultErrorMessage + Environment.NewLine + Environment.NewLine + Properties.Resources.ActivationResult_Message_Failure_Support;
                }
                else
                {
                    this.activationSupportlMsgLabel.Text = Properties.Resources.ActivationResult_Message_Failure_Support;
                }
                // The designer hides this label, so it becomes visible only on the failure path.
                this.activationSupportlMsgLabel.Visible = true;
            }
            else if (this.activationParameters.Success)
            {
                // The ternary covers only the two alternatives. With no friendly name, the product
                // name fills the success format. Otherwise the friendly name and the plain success
                // text sit on two lines.
                this.activationResultLabel.Text = string.IsNullOrEmpty(this.activationParameters.ProductFriendlyName) ? string.Format(Properties.Resources.ActivationResult_Result_Success_Format, this.activationParameters.ProductName) : this.activationParameters.ProductFriendlyName + Environment.NewLine + Properties.Resources.ActivationResult_Result_Success;
                this.activationMsgLabel.Text = Properties.Resources.ActivationResult_Message_Success;

                // the label height may change so we adjust the position of the next label
                if (!string.IsNullOrEmpty(this.activationParameters.ProductFriendlyName))
                {
                    // This moves the message label 25 pixels down, keeping its X, to clear the
                    // second line of the result label.
                    this.activationMsgLabel.Location = new System.Drawing.Point(this.activationMsgLabel.Location.X, this.activationMsgLabel.Location.Y + 25);
                }
            }

            // highlight Support Ticket hyperlink embedded in the message
            var searchString = Properties.Resources.SupportTicketURL;
            // The match ignores case. When it is found, the link spans exactly the address length.
            // Otherwise the designer's empty LinkArea(0, 0) stays. On success this label keeps its
            // designer text and stays hidden.
            var startIndexOf = this.activationSupportlMsgLabel.Text.IndexOf(searchString, StringComparison.OrdinalIgnoreCase);
            if (startIndexOf >= 0)
            {
                this.activationSupportlMsgLabel.LinkArea = new LinkArea(startIndexOf, searchString.Length);
            }
        }

        private void SupportTicketUrlClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Any exception from starting the address is caught and discarded, so a failed
                // launch leaves the scene unchanged.
                System.Diagnostics.Process.Start(Properties.Resources.SupportTicketURL);
            }
            catch (Exception)
            {
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.activationMsgLabel = new System.Windows.Forms.Label();
            this.activationResultLabel = new System.Windows.Forms.Label();
            this.activationSupportlMsgLabel = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // activationMsgLabel
            // 
            this.activationMsgLabel.AutoSize = true;
            this.activationMsgLabel.Location = new System.Drawing.Point(27, 71);
            this.activationMsgLabel.Name = "activationMsgLabel";
            this.activationMsgLabel.Size = new System.Drawing.Size(35, 13);
            this.activationMsgLabel.TabIndex = 3;
            this.activationMsgLabel.Text = "label2";
            // 
            // activationResultLabel
            // 
            this.activationResultLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.activationResultLabel.Location = new System.Drawing.Point(27, 30);
            this.activationResultLabel.Name = "activationResultLabel";
            this.activationResultLabel.Size = new System.Drawing.Size(387, 41);
            this.activationResultLabel.TabIndex = 2;
            this.activationResultLabel.Text = "Product license status";
            // 
            // activationSupportlMsgLabel
            // 
            this.activationSupportlMsgLabel.LinkArea = new LinkArea(0, 0);
            this.activationSupportlMsgLabel.Location = new System.Drawing.Point(27, 95);
            this.activationSupportlMsgLabel.Name = "activationSupportlMsgLabel";
            this.activationSupportlMsgLabel.Size = new System.Drawing.Size(390, 159);
            this.activationSupportlMsgLabel.TabIndex = 4;
            this.activationSupportlMsgLabel.Text = "label3";
            this.activationSupportlMsgLabel.Visible = false;
            this.activationSupportlMsgLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(SupportTicketUrlClicked);
            // 
            // ActivationResultScene
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.activationSupportlMsgLabel);
            this.Controls.Add(this.activationMsgLabel);
            this.Controls.Add(this.activationResultLabel);
            this.Name = "ActivationResultScene";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The label for the activation result message.
        /// </summary>
        private System.Windows.Forms.Label activationMsgLabel;

        /// <summary>
        /// The label for the activation result.
        /// </summary>
        private System.Windows.Forms.Label activationResultLabel;
        private System.Windows.Forms.LinkLabel activationSupportlMsgLabel;
    }
}
