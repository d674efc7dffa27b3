/*
 * Lets the user point at a license file, either through the browse dialog or by typing a path, and
 * loads that file offline. Every path change stores licenseFileName and calls GetState, which
 * raises a state whose second flag is true only when the path names an existing file. GetNextScene
 * reads the file, hands its text to IOfflineManagement.LoadContent, records whether any license
 * was added, and returns an ActivationResultScene built on the same parameters object.
 * InitializeScene fills the header, directions, link span and file filter from resources.
 */
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.UI.Properties;

namespace ValteMex.Licensing.Gen4.UI.ActivationWizardScenes
{
    using ValteMex.Logging;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    // this is scene for offline/manual license activation where the license text
    // is loaded from a local file
    internal class EvalExtension : ActivationSceneBase
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Holds the last path from the dialog or textbox; it is null until one is chosen, and
        /// GetState treats that as no file.
        /// </summary>
        private string licenseFileName;
        /// <summary>
        /// Resolved like the base's Services, falling back to the default source on null; it is
        /// used to fetch IOfflineManagement.
        /// </summary>
        private readonly ILicenseServices licServices;

        public EvalExtension(ActivationParameters activationParameters)
            : this(null, activationParameters)
        {
        }

        public EvalExtension(ILicenseServices services, ActivationParameters activationParameters)
            : base(services, activationParameters)
        {
            this.licServices = services ?? new LicenseServiceSource().Services();
            // ProductName must be set, since the portal link formats it into the URL; the check
            // runs before the controls are built.
            if (string.IsNullOrEmpty(this.activationParameters.ProductName))
            {
                throw new ArgumentNullException(@"this.activationParameters.ProductName");
            }
            InitializeComponent();
            browseButton.Text = Resources.LICFCODE_AK0_17;
            licenseFileLocationLbl.Text = Resources.LICFCODE_AK0_29;
        }

        #region public methods

        /// <summary>
        /// For example, an existing "C:\lic\a.lic" raises (false, true, false), while a half-typed
        /// "C:\li" or an empty box raises all false.
        /// </summary>
        public override void GetState()
        {
            if (!string.IsNullOrEmpty(licenseFileName))
            {
                try
                {
                    if (File.Exists(licenseFileName))
                    {
                        RaiseStateChanged(new SceneStateChangeEventArgs(false, true, false));
                    }
                    else
                    {
                        RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
                    }
                }
                catch (Exception)
                {
                    // invalid path exception - path length, invalid characters in filename
                    RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
                }
            }
            else
            {
                RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
            }
        }

        /// <summary>
        /// Success is true when at least one load result has status Added, so results of Added plus
        /// any other state give true and an empty list gives false. A null path, a missing file or
        /// a LoadContent failure lands in the catch and sets false. ActivationResultErrorMessage is
        /// left as it was.
        /// </summary>
        public override ActivationSceneBase GetNextScene()
        {
            var offline = licServices.GetService<IOfflineManagement>();
            try
            {
                // read in the file contents and attempt to activate the license
                using (StreamReader reader = File.OpenText(licenseFileName))
                {
                    string text = reader.ReadToEnd();
                    var loadLicenseResults = offline.LoadContent(text);
                    activationParameters.Success = loadLicenseResults.Any(x => x.Status == LoadLicenseResult.State.Added);
                }
                return new ActivationResultScene(Services, activationParameters);
            }
            catch (Exception)
            {
                // The license file for the product being managed was not found or could not be loaded.
                // error message will be displayed to the user in the next scene
                activationParameters.Success = false;
                return new ActivationResultScene(Services, activationParameters);
            }
        }

        #endregion

        #region protected methods

        protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
        {
            GetState();
        }

        public override void InitializeScene()
        {
            headerLbl.Text = string.Format(
                SceneResourceManager.GetString("EvalExtend_Header_Format"),
                7
            );
            // The portal name is inserted into step 1 and then searched for, so that only this
            // span becomes the clickable link.
            var linkText = SceneResourceManager.GetString("EvalExtend_ExtensionPortal_FriendlyName");
            step1LnkLbl.Text = string.Format(SceneResourceManager.GetString("EvalExtend_Directions_Step1_Format"), linkText);

            // setup file dialog filters for *.lic files and all files
            openFileDialog1.Filter = $"{Resources.LICMCODE_TM0_1} (*.lic)|*.lic|{Resources.LICMCODE_TM0_2} (*.*)|*.*";
            // For example, the step text "Visit Portal now" with link text "Portal" gives index 6
            // and LinkArea(6, 6). If the format drops the name, the designer's empty LinkArea(0,
            // 0) stays.
            var linkIndex = step1LnkLbl.Text.IndexOf(linkText);
            if (linkIndex != -1)
            {
                step1LnkLbl.LinkArea = new LinkArea(linkIndex, linkText.Length);
            }
            step2Lbl.Text = SceneResourceManager.GetString("EvalExtend_Directions_Step2");

            browseButton.Focus();
        }

        private void step1LnkLbl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The URL resource is formatted with ProductName; a failure to start the browser is
            // logged rather than thrown.
            string url = string.Format(SceneResourceManager.GetString("EvalExtend_ExtensionPortal_URL"), activationParameters.ProductName);
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    Process.Start(url);
                }
                catch (Exception ex)
                {
                    _log.Error("Unable to open portal URL in browser.", ex);
                }
            }
        }

        private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
            // Setting the textbox raises TextChanged only when the text actually changes, which
            // repeats this update. The direct GetState call also covers picking the same file
            // again.
            licenseFileName = licenseFileTextbox.Text = openFileDialog1.FileName;
            GetState();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            // The dialog's result is ignored; a chosen file arrives through
            // openFileDialog1_FileOk.
            openFileDialog1.ShowDialog();
        }

        private void licenseFileTextbox_TextChanged(object sender, EventArgs e)
        {
            // Each keystroke re-evaluates the path, so the raised state follows the typed text as
            // it is edited.
            licenseFileName = licenseFileTextbox.Text;
            GetState();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion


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
