/*
 * Runs the final, online step of the deactivation wizard: it shows a wait message, resets the
 * wizard's selected licenses through the online management service on a thread-pool thread, then
 * returns to the UI thread to list which licenses succeeded and which failed. The call order is
 * InitializeScene, then DeactivateLicensesOnline on the worker, which blocks in
 * DeactivateLicensesOnlineInternal until the reset task's continuation has stored the results,
 * then ShowDeactivationResults and EndOnlineDeactivation through Invoke. The canClose flag,
 * guarded by syncRoot, is the state shared between threads: the wizard's FormClosing handler
 * refuses to close until EndOnlineDeactivation sets it.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

#endregion

namespace ValteMex.Licensing.Gen4.UI.DeactivationWizardScenes
{
    /// <summary>
    /// Wizard scene built around the wizard form passed to the base constructor, which supplies the
    /// licenses to deactivate, the proxy settings and the service locator.
    /// </summary>
    internal class DeactivationOnline : DeactivationSceneBase
    {
        /// <summary>
        /// One logger shared by every instance; it records a failed reset and a failed attempt to
        /// open the support link.
        /// </summary>
        private static readonly Log _log = new Log();

        /// <summary>
        /// Starts false and becomes true only in EndOnlineDeactivation, after the results are on
        /// screen; it is written on the UI thread and read in the closing handler.
        /// </summary>
        private volatile bool canClose;

        private IContainer components;

        public DeactivationOnline(DeactivationWizardForm wizard) : base(wizard)
        {
            InitializeComponent();

            // Subscribed at construction, so from the moment this scene exists the wizard cannot
            // close until deactivation has finished.
            Wizard.FormClosing += Wizard_FormClosing;
        }

        private readonly object syncRoot = new object();

        private void Wizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            lock (this.syncRoot)
            {
                // For example, clicking the window's close button while the reset is still running
                // sets Cancel to true and the wizard stays open.
                e.Cancel = !this.canClose;
            }
        }

        // The wizard's last scene: its Next stays disabled, and no scene follows it.
        public override DeactivationSceneBase GetNextScene() => null;

        public override void InitializeScene()
        {
            base.InitializeScene();

            this.pleaseWaitLabel.Text = SceneResourceManager.GetString("LICFCODE_DAK0_6");
            this.titleLabel.Text = SceneResourceManager.GetString("DeactivationOnline_DeactivationInProgress");

            // Both result panels start hidden so only the wait message shows while the reset runs.
            HideResults();

            // Online
            BeginOnlineDeactivation();
            // The reset runs on a pool thread so this method returns at once and the wizard stays
            // responsive; the state argument is ignored.
            ThreadPool.QueueUserWorkItem(x =>
                                         {
                                             DeactivateLicensesOnline();
                                         });

            // Update wizard buttons and navigation state.
            RaiseStateChanged(new SceneStateChangeEventArgs(backEnabled: false,
                                                            nextEnabled: false,
                                                            isFinal: true));
        }

        private void BeginOnlineDeactivation() { ShowWaitMessage(); }

        /// <summary>
        /// Runs on the UI thread after the results are shown; from here on the closing handler lets
        /// the wizard close.
        /// </summary>
        private void EndOnlineDeactivation()
        {
            HideWaitMessage();

            // now we've done the deactivate online, it can be closed
            lock (this.syncRoot)
            {
                this.canClose = true;
            }
        }

        private void ShowWaitMessage()
        {
            this.waitImageBox.Visible = true;
            this.pleaseWaitLabel.Visible = true;
            this.successPanel.Visible = false;
            this.failedPanel.Visible = false;
        }

        private void HideWaitMessage()
        {
            this.waitImageBox.Visible = false;
            this.pleaseWaitLabel.Visible = false;
        }

        /// <summary>
        /// Runs on the pool thread. Invoke waits for each delegate to finish on the UI thread, so
        /// the results are always drawn before the wait message is hidden and closing is allowed.
        /// </summary>
        private void DeactivateLicensesOnline()
        {
            IEnumerable<OnlineResult> resetResults = DeactivateLicensesOnlineInternal(Wizard.LicensesToDeactivate, Wizard.ProxySettings);

            this.Invoke(new MethodInvoker(() => ShowDeactivationResults(resetResults)));
            this.Invoke(new MethodInvoker(EndOnlineDeactivation));
        }

        private IEnumerable<OnlineResult> DeactivateLicensesOnlineInternal(ILicenseDetail[] licensesToDeactivate, ProxyDetails proxySettings)
        {
            var om = Wizard.LicServices.GetService<IOnlineManagement>();

            // Set only by the continuation below; the loop further down polls it to know when
            // results holds a value.
            bool done = false;
            IEnumerable<OnlineResult> results = null;
            om.ResetLicenses(licensesToDeactivate)
              .ContinueWith(t =>
                            {
                                try
                                {
                                    // Reading Result on a faulted or cancelled task throws, which
                                    // sends control to the catch block.
                                    results = t.Result;
                                }
                                catch (Exception ex)
                                {
                                    _log.Error("Online deactivation did not complete.", ex);
                                    // Builds one result per requested license carrying the
                                    // innermost exception, so the caller still receives an entry
                                    // for every license instead of none.
                                    results = licensesToDeactivate.Select(l => new OnlineResult { License = l, LastError = ex.GetBaseException() }).ToList();
                                }
                                finally
                                {
                                    // Setting the flag in finally ends the polling loop even if
                                    // building the fallback list itself throws.
                                    done = true;
                                }
                            });

            // Checks every 50 ms until the continuation has run, so this method returns only after
            // results has been assigned.
            while (!done)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }

            return results;
        }

        /// <summary>
        /// Splits the results on Success, keeping their order, then replaces the in-progress title
        /// with the results title.
        /// </summary>
        private void ShowDeactivationResults(IEnumerable<OnlineResult> resetResults)
        {
            var successDeactivatedResults = new List<OnlineResult>();
            var failureDeactivatedResults = new List<OnlineResult>();

            foreach (OnlineResult result in resetResults)
            {
                if (result.Success) successDeactivatedResults.Add(result);
                else failureDeactivatedResults.Add(result);
            }
            
            this.titleLabel.Text = SceneResourceManager.GetString("DeactivationOnline_DeactivationResults");

            ShowResultsLicensesList(successDeactivatedResults, failureDeactivatedResults);
        }

        private void ShowResultsLicensesList(List<OnlineResult> successfullyActivatedLicenses, List<OnlineResult> failedActivatedLicenses)
        {
            // With no successes the success panel stays hidden, which also moves the failed panel
            // up to its position.
            if (successfullyActivatedLicenses.Count == 0)
            {
                this.successPanel.Visible = false;
            }
            else
            {
                this.successPanel.Visible = true;
                // A count of exactly 1 picks the singular resource and any other count the plural
                // one; the count is passed as the format argument, so 3 successes use the plural
                // text with 3 filled in.
                if (successfullyActivatedLicenses.Count == 1)
                    this.successHeadingLabel.Text = string.Format(SceneResourceManager.GetString("DeactivationOnline_DeactivatedLicenseLabel"), successfullyActivatedLicenses.Count);
                else
                    this.successHeadingLabel.Text = string.Format(SceneResourceManager.GetString("DeactivationOnline_DeactivatedLicensesLabel"), successfullyActivatedLicenses.Count);

                // Clearing and resetting the bullet and indent settings removes formatting from an
                // earlier run before new lines are inserted.
                this.successfulLicensesRichTextBox.Clear();
                this.successfulLicensesRichTextBox.SelectionBullet = false;
                this.successfulLicensesRichTextBox.SelectionIndent = 0;
                this.successfulLicensesRichTextBox.BulletIndent = 0;
                // Allows 13 pixels per license plus one extra line; for example, 2 licenses give
                // (2 + 1) * 13 = 39 pixels.
                this.successfulLicensesRichTextBox.Height = (successfullyActivatedLicenses.Count + 1) * 13;

                if (successfullyActivatedLicenses.Count > 0)
                {
                    this.successfulLicensesRichTextBox.SelectionBullet = true;
                    this.successfulLicensesRichTextBox.SelectionIndent = 0;
                    this.successfulLicensesRichTextBox.BulletIndent = 15;

                    foreach (OnlineResult successActivatedProduct in successfullyActivatedLicenses)
                    {
                        // Assigning SelectedText inserts at the caret using the current selection
                        // formatting, so each name becomes its own bulleted line.
                        this.successfulLicensesRichTextBox.SelectedText = successActivatedProduct.License.DisplayName + Environment.NewLine;
                    }

                    // Turns bullets off so that text inserted later is not bulleted.
                    this.successfulLicensesRichTextBox.SelectionBullet = false;
                }
            }


            if (failedActivatedLicenses.Count == 0)
            {
                this.failedPanel.Visible = false;
            }
            else
            {
                this.failedPanel.Visible = true;

                // if we are displaying both panels, we want the failed panel directly below the success one
                this.failedPanel.Location = new Point(this.successPanel.Location.X, this.successPanel.Location.Y + (this.successPanel.Visible ? this.successPanel.Height : 0));

                if (failedActivatedLicenses.Count == 1)
                    this.failedHeadingLabel.Text = string.Format(SceneResourceManager.GetString("DeactivationOnline_FailedLicenseLabel"), failedActivatedLicenses.Count);
                else
                    this.failedHeadingLabel.Text = string.Format(SceneResourceManager.GetString("DeactivationOnline_FailedLicensesLabel"), failedActivatedLicenses.Count);

                this.failedLicensesRichTextBox.Clear();
                this.failedLicensesRichTextBox.SelectionBullet = false;
                this.failedLicensesRichTextBox.SelectionIndent = 0;
                this.failedLicensesRichTextBox.BulletIndent = 0;

                if (failedActivatedLicenses.Count > 0)
                {
                    foreach (OnlineResult failedActivatedlicense in failedActivatedLicenses)
                    {
                        // Bullet settings are set again on every pass because they are switched
                        // off after each name so that the error line is not bulleted.
                        this.failedLicensesRichTextBox.SelectionBullet = true;
                        this.failedLicensesRichTextBox.SelectionIndent = 0;
                        this.failedLicensesRichTextBox.BulletIndent = 15;

                        // Builds a bold copy of the current selection font so the license name
                        // stands out from its error text.
                        this.failedLicensesRichTextBox.SelectionFont = new Font(this.failedLicensesRichTextBox.SelectionFont, FontStyle.Bold);
                        this.failedLicensesRichTextBox.SelectedText = failedActivatedlicense.License.DisplayName + Environment.NewLine;
                        this.failedLicensesRichTextBox.SelectionBullet = false;

                        // Now for the failure reason, we wont bullet it
                        this.failedLicensesRichTextBox.SelectionFont = new Font(this.failedLicensesRichTextBox.SelectionFont, FontStyle.Regular);
                        // The error line is written only when an error is present, indented 15
                        // pixels to line up with the bulleted name above it.
                        if (failedActivatedlicense.LastError != null)
                        {
                            this.failedLicensesRichTextBox.SelectionIndent = 15;
                            this.failedLicensesRichTextBox.SelectedText = failedActivatedlicense.LastError.Message + Environment.NewLine;
                        }
                    }
                    // Places the help text below the list at the box's current height; the height
                    // is then recalculated and the text is moved again below.
                    ShowFailureHelpText();

                    // adjust the size so that the support ticket help text fits comfortably in the remaining space.  Note we dont want to get into a resize loop, so we just resize, we wont set size dependent on this panel
                    this.failedLicensesRichTextBox.Height = this.Height - this.successPanel.Location.Y - this.failedHeadingLabel.Height - (this.successPanel.Visible ? this.successPanel.Height : 0) - this.failureHelpText.Height;
                    // Keeps a 10-pixel gap between the resized failure list and the help text.
                    this.failureHelpText.Location = new Point(this.failedLicensesRichTextBox.Location.X, this.failedLicensesRichTextBox.Location.Y + this.failedLicensesRichTextBox.Height + 10);
                }
            }

            // ensure no text is highlighted
            this.successfulLicensesRichTextBox.SelectAll();
            // Selecting all, setting the colour and then collapsing the selection to position 0
            // leaves the caret at the start with nothing highlighted.
            this.successfulLicensesRichTextBox.SelectionColor = Color.Black;
            this.successfulLicensesRichTextBox.Select(0, 0);
            this.successfulLicensesRichTextBox.ReadOnly = true;
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer generated code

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
            this.waitImageBox.Image = global::ValteMex.Licensing.Gen4.UI.Properties.Resources.animated_loading_graphic;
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
            this.successIcon.Image = global::ValteMex.Licensing.Gen4.UI.Properties.Resources.check_16x16;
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
            this.failedIcon.Image = global::ValteMex.Licensing.Gen4.UI.Properties.Resources.stop_noborder_16x16;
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
        /// Its designer location is replaced at runtime whenever failures are shown, so that it
        /// sits directly under the success panel or in its place.
        /// </summary>
        private Panel failedPanel;
        private Panel successPanel;

        /// <summary>
        /// Called before the reset starts so that neither result panel shows until results exist.
        /// </summary>
        private void HideResults()
        {
            this.successPanel.Visible = false;
            this.failedPanel.Visible = false;
        }
        
        /// <summary>
        /// Loads the help text and makes the first case-insensitive occurrence of the support URL
        /// text inside it the clickable area; if either string is empty or the URL text does not
        /// appear, LinkArea is left unchanged. For example, a URL of length 20 found at index 30
        /// gives LinkArea(30, 20).
        /// </summary>
        private void ShowFailureHelpText()
        {
            this.failureHelpText.Text = SceneResourceManager.GetString("DeactivationOnline_FailureHelpText");

            var linkAreaText = SceneResourceManager.GetString("SupportTicketURL");
            if (!string.IsNullOrEmpty(this.failureHelpText.Text) && !string.IsNullOrEmpty(linkAreaText))
            {
                var linkStart = this.failureHelpText.Text.IndexOf(linkAreaText, StringComparison.OrdinalIgnoreCase);
                if (linkStart >= 0)
                {
                    this.failureHelpText.LinkArea = new LinkArea(linkStart, linkAreaText.Length);
                }
            }

            this.failureHelpText.Location = new Point(this.failedLicensesRichTextBox.Location.X, this.failedLicensesRichTextBox.Location.Y + this.failedLicensesRichTextBox.Height + 10);
            this.failureHelpText.Visible = true;
        }

        /// <summary>
        /// Opens the support URL through the shell. An empty URL raises an ArgumentException on
        /// purpose, so it is logged the same way as a launch failure, and no exception leaves the
        /// click handler.
        /// </summary>
        private void SupportTicketUrlClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var ticketURL = SceneResourceManager.GetString("SupportTicketURL");

            try
            {
                if (string.IsNullOrEmpty(ticketURL)) throw new ArgumentException("Support ticket URL is null or empty");

                Process.Start(ticketURL);
            }
            catch (Exception ex)
            {
                _log.Error("Unable to open portal URL in browser.", ex);
            }
        }
    }
}
