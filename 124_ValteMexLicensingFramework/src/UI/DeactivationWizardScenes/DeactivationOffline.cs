/*
 * A deactivation wizard scene that, without a network connection, writes a receipt file for the
 * chosen licenses and then removes their data from the local license store. The constructor loads
 * the localized texts and takes the license list from the wizard. InitializeScene then picks a
 * free default receipt path and fills both license lists. deactivateLicense_Click does the work
 * and records the outcome in offlineDeactivationStatus. GetState turns that status into which of
 * the three overlapping panels is visible, and reports button flags to the wizard through
 * RaiseStateChanged.
 */
using System;
using System.Windows.Forms;
using System.IO;
using ValteMex.Licensing.Framework.Diagnostic;
using System.Diagnostics;
using ValteMex.Licensing.Framework.OfflineDeactivation;
using System.Collections.Generic;

namespace ValteMex.Licensing.Framework.UI.DeactivationWizardScenes
{
    public class DeactivationOffline : DeactivationSceneBase
    {
        /// <summary>
        /// {0} takes the collision suffix. An empty string gives "DeactivationReceipt.txt" and 2
        /// gives "DeactivationReceipt2.txt".
        /// </summary>
        private string deactivationReceiptDefaultFileNameFormat = "DeactivationReceipt{0}.txt";
        private enum OfflineDeactivationStatus
        {
            DeactivationNotPerformedYet,
            DeactivationPerformedFail,
            DeactivationPerformedSuccess
        };
        /// <summary>
        /// Starts as DeactivationNotPerformedYet, the enum's first member and the field default.
        /// Only deactivateLicense_Click changes it.
        /// </summary>
        private OfflineDeactivationStatus offlineDeactivationStatus;

        private string messageConfirmationThatLicensesToBeDeactivated = "Please, confirmation license deactivation.";
        private string deactivationOfflineCustomerPortalUrl = "Https://customerportal.vendor.example/license/deactivate";
        private const string bulletListString = "• ";
        private string deactivationReceiptLocalizedHeader = "";
        private const string customerPortalUrlPlaceholder = "{cp_link}";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Panel offlineDeactivationSuccessPanel;
        private System.Windows.Forms.LinkLabel receiptLink;
        private System.Windows.Forms.Label labelContinueOnCustomerPortal;
        private System.Windows.Forms.ListBox deactivatedLicensesSummary;
        private System.Windows.Forms.Panel offlineDeactivationPanel;
        private System.Windows.Forms.Button browseReceiptFile;
        private System.Windows.Forms.Button deactivateLicense;
        private System.Windows.Forms.Label labelDeactivationInfo;
        private System.Windows.Forms.TextBox deactivationReceiptPath;
        private System.Windows.Forms.Label labelBrowseReceiptPath;
        private System.Windows.Forms.Panel offlineDeactivationFailedPanel;
        private System.Windows.Forms.LinkLabel supportContactLink;
        private System.Windows.Forms.Label labelDeactivationFailInfo;
        private System.Windows.Forms.Label labelDeactivationFailed;
        private System.Windows.Forms.ListBox deactivatedLicensesPreview;
        private System.Windows.Forms.CheckBox checkBoxConfirmOfflineDeactivation;
        private System.Windows.Forms.Label labelDeactivationOK;

        public DeactivationOffline(DeactivationWizardForm wizard)
            :base(wizard)
        {
            InitializeComponent();
            
            UpdateTexts();
            
            // The list is read once here. Later changes to the wizard's LicensesToDeactivate do
            // not reach this scene.
            DeactivatedLicenses = wizard.LicensesToDeactivate;
            offlineDeactivationPanel.Visible = true;
            offlineDeactivationFailedPanel.Visible = false;
            offlineDeactivationSuccessPanel.Visible = false;
        }

        private void UpdateTexts()
        {
            titleLabel.Text = SceneResourceManager.GetString("DeactivationOffline_Caption");

            supportContactLink.Text =               SceneResourceManager.GetString("SupportTicketURL");
            labelDeactivationFailInfo.Text =        SceneResourceManager.GetString("OfflineDeactivationFailedMessage");
            labelDeactivationFailed.Text =          SceneResourceManager.GetString("OfflineDeactivationFailedTitle");
            labelDeactivationOK.Text =              SceneResourceManager.GetString("OfflineDeactivationSuccessMessage");
            labelContinueOnCustomerPortal.Text =    SceneResourceManager.GetString("OfflineDeactivationSuccessNextSteps");
            receiptLink.Text =                      string.Empty;
            labelBrowseReceiptPath.Text =           SceneResourceManager.GetString("OfflineDeactivationSpecifyReceiptFilePath");
            browseReceiptFile.Text =                SceneResourceManager.GetString("OfflineDeactivationBrowseButton");
            checkBoxConfirmOfflineDeactivation.Text = SceneResourceManager.GetString("OffilenDeactivationConfirmationCheckbox");
            deactivateLicense.Text =                SceneResourceManager.GetString("DeactivateNowButton");
            labelDeactivationInfo.Text =            SceneResourceManager.GetString("OfflineDeactivationFileDestination");
            messageConfirmationThatLicensesToBeDeactivated = SceneResourceManager.GetString("OfflineDeactivationConfirmationMessageText");
            deactivationOfflineCustomerPortalUrl = SceneResourceManager.GetString("DeactivationOfflineCustomerPortalUrl");
            var header = SceneResourceManager.GetString("DeactivationOfflineReceiptHeader");
            // Puts the localized portal URL into the receipt header wherever "{cp_link}" appears.
            // A header without the placeholder is used as is.
            deactivationReceiptLocalizedHeader = header.Replace(customerPortalUrlPlaceholder, deactivationOfflineCustomerPortalUrl);
        } 

        private IEnumerable<IProductLicense> DeactivatedLicenses
        {
            get;
            set;
        }

        // The wizard's last scene: its Next stays disabled, and no scene follows it.
        public override DeactivationSceneBase GetNextScene()
        {
            return null;
        }

        /// <summary>
        /// Runs each time the scene is shown. It rebuilds the default path and both lists, so
        /// entries do not pile up when the scene is shown again.
        /// </summary>
        public override void InitializeScene()
        {
            var deactivationFileDefaultLocation = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            deactivationReceiptPath.Text = Path.Combine(deactivationFileDefaultLocation, string.Format(deactivationReceiptDefaultFileNameFormat, string.Empty));
            // Probes for a name that does not exist yet. If DeactivationReceipt.txt and
            // DeactivationReceipt1.txt are both on the Desktop, the loop settles on
            // DeactivationReceipt2.txt. The suffix 1 is tried only after the name without a suffix
            // is taken.
            var receiptAlternativeId = 1;
            while (File.Exists(deactivationReceiptPath.Text))
            {
                deactivationReceiptPath.Text = Path.Combine(deactivationFileDefaultLocation, string.Format(deactivationReceiptDefaultFileNameFormat, receiptAlternativeId));
                ++receiptAlternativeId;
            }
            saveFileDialog1.InitialDirectory = deactivationFileDefaultLocation;

            offlineDeactivationSuccessPanel.Visible = false;
            offlineDeactivationFailedPanel.Visible = false;
            offlineDeactivationPanel.Visible = true;

            deactivatedLicensesPreview.Items.Clear();
            deactivatedLicensesSummary.Items.Clear();

            foreach (var license in DeactivatedLicenses)
            {
                // The same bulleted name fills both the pre-confirmation preview and the
                // post-success summary, so the two lists always match.
                var bulletListProductName = bulletListString + license.DisplayName;
                deactivatedLicensesPreview.Items.Add(bulletListProductName);
                deactivatedLicensesSummary.Items.Add(bulletListProductName);
            }
            
            // Raises the same flags that GetState sends while no deactivation has been attempted.
            RaiseStateChanged(new SceneStateChangeEventArgs(true, false, false));
        }

        public override void GetState()
        {
            // The status holds exactly one of three values, so exactly one panel ends up visible.
            offlineDeactivationPanel.Visible = offlineDeactivationStatus == OfflineDeactivationStatus.DeactivationNotPerformedYet;
            offlineDeactivationSuccessPanel.Visible = offlineDeactivationStatus == OfflineDeactivationStatus.DeactivationPerformedSuccess;
            offlineDeactivationFailedPanel.Visible = offlineDeactivationStatus == OfflineDeactivationStatus.DeactivationPerformedFail;

            RaiseStateChanged(new SceneStateChangeEventArgs(offlineDeactivationStatus == OfflineDeactivationStatus.DeactivationNotPerformedYet, false, offlineDeactivationStatus != OfflineDeactivationStatus.DeactivationNotPerformedYet));
        }

        private void browseReceiptFile_Click(object sender, EventArgs e)
        {
            // A cancelled dialog leaves the path and the state as they were.
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                deactivationReceiptPath.Text = saveFileDialog1.FileName;
                GetState();
            }
        }

        private void deactivateLicense_Click(object sender, EventArgs e)
        {
            // Nothing is written or removed until the user ticks the confirmation box. Without it,
            // the click only shows a message.
            if (!checkBoxConfirmOfflineDeactivation.Checked)
            {
                MessageBox.Show(messageConfirmationThatLicensesToBeDeactivated, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                Logger.Log.Info("Offline deactivation started");
                // Keys are collected in the same order as DeactivatedLicenses and passed to the
                // license manager in one call.
                var activationKeys = new List<string>();
                foreach (var license in DeactivatedLicenses)
                {
                    activationKeys.Add(license.ActivationKey);
                }
                var sb = new System.Text.StringBuilder();
                sb.AppendLine(deactivationReceiptLocalizedHeader);
                var receipts = LicenseManager.GetInstanceInternal().GetOfflineDeactivationReceipts(activationKeys);
                foreach (var receipt in receipts)
                {
                    // Receipts are appended right after each other with no separator. Only the
                    // header gets its own line.
                    sb.Append(receipt.ToString());
                }

                Logger.Log.InfoFormat("Receipt file is set to : '{0}'", deactivationReceiptPath.Text);
                // The receipt is written before any license data is removed. If the write throws,
                // for example on a bad path, control jumps to the catch block and the local store
                // is left untouched.
                File.WriteAllText(deactivationReceiptPath.Text, sb.ToString());

                Logger.Log.InfoFormat("Deactivating...");
                var licenseManager = LicenseManager.GetInstanceInternal();
                foreach (var license in DeactivatedLicenses)
                {
                    // Each license is removed by its full identity: product name, version, type,
                    // family id and activation key.
                    licenseManager.licenseStore.RemoveLicenseData(license.ProductName, license.LicenseVersion, license.LicenseType, license.LicenseFamilyId, license.ActivationKey);
                }
                Logger.Log.InfoFormat("Deactivated.");
                offlineDeactivationStatus = OfflineDeactivationStatus.DeactivationPerformedSuccess;

                // The link text is the receipt path itself, so DisplayReceipt and later link
                // clicks open that file through the shell.
                receiptLink.Text = deactivationReceiptPath.Text;
                DisplayReceipt();
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Error while offline deactivation", ex);
                offlineDeactivationStatus = OfflineDeactivationStatus.DeactivationPerformedFail;
            }
            // Runs after both success and failure, so the panel and the wizard flags always
            // reflect the new status.
            GetState();
        }

        private void receiptLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            DisplayReceipt();
        }

        private void DisplayReceipt()
        {
            // Process.Start on a file path opens it with the program associated with that file
            // type.
            Process.Start(receiptLink.Text);
        }
        private void linkSupportContact_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The link text comes from the "SupportTicketURL" resource, so the resource value is
            // what gets launched.
            Process.Start(supportContactLink.Text);
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the null check is what keeps this
            // call from throwing.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The three panels sit at nearly the same spot and overlap, so visibility alone decides
        /// which one is seen. The texts set here are defaults; UpdateTexts replaces them right
        /// after construction, and it sets receiptLink's "..." to empty.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleLabel = new System.Windows.Forms.Label();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.offlineDeactivationSuccessPanel = new System.Windows.Forms.Panel();
            this.labelDeactivationOK = new System.Windows.Forms.Label();
            this.deactivatedLicensesSummary = new System.Windows.Forms.ListBox();
            this.receiptLink = new System.Windows.Forms.LinkLabel();
            this.labelContinueOnCustomerPortal = new System.Windows.Forms.Label();
            this.offlineDeactivationPanel = new System.Windows.Forms.Panel();
            this.checkBoxConfirmOfflineDeactivation = new System.Windows.Forms.CheckBox();
            this.deactivatedLicensesPreview = new System.Windows.Forms.ListBox();
            this.browseReceiptFile = new System.Windows.Forms.Button();
            this.deactivateLicense = new System.Windows.Forms.Button();
            this.labelDeactivationInfo = new System.Windows.Forms.Label();
            this.deactivationReceiptPath = new System.Windows.Forms.TextBox();
            this.labelBrowseReceiptPath = new System.Windows.Forms.Label();
            this.offlineDeactivationFailedPanel = new System.Windows.Forms.Panel();
            this.supportContactLink = new System.Windows.Forms.LinkLabel();
            this.labelDeactivationFailInfo = new System.Windows.Forms.Label();
            this.labelDeactivationFailed = new System.Windows.Forms.Label();
            this.offlineDeactivationSuccessPanel.SuspendLayout();
            this.offlineDeactivationPanel.SuspendLayout();
            this.offlineDeactivationFailedPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.titleLabel.Location = new System.Drawing.Point(24, 32);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(388, 20);
            this.titleLabel.TabIndex = 29;
            this.titleLabel.Text = "Offline deactivation";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "Deactivation receipt|*.txt|All files|*.*";
            // 
            // offlineDeactivationSuccessPanel
            // 
            this.offlineDeactivationSuccessPanel.Controls.Add(this.labelDeactivationOK);
            this.offlineDeactivationSuccessPanel.Controls.Add(this.deactivatedLicensesSummary);
            this.offlineDeactivationSuccessPanel.Controls.Add(this.receiptLink);
            this.offlineDeactivationSuccessPanel.Controls.Add(this.labelContinueOnCustomerPortal);
            this.offlineDeactivationSuccessPanel.Location = new System.Drawing.Point(3, 54);
            this.offlineDeactivationSuccessPanel.Name = "offlineDeactivationSuccessPanel";
            this.offlineDeactivationSuccessPanel.Size = new System.Drawing.Size(423, 248);
            this.offlineDeactivationSuccessPanel.TabIndex = 43;
            // 
            // labelDeactivationOK
            // 
            this.labelDeactivationOK.AutoSize = true;
            this.labelDeactivationOK.Location = new System.Drawing.Point(9, 16);
            this.labelDeactivationOK.Name = "labelDeactivationOK";
            this.labelDeactivationOK.Size = new System.Drawing.Size(347, 13);
            this.labelDeactivationOK.TabIndex = 4;
            this.labelDeactivationOK.Text = "Selected products have been successfully deactivated on this computer";
            // 
            // deactivatedLicensesSummary
            // 
            this.deactivatedLicensesSummary.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.deactivatedLicensesSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deactivatedLicensesSummary.FormattingEnabled = true;
            this.deactivatedLicensesSummary.Location = new System.Drawing.Point(9, 53);
            this.deactivatedLicensesSummary.Name = "deactivatedLicensesSummary";
            this.deactivatedLicensesSummary.Size = new System.Drawing.Size(376, 104);
            this.deactivatedLicensesSummary.TabIndex = 3;
            // 
            // receiptLink
            // 
            this.receiptLink.AutoEllipsis = true;
            this.receiptLink.Location = new System.Drawing.Point(6, 219);
            this.receiptLink.Name = "receiptLink";
            this.receiptLink.Size = new System.Drawing.Size(379, 20);
            this.receiptLink.TabIndex = 2;
            this.receiptLink.TabStop = true;
            this.receiptLink.Text = "...";
            this.receiptLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.receiptLink_LinkClicked);
            // 
            // labelContinueOnCustomerPortal
            // 
            this.labelContinueOnCustomerPortal.Location = new System.Drawing.Point(9, 170);
            this.labelContinueOnCustomerPortal.Name = "labelContinueOnCustomerPortal";
            this.labelContinueOnCustomerPortal.Size = new System.Drawing.Size(376, 49);
            this.labelContinueOnCustomerPortal.TabIndex = 1;
            this.labelContinueOnCustomerPortal.Text = "Use computer with Internet access and connect to the Customer Portal and deactivate licenses on server with receipt.  ";
            // 
            // offlineDeactivationPanel
            // 
            this.offlineDeactivationPanel.Controls.Add(this.checkBoxConfirmOfflineDeactivation);
            this.offlineDeactivationPanel.Controls.Add(this.deactivatedLicensesPreview);
            this.offlineDeactivationPanel.Controls.Add(this.browseReceiptFile);
            this.offlineDeactivationPanel.Controls.Add(this.deactivateLicense);
            this.offlineDeactivationPanel.Controls.Add(this.labelDeactivationInfo);
            this.offlineDeactivationPanel.Controls.Add(this.deactivationReceiptPath);
            this.offlineDeactivationPanel.Controls.Add(this.labelBrowseReceiptPath);
            this.offlineDeactivationPanel.Location = new System.Drawing.Point(3, 55);
            this.offlineDeactivationPanel.Name = "offlineDeactivationPanel";
            this.offlineDeactivationPanel.Size = new System.Drawing.Size(420, 245);
            this.offlineDeactivationPanel.TabIndex = 44;
            // 
            // checkBoxConfirmOfflineDeactivation
            // 
            this.checkBoxConfirmOfflineDeactivation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxConfirmOfflineDeactivation.Location = new System.Drawing.Point(12, 82);
            this.checkBoxConfirmOfflineDeactivation.Name = "checkBoxConfirmOfflineDeactivation";
            this.checkBoxConfirmOfflineDeactivation.Size = new System.Drawing.Size(370, 18);
            this.checkBoxConfirmOfflineDeactivation.TabIndex = 48;
            this.checkBoxConfirmOfflineDeactivation.Text = "Yes, I want to immediatelly deactivate following licenses";
            this.checkBoxConfirmOfflineDeactivation.UseVisualStyleBackColor = true;
            // 
            // deactivatedLicensesPreview
            // 
            this.deactivatedLicensesPreview.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.deactivatedLicensesPreview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deactivatedLicensesPreview.FormattingEnabled = true;
            this.deactivatedLicensesPreview.Location = new System.Drawing.Point(9, 105);
            this.deactivatedLicensesPreview.Name = "deactivatedLicensesPreview";
            this.deactivatedLicensesPreview.Size = new System.Drawing.Size(376, 78);
            this.deactivatedLicensesPreview.TabIndex = 47;
            // 
            // browseReceiptFile
            // 
            this.browseReceiptFile.Location = new System.Drawing.Point(292, 45);
            this.browseReceiptFile.Name = "browseReceiptFile";
            this.browseReceiptFile.Size = new System.Drawing.Size(93, 28);
            this.browseReceiptFile.TabIndex = 45;
            this.browseReceiptFile.Text = "Browse";
            this.browseReceiptFile.UseVisualStyleBackColor = true;
            this.browseReceiptFile.Click += new System.EventHandler(this.browseReceiptFile_Click);
            // 
            // deactivateLicense
            // 
            this.deactivateLicense.Location = new System.Drawing.Point(12, 201);
            this.deactivateLicense.Name = "deactivateLicense";
            this.deactivateLicense.Size = new System.Drawing.Size(95, 28);
            this.deactivateLicense.TabIndex = 42;
            this.deactivateLicense.Text = "Deactivate now";
            this.deactivateLicense.UseVisualStyleBackColor = true;
            this.deactivateLicense.Click += new System.EventHandler(this.deactivateLicense_Click);
            // 
            // labelDeactivationInfo
            // 
            this.labelDeactivationInfo.Location = new System.Drawing.Point(110, 201);
            this.labelDeactivationInfo.Name = "labelDeactivationInfo";
            this.labelDeactivationInfo.Size = new System.Drawing.Size(272, 35);
            this.labelDeactivationInfo.TabIndex = 46;
            this.labelDeactivationInfo.Text = "Deactivation file will be saved into predefined location.";
            // 
            // deactivationReceiptPath
            // 
            this.deactivationReceiptPath.Location = new System.Drawing.Point(12, 50);
            this.deactivationReceiptPath.Name = "deactivationReceiptPath";
            this.deactivationReceiptPath.Size = new System.Drawing.Size(271, 20);
            this.deactivationReceiptPath.TabIndex = 44;
            // 
            // labelBrowseReceiptPath
            // 
            this.labelBrowseReceiptPath.Location = new System.Drawing.Point(6, 13);
            this.labelBrowseReceiptPath.Name = "labelBrowseReceiptPath";
            this.labelBrowseReceiptPath.Size = new System.Drawing.Size(379, 34);
            this.labelBrowseReceiptPath.TabIndex = 43;
            this.labelBrowseReceiptPath.Text = "Please specify full path of deactivation file.";
            // 
            // offlineDeactivationFailedPanel
            // 
            this.offlineDeactivationFailedPanel.Controls.Add(this.supportContactLink);
            this.offlineDeactivationFailedPanel.Controls.Add(this.labelDeactivationFailInfo);
            this.offlineDeactivationFailedPanel.Controls.Add(this.labelDeactivationFailed);
            this.offlineDeactivationFailedPanel.Location = new System.Drawing.Point(3, 53);
            this.offlineDeactivationFailedPanel.Name = "offlineDeactivationFailedPanel";
            this.offlineDeactivationFailedPanel.Size = new System.Drawing.Size(423, 249);
            this.offlineDeactivationFailedPanel.TabIndex = 45;
            // 
            // supportContactLink
            // 
            this.supportContactLink.Location = new System.Drawing.Point(9, 138);
            this.supportContactLink.Name = "supportContactLink";
            this.supportContactLink.Size = new System.Drawing.Size(408, 20);
            this.supportContactLink.TabIndex = 2;
            this.supportContactLink.TabStop = true;
            this.supportContactLink.Text = "http://cp.vendor.example";
            this.supportContactLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSupportContact_LinkClicked);
            // 
            // labelDeactivationFailInfo
            // 
            this.labelDeactivationFailInfo.Location = new System.Drawing.Point(9, 67);
            this.labelDeactivationFailInfo.Name = "labelDeactivationFailInfo";
            this.labelDeactivationFailInfo.Size = new System.Drawing.Size(400, 51);
            this.labelDeactivationFailInfo.TabIndex = 1;
            this.labelDeactivationFailInfo.Text = "Deactivation license failed, please contact support.";
            // 
            // labelDeactivationFailed
            // 
            this.labelDeactivationFailed.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeactivationFailed.Location = new System.Drawing.Point(9, 17);
            this.labelDeactivationFailed.Name = "labelDeactivationFailed";
            this.labelDeactivationFailed.Size = new System.Drawing.Size(400, 32);
            this.labelDeactivationFailed.TabIndex = 0;
            this.labelDeactivationFailed.Text = "Offline deactivation failed";
            // 
            // DeactivationOffline
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.offlineDeactivationPanel);
            this.Controls.Add(this.offlineDeactivationFailedPanel);
            this.Controls.Add(this.offlineDeactivationSuccessPanel);
            this.Name = "DeactivationOffline";
            this.Size = new System.Drawing.Size(429, 320);
            this.offlineDeactivationSuccessPanel.ResumeLayout(false);
            this.offlineDeactivationSuccessPanel.PerformLayout();
            this.offlineDeactivationPanel.ResumeLayout(false);
            this.offlineDeactivationPanel.PerformLayout();
            this.offlineDeactivationFailedPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
