/*
 * Runs the product activation dialog, whose pages are ActivationSceneBase controls shown one at a
 * time in scenePanel. The public constructor validates ActivationParameters and loads a product
 * sidebar image. The Load handler then calls Initialize, which claims a per-product named mutex,
 * tests the license store, reads the proxy settings into a static property and shows the entry
 * scene. Next asks the current scene for its successor and hands it the user parameters, Back
 * rewinds a history list, and each scene's StateChanged event drives the buttons.
 * SaveProxySettings is static and works on the static ProxySettings with whatever services it is
 * given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Properties;
using ValteMex.Licensing.Gen4.UI.ActivationWizardScenes;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.UI
{
    internal class wizardForm : Form
    {
        private static readonly Log _log = new Log();
        private readonly ILicenseServices licServices;

        /// <summary>
        /// History of displayed scenes in display order; DisplayScene appends to it, so its last
        /// entry is the scene currently shown.
        /// </summary>
        private readonly List<ActivationSceneBase> sceneList = new List<ActivationSceneBase>();
        /// <summary>
        /// Static, so every wizardForm instance shares one value; it is null after a failed read,
        /// which makes SaveProxySettings do nothing.
        /// </summary>
        internal static ProxyDetails ProxySettings { get; set; }
        private readonly ActivationParameters activationParams;

        /// <summary>
        /// Tracks which label closeButton currently shows, so OnSceneStateChanged only rewrites the
        /// text when IsFinal flips.
        /// </summary>
        private CloseButtonModes closeButtonMode;
        private Mutex instanceMutex;
        private ActivationSceneBase currentScene;

        private IContainer components = null;
        private PictureBox pictureBox1;
        private Button backButton;
        private Panel panel1;
        private Button nextButton;
        private Button closeButton;
        private Panel scenePanel;
        private FlowLayoutPanel flowPanel;

        private enum CloseButtonModes
        {
            Cancel = 0,
            Finish = 1
        }

        /// <summary>
        /// Only reachable through the public constructor; null services fall back to the default
        /// LicenseServiceSource.
        /// </summary>
        private wizardForm(ILicenseServices services)
        {
            this.licServices = services ?? (new LicenseServiceSource().Services());
            InitializeComponent();
            UpdateTexts();
        }

        /// <summary>
        /// These checks run after the chained constructor has already built the controls; a
        /// LicenseVersion of 0 is rejected.
        /// </summary>
        public wizardForm(ILicenseServices services, ActivationParameters activationParams)
            : this(services)
        {
            this.activationParams = activationParams;
            if(activationParams == null)
            {
                throw new ArgumentNullException("activationParams");
            }

            if(activationParams.ProductName == null)
            {
                throw new ArgumentNullException("ProductName");
            }

            if(activationParams.LicenseVersion == 0)
            {
                throw new ArgumentOutOfRangeException("LicenseVersion");
            }

            try
            {
                // A null product resource manager falls back to the default one; any exception
                // leaves the designer's sidebar image.
                var resources = ProductMetaDataHelper.GetProductResourceManager(activationParams.ProductName, activationParams.LicenseVersion)
                                ?? ProductMetaDataHelper.GetDefaultResourceManager();
                pictureBox1.Image = (Bitmap) resources.GetObject("WIZARD_SIDEBAR");
            }
            catch
            {
                //ignore failure to get resources
            }
        }

        private void Initialize()
        {
            // One mutex per product name and version: ProductName "Foo" with LicenseVersion 3
            // gives "Local\Foo-3". Wizards for different products or versions can run at once, but
            // two for the same one cannot.
            string mutexName = string.Format("Local\\{0}-{1}", activationParams.ProductName, activationParams.LicenseVersion);

            Mutex m = null;
            try
            {
                bool firstTimeUse;
                // The mutex is only created, never waited on; firstTimeUse is false when a handle
                // with this name already exists in the session.
                m = new Mutex(false, mutexName, out firstTimeUse);

                if(!firstTimeUse)
                {
                    MessageBox.Show(Resources.LICFCODE_AK0_2);
                    Close();
                    return;
                }

                // Held until the form closes so that a second wizard sees it.
                instanceMutex = m;
                m = null;

                Text = string.Format(Resources.ActivationWizard_Title_Format, activationParams.ProductName);

                if(!LicenseStoreWriteTest())
                {
                    MessageBox.Show(Resources.LICFCODE_AK0_3);
                    Close();
                    return;
                }

                ProxySettings = GetProxySettings(licServices);
                DisplayScene(new ActivationEntry(licServices, this.activationParams));
            }
            finally
            {
                if(m != null)
                {
                    m.Close();
                }
            }
        }

        private void UpdateTexts()
        {
            backButton.Text = Resources.ActivationWizard_BackBtn_Lbl;
            nextButton.Text = Resources.ActivationWizard_NextBtn_Lbl;
            closeButton.Text = Resources.ActivationWizard_Cancel_Lbl;
            this.Text = Resources.LICFCODE_AK0_1;
        }

        /// <summary>
        /// Any exception from the service lookup or the check is logged and reported as false,
        /// which makes Initialize close the wizard.
        /// </summary>
        private bool LicenseStoreWriteTest()
        {
            try
            {
                var refForTestOnly = licServices;
                var store = refForTestOnly.GetService<ILicenseStore>();
                return store.CanWriteToLicenseStore();
            }
            catch(Exception ex)
            {
                _log.Error("Activation Wizard - LicenseStoreWriteTest", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the exported settings, an empty ProxyDetails when the service is missing or
        /// exports null, or null when an exception occurs.
        /// </summary>
        private ProxyDetails GetProxySettings(ILicenseServices services)
        {
            try
            {
                var mgmt = services.GetService<IOnlineManagement>();
                return (mgmt != null ? mgmt.ProxyConfig.Export() : null) ?? new ProxyDetails();
            }
            catch(Exception ex)
            {
                _log.Error("Activation Wizard - GetProxySettings", ex);
                return null;
            }
        }

        /// <summary>
        /// Temporarily swaps the service's config for one that reads the static ProxySettings,
        /// saves it, and restores the original in finally; if GetService fails, mgmt stays null and
        /// nothing is restored.
        /// </summary>
        internal static void SaveProxySettings(ILicenseServices services)
        {
            if(ProxySettings == null)
            {
                return;
            }

            IOnlineManagement mgmt = null;
            IProxyConfig originalProxyConfig = null;
            try
            {
                mgmt = services.GetService<IOnlineManagement>();
                originalProxyConfig = mgmt.ProxyConfig;
                mgmt.ProxyConfig = new EditorProxyConfig(() => ProxySettings);
                mgmt.SaveProxyConfig();
            }
            catch(Exception ex)
            {
                _log.Error("Activation Wizard - GetProxySettings", ex);
            }
            finally
            {
                if(mgmt != null)
                {
                    mgmt.ProxyConfig = originalProxyConfig;
                }
            }
        }

        /// <summary>
        /// Every display appends the scene to sceneList and subscribes the form to its StateChanged
        /// event. For that reason backButton_Click removes its target scene from the list before
        /// redisplaying it, which avoids a duplicate entry.
        /// </summary>
        public void DisplayScene(ActivationSceneBase sceneToDisplay)
        {
            if(sceneToDisplay == null)
            {
                throw new ArgumentNullException("sceneToDisplay");
            }

            sceneToDisplay.InitializeScene();
            scenePanel.Controls.Clear();
            sceneList.Add(sceneToDisplay);
            currentScene = sceneToDisplay;
            sceneToDisplay.StateChanged += OnSceneStateChanged;
            scenePanel.Controls.Add(sceneToDisplay);

            //Setting state propograts CanGoBack / Next values correctly.  
            sceneToDisplay.GetState();
            scenePanel.Refresh();
        }

        /// <summary>
        /// Buttons are only reassigned when their state actually differs from what the scene
        /// reports.
        /// </summary>
        public void OnSceneStateChanged(object sender, SceneStateChangeEventArgs e)
        {
            if(nextButton.Enabled != e.NextEnabled)
            {
                nextButton.Enabled = e.NextEnabled;
            }

            if(backButton.Enabled != e.BackEnabled)
            {
                backButton.Enabled = e.BackEnabled;
            }

            if(e.IsFinal && closeButtonMode == CloseButtonModes.Cancel)
            {
                closeButtonMode = CloseButtonModes.Finish;
                closeButton.Text = Resources.ActivationWizard_Finish_Lbl;
            }
            else if(!e.IsFinal && closeButtonMode == CloseButtonModes.Finish)
            {
                closeButtonMode = CloseButtonModes.Cancel;
                closeButton.Text = Resources.ActivationWizard_Cancel_Lbl;
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            
            Close();
        }

        /// <summary>
        /// Releases the per-product mutex on every close, including those triggered from
        /// Initialize, so the same product's wizard can be opened again.
        /// </summary>
        void wizardForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            //close regardless
            if(instanceMutex != null)
            {
                instanceMutex.Close();
                instanceMutex = null;
            }
            
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            // The current scene's ActivationUserParams are handed to its successor before that
            // scene is displayed.
            ActivationSceneBase next = currentScene.GetNextScene();
            next.ActivationUserParams = currentScene.ActivationUserParams;
            DisplayScene(next);
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            // Back is ignored with one scene, or when the first scene is current. Example:
            // sceneList [A, B, C] with C shown removes C, then B, hands C's ActivationUserParams
            // to B and redisplays B, leaving [A, B].
            if(sceneList.Count > 1 && (object)sceneList[0] != (object)currentScene)
            {
                //remove the scene stored when DisplayScene was last called
                var originalParams = sceneList[sceneList.Count - 1].ActivationUserParams;
                sceneList.RemoveAt(sceneList.Count - 1);

                ActivationSceneBase previousScene = sceneList[sceneList.Count - 1];
                sceneList.RemoveAt(sceneList.Count - 1);
                previousScene.ActivationUserParams = originalParams;
                DisplayScene(previousScene);
            }
        }

        void wizardForm_Load(object sender, EventArgs e)
        {
            Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Same fixed layout as the deactivation form: the sidebar on the left, scenePanel beside
        /// it and right-to-left buttons in the bottom strip. Back and Next start disabled, and the
        /// texts set here are replaced by UpdateTexts and Initialize.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.backButton = new Button();
            this.panel1 = new Panel();
            this.flowPanel = new FlowLayoutPanel();
            this.closeButton = new Button();
            this.nextButton = new Button();
            this.scenePanel = new Panel();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.flowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox1.Image = Resources.WIZARD_SIDEBAR;
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(165, 335);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // backButton
            // 
            this.backButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.backButton.AutoSize = true;
            this.backButton.Enabled = false;
            this.backButton.Location = new Point(324, 3);
            this.backButton.MinimumSize = new Size(75, 23);
            this.backButton.Name = "backButton";
            this.backButton.Size = new Size(75, 23);
            this.backButton.TabIndex = 2;
            this.backButton.Text = "< &Back";
            this.backButton.UseVisualStyleBackColor = true;
            this.backButton.Click += new EventHandler(this.backButton_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = SystemColors.ButtonFace;
            this.panel1.Controls.Add(this.flowPanel);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 337);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(585, 49);
            this.panel1.TabIndex = 4;
            // 
            // flowPanel
            // 
            this.flowPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.flowPanel.Controls.Add(this.closeButton);
            this.flowPanel.Controls.Add(this.nextButton);
            this.flowPanel.Controls.Add(this.backButton);
            this.flowPanel.FlowDirection = FlowDirection.RightToLeft;
            this.flowPanel.Location = new Point(12, 11);
            this.flowPanel.Name = "flowPanel";
            this.flowPanel.Size = new Size(564, 35);
            this.flowPanel.TabIndex = 3;
            // 
            // closeButton
            // 
            this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeButton.AutoSize = true;
            this.closeButton.DialogResult = DialogResult.Cancel;
            this.closeButton.Location = new Point(486, 3);
            this.closeButton.MinimumSize = new Size(75, 23);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(75, 23);
            this.closeButton.TabIndex = 0;
            this.closeButton.Text = "Cancel";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            // 
            // nextButton
            // 
            this.nextButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.nextButton.AutoSize = true;
            this.nextButton.Enabled = false;
            this.nextButton.Location = new Point(405, 3);
            this.nextButton.MinimumSize = new Size(75, 23);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new Size(75, 23);
            this.nextButton.TabIndex = 1;
            this.nextButton.Text = "&Next >";
            this.nextButton.UseVisualStyleBackColor = true;
            this.nextButton.Click += new EventHandler(this.nextButton_Click);
            // 
            // scenePanel
            // 
            this.scenePanel.Location = new Point(165, 0);
            this.scenePanel.Name = "scenePanel";
            this.scenePanel.Size = new Size(420, 335);
            this.scenePanel.TabIndex = 5;
            // 
            // wizardForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(585, 386);
            this.Controls.Add(this.scenePanel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.Icon = Resources.ValteMexIcon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "wizardForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Product Activation";
            this.Load += new EventHandler(this.wizardForm_Load);
            this.FormClosing += new FormClosingEventHandler(this.wizardForm_FormClosing);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.flowPanel.ResumeLayout(false);
            this.flowPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
