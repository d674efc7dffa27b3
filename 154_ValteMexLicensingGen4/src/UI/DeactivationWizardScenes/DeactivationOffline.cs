/*
 * Runs the last, offline step of a license deactivation wizard. It proposes a receipt file path,
 * lists the licenses taken from the wizard and, once the user ticks the confirmation box and
 * clicks the button, asks the offline-management service to write deactivation receipts for those
 * licenses to that path. The outcome is kept in a three-value status field. GetState turns that
 * field into which of three overlapping panels is visible and into the flags raised to the wizard.
 * The constructor must run InitializeComponent before UpdateTexts, and the wizard calls
 * InitializeScene when the scene becomes active.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Logging;
using System.IO;

namespace ValteMex.Licensing.Gen4.UI.DeactivationWizardScenes
{
    internal class DeactivationOffline : DeactivationSceneBase
    {
        /// <summary>
        /// Prefix put before each license display name in both list boxes, so each row reads as a
        /// bullet point.
        /// </summary>
        private const string bulletListString = "• ";

        /// <summary>
        /// Preview of licenses which will be deactivated
        /// </summary>
        private IEnumerable<ILicenseDetail> DeactivatedLicenses
        {
            get;
            set;
        }

        /// <summary>
        /// One logger shared by all instances; it records the chosen receipt path and any exception
        /// from the receipt step.
        /// </summary>
        private static readonly ValteMex.Logging.Log _log = new ValteMex.Logging.Log();

        /// <summary>
        /// The {0} slot gets an empty string for the first candidate and a counter after that,
        /// giving DeactivationReceipt.txt, then DeactivationReceipt1.txt, DeactivationReceipt2.txt
        /// and so on.
        /// </summary>
        private readonly string deactivationReceiptDefaultFileNameFormat = "DeactivationReceipt{0}.txt";

        /// <summary>
        /// Fallback text that UpdateTexts overwrites with the localized resource; it is shown when
        /// the button is clicked without the confirmation box ticked.
        /// </summary>
        private string messageConfirmationThatLicensesToBeDeactivated = "Please, confirmation license deactivation.";

        private const string customerPortalUrlPlaceholder = "{cp_link}";
        private string deactivationOfflineCustomerPortalUrl = @"Https://customerportal.vendor.example/license/deactivate";
        /// <summary>
        /// Stays empty until UpdateTexts builds it from the localized header template with the
        /// portal address substituted.
        /// </summary>
        private string deactivationReceiptLocalizedHeader = "";

        /// <summary>
        /// Current state of deactivation
        /// </summary>
        private OfflineDeactivationStatus offlineDeactivationStatus;

        /// <summary>
        /// The default value is DeactivationNotPerformedYet, so a new scene starts on the entry
        /// panel.
        /// </summary>
        enum OfflineDeactivationStatus
        {
            DeactivationNotPerformedYet = 0,
            DeactivationPerformedFail = 1,
            DeactivationPerformedSuccess = 2
        }

        #region Contructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DeactivationOffline"/> class
        /// </summary>
        /// <param name="wizard">Parent wizard form</param>
        public DeactivationOffline(DeactivationWizardForm wizard)
            : base(wizard)
        {
            // Must come first, because UpdateTexts and the visibility lines below dereference
            // controls that only exist after this call.
            InitializeComponent();
            UpdateTexts();
            // The sequence is captured once here and then enumerated by InitializeScene and passed
            // to the receipt service; a null sequence would make the foreach there throw.
            DeactivatedLicenses = wizard.LicensesToDeactivate;
            offlineDeactivationPanel.Visible = true;
            offlineDeactivationFailedPanel.Visible = false;
            offlineDeactivationSuccessPanel.Visible = false;

        }

        /// <summary>
        /// Set all form texts
        /// </summary>
        private void UpdateTexts()
        {
            titleLabel.Text = SceneResourceManager.GetString("DeactivationOffline_Caption");

            supportContactLink.Text = SceneResourceManager.GetString("SupportTicketURL");
            labelDeactivationFailInfo.Text = SceneResourceManager.GetString("OfflineDeactivationFailedMessage");
            labelDeactivationFailed.Text = SceneResourceManager.GetString("OfflineDeactivationFailedTitle");

            labelDeactivationOK.Text = SceneResourceManager.GetString("OfflineDeactivationSuccessMessage");
            labelContinueOnCustomerPortal.Text = SceneResourceManager.GetString("OfflineDeactivationSuccessNextSteps");
            receiptLink.Text = String.Empty;

            labelBrowseReceiptPath.Text = SceneResourceManager.GetString("OfflineDeactivationSpecifyReceiptFilePath");
            browseReceiptFile.Text = SceneResourceManager.GetString("OfflineDeactivationBrowseButton");
            checkBoxConfirmOfflineDeactivation.Text =
                SceneResourceManager.GetString("OffilenDeactivationConfirmationCheckbox");
            deactivateLicense.Text = SceneResourceManager.GetString("DeactivateNowButton");
            labelDeactivationInfo.Text = SceneResourceManager.GetString("OfflineDeactivationFileDestination");

            messageConfirmationThatLicensesToBeDeactivated =
                SceneResourceManager.GetString("OfflineDeactivationConfirmationMessageText");

            // {cp_link} in the receipt header template is replaced with the deactivationOfflineCustomerPortalUrl
            deactivationOfflineCustomerPortalUrl = SceneResourceManager.GetString("DeactivationOfflineCustomerPortalUrl");
            string templateOfLocalizedReceiptHeader = SceneResourceManager.GetString("DeactivationOfflineReceiptHeader");

            // String.Replace swaps every occurrence of the placeholder, so a template that names
            // the portal twice gets the address in both places.
            deactivationReceiptLocalizedHeader = templateOfLocalizedReceiptHeader.Replace(
                customerPortalUrlPlaceholder,
                deactivationOfflineCustomerPortalUrl);
        }
        #endregion
        #region Scene Virtual Members

        // The wizard's last scene: its Next stays disabled, and no scene follows it.
        public override DeactivationSceneBase GetNextScene() => null;

        /// <summary>
        /// Is called by <see cref="DeactivationWizardForm"/> when this scene is becoming active.
        /// </summary>
        public override void InitializeScene()
        {
            string desktopPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            deactivationReceiptPath.Text = Path.Combine(desktopPath, String.Format(deactivationReceiptDefaultFileNameFormat, string.Empty));
            int i = 1;
            // Stops at the first name not on disk. With DeactivationReceipt.txt and
            // DeactivationReceipt1.txt already on the Desktop, the box ends up holding
            // DeactivationReceipt2.txt, so an existing receipt is never proposed.
            while (File.Exists(deactivationReceiptPath.Text))
            {
                deactivationReceiptPath.Text = Path.Combine(desktopPath, String.Format(deactivationReceiptDefaultFileNameFormat, i));
                i++;
            }
            // Only the folder is preset on the dialog, not its file name, so the dialog can open
            // with a different name than the box shows.
            saveFileDialog1.InitialDirectory = desktopPath;

            offlineDeactivationSuccessPanel.Visible = false;
            offlineDeactivationFailedPanel.Visible = false;
            offlineDeactivationPanel.Visible = true;
            // Both lists are cleared first so that activating the scene again does not append the
            // licenses a second time.
            deactivatedLicensesPreview.Items.Clear();
            deactivatedLicensesSummary.Items.Clear();
            foreach (ILicenseDetail lic in DeactivatedLicenses)
            {
                string licDetailLine = bulletListString + lic.DisplayName;
                deactivatedLicensesPreview.Items.Add(licDetailLine);
                deactivatedLicensesSummary.Items.Add(licDetailLine);
            }

            // These are the same flags GetState raises for DeactivationNotPerformedYet, although
            // this method does not itself reset offlineDeactivationStatus.
            RaiseStateChanged(new SceneStateChangeEventArgs(true, false, false));
        }

        /// <summary>
        /// This is the one place that maps offlineDeactivationStatus to the UI. The three
        /// comparisons are mutually exclusive, so exactly one panel is visible. The first flag is
        /// true only before an attempt, and the third only after one, whether it succeeded or
        /// failed.
        /// </summary>
        public override void GetState()
        {
            offlineDeactivationPanel.Visible =
                (offlineDeactivationStatus == OfflineDeactivationStatus.DeactivationNotPerformedYet);

            offlineDeactivationSuccessPanel.Visible =
                (offlineDeactivationStatus == OfflineDeactivationStatus.DeactivationPerformedSuccess);

            offlineDeactivationFailedPanel.Visible =
                (offlineDeactivationStatus == OfflineDeactivationStatus.DeactivationPerformedFail);

            RaiseStateChanged(
                new SceneStateChangeEventArgs(
                    (offlineDeactivationStatus == OfflineDeactivationStatus.DeactivationNotPerformedYet), false,
                    (offlineDeactivationStatus != OfflineDeactivationStatus.DeactivationNotPerformedYet)));
        }

        #endregion

        private void browseReceiptFile_Click(object sender, EventArgs e)
        {
            // Cancelling leaves the current path untouched. Only a confirmed choice replaces the
            // box text and re-raises the state, which leaves the status as it was.
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                deactivationReceiptPath.Text = saveFileDialog1.FileName;
                GetState();
            }
        }

        private void deactivateLicense_Click(object sender, EventArgs e)
        {
            // Without the tick, nothing is logged, the service is not called and the status stays
            // as it was.
            if (!checkBoxConfirmOfflineDeactivation.Checked)
            {
                System.Windows.Forms.MessageBox.Show(messageConfirmationThatLicensesToBeDeactivated,
                    string.Empty,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information);

                return;
            }

            try
            {
                _log.InfoFormat("Receipt file is set to : '{0}'", deactivationReceiptPath.Text);

                // If this throws, the status is not set to success, and receiptLink keeps its
                // previous text.
                Wizard.LicServices.GetService<IOfflineManagement>().GetDeactivationReceipts(DeactivatedLicenses, deactivationReceiptPath.Text);

                offlineDeactivationStatus = OfflineDeactivationStatus.DeactivationPerformedSuccess;

                receiptLink.Text = deactivationReceiptPath.Text;
                // This runs inside the try, so if opening the receipt throws, the catch overwrites
                // the success status with failed and the failure panel is shown.
                DisplayReceipt();
            }
            catch (Exception ex)
            {
                _log.Error("Error while offline deactivation", ex);

                offlineDeactivationStatus = OfflineDeactivationStatus.DeactivationPerformedFail;
            }
            // Runs on both outcomes, swapping the entry panel for the success or failure panel and
            // notifying the wizard.
            GetState();
        }

        private void receiptLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayReceipt();
        }

        /// <summary>
        /// Open the receipt file with its associated program
        /// </summary>
        private void DisplayReceipt()
        {
            // receiptLink.Text holds the receipt path only after a successful receipt call; before
            // that, UpdateTexts leaves it empty.
            Process.Start(receiptLink.Text);
        }

        private void linkSupportContact_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens whatever the SupportTicketURL resource holds, since UpdateTexts copied it into
            // the link text.
            Process.Start(supportContactLink.Text);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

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

        /// <summary>
        /// The three panels sit at almost the same position and size, so they overlap. Only the
        /// Visible flags set in the constructor, InitializeScene and GetState decide which one the
        /// user sees.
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

        #endregion
    }
}
