/*
 * Guides the user through an evaluation extension. A link opens the extension portal for the
 * product, and a path typed into the textbox or picked in the file dialog names the license file.
 * Every path change updates licenseFileName and calls GetState, which reports a distinct state
 * only when that file exists. GetNextScene reads the file, passes its text to the offline
 * management service, and records in the shared ActivationParameters whether any license loaded.
 * It then returns an ActivationResultScene built on those same parameters.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using System.Linq;
using ValteMex.Logging;
namespace ValteMex.Licensing.Gen4.UI.ActivationWizardScenes
{
    /// <summary>
    /// Handles eval extension directions, licence upload, and parsing of the license.
    /// </summary>
    internal class EvalExtension : ActivationSceneBase
    {
        /// <summary>
        /// The only use of this logger is recording a failed attempt to open the portal.
        /// </summary>
        private static readonly Log _log = new Log();
        /// <summary>
        /// Both the textbox and the dialog write this path. GetState checks it and GetNextScene
        /// reads it.
        /// </summary>
        private string licenseFileName;
        private readonly ILicenseServices licServices;
        public EvalExtension(ActivationParameters activationParameters) : this(null, activationParameters)
        {
        }
        public EvalExtension(ILicenseServices services, ActivationParameters activationParameters)
            : base(services, activationParameters)
        {
            // This is resolved the same way as the base Services. It supplies the offline
            // management service, while the result scene receives Services.
            this.licServices = services ?? new LicenseServiceSource().Services();

            if (string.IsNullOrEmpty(this.activationParameters.ProductName))
            {
                throw new ArgumentNullException("this.activationParameters.ProductName");
            }

            this.InitializeComponent();

            this.browseButton.Text = Properties.Resources.LICFCODE_AK0_17;
            this.licenseFileLocationLbl.Text = Properties.Resources.LICFCODE_AK0_29;
        }

        /// <summary>
        /// Only an existing file yields (false, true, false). An empty path, a missing file or any
        /// exception yields all-false flags.
        /// </summary>
        public override void GetState()
        {
            // make sure the license file is set and it physically exists
            if (!string.IsNullOrEmpty(this.licenseFileName))
            {
                try
                {
                    if (File.Exists(this.licenseFileName))
                    {
                        this.RaiseStateChanged(new SceneStateChangeEventArgs(false, true, false));
                    }
                    else
                    {
                        this.RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
                    }
                }
                catch (Exception)
                {
                    // silently ignore - too many ways this can fail.
                    this.RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
                }
            }
            else
            {
                this.RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
            }
        }

        public override ActivationSceneBase GetNextScene()
        {
            // This lookup sits outside the try, so a failure here is not turned into a failed
            // result.
            var licenseManagementService = this.licServices.GetService<IOfflineManagement>();

            try
            {
                // A null or missing path throws here. It is caught below and ends as Success =
                // false.
                using (StreamReader reader = File.OpenText(this.licenseFileName))
                {
                    var licenseContent = reader.ReadToEnd();
                    var loadLicenseResultSet = licenseManagementService.LoadContent(licenseContent);

                    // This is true if at least one loaded result reports NoError. An empty result
                    // set gives false.
                    this.activationParameters.Success = loadLicenseResultSet.Any(x => x.Status == LoadLicenseResult.State.NoError);

                }
                return new ActivationResultScene(this.Services, this.activationParameters);

            }

            //this can fail in many ways, we're not too interested in what happens
            catch (Exception)
            {
                // Any failure while reading or loading marks the activation failed, and the user
                // still reaches the result scene.
                this.activationParameters.Success = false;

                return new ActivationResultScene(this.Services, this.activationParameters);
            }
        }

        protected override void SceneControlChangedEventHandler(object sender, System.EventArgs e)
        {
            this.GetState();
        }

        public override void InitializeScene()
        {
            this.headerLbl.Text = string.Format(SceneResourceManager.GetString("EvalExtend_Header_Format"), 7);
            var friendlyName = SceneResourceManager.GetString("EvalExtend_ExtensionPortal_FriendlyName");

            this.step1LnkLbl.Text = string.Format(SceneResourceManager.GetString("EvalExtend_Directions_Step1_Format"), friendlyName);
            // This replaces the designer filter with localized descriptions while keeping the
            // *.lic and *.* patterns.
            this.openFileDialog1.Filter = Properties.Resources.LICMCODE_TM0_1 + " (*.lic)|*.lic|" + Properties.Resources.LICMCODE_TM0_2 + " (*.*)|*.*";
            // Only the first occurrence of the friendly name becomes the link. When it is absent,
            // the designer's empty link area stays.
            var index = this.step1LnkLbl.Text.IndexOf(friendlyName);
            if (index != -1)
            {
                this.step1LnkLbl.LinkArea = new LinkArea(index, friendlyName.Length);
            }
            this.step2Lbl.Text = SceneResourceManager.GetString("EvalExtend_Directions_Step2");
            this.browseButton.Focus();
        }

        private void step1LnkLbl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The product name fills the portal URL format. If the launch fails, the exception is
            // logged and the scene stays as it is.
            var url = string.Format(SceneResourceManager.GetString("EvalExtend_ExtensionPortal_URL"), activationParameters.ProductName);
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception ex)
                {
                    _log.Error("Unable to open portal URL in browser.", ex);
                }
            }
        }

        private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
            // The assignment also sets the textbox. When the text differs, this raises
            // TextChanged, which repeats the same path update and state check.
            this.licenseFileName = this.licenseFileTextbox.Text = openFileDialog1.FileName;
            this.GetState();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            this.openFileDialog1.ShowDialog();
        }

        private void licenseFileTextbox_TextChanged(object sender, EventArgs e)
        {
            // Each edit re-runs GetState, so the file existence check follows every keystroke.
            this.licenseFileName = this.licenseFileTextbox.Text;
            this.GetState();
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
            this.headerLbl = new System.Windows.Forms.Label();
            this.step1LnkLbl = new System.Windows.Forms.LinkLabel();
            this.step2Lbl = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.licenseFileTextbox = new System.Windows.Forms.TextBox();
            this.licenseFileLocationLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // headerLbl
            // 
            this.headerLbl.Location = new System.Drawing.Point(27, 18);
            this.headerLbl.Name = "headerLbl";
            this.headerLbl.Size = new System.Drawing.Size(390, 30);
            this.headerLbl.TabIndex = 0;
            this.headerLbl.Text = "label1";
            // 
            // step1LnkLbl
            // 
            this.step1LnkLbl.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.step1LnkLbl.Location = new System.Drawing.Point(27, 52);
            this.step1LnkLbl.Name = "step1LnkLbl";
            this.step1LnkLbl.Size = new System.Drawing.Size(390, 31);
            this.step1LnkLbl.TabIndex = 1;
            this.step1LnkLbl.Text = "linkLabel1";
            this.step1LnkLbl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.step1LnkLbl_LinkClicked);
            // 
            // step2Lbl
            // 
            this.step2Lbl.Location = new System.Drawing.Point(27, 92);
            this.step2Lbl.Name = "step2Lbl";
            this.step2Lbl.Size = new System.Drawing.Size(390, 43);
            this.step2Lbl.TabIndex = 2;
            this.step2Lbl.Text = "label1";
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(317, 163);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(75, 23);
            this.browseButton.TabIndex = 25;

            this.browseButton.Text = "Browse";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);

            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "swlic";
            this.openFileDialog1.Filter = "License Files (*.lic)|*.lic|All files (*.*)|*.*";
            this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // licenseFileTextbox
            // 
            this.licenseFileTextbox.Location = new System.Drawing.Point(32, 165);
            this.licenseFileTextbox.Name = "licenseFileTextbox";
            this.licenseFileTextbox.Size = new System.Drawing.Size(279, 20);
            this.licenseFileTextbox.TabIndex = 24;
            this.licenseFileTextbox.TextChanged += new System.EventHandler(this.licenseFileTextbox_TextChanged);
            // 
            // licenseFileLocationLbl
            // 
            this.licenseFileLocationLbl.AutoSize = true;
            this.licenseFileLocationLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.licenseFileLocationLbl.Location = new System.Drawing.Point(29, 148);
            this.licenseFileLocationLbl.Name = "licenseFileLocationLbl";
            this.licenseFileLocationLbl.Size = new System.Drawing.Size(103, 13);
            this.licenseFileLocationLbl.TabIndex = 23;
            this.licenseFileLocationLbl.Text = "License file location:";
            // 
            // EvalExtension
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.licenseFileTextbox);
            this.Controls.Add(this.licenseFileLocationLbl);
            this.Controls.Add(this.step2Lbl);
            this.Controls.Add(this.step1LnkLbl);
            this.Controls.Add(this.headerLbl);

            this.Name = "EvalExtension";

            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label headerLbl;
        private System.Windows.Forms.LinkLabel step1LnkLbl;
        private System.Windows.Forms.Label step2Lbl;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.TextBox licenseFileTextbox;
        private System.Windows.Forms.Label licenseFileLocationLbl;
    }
}
