/*
 * Runs the product activation wizard as a Windows Forms dialog that swaps scenes in a side panel
 * and keeps the shown scenes in a list. Next asks the current scene for its successor and carries
 * its ActivationUserParams forward. Back re-displays the previous scene with the current scene's
 * parameters. Loading the form takes a named mutex per product and license version, checks write
 * access to the license store, loads the proxy settings into a static property and shows
 * ActivationEntry. Closing the form releases the mutex. The static ProxySettings are shared by all
 * instances and saved through the static SaveProxySettings.
 */
namespace ValteMex.Licensing.Gen4.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    using global::ValteMex.Licensing.Gen4.Interfaces;
    using global::ValteMex.Licensing.Gen4.Models;
    using global::ValteMex.Licensing.Gen4.UI.ActivationWizardScenes;
    using global::ValteMex.Licensing.Gen4.UI.Properties;
    using global::ValteMex.Logging;

    internal class wizardForm : Form
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Tracks the label currently on the Close button so that OnSceneStateChanged changes the
        /// text only when the mode actually switches.
        /// </summary>
        private enum CloseButtonModes
        {
            Cancel,
            Finish
        }

        /// <summary>
        /// Holds the scenes in display order, with the last entry the current scene;
        /// backButton_Click removes the last two entries before re-adding one.
        /// </summary>
        private readonly List<ActivationSceneBase> sceneList = new List<ActivationSceneBase>();

        private readonly ILicenseServices licServices;

        private readonly ActivationParameters activationParams;

        private CloseButtonModes closeButtonMode;

        private ActivationSceneBase currentScene;

        private IContainer components;

        private PictureBox pictureBox1;

        private Button backButton;

        private Panel panel1;

        private Button nextButton;

        private Button closeButton;

        private Panel scenePanel;

        private FlowLayoutPanel flowPanel;

        private Mutex singleInstanceMutex;

        /// <summary>
        /// Static, so the value exported by one wizard is the value that SaveProxySettings later
        /// writes, whichever code calls it.
        /// </summary>
        internal static ProxyDetails ProxySettings { get; set; }

        /// <summary>
        /// A null services argument falls back to the default LicenseServiceSource.
        /// </summary>
        private wizardForm(ILicenseServices services)
        {
            licServices = services ?? new LicenseServiceSource().Services();
            InitializeComponent();
            UpdateTexts();
        }

        public wizardForm(ILicenseServices services, ActivationParameters activationParams) : this(services)
        {
            this.activationParams = activationParams;
            if (activationParams == null)
            {
                throw new ArgumentNullException("activationParams");
            }

            if (activationParams.ProductName == null)
            {
                throw new ArgumentNullException("ProductName");
            }

            // A LicenseVersion of zero is rejected because the resource lookup and the mutex name
            // below both use it.
            if (activationParams.LicenseVersion == 0)
            {
                throw new ArgumentOutOfRangeException("LicenseVersion");
            }

            try
            {
                var manager = ProductResourceHelper.GetProductResourceManager(activationParams.ProductName,
                    activationParams.LicenseVersion) ?? Resources.ResourceManager;
                // Any failure, including a null resource manager or a missing image, is swallowed,
                // and the designer's default sidebar image stays.
                pictureBox1.Image = (Bitmap)manager.GetObject("WIZARD_SIDEBAR");
            }
            catch { }
        }

        /// <summary>
        /// Big Act Wizard initialization - checks, mutexes etc.
        /// </summary>
        private void Initialize()
        {
            // For example, product "Foo" with license version 3 gives "Local\Foo-3", so wizards
            // for different products or versions can run side by side, but only one per product
            // and version in a session.
            var mutexName = string.Format("Local\\{0}-{1}", activationParams.ProductName, activationParams.LicenseVersion);
            Mutex activationWizardSingleMutex = null;

            try
            {
                bool mutexIsNew;
                activationWizardSingleMutex = new Mutex(false, mutexName, out mutexIsNew);
                if (mutexIsNew == false)
                {
                    MessageBox.Show(Resources.LICFCODE_AK0_2);
                    Close();
                    return;
                }

                Text = string.Format(Resources.ActivationWizard_Title_Format, activationParams.ProductName);

                // If the store is not writable, the mutex has not been kept yet, so the finally
                // block closes it before the form goes away.
                if (LicenseStoreWriteTest() == false)
                {
                    MessageBox.Show(Resources.LICFCODE_AK0_3);
                    Close();
                    return;
                }

                // A null result from GetProxySettings is stored as is, and SaveProxySettings then
                // skips saving.
                ProxySettings = GetProxySettings(licServices);
                DisplayScene(new ActivationEntry(licServices, activationParams));
                // Held until the form closes, so another wizard sees the existing name.
                singleInstanceMutex = activationWizardSingleMutex;
                activationWizardSingleMutex = null;
            }
            finally
            {
                if (activationWizardSingleMutex != null)
                {
                    activationWizardSingleMutex.Close();
                }
            }
        }

        /// <summary>
        /// Updates GUI texts.
        /// </summary>
        private void UpdateTexts()
        {
            backButton.Text = Resources.ActivationWizard_BackBtn_Lbl;
            nextButton.Text = Resources.ActivationWizard_NextBtn_Lbl;
            closeButton.Text = Resources.ActivationWizard_Cancel_Lbl;

            // A placeholder title; Initialize replaces it with the product-specific title when the
            // form loads.
            Text = Resources.LICFCODE_AK0_1;
        }

        /// <summary>
        /// Checks write access to the license store.
        /// </summary>
        private bool LicenseStoreWriteTest()
        {
            try
            {
                var licStore = licServices.GetService<ILicenseStore>();
                return licStore.CanWriteToLicenseStore();
            }
            catch (Exception ex)
            {
                // Any exception while getting the store or testing it counts as no write access.
                _log.Error("Activation Wizard - LicenseStoreWriteTest", ex);
                return false;
            }
        }
        /// <summary>
        /// Gets proxy settings from the online management service.
        /// </summary>
        /// <returns>Proxy settings.</returns>
        private ProxyDetails GetProxySettings(ILicenseServices services)
        {
            try
            {
                var onlineManager = services.GetService<IOnlineManagement>();
                // If the service is null, the whole chain yields null and a new empty ProxyDetails
                // is returned instead.
                return onlineManager?.ProxyConfig.Export() ?? new ProxyDetails();
            }
            catch (Exception ex)
            {
                _log.Error("Activation Wizard - GetProxySettings", ex);
                return null;
            }
        }

        /// <summary>
        /// Saves proxy settings through the online management service.
        /// </summary>
        internal static void SaveProxySettings(ILicenseServices services)
        {
            if (ProxySettings != null)
            {
                IOnlineManagement onlineManager = null;
                IProxyConfig originalProxy = null;
                try
                {
                    onlineManager = services.GetService<IOnlineManagement>();

                    originalProxy = onlineManager.ProxyConfig;
                    // Swaps in a config that reads the static ProxySettings when invoked, so
                    // SaveProxyConfig persists the wizard's values. The original config is put
                    // back in the finally block.
                    onlineManager.ProxyConfig = new Management.EditorProxyConfig(() => ProxySettings);

                    onlineManager.SaveProxyConfig();
                }
                catch (Exception ex)
                {
                    _log.Error("Activation Wizard - GetProxySettings", ex);
                }
                finally
                {
                    //put back previous config to be able close door behind
                    if (onlineManager != null)
                    {
                        onlineManager.ProxyConfig = originalProxy;
                    }
                }
            }
        }

        public void DisplayScene(ActivationSceneBase sceneToDisplay)
        {
            if (sceneToDisplay == null)
            {
                throw new ArgumentNullException("sceneToDisplay");
            }

            // The scene is initialized before it is added to the panel. The handler is attached
            // before GetState, so any StateChanged raised from there updates the buttons straight
            // away.
            sceneToDisplay.InitializeScene();

            scenePanel.Controls.Clear();
            sceneList.Add(sceneToDisplay);
            currentScene = sceneToDisplay;
            sceneToDisplay.StateChanged += OnSceneStateChanged;
            scenePanel.Controls.Add(sceneToDisplay);
            sceneToDisplay.GetState();
            // Forces an immediate repaint of the panel showing the new scene.
            scenePanel.Refresh();
        }

        public void OnSceneStateChanged(object sender, SceneStateChangeEventArgs e)
        {
            // Writes to the Enabled properties only when the value differs from the current one.
            if (nextButton.Enabled != e.NextEnabled)
            {
                nextButton.Enabled = e.NextEnabled;
            }

            if (backButton.Enabled != e.BackEnabled)
            {
                backButton.Enabled = e.BackEnabled;
            }

            if (e.IsFinal && closeButtonMode == CloseButtonModes.Cancel)
            {
                closeButtonMode = CloseButtonModes.Finish;
                closeButton.Text = Resources.ActivationWizard_Finish_Lbl;
            } 
            else if (!e.IsFinal && closeButtonMode == CloseButtonModes.Finish)
            {
                closeButtonMode = CloseButtonModes.Cancel;
                closeButton.Text = Resources.ActivationWizard_Cancel_Lbl;
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void wizardForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// The mutex is released after closing completes, not in the empty FormClosing handler, so
        /// the name stays taken while the form is still closing.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (singleInstanceMutex != null)
            {
                singleInstanceMutex.Close();
                singleInstanceMutex = null;
            }

            base.OnFormClosed(e);
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            var newScene = currentScene.GetNextScene();
            // Passes the user's entries to the next scene before it is displayed.
            newScene.ActivationUserParams = currentScene.ActivationUserParams;
            DisplayScene(newScene);
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            if (sceneList.Count > 1)
            {
                // With list [A, B, C] and C current: C is removed and its parameters are kept, B
                // is removed, and DisplayScene(B) re-adds it, leaving [A, B]. When the first scene
                // is current, nothing happens.
                if (sceneList[0] != currentScene)
                {
                    var activationUserParams = sceneList[sceneList.Count - 1].ActivationUserParams;
                    sceneList.RemoveAt(sceneList.Count - 1);
                    var lastScene = sceneList[sceneList.Count - 1];
                    sceneList.RemoveAt(sceneList.Count - 1);
                    lastScene.ActivationUserParams = activationUserParams;
                    DisplayScene(lastScene);
                }
            }
        }

        private void wizardForm_Load(object sender, EventArgs e)
        {
            // All startup checks run on Load rather than in the constructor, so Close can be
            // called if they fail.
            Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Same layout as the deactivation wizard: a 165-pixel sidebar, a 420 by 335 scene panel
        /// and a bottom bar with Close, Next and Back placed right to left. Next and Back start
        /// disabled until a scene reports its state.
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
            ((ISupportInitialize)this.pictureBox1).BeginInit();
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
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.panel1.ResumeLayout(false);
            this.flowPanel.ResumeLayout(false);
            this.flowPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
