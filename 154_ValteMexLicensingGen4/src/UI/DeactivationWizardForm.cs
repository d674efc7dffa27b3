/*
 * Runs the license deactivation wizard as a Windows Forms dialog that shows one scene at a time in
 * a side panel. Scenes are kept on a stack whose top is the visible scene. Next pushes the scene
 * that the current one returns, Back pops, and every scene on the stack has its StateChanged event
 * wired to the form so that it can set the button states and labels. Loading the form takes a
 * per-session named mutex, checks write access to the license store, reads the proxy settings and
 * shows the entry scene. Closing the form releases the mutex.
 */
namespace ValteMex.Licensing.Gen4.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Threading;
    using System.Windows.Forms;

    using global::ValteMex.Licensing.Gen4.Interfaces;
    using global::ValteMex.Licensing.Gen4.Models;
    using global::ValteMex.Licensing.Gen4.UI.DeactivationWizardScenes;
    using global::ValteMex.Licensing.Gen4.UI.Properties;
    using global::ValteMex.Logging;

    internal class DeactivationWizardForm : Form
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// The bottom entry is always the DeactivationEntry scene pushed by DisplayInitialScene,
        /// and only scenes on the stack stay subscribed to OnSceneStateChanged.
        /// </summary>
        private readonly Stack<DeactivationSceneBase> sceneStack = new Stack<DeactivationSceneBase>();

        private IContainer components;

        private PictureBox pictureBox1;

        private Button backButton;

        private Panel panel1;

        private Button nextButton;

        private Button closeButton;

        private Panel scenePanel;

        private FlowLayoutPanel flowPanel;

        /// <summary>
        /// Holds the named mutex from a successful Initialize until the form closes, so a second
        /// wizard in the same session sees the name as already taken.
        /// </summary>
        private Mutex singleInstanceMutex;

        internal ILicenseServices LicServices { get; }

        internal ProxyDetails ProxySettings { get; set; }

        internal bool IsOfflineMode { get; set; }

        internal ILicenseDetail[] LicensesToDeactivate { get; private set; }

        /// <summary>
        /// Delegates with null services, so the constructor below falls back to the default
        /// LicenseServiceSource.
        /// </summary>
        private DeactivationWizardForm(ILicenseDetail[] licensesToDeactivate) : this(null, licensesToDeactivate)
        {
        }

        internal DeactivationWizardForm(ILicenseServices services, ILicenseDetail[] licensesToDeactivate)
        {
            LicServices = services ?? new LicenseServiceSource().Services();

            LicensesToDeactivate = licensesToDeactivate ?? throw new ArgumentNullException(nameof(licensesToDeactivate));

            InitializeComponent();

            try
            {
                ResourceManager manager = null;
                // A product-specific sidebar image is looked up only when exactly one license is
                // being deactivated; for several licenses the shared resources are used.
                if (LicensesToDeactivate.Length == 1)
                {
                    var licenseDetail = licensesToDeactivate[0];
                    manager = ProductResourceHelper.GetProductResourceManager(licenseDetail.ProductName, licenseDetail.LicenseVersion);
                }

                // The product lookup may return null, and then the assembly's own resources supply
                // the image.
                manager = manager ?? Resources.ResourceManager;
                pictureBox1.Image = (Bitmap)manager.GetObject("WIZARD_SIDEBAR"); 
            }
            catch (Exception ex)
            {
                // A failure here keeps the sidebar image set by InitializeComponent and does not
                // stop the wizard from opening.
                _log.Debug("Unable to load ResourceManager for deactivation wizard.", ex);
            }

            UpdateTexts();
        }

        /// <summary>
        /// Big Act Wizard initialization - checks, mutexes etc.
        /// </summary>
        private void Initialize()
        {
            Mutex activationWizardSingleMutex = null;

            try
            {
                bool mutexIsNew;
                activationWizardSingleMutex = new Mutex(false, "Local\\LicenseDeactivationWizard", out mutexIsNew);

                // The mutex already exists, so another deactivation wizard is open in this Windows
                // session: the user is told, and this form closes without showing a scene.
                if (mutexIsNew == false)
                {
                    MessageBox.Show(Resources.LICFCODE_DAK0_1);
                    Close();
                    return;
                }
                else
                {
                    // Storing the mutex keeps it open after the finally block;
                    // wizardForm_FormClosing releases it.
                    singleInstanceMutex = activationWizardSingleMutex;
                }

                Text = Resources.DeactivationWizard_Title;

                // Without write access to the license store nothing can be deactivated, so the
                // form closes. The mutex taken above is released by the closing handler.
                if (LicServices.GetService<ILicenseStore>().CanWriteToLicenseStore() == false)
                {
                    MessageBox.Show(Resources.LICFCODE_AK0_3);
                    Close();
                    return;
                }

                // The settings are exported as a ProxyDetails copy that scenes can edit;
                // SaveProxySettings writes them back later.
                ProxySettings = LicServices.GetService<IOnlineManagement>().ProxyConfig.Export() ?? new ProxyDetails();

                DisplayInitialScene();
            }
            finally
            {
                // Closes only a mutex that was created but not kept, such as when the constructor
                // succeeds and an exception is thrown before the assignment.
                if (activationWizardSingleMutex != null && activationWizardSingleMutex != singleInstanceMutex)
                {
                    activationWizardSingleMutex.Close();
                }
            }
        }

        private void NextScene()
        {
            // The current scene decides which scene follows; the new scene is subscribed before it
            // is displayed so that its state updates reach the buttons.
            DeactivationSceneBase newScene = CurrentScene.GetNextScene();
            newScene.StateChanged += OnSceneStateChanged;
            this.sceneStack.Push(newScene);
            DisplayScene();
        }

        private void PreviousScene()
        {
            // With one scene left (the entry scene) Back does nothing, so the stack never becomes
            // empty.
            if (this.sceneStack.Count < 2)
            {
                return;
            }

            DeactivationSceneBase currentScene = sceneStack.Pop();
            // Unsubscribing the popped scene stops it from changing the buttons once it is hidden.
            currentScene.StateChanged -= OnSceneStateChanged;
            DisplayScene();
        }

        private void DisplayInitialScene()
        {
            // Empties the stack and unsubscribes every scene, so a restart leaves no old scene
            // still driving the buttons.
            while (this.sceneStack.Count > 0)
            {
                DeactivationSceneBase tempScene = this.sceneStack.Pop();
                tempScene.StateChanged -= OnSceneStateChanged;
            }

            DeactivationSceneBase initialScene = new DeactivationEntry(this);
            initialScene.StateChanged += OnSceneStateChanged;
            this.sceneStack.Push(initialScene);
            DisplayScene();
        }

        /// <summary>
        /// Updates GUI texts.
        /// </summary>
        private void UpdateTexts()
        {
            this.backButton.Text = Resources.ActivationWizard_BackBtn_Lbl;
            this.nextButton.Text = Resources.ActivationWizard_NextBtn_Lbl;
            this.closeButton.Text = Resources.ActivationWizard_Cancel_Lbl;
            // Initialize sets the same title again when the form loads.
            this.Text = Resources.DeactivationWizard_Title;
        }

        /// <summary>
        /// Save proxy settings
        /// </summary>
        internal void SaveProxySettings()
        {
            if (ProxySettings != null)
            {
                IOnlineManagement onlineManager = null;
                IProxyConfig originalProxy = null;
                try
                {
                    onlineManager = LicServices.GetService<IOnlineManagement>();

                    originalProxy = onlineManager.ProxyConfig;
                    // Swaps in a config that reads the current ProxySettings when invoked, so
                    // SaveProxyConfig persists the wizard's values instead of the service's own.
                    onlineManager.ProxyConfig = new Management.EditorProxyConfig(() => ProxySettings);

                    onlineManager.SaveProxyConfig();
                }
                catch (Exception ex)
                {
                    // Save failures are only logged; the finally block still restores the original
                    // config.
                    _log.Error("Activation Wizard - GetProxySettings", ex);
                }
                finally
                {
                    //put back previous config to be able close door behind
                    if (onlineManager != null)
                    {
                        // Restoring the original config leaves the shared online management
                        // service as it was before the save.
                        onlineManager.ProxyConfig = originalProxy;
                    }
                }
            }
        }

        public void DisplayScene()
        {
            if (sceneStack.Count < 1)
            {
                throw new InvalidOperationException("Scene stack is empty");
            }

            // Only the top of the stack is shown. InitializeScene runs on every display, including
            // when Back returns to an earlier scene.
            DeactivationSceneBase scene = sceneStack.Peek();
            scene.InitializeScene();

            scenePanel.Controls.Clear();

            scenePanel.Controls.Add(scene);
        }

        private DeactivationSceneBase CurrentScene
        {
            get
            {
                if (sceneStack.Count < 1)
                {
                    throw new InvalidOperationException("Scene stack is empty");
                }

                return sceneStack.Peek();
            }
        }

        /// <summary>
        /// Raised by the subscribed scenes. Each event fully replaces the enabled state of Next and
        /// Back, the Close label and the Next label.
        /// </summary>
        public void OnSceneStateChanged(object sender, SceneStateChangeEventArgs e)
        {
            nextButton.Enabled = e.NextEnabled;
            backButton.Enabled = e.BackEnabled;
            closeButton.Text = e.IsFinal ? Resources.ActivationWizard_Finish_Lbl : Resources.ActivationWizard_Cancel_Lbl;
            // An empty or null label from the scene falls back to the default Next label.
            nextButton.Text = !string.IsNullOrEmpty(e.NextButtonLabel) ? e.NextButtonLabel : Resources.DeactivationWizard_NextButtonLabel;
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void wizardForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (singleInstanceMutex != null)
            {
                // Nulling the field stops a second closing event from closing the same mutex
                // again.
                singleInstanceMutex.Close();
                singleInstanceMutex = null;
            }
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            NextScene();
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            PreviousScene();
        }

        private void wizardForm_Load(object sender, EventArgs e)
        {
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
        /// Lays out a 165-pixel sidebar image, a 420 by 335 scene panel to its right and a 49-pixel
        /// bottom bar. The right-to-left flow panel puts Close at the far right, then Next, then
        /// Back. Back and Next start disabled until a scene reports its state, and Close carries
        /// DialogResult.Cancel.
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
            // DeactivationWizardForm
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
