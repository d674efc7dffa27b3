/*
 * Runs the deactivation wizard's online step. When the scene is initialized it shows a wait
 * animation, passes the wizard's licenses and proxy settings to the license manager on a
 * thread-pool thread, then marshals back to the UI thread to show which licenses were deactivated
 * and which failed. A shared canClose flag, guarded by syncRoot, makes the wizard's FormClosing
 * handler cancel every close request until the results are on screen. Results go into two panels
 * of bulleted rich-text lists. The failed panel is moved under the success panel and gains a help
 * text whose URL portion becomes a clickable link.
 */
namespace ValteMex.Licensing.Framework.UI.DeactivationWizardScenes
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    using Diagnostic;
    using Properties;

    /// <summary>
    /// The class representing online deactivation scene
    /// </summary>
    public class DeactivationOnline : DeactivationSceneBase
    {
        /// <summary>
        /// Starts false and is set true only by EndOnlineDeactivation; while false, the wizard form
        /// refuses to close.
        /// </summary>
        private volatile bool canClose;
        /// <summary>
        /// Guards both the write of canClose on the UI thread and its read in the FormClosing
        /// handler.
        /// </summary>
        private readonly object syncRoot = new object();
        private IContainer components;
        private PictureBox waitImageBox;
        private Label pleaseWaitLabel;
        private RichTextBox successfulLicensesRichTextBox;
        private LinkLabel failureHelpText;
        private Label titleLabel;
        private RichTextBox failedLicensesRichTextBox;
        private PictureBox successIcon;
        private Label successHeadingLabel;
        private PictureBox failedIcon;
        private Label failedHeadingLabel;
        /// <summary>
        /// Both result panels are AutoSize containers; at runtime the failed panel is placed
        /// directly under the success panel, or in its place when the success panel is hidden.
        /// </summary>
        private Panel failedPanel;
        private Panel successPanel;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeactivationOnline"/> class.
        /// </summary>
        /// <param name="wizard">The wizard.</param>
        public DeactivationOnline(DeactivationWizardForm wizard)
            : base(wizard)
        {
            this.InitializeComponent();
            // Hooks the wizard's closing event so the whole wizard, not just this scene, stays
            // open while deactivation is running.
            this.Wizard.FormClosing += this.Wizard_FormClosing;
        }

        private void Wizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            lock (this.syncRoot)
            {
                // Setting Cancel while canClose is false turns a close request during
                // deactivation, such as clicking the window's close button, into a no-op.
                e.Cancel = !this.canClose;
            }
        }

        // The wizard's last scene: its Next stays disabled, and no scene follows it.
        public override DeactivationSceneBase GetNextScene()
        {
            return null;
        }

        /// <summary>
        /// Initializes the scene.
        /// </summary>
        public override void InitializeScene()
        {
            // The base setup runs first, then this scene's texts and layout are applied over it.
            base.InitializeScene();

            // initializes controls' texts
            this.pleaseWaitLabel.Text = SceneResourceManager.GetString("LICFCODE_DAK0_6");
            this.titleLabel.Text = SceneResourceManager.GetString("DeactivationOnline_DeactivationInProgress");

            // hides results' panels
            this.HideResults();

            // starts the online deactivation
            this.BeginOnlineDeactivation();

            // executes actual deactivating in background
            ThreadPool.QueueUserWorkItem(x => { this.DeactivateLicensesOnline(); });

            // after the scene loaded, it's not allowed to go back/next
            this.RaiseStateChanged(new SceneStateChangeEventArgs(false, false, true));
        }

        /// <summary>
        /// Marks the beginning of online deactivation process.
        /// </summary>
        private void BeginOnlineDeactivation()
        {
            this.ShowWaitMessage();
        }

        /// <summary>
        /// Marks the end of online deactivation process.
        /// </summary>
        private void EndOnlineDeactivation()
        {
            // Runs on the UI thread through Invoke, after the results are drawn, so the user can
            // close the wizard only once they are visible.
            this.HideWaitMessage();
            lock (this.syncRoot)
            {
                this.canClose = true;
            }
        }

        /// <summary>
        /// Displays the waiting message
        /// </summary>
        private void ShowWaitMessage()
        {
            // The result panels are hidden too, so no earlier result shows beside the wait
            // animation.
            this.waitImageBox.Visible = true;
            this.pleaseWaitLabel.Visible = true;
            this.successPanel.Visible = false;
            this.failedPanel.Visible = false;
        }

        /// <summary>
        /// Hides the waiting message
        /// </summary>
        private void HideWaitMessage()
        {
            this.waitImageBox.Visible = false;
            this.pleaseWaitLabel.Visible = false;
        }

        /// <summary>
        /// Performs online deactivation of licenses stored in <see cref="DeactivationWizardForm.LicensesToDeactivate"/>.
        /// Once completed, the results are displayed in UI.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "incorrect error report"), 
         SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "resetResults")]
        private void DeactivateLicensesOnline()
        {
            // Runs on the thread-pool thread; the controls are touched only through Invoke below.
            var resetResults = this.DeactivateLicensesOnlineInternal(this.Wizard.LicensesToDeactivate, this.Wizard.ProxySettings);

            // displays results
            this.Invoke(new MethodInvoker(() => { this.ShowDeactivationResults(resetResults); }));

            // marks the online deactivation as completed
            this.Invoke(new MethodInvoker(this.EndOnlineDeactivation));
        }

        /// <summary>
        /// Performs online deactivation of the licenses passed as a parameter.
        /// </summary>
        /// <param name="licensesToDeactivate">The licenses to deactivate.</param>
        /// <param name="proxySettings">Proxy settings</param>
        /// <returns>The results of online deactivation</returns>
        [ExcludeFromCodeCoverage]
        private IEnumerable<OnlineLicenseResetResult> DeactivateLicensesOnlineInternal(IProductLicense[] licensesToDeactivate, HttpProxyDetails proxySettings)
        {
            var licenseManager = Framework.LicenseManager.GetInstanceInternal();

            // The returned sequence is passed through unchanged and enumerated once, in
            // ShowDeactivationResults.
            return licenseManager.ResetLicenses(licensesToDeactivate, proxySettings);
        }

        private void ShowDeactivationResults(IEnumerable<OnlineLicenseResetResult> resetResults)
        {
            // Precondition: the result sequence may be empty but not null.
            Contract.Requires(resetResults != null);

            var successfullyDeactivatedLicenses = new List<OnlineLicenseResetResult>();
            var failedDeactivatedLicenses = new List<OnlineLicenseResetResult>();

            // Any status other than Successful counts as a failure, so one successful and two
            // unsuccessful results give lists of one and two.
            foreach (var deactivationResult in resetResults)
            {
                if (deactivationResult.Result == OnlineLicenseResetResult.ResetResult.Successful)
                {
                    successfullyDeactivatedLicenses.Add(deactivationResult);
                }
                else 
                {
                    failedDeactivatedLicenses.Add(deactivationResult);
                }
            }
            
            // assembles and displays text indicating the final result of the deactivation attempt
            this.titleLabel.Text = SceneResourceManager.GetString("DeactivationOnline_DeactivationResults");

            this.ShowResultsLicensesList(successfullyDeactivatedLicenses, failedDeactivatedLicenses);
        }

        private void ShowResultsLicensesList(List<OnlineLicenseResetResult> successfullyDeactivatedLicenses, List<OnlineLicenseResetResult> failedDeactivatedLicenses)
        {
            // SUCCESS
            if (successfullyDeactivatedLicenses.Count == 0)
            {
                // With no successes the panel is hidden, which also lets the failed panel move up
                // into its place.
                this.successPanel.Visible = false;
            }
            else
            {
                this.successPanel.Visible = true;
                // The singular or plural resource key is chosen by count; the count is passed as
                // the first format argument either way.
                if (successfullyDeactivatedLicenses.Count == 1)
                {
                    this.successHeadingLabel.Text = string.Format(SceneResourceManager.GetString("DeactivationOnline_DeactivatedLicenseLabel"), successfullyDeactivatedLicenses.Count);
                }
                else
                {
                    this.successHeadingLabel.Text = string.Format(SceneResourceManager.GetString("DeactivationOnline_DeactivatedLicensesLabel"), successfullyDeactivatedLicenses.Count);
                }
                // Clearing and resetting bullet and indent keeps settings from an earlier display
                // from carrying into the new list.
                this.successfulLicensesRichTextBox.Clear();
                this.successfulLicensesRichTextBox.SelectionBullet = false;
                this.successfulLicensesRichTextBox.SelectionIndent = 0;
                this.successfulLicensesRichTextBox.BulletIndent = 0;
                // Sizes the box for one 13-pixel row per license plus one; three licenses give (3
                // + 1) * 13 = 52.
                this.successfulLicensesRichTextBox.Height = (successfullyDeactivatedLicenses.Count + 1) * 13;
                if (successfullyDeactivatedLicenses.Count > 0)
                {
                    // Bullet and indent settings apply to text inserted through SelectedText, so
                    // each name appended in the loop becomes a bulleted line.
                    successfulLicensesRichTextBox.SelectionBullet = true;
                    successfulLicensesRichTextBox.SelectionIndent = 0;
                    successfulLicensesRichTextBox.BulletIndent = 15;
                    foreach (var successfullyDeactivatedLicense in successfullyDeactivatedLicenses)
                    {
                        successfulLicensesRichTextBox.SelectedText = successfullyDeactivatedLicense.License.DisplayName + Environment.NewLine;
                    }
                    // Turns bullets off after the last name so later text at the caret is not
                    // bulleted.
                    successfulLicensesRichTextBox.SelectionBullet = false;
                }
            }

            // FAILED
            if (failedDeactivatedLicenses.Count == 0)
            {
                this.failedPanel.Visible = false;
            }
            else
            {
                this.failedPanel.Visible = true;
                // With the designer's success panel at (28, 61) and height 74, the failed panel
                // goes to (28, 135); with the success panel hidden it goes to (28, 61).
                this.failedPanel.Location = new Point(this.successPanel.Location.X, this.successPanel.Location.Y + (this.successPanel.Visible ? this.successPanel.Height : 0));
                if (failedDeactivatedLicenses.Count == 1)
                {
                    this.failedHeadingLabel.Text = string.Format(SceneResourceManager.GetString("DeactivationOnline_FailedLicenseLabel"), failedDeactivatedLicenses.Count);
                }
                else
                {
                    this.failedHeadingLabel.Text = string.Format(SceneResourceManager.GetString("DeactivationOnline_FailedLicensesLabel"), failedDeactivatedLicenses.Count);
                }
                this.failedLicensesRichTextBox.Clear();
                this.failedLicensesRichTextBox.SelectionBullet = false;
                this.failedLicensesRichTextBox.SelectionIndent = 0;
                this.failedLicensesRichTextBox.BulletIndent = 0;
                if (failedDeactivatedLicenses.Count > 0)
                {
                    foreach (var failedDeactivatedLicense in failedDeactivatedLicenses)
                    {
                        failedLicensesRichTextBox.SelectionBullet = true;
                        failedLicensesRichTextBox.SelectionIndent = 0;
                        failedLicensesRichTextBox.BulletIndent = 15;
                        // Each failed license name is set in bold, and the font is switched back
                        // to regular after the name is inserted.
                        failedLicensesRichTextBox.SelectionFont = new Font(failedLicensesRichTextBox.SelectionFont, FontStyle.Bold);
                        this.failedLicensesRichTextBox.SelectedText = failedDeactivatedLicense.License.DisplayName + Environment.NewLine;
                        failedLicensesRichTextBox.SelectionBullet = false;
                        failedLicensesRichTextBox.SelectionFont = new Font(failedLicensesRichTextBox.SelectionFont, FontStyle.Regular);

                        // A non-empty message is inserted after the name, without a bullet and
                        // indented 15, so it reads as a detail line under that license.
                        if (!string.IsNullOrEmpty(failedDeactivatedLicense.Message))
                        {
                            failedLicensesRichTextBox.SelectionIndent = 15;
                            this.failedLicensesRichTextBox.SelectedText = failedDeactivatedLicense.Message + Environment.NewLine;
                        }
                    }

                    // The help text is set up before the height calculation because its height is
                    // subtracted from the space left for the list.
                    this.ShowFailureHelpText();
                    // The list gets the remaining scene height; for example, a scene 400 high with
                    // no successes, the designer's heading height of 13 and help text height of 71
                    // gives 400 - 61 - 13 - 0 - 71 = 255.
                    this.failedLicensesRichTextBox.Height = this.Height - this.successPanel.Location.Y - this.failedHeadingLabel.Height - (this.successPanel.Visible ? this.successPanel.Height : 0) - this.failureHelpText.Height;
                    // ShowFailureHelpText placed the help text using the old list height, so it is
                    // moved again to 10 pixels under the resized list.
                    this.failureHelpText.Location = new Point(this.failedLicensesRichTextBox.Location.X, this.failedLicensesRichTextBox.Location.Y + this.failedLicensesRichTextBox.Height + 10);

                }
            }

            // Selecting all text, colouring it black and collapsing the selection to position 0
            // recolours the success list without leaving text highlighted.
            this.successfulLicensesRichTextBox.SelectAll();
            this.successfulLicensesRichTextBox.SelectionColor = Color.Black;
            this.successfulLicensesRichTextBox.Select(0, 0);
            this.successfulLicensesRichTextBox.ReadOnly = true;
        }

        /// <summary>
        /// Hides both result panels so only the wait message shows until results arrive.
        /// </summary>
        private void HideResults()
        {
            this.successPanel.Visible = false;
            this.failedPanel.Visible = false;
        }

        /// <summary>
        /// Loads the help text and turns the first case-insensitive occurrence of the URL resource
        /// within it into the link; if the URL is empty or not found, the LinkArea is left
        /// unchanged.
        /// </summary>
        private void ShowFailureHelpText()
        {
            this.failureHelpText.Text = SceneResourceManager.GetString("DeactivationOnline_FailureHelpText");

            // assigns a url to the part of the text which is the support ticket url
            var url = SceneResourceManager.GetString("SupportTicketURL");
            if (!string.IsNullOrEmpty(this.failureHelpText.Text) && !string.IsNullOrEmpty(url))
            {
                var textStartIndex = this.failureHelpText.Text.IndexOf(url, StringComparison.OrdinalIgnoreCase);
                if (textStartIndex >= 0)
                {
                    this.failureHelpText.LinkArea = new LinkArea(textStartIndex, url.Length);
                }
            }

            this.failureHelpText.Location = new Point(this.failedLicensesRichTextBox.Location.X, this.failedLicensesRichTextBox.Location.Y + this.failedLicensesRichTextBox.Height + 10);
            this.failureHelpText.Visible = true;
        }

        /// <summary>
        /// Opens the URL resource directly, whatever part of the label was clicked, through
        /// Process.Start.
        /// </summary>
        private void SupportTicketUrlClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var url = SceneResourceManager.GetString("SupportTicketURL");

            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    // Throwing inside the try sends an empty URL down the same logging path as a
                    // failed start.
                    throw new ArgumentException("Support ticket URL is null or empty");
                }

                System.Diagnostics.Process.Start(url);
            }
            catch (Exception exception)
            {
                // Errors are logged and not rethrown, so a failed link click leaves the wizard
                // running.
                Logger.Log.Error("Unable to open portal URL in browser.", exception);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0#")]
        protected override void Dispose(bool disposing)
        {
            // Disposes the component container only during an explicit dispose, then lets the base
            // class release the controls.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.waitImageBox = new System.Windows.Forms.PictureBox();
            this.pleaseWaitLabel = new System.Windows.Forms.Label();
            this.successfulLicensesRichTextBox = new System.Windows.Forms.RichTextBox();
            this.failureHelpText = new System.Windows.Forms.LinkLabel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.failedLicensesRichTextBox = new System.Windows.Forms.RichTextBox();
            this.successIcon = new System.Windows.Forms.PictureBox();
            this.successHeadingLabel = new System.Windows.Forms.Label();
            this.failedIcon = new System.Windows.Forms.PictureBox();
            this.failedHeadingLabel = new System.Windows.Forms.Label();
            this.failedPanel = new System.Windows.Forms.Panel();
            this.successPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.waitImageBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.successIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.failedIcon)).BeginInit();
            this.failedPanel.SuspendLayout();
            this.successPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // waitImageBox
            // 
            this.waitImageBox.BackColor = System.Drawing.Color.Transparent;
            this.waitImageBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.waitImageBox.Image = global::ValteMex.Licensing.Framework.Properties.Resources.animated_loading_graphic;
            this.waitImageBox.Location = new System.Drawing.Point(63, 124);
            this.waitImageBox.Name = "waitImageBox";
            this.waitImageBox.Size = new System.Drawing.Size(45, 45);
            this.waitImageBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.waitImageBox.TabIndex = 24;
            this.waitImageBox.TabStop = false;
            this.waitImageBox.Visible = false;
            this.waitImageBox.WaitOnLoad = true;
            // 
            // pleaseWaitLabel
            // 
            this.pleaseWaitLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pleaseWaitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.pleaseWaitLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pleaseWaitLabel.Location = new System.Drawing.Point(118, 124);
            this.pleaseWaitLabel.Name = "pleaseWaitLabel";
            this.pleaseWaitLabel.Size = new System.Drawing.Size(294, 45);
            this.pleaseWaitLabel.TabIndex = 25;
            this.pleaseWaitLabel.Text = "Please wait while we deactivate your license.";
            this.pleaseWaitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pleaseWaitLabel.Visible = false;
            // 
            // successfulLicensesRichTextBox
            // 
            this.successfulLicensesRichTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.successfulLicensesRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.successfulLicensesRichTextBox.Location = new System.Drawing.Point(0, 22);
            this.successfulLicensesRichTextBox.Name = "successfulLicensesRichTextBox";
            this.successfulLicensesRichTextBox.Size = new System.Drawing.Size(379, 49);
            this.successfulLicensesRichTextBox.TabIndex = 26;
            this.successfulLicensesRichTextBox.Text = "";
            // 
            // failureHelpText
            // 
            this.failureHelpText.Location = new System.Drawing.Point(3, 91);
            this.failureHelpText.Name = "failureHelpText";
            this.failureHelpText.Size = new System.Drawing.Size(369, 71);
            this.failureHelpText.TabIndex = 28;
            this.failureHelpText.TabStop = true;
            this.failureHelpText.Text = "linkLabel1";
            this.failureHelpText.Visible = false;
            this.failureHelpText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SupportTicketUrlClicked);
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.titleLabel.Location = new System.Drawing.Point(24, 32);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(388, 20);
            this.titleLabel.TabIndex = 29;
            this.titleLabel.Text = "label1";
            // 
            // failedLicensesRichTextBox
            // 
            this.failedLicensesRichTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.failedLicensesRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.failedLicensesRichTextBox.Location = new System.Drawing.Point(0, 22);
            this.failedLicensesRichTextBox.Name = "failedLicensesRichTextBox";
            this.failedLicensesRichTextBox.Size = new System.Drawing.Size(379, 54);
            this.failedLicensesRichTextBox.TabIndex = 26;
            this.failedLicensesRichTextBox.Text = "";
            // 
            // successIcon
            // 
            this.successIcon.Image = global::ValteMex.Licensing.Framework.Properties.Resources.check_16x16;
            this.successIcon.Location = new System.Drawing.Point(0, 0);
            this.successIcon.Name = "successIcon";
            this.successIcon.Size = new System.Drawing.Size(16, 16);
            this.successIcon.TabIndex = 30;
            this.successIcon.TabStop = false;
            // 
            // successHeadingLabel
            // 
            this.successHeadingLabel.AutoSize = true;
            this.successHeadingLabel.Location = new System.Drawing.Point(22, 1);
            this.successHeadingLabel.Name = "successHeadingLabel";
            this.successHeadingLabel.Size = new System.Drawing.Size(35, 13);
            this.successHeadingLabel.TabIndex = 31;
            this.successHeadingLabel.Text = "label1";
            // 
            // failedIcon
            // 
            this.failedIcon.Image = global::ValteMex.Licensing.Framework.Properties.Resources.stop_noborder_16x16;
            this.failedIcon.Location = new System.Drawing.Point(0, 0);
            this.failedIcon.Name = "failedIcon";
            this.failedIcon.Size = new System.Drawing.Size(16, 16);
            this.failedIcon.TabIndex = 30;
            this.failedIcon.TabStop = false;
            // 
            // failedHeadingLabel
            // 
            this.failedHeadingLabel.AutoSize = true;
            this.failedHeadingLabel.Location = new System.Drawing.Point(22, 1);
            this.failedHeadingLabel.Name = "failedHeadingLabel";
            this.failedHeadingLabel.Size = new System.Drawing.Size(35, 13);
            this.failedHeadingLabel.TabIndex = 31;
            this.failedHeadingLabel.Text = "label1";
            // 
            // failedPanel
            // 
            this.failedPanel.AutoSize = true;
            this.failedPanel.Controls.Add(this.failedIcon);
            this.failedPanel.Controls.Add(this.failedHeadingLabel);
            this.failedPanel.Controls.Add(this.failureHelpText);
            this.failedPanel.Controls.Add(this.failedLicensesRichTextBox);
            this.failedPanel.Location = new System.Drawing.Point(28, 141);
            this.failedPanel.Name = "failedPanel";
            this.failedPanel.Size = new System.Drawing.Size(382, 162);
            this.failedPanel.TabIndex = 32;
            // 
            // successPanel
            // 
            this.successPanel.AutoSize = true;
            this.successPanel.Controls.Add(this.successIcon);
            this.successPanel.Controls.Add(this.successHeadingLabel);
            this.successPanel.Controls.Add(this.successfulLicensesRichTextBox);
            this.successPanel.Location = new System.Drawing.Point(28, 61);
            this.successPanel.Name = "successPanel";
            this.successPanel.Size = new System.Drawing.Size(382, 74);
            this.successPanel.TabIndex = 33;
            // 
            // DeactivationOnline
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.successPanel);
            this.Controls.Add(this.waitImageBox);
            this.Controls.Add(this.pleaseWaitLabel);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.failedPanel);
            this.Name = "DeactivationOnline";
            ((System.ComponentModel.ISupportInitialize)(this.waitImageBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.successIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.failedIcon)).EndInit();
            this.failedPanel.ResumeLayout(false);
            this.failedPanel.PerformLayout();
            this.successPanel.ResumeLayout(false);
            this.successPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
