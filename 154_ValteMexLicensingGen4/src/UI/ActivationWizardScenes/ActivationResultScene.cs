/*
 * Shows the outcome of an activation as the wizard's final scene, reading Success, ProductName,
 * ProductFriendlyName and ActivationResultErrorMessage from the shared ActivationParameters that
 * an earlier scene filled in. The constructor checks the product name and builds the controls.
 * InitializeScene then picks the result, message and support texts, and GetState reports the
 * scene's flags through RaiseStateChanged. On failure the support text becomes a link label whose
 * clickable span is the support URL, and clicking it opens that URL.
 */
using ValteMex.Licensing.Gen4.UI.Properties;

namespace ValteMex.Licensing.Gen4.UI.ActivationWizardScenes
{
    using ValteMex.Licensing.Gen4.Interfaces;
    using ValteMex.Licensing.Gen4.Models;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    // this is the final scene that informs the user about the activation result
    internal class ActivationResultScene : ActivationSceneBase
    {

        /// <summary>
        /// Throws when ProductName is null or empty, after the base constructor has already
        /// rejected null parameters; the placeholder result text can only be set once
        /// InitializeComponent has created the labels.
        /// </summary>
        public ActivationResultScene(ILicenseServices services, ActivationParameters activationParameters)
            : base(services, activationParameters)
        {
            if (string.IsNullOrEmpty(this.activationParameters.ProductName))
            {
                throw new ArgumentNullException(@"productName");
            }
            InitializeComponent();
            activationResultLabel.Text = Resources.LICFCODE_AK0_28;
        }

        protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
        {
            GetState();
        }

        /// <summary>
        /// Only the first flag differs: it is false after a successful activation and true after a
        /// failed one, while the second is always false and the third always true.
        /// </summary>
        public override void GetState()
        {
            if (activationParameters.Success)
            {
                RaiseStateChanged(new SceneStateChangeEventArgs(false, false, true));
            }
            else
            {
                RaiseStateChanged(new SceneStateChangeEventArgs(true, false, true));
            }
        }

        // The wizard's last scene: its Next stays disabled, and no scene follows it.
        public override ActivationSceneBase GetNextScene() => null;

        public override void InitializeScene()
        {
            // On failure the support label, which the designer hides, is filled and made visible.
            // With an error message of, say, "Timeout", its text becomes "Timeout", a blank line,
            // then the support text.
            if (!activationParameters.Success)
            {
                activationResultLabel.Text = Resources.ActivationResult_Result_Failure;
                activationMsgLabel.Text = Resources.ActivationResult_Message_Failure;
                // if an error message is present, show it before the support message
                if (!string.IsNullOrEmpty(activationParameters.ActivationResultErrorMessage))
                {
                    activationSupportlMsgLabel.Text = activationParameters.ActivationResultErrorMessage + Environment.NewLine + Environment.NewLine +
                                                      Resources.ActivationResult_Message_Failure_Support;
                }
                else
                {
                    activationSupportlMsgLabel.Text = Resources.ActivationResult_Message_Failure_Support;
                }
                activationSupportlMsgLabel.Visible = true;
            }
            else if (activationParameters.Success)
            {
                // Without a friendly name, the product name is formatted into a single success
                // line; with one, the friendly name sits on its own line above the plain success
                // text.
                if (string.IsNullOrEmpty(activationParameters.ProductFriendlyName))
                    activationResultLabel.Text = string.Format(Resources.ActivationResult_Result_Success_Format, activationParameters.ProductName);
                else
                    activationResultLabel.Text = activationParameters.ProductFriendlyName + Environment.NewLine + Resources.ActivationResult_Result_Success;
                activationMsgLabel.Text = Resources.ActivationResult_Message_Success;

                // The two-line result text needs more room, so the message label moves down 25
                // pixels, from the designer's Y of 71 to 96.
                if (!string.IsNullOrEmpty(activationParameters.ProductFriendlyName))
                {
                    activationMsgLabel.Location = new Point(activationMsgLabel.Location.X, activationMsgLabel.Location.Y + 25);
                }
            }
            // Makes only the support URL clickable. If the text is "Write to us at <url>", the URL
            // starts at index 15, giving LinkArea(15, url length). The match ignores case, and
            // when the URL is absent the designer's empty LinkArea(0, 0) remains.
            var supportTicketUrl = Resources.SupportTicketURL;
            var activationSupportIndex = activationSupportlMsgLabel.Text.IndexOf(supportTicketUrl, StringComparison.OrdinalIgnoreCase);
            if (activationSupportIndex >= 0)
            {
                activationSupportlMsgLabel.LinkArea = new LinkArea(activationSupportIndex, supportTicketUrl.Length);
            }
        }

        /// <summary>
        /// Opens the support URL through the shell; any exception from Process.Start is discarded,
        /// so it does not propagate out of the click handler.
        /// </summary>
        private void SupportTicketUrlClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(Resources.SupportTicketURL);
            }
            catch (Exception)
            {
                // ignored
            }
        }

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
            this.activationSupportlMsgLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.activationSupportlMsgLabel.Location = new System.Drawing.Point(27, 95);
            this.activationSupportlMsgLabel.Name = "activationSupportlMsgLabel";
            this.activationSupportlMsgLabel.Size = new System.Drawing.Size(390, 159);
            this.activationSupportlMsgLabel.TabIndex = 4;
            this.activationSupportlMsgLabel.Text = "label3";
            this.activationSupportlMsgLabel.Visible = false;
            this.activationSupportlMsgLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SupportTicketUrlClicked);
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
        private System.Windows.Forms.Label activationMsgLabel;
        private System.Windows.Forms.Label activationResultLabel;
        private System.Windows.Forms.LinkLabel activationSupportlMsgLabel;
    }
}
