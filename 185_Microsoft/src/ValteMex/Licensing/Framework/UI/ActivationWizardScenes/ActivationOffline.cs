/*
 * Drives an offline license activation step: the user copies this machine's activation data to the
 * clipboard, gets a license file on another computer, and then picks that file here. The
 * constructor checks the product parameters, builds the controls and fills their texts;
 * InitializeScene later replaces several of those texts with SceneResourceManager strings and
 * turns the activation URL into a link. Every edit of the file path, whether typed or chosen in
 * the dialog, re-runs GetState. GetState reports whether Next may be used. GetNextScene installs
 * the chosen file and records success or failure in the shared activationParameters before handing
 * it to the result scene.
 */
using System;
using System.ComponentModel;
using System.Data;
using ValteMex.Licensing.Framework.Diagnostic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ValteMex.Licensing.Framework.LARW;
using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework.UI.ActivationWizardScenes
{
    public class ActivationOffline : ActivationSceneBase
    {
        private System.ComponentModel.IContainer components;
        private Label headerLabel;
        /// <summary>
        /// The only LinkLabel here; its clickable range is computed in InitializeScene from where
        /// the activation URL falls in the text.
        /// </summary>
        private LinkLabel step4sub1Label;
        private Label step1Label;
        private Button copyActDataBtn;
        private Label step2Label;
        private Button browseButton;
        /// <summary>
        /// Holds the license file path; GetState checks this text for an existing file and
        /// GetNextScene installs from it.
        /// </summary>
        private TextBox licenseFileTextbox;
        private Label licenseFileLocationLbl;
        private OpenFileDialog openFileDialog1;
        private Label step3Label;
        private Label step4sub2Label;
        private Label labelCaption;
        private Label labelSubCaption;
        private Label labelStep1;
        private Label labelStep2;
        private Label labelStep3;
        private Label labelStep4;
        private Label label4Step;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label step4sub3Label;
        private Label labelStep5;
        private Label step5label;
        private FlowLayoutPanel flowLayoutPanel1;
        private TableLayoutPanel pnlParams;
        private TableLayoutPanel pnlContent;
        private TableLayoutPanel pnlCopyUnique;

        public ActivationOffline(ActivationParameters activationParameters) : base(activationParameters) 
        {
            // Both checks read the parameters the base constructor received and run before any
            // control is created, so a bad argument throws without building the UI.
            if (string.IsNullOrEmpty(this.activationParameters.ProductName))
            {
                throw new ArgumentNullException("activationParameters.ProductName");
            }
            // Only a version of exactly zero is rejected here.
            if (this.activationParameters.LicenseVersion == 0)
            {
                throw new ArgumentOutOfRangeException("activationParameters.LicenseVersion");
            }

            // UpdateTexts writes to controls created by InitializeComponent, so this order must
            // stay.
            InitializeComponent();
            UpdateTexts();
        }

        private void UpdateTexts()
        {
            step4sub1Label.Text = Resources.LICFCODE_AK0_15;
            step1Label.Text = Resources.LICFCODE_AK0_16;
            copyActDataBtn.Text = Resources.ActivationOffline_MachineIDBtn_Label;
            step2Label.Text = Resources.ActivationOffline_Directions_Step2;
            browseButton.Text = Resources.LICFCODE_AK0_17;
            licenseFileLocationLbl.Text = Resources.LICFCODE_AK0_18;
            step3Label.Text = Resources.ActivationOffline_Directions_Step3;
            step4sub2Label.Text = Resources.LICFCODE_AK0_19;
            labelCaption.Text = Resources.ActivationOffline_Caption;
            labelSubCaption.Text = Resources.ActivationOffline_SubCaption;
            label4Step.Text = Resources.ActivationOffline_Directions_Step4;
            label1.Text = Resources.LICFCODE_AK0_20;
            label2.Text = Resources.LICFCODE_AK0_26;
            label3.Text = Resources.LICFCODE_AK0_27;
            step4sub3Label.Text = Resources.ActivationOffline_Directions_Step4_Substep3;
            step5label.Text = Resources.ActivationOffline_Directions_Step5;
            // Builds two description|pattern pairs, with .lic files as the first and default
            // choice and all files as the second; this replaces the filter set in
            // InitializeComponent.
            openFileDialog1.Filter = string.Format("{0} (*.lic)|*.lic|{1} (*.*)|*.*", 
                Resources.LICMCODE_TM0_1, 
                Resources.LICMCODE_TM0_2);
        }

        #region WizardScene implementation
        public override void GetState()
        {
            bool enable = false;

            // An empty path and a path to a missing file both leave enable false.
            if (string.IsNullOrEmpty(licenseFileTextbox.Text))
            {
                enable = false;
            }
            else if (File.Exists(licenseFileTextbox.Text))
            {
                enable = true;
            }

            // Only the second flag differs between the two branches, and it is true just when the
            // file exists.
            if (enable)
            {
                RaiseStateChanged(new SceneStateChangeEventArgs(true, true, false));
            }
            else
            {
                RaiseStateChanged(new SceneStateChangeEventArgs(true, false, false));
            }
        }

        public override ActivationSceneBase GetNextScene()
        {
            try
            {
                // Install runs from the path as typed; the outcome is stored in
                // activationParameters rather than returned, so the result scene reads it from
                // there.
                LicenseInstallationResult result = ActivationCommon.InstallLicenseFromFile(null, licenseFileTextbox.Text, activationParameters);
                if (result == LicenseInstallationResult.Success)
                {
                    activationParameters.ActivationResultValue = ActivationResultValues.Success;
                    activationParameters.ActivationResultErrorMessage = null;
                }
                else
                {
                    // Any non-Success result gets the same generic resource message, unlike the
                    // exception path below, which explains the specific error.
                    activationParameters.ActivationResultValue = ActivationResultValues.Failure;
                    activationParameters.ActivationResultErrorMessage = Resources.LICFCODE_AK0_21;
                }
            }
            catch (Exception exc)
            {
                string logMessage;
                // ExceptionHelper turns the exception into a user message and a separate log
                // message; the user sees only the first, while the log gets the second with the
                // exception.
                string displayMessage = ExceptionHelper.ExplainLicenseInstallationException(exc, out logMessage, false);
                Logger.Log.Error(logMessage, exc);

                activationParameters.ActivationResultValue = ActivationResultValues.Failure;
                activationParameters.ActivationResultErrorMessage = displayMessage;
            }

            // A result scene is returned on success, failure and exception alike, so this step
            // never blocks moving forward.
            return new ActivationResultScene(this.activationParameters);
        }

        public override void InitializeScene()
        {
            // These SceneResourceManager lookups overwrite the texts UpdateTexts set from
            // Resources in the constructor.
            this.labelCaption.Text = SceneResourceManager.GetString("ActivationOffline_Caption");
            this.labelSubCaption.Text = SceneResourceManager.GetString("ActivationOffline_SubCaption");
            this.headerLabel.Text = SceneResourceManager.GetString("ActivationOffline_Header");

            this.step1Label.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step1");
            this.step2Label.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step2");
            this.step3Label.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step3");

            this.label4Step.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step4");

            // Make the activation URL within the text a link.
            string activationUrl = Resources.ActivationOffline_ActivationURL;
            step4sub1Label.Text = string.Format(Resources.ActivationOffline_Directions_Step4_Substep1_format, activationUrl);
            // With a format such as "Browse to {0} and log into the portal.", the URL starts at
            // index 10, giving LinkArea(10, URL length); the search ignores case.
            int indexOfActivisationUrlIfo = step4sub1Label.Text.IndexOf(activationUrl, StringComparison.OrdinalIgnoreCase);

            // If the URL is not found, the LinkArea stays (0, 0) from InitializeComponent and no
            // link is shown.
            if (indexOfActivisationUrlIfo != -1)
            {
                step4sub1Label.LinkArea = new LinkArea(indexOfActivisationUrlIfo, activationUrl.Length);
            }
            
            this.step4sub2Label.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step4_Substep2");
            this.step4sub3Label.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step4_Substep3");
            this.step5label.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step5");

            this.copyActDataBtn.Text = Resources.ActivationOffline_MachineIDBtn_Label;
            browseButton.Focus();
        }

        protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
        {
            this.GetState();
        }
        
        private void copyActDataBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // The activation string is built from the same four parameter values on each
                // click.
                string activationDataXml = ActivationCommon.GetOfflineActivationString(
                    this.activationParameters.ProductName, 
                    this.activationParameters.ProductVersion,
                    this.activationParameters.LicenseVersion,
                    this.activationParameters.ProductRtmDate);

                Clipboard.SetText(activationDataXml);
                MessageBox.Show(Resources.LICFCODE_AK0_23, Resources.LICFCODE_AK0_22, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch
            {
                // Any failure, whether building the string or using the clipboard, ends in this
                // warning box instead of an exception.
                MessageBox.Show(Resources.LICFCODE_AK0_25, Resources.LICFCODE_AK0_24, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion


        protected override void Dispose(bool disposing)
        {
            // The null check allows disposal when no component container was ever created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            // The dialog result is not read here; the path is taken in the FileOk handler, which
            // runs only when the user confirms a file.
            openFileDialog1.ShowDialog();
        }

        private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
            // Setting Text also raises TextChanged, which calls GetState as well.
            licenseFileTextbox.Text = openFileDialog1.FileName;
            this.GetState();
        }

        private void step3Label_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The URL opened here comes from SceneResourceManager, while the link text in
            // InitializeScene is built from Resources.ActivationOffline_ActivationURL.
            string url = SceneResourceManager.GetString("ActivationOffline_ActivationURL");
            try
            {
                if (url != null)
                {
                    System.Diagnostics.Process.Start(url);
                }
            }
            catch (Exception exc)
            {
                // A failure to launch the browser is only logged, and the wizard stays on this
                // step.
                Logger.Log.Error("Unable to open portal URL in browser.", exc);
            }
        }

        private void licenseFileTextbox_TextChanged(object sender, EventArgs e)
        {
            this.GetState();
        }

        /// <summary>
        /// Lays the scene out in pnlContent, a grid of three fixed columns (19, 264 and 107) and
        /// ten rows: step numbers go in column 0, step texts in column 1, and the Browse button in
        /// column 2. Layout stays suspended until every child has been added.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivationOffline));
            this.headerLabel = new Label();
            this.step4sub1Label = new LinkLabel();
            this.step1Label = new Label();
            this.copyActDataBtn = new Button();
            this.step2Label = new Label();
            this.browseButton = new Button();
            this.licenseFileTextbox = new TextBox();
            this.licenseFileLocationLbl = new Label();
            this.openFileDialog1 = new OpenFileDialog();
            this.step3Label = new Label();
            this.step4sub2Label = new Label();
            this.labelCaption = new Label();
            this.labelSubCaption = new Label();
            this.labelStep1 = new Label();
            this.labelStep2 = new Label();
            this.labelStep3 = new Label();
            this.labelStep4 = new Label();
            this.label4Step = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.step4sub3Label = new Label();
            this.labelStep5 = new Label();
            this.step5label = new Label();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.pnlParams = new TableLayoutPanel();
            this.pnlContent = new TableLayoutPanel();
            this.pnlCopyUnique = new TableLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnlParams.SuspendLayout();
            this.pnlContent.SuspendLayout();
            this.pnlCopyUnique.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerLabel
            // 
            this.headerLabel.AutoSize = true;
            this.pnlContent.SetColumnSpan(this.headerLabel, 3);
            this.headerLabel.Location = new Point(3, 23);
            this.headerLabel.MinimumSize = new Size(383, 0);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new Size(384, 39);
            this.headerLabel.TabIndex = 14;
            this.headerLabel.Text = resources.GetString("headerLabel.Text");
            // 
            // step4sub1Label
            // 
            this.step4sub1Label.AutoSize = true;
            this.step4sub1Label.LinkArea = new LinkArea(0, 0);
            this.step4sub1Label.Location = new Point(19, 0);
            this.step4sub1Label.Margin = new Padding(0);
            this.step4sub1Label.Name = "step4sub1Label";
            this.step4sub1Label.Size = new Size(179, 13);
            this.step4sub1Label.TabIndex = 15;
            this.step4sub1Label.Text = "Browse to {0} and log into the portal.";
            this.step4sub1Label.LinkClicked += new LinkLabelLinkClickedEventHandler(this.step3Label_LinkClicked);
            // 
            // step1Label
            // 
            this.step1Label.AutoSize = true;
            this.step1Label.Location = new Point(0, 6);
            this.step1Label.Margin = new Padding(0, 6, 0, 0);
            this.step1Label.Name = "step1Label";
            this.step1Label.Size = new Size(158, 13);
            this.step1Label.TabIndex = 16;
            this.step1Label.Text = "Click ‘Copy Unique Machine ID’";
            // 
            // copyActDataBtn
            // 
            this.copyActDataBtn.Anchor = AnchorStyles.Top;
            this.copyActDataBtn.AutoSize = true;
            this.copyActDataBtn.Location = new Point(214, 1);
            this.copyActDataBtn.Margin = new Padding(0, 1, 7, 1);
            this.copyActDataBtn.MaximumSize = new Size(0, 23);
            this.copyActDataBtn.MinimumSize = new Size(150, 23);
            this.copyActDataBtn.Name = "copyActDataBtn";
            this.copyActDataBtn.Size = new Size(150, 23);
            this.copyActDataBtn.TabIndex = 17;
            this.copyActDataBtn.Text = "Copy Unique Machine ID";
            this.copyActDataBtn.UseVisualStyleBackColor = true;
            this.copyActDataBtn.Click += new EventHandler(this.copyActDataBtn_Click);
            // 
            // step2Label
            // 
            this.step2Label.AutoSize = true;
            this.pnlContent.SetColumnSpan(this.step2Label, 2);
            this.step2Label.Location = new Point(19, 87);
            this.step2Label.Margin = new Padding(0);
            this.step2Label.Name = "step2Label";
            this.step2Label.Size = new Size(256, 13);
            this.step2Label.TabIndex = 18;
            this.step2Label.Text = "Paste the copied data into your text editor document.";
            // 
            // browseButton
            // 
            this.browseButton.Location = new Point(286, 221);
            this.browseButton.Margin = new Padding(3, 3, 7, 3);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new Size(97, 23);
            this.browseButton.TabIndex = 22;
            this.browseButton.Text = "Browse";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            // 
            // licenseFileTextbox
            // 
            this.licenseFileTextbox.Location = new Point(22, 222);
            this.licenseFileTextbox.Margin = new Padding(3, 4, 3, 3);
            this.licenseFileTextbox.Name = "licenseFileTextbox";
            this.licenseFileTextbox.Size = new Size(258, 20);
            this.licenseFileTextbox.TabIndex = 21;
            this.licenseFileTextbox.TextChanged += new EventHandler(this.licenseFileTextbox_TextChanged);
            // 
            // licenseFileLocationLbl
            // 
            this.licenseFileLocationLbl.AutoSize = true;
            this.pnlContent.SetColumnSpan(this.licenseFileLocationLbl, 2);
            this.licenseFileLocationLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.licenseFileLocationLbl.Location = new Point(19, 205);
            this.licenseFileLocationLbl.Margin = new Padding(0);
            this.licenseFileLocationLbl.Name = "licenseFileLocationLbl";
            this.licenseFileLocationLbl.Size = new Size(127, 13);
            this.licenseFileLocationLbl.TabIndex = 20;
            this.licenseFileLocationLbl.Text = "License Key File location:";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "swlic";
            this.openFileDialog1.Filter = "License Files (*.lic)|*.lic|All files (*.*)|*.*";
            this.openFileDialog1.FileOk += new CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // step3Label
            // 
            this.step3Label.AutoSize = true;
            this.pnlContent.SetColumnSpan(this.step3Label, 2);
            this.step3Label.Location = new Point(19, 100);
            this.step3Label.Margin = new Padding(0, 0, 3, 0);
            this.step3Label.Name = "step3Label";
            this.step3Label.Size = new Size(348, 26);
            this.step3Label.TabIndex = 24;
            this.step3Label.Text = "Transfer the document to a computer with internet access. For example, transfer the document to a shared location.";
            // 
            // step4sub2Label
            // 
            this.step4sub2Label.AutoSize = true;
            this.step4sub2Label.Location = new Point(19, 13);
            this.step4sub2Label.Margin = new Padding(0, 0, 0, 1);
            this.step4sub2Label.Name = "step4sub2Label";
            this.step4sub2Label.Size = new Size(306, 13);
            this.step4sub2Label.TabIndex = 25;
            this.step4sub2Label.Text = "Navigate to your product and click ‘Manually Register License’.";
            // 
            // labelCaption
            // 
            this.labelCaption.AutoSize = true;
            this.labelCaption.Font = new Font("Microsoft Sans Serif", 10.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.labelCaption.Location = new Point(0, 0);
            this.labelCaption.Margin = new Padding(0, 0, 3, 0);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new Size(126, 17);
            this.labelCaption.TabIndex = 26;
            this.labelCaption.Text = "Activate product";
            // 
            // labelSubCaption
            // 
            this.labelSubCaption.AutoSize = true;
            this.labelSubCaption.Font = new Font("Microsoft Sans Serif", 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.labelSubCaption.Location = new Point(132, 0);
            this.labelSubCaption.Name = "labelSubCaption";
            this.labelSubCaption.Padding = new Padding(0, 1, 0, 0);
            this.labelSubCaption.Size = new Size(145, 17);
            this.labelSubCaption.TabIndex = 27;
            this.labelSubCaption.Text = "(no internet connection)";
            // 
            // labelStep1
            // 
            this.labelStep1.AutoSize = true;
            this.labelStep1.Location = new Point(0, 68);
            this.labelStep1.Margin = new Padding(0, 6, 0, 0);
            this.labelStep1.Name = "labelStep1";
            this.labelStep1.Size = new Size(16, 13);
            this.labelStep1.TabIndex = 28;
            this.labelStep1.Text = "1.";
            // 
            // labelStep2
            // 
            this.labelStep2.AutoSize = true;
            this.labelStep2.Location = new Point(0, 87);
            this.labelStep2.Margin = new Padding(0);
            this.labelStep2.Name = "labelStep2";
            this.labelStep2.Size = new Size(16, 13);
            this.labelStep2.TabIndex = 29;
            this.labelStep2.Text = "2.";
            // 
            // labelStep3
            // 
            this.labelStep3.AutoSize = true;
            this.labelStep3.Location = new Point(0, 100);
            this.labelStep3.Margin = new Padding(0);
            this.labelStep3.Name = "labelStep3";
            this.labelStep3.Size = new Size(16, 13);
            this.labelStep3.TabIndex = 30;
            this.labelStep3.Text = "3.";
            // 
            // labelStep4
            // 
            this.labelStep4.AutoSize = true;
            this.labelStep4.Location = new Point(0, 126);
            this.labelStep4.Margin = new Padding(0);
            this.labelStep4.Name = "labelStep4";
            this.labelStep4.Size = new Size(16, 13);
            this.labelStep4.TabIndex = 31;
            this.labelStep4.Text = "4.";
            // 
            // label4Step
            // 
            this.label4Step.AutoSize = true;
            this.pnlContent.SetColumnSpan(this.label4Step, 2);
            this.label4Step.Location = new Point(19, 126);
            this.label4Step.Margin = new Padding(0, 0, 3, 0);
            this.label4Step.Name = "label4Step";
            this.label4Step.Size = new Size(186, 13);
            this.label4Step.TabIndex = 32;
            this.label4Step.Text = "On the computer with internet access:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 0);
            this.label1.Margin = new Padding(3, 0, 0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(16, 13);
            this.label1.TabIndex = 33;
            this.label1.Text = "a)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 13);
            this.label2.Margin = new Padding(3, 0, 0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(16, 13);
            this.label2.TabIndex = 34;
            this.label2.Text = "b)";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(3, 27);
            this.label3.Margin = new Padding(3, 0, 0, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(16, 13);
            this.label3.TabIndex = 35;
            this.label3.Text = "c)";
            // 
            // step4sub3Label
            // 
            this.step4sub3Label.AutoSize = true;
            this.step4sub3Label.Location = new Point(19, 27);
            this.step4sub3Label.Margin = new Padding(0);
            this.step4sub3Label.Name = "step4sub3Label";
            this.step4sub3Label.Size = new Size(337, 26);
            this.step4sub3Label.TabIndex = 36;
            this.step4sub3Label.Text = "Provide the Machine ID you transferred in Step 3, and then download your license key file.";
            // 
            // labelStep5
            // 
            this.labelStep5.AutoSize = true;
            this.labelStep5.Location = new Point(0, 192);
            this.labelStep5.Margin = new Padding(0);
            this.labelStep5.Name = "labelStep5";
            this.labelStep5.Size = new Size(16, 13);
            this.labelStep5.TabIndex = 37;
            this.labelStep5.Text = "5.";
            // 
            // step5label
            // 
            this.step5label.AutoSize = true;
            this.pnlContent.SetColumnSpan(this.step5label, 2);
            this.step5label.Location = new Point(19, 192);
            this.step5label.Margin = new Padding(0, 0, 3, 0);
            this.step5label.Name = "step5label";
            this.step5label.Size = new Size(268, 13);
            this.step5label.TabIndex = 38;
            this.step5label.Text = "Browse to the license key file location, then click 'Next'.";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.flowLayoutPanel1.AutoSize = true;
            this.pnlContent.SetColumnSpan(this.flowLayoutPanel1, 3);
            this.flowLayoutPanel1.Controls.Add(this.labelCaption);
            this.flowLayoutPanel1.Controls.Add(this.labelSubCaption);
            this.flowLayoutPanel1.Location = new Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(384, 17);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // pnlParams
            // 
            this.pnlParams.AutoSize = true;
            this.pnlParams.ColumnCount = 2;
            this.pnlContent.SetColumnSpan(this.pnlParams, 2);
            this.pnlParams.ColumnStyles.Add(new ColumnStyle());
            this.pnlParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.pnlParams.Controls.Add(this.label1, 0, 0);
            this.pnlParams.Controls.Add(this.step4sub1Label, 1, 0);
            this.pnlParams.Controls.Add(this.label2, 0, 1);
            this.pnlParams.Controls.Add(this.label3, 0, 2);
            this.pnlParams.Controls.Add(this.step4sub3Label, 1, 2);
            this.pnlParams.Controls.Add(this.step4sub2Label, 1, 1);
            this.pnlParams.Location = new Point(19, 139);
            this.pnlParams.Margin = new Padding(0);
            this.pnlParams.Name = "pnlParams";
            this.pnlParams.RowCount = 3;
            this.pnlParams.RowStyles.Add(new RowStyle());
            this.pnlParams.RowStyles.Add(new RowStyle());
            this.pnlParams.RowStyles.Add(new RowStyle());
            this.pnlParams.Size = new Size(371, 53);
            this.pnlParams.TabIndex = 40;
            // 
            // pnlContent
            // 
            this.pnlContent.ColumnCount = 3;
            this.pnlContent.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 19F));
            this.pnlContent.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 264F));
            this.pnlContent.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 107F));
            this.pnlContent.Controls.Add(this.pnlCopyUnique, 1, 2);
            this.pnlContent.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlContent.Controls.Add(this.licenseFileTextbox, 1, 9);
            this.pnlContent.Controls.Add(this.browseButton, 2, 9);
            this.pnlContent.Controls.Add(this.step2Label, 1, 3);
            this.pnlContent.Controls.Add(this.pnlParams, 1, 6);
            this.pnlContent.Controls.Add(this.step5label, 1, 7);
            this.pnlContent.Controls.Add(this.licenseFileLocationLbl, 1, 8);
            this.pnlContent.Controls.Add(this.headerLabel, 0, 1);
            this.pnlContent.Controls.Add(this.labelStep5, 0, 7);
            this.pnlContent.Controls.Add(this.labelStep1, 0, 2);
            this.pnlContent.Controls.Add(this.label4Step, 1, 5);
            this.pnlContent.Controls.Add(this.labelStep2, 0, 3);
            this.pnlContent.Controls.Add(this.labelStep4, 0, 5);
            this.pnlContent.Controls.Add(this.labelStep3, 0, 4);
            this.pnlContent.Controls.Add(this.step3Label, 1, 4);
            this.pnlContent.Location = new Point(21, 15);
            this.pnlContent.Margin = new Padding(3, 0, 3, 3);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.RowCount = 10;
            this.pnlContent.RowStyles.Add(new RowStyle());
            this.pnlContent.RowStyles.Add(new RowStyle());
            this.pnlContent.RowStyles.Add(new RowStyle());
            this.pnlContent.RowStyles.Add(new RowStyle());
            this.pnlContent.RowStyles.Add(new RowStyle());
            this.pnlContent.RowStyles.Add(new RowStyle());
            this.pnlContent.RowStyles.Add(new RowStyle());
            this.pnlContent.RowStyles.Add(new RowStyle());
            this.pnlContent.RowStyles.Add(new RowStyle());
            this.pnlContent.RowStyles.Add(new RowStyle());
            this.pnlContent.Size = new Size(390, 317);
            this.pnlContent.TabIndex = 41;
            // 
            // pnlCopyUnique
            // 
            this.pnlCopyUnique.ColumnCount = 2;
            this.pnlContent.SetColumnSpan(this.pnlCopyUnique, 2);
            this.pnlCopyUnique.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.pnlCopyUnique.ColumnStyles.Add(new ColumnStyle());
            this.pnlCopyUnique.Controls.Add(this.step1Label, 0, 0);
            this.pnlCopyUnique.Controls.Add(this.copyActDataBtn, 1, 0);
            this.pnlCopyUnique.Location = new Point(19, 62);
            this.pnlCopyUnique.Margin = new Padding(0);
            this.pnlCopyUnique.MaximumSize = new Size(386, 0);
            this.pnlCopyUnique.MinimumSize = new Size(366, 25);
            this.pnlCopyUnique.Name = "pnlCopyUnique";
            this.pnlCopyUnique.RowCount = 1;
            this.pnlCopyUnique.RowStyles.Add(new RowStyle());
            this.pnlCopyUnique.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.pnlCopyUnique.Size = new Size(371, 25);
            this.pnlCopyUnique.TabIndex = 42;
            // 
            // ActivationOffline
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlContent);
            this.Name = "ActivationOffline";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.pnlParams.ResumeLayout(false);
            this.pnlParams.PerformLayout();
            this.pnlContent.ResumeLayout(false);
            this.pnlContent.PerformLayout();
            this.pnlCopyUnique.ResumeLayout(false);
            this.pnlCopyUnique.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
