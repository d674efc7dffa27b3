/*
 * Runs a multi-step license deactivation dialog whose pages are DeactivationSceneBase controls
 * kept on a stack, with the top page shown in scenePanel. The constructor picks a sidebar image.
 * The Load handler calls Initialize, which claims a session-wide named mutex, checks that the
 * license store is writable, copies the proxy settings and pushes the entry scene. Next pushes a
 * scene and Back pops one. Each pushed scene's StateChanged event drives the buttons through
 * OnSceneStateChanged. The mutex handle is kept until FormClosing, so a second wizard started in
 * the same session is refused.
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
using ValteMex.Licensing.Gen4.UI.DeactivationWizardScenes;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.UI
{
    internal class DeactivationWizardForm : Form
    {
        static readonly Log _log = new Log();
        internal ILicenseServices LicServices { get; }
        internal ProxyDetails ProxySettings { get; set; }

        /// <summary>
        /// The top of the stack is the visible scene; each scene on it is subscribed to
        /// OnSceneStateChanged and is unsubscribed when it is popped.
        /// </summary>
        readonly Stack<DeactivationSceneBase> sceneStack = new Stack<DeactivationSceneBase>();
        /// <summary>
        /// Handle to the named mutex, held from a successful Initialize until FormClosing; it stays
        /// null when another wizard already held the name.
        /// </summary>
        Mutex instanceMutex;

        internal bool IsOfflineMode { get; set; }
        internal ILicenseDetail[] LicensesToDeactivate { get; private set; }

        IContainer components = null;
        PictureBox pictureBox1;
        Button backButton;
        Panel panel1;
        Button nextButton;
        Button closeButton;
        Panel scenePanel;
        FlowLayoutPanel flowPanel;

        /// <summary>
        /// Passes null services, so the default LicenseServiceSource is used.
        /// </summary>
        DeactivationWizardForm(ILicenseDetail[] licensesToDeactivate)
            : this(null, licensesToDeactivate)
        {
        }

        internal DeactivationWizardForm(ILicenseServices services, ILicenseDetail[] licensesToDeactivate)
        {
            LicServices = services ?? (new LicenseServiceSource().Services());
            LicensesToDeactivate = licensesToDeactivate ?? throw new ArgumentNullException("licensesToDeactivate");

            InitializeComponent();
            UpdateTexts();

            try
            {
                ResourceManager resources = null;
                // A product-specific sidebar is only looked up when exactly one license is being
                // deactivated; with none or several, the default resources are used.
                if(LicensesToDeactivate.Length == 1)
                {
                    var license = licensesToDeactivate[0];
                    resources = ProductMetaDataHelper.GetProductResourceManager(license.ProductName, license.LicenseVersion);
                }

                resources = resources ?? ProductMetaDataHelper.GetDefaultResourceManager();
                pictureBox1.Image = (Bitmap) resources.GetObject("WIZARD_SIDEBAR");
            }
            catch(Exception ex)
            {
                _log.Debug("Unable to load ResourceManager for deactivation wizard.", ex);
            }
        }

        /// <summary>
        /// Runs on Load; each failing check shows a message and closes the form before any scene is
        /// displayed.
        /// </summary>
        void Initialize()
        {
            Mutex m = null;
            try
            {
                bool firstTimeUse;
                // The mutex is never acquired. The "Local\" prefix scopes the name to the current
                // session, and firstTimeUse is false when a handle with this fixed name already
                // exists, so only one deactivation wizard runs per session whichever licenses it
                // holds.
                m = new Mutex(false, "Local\\LicenseDeactivationWizard", out firstTimeUse);

                if(!firstTimeUse)
                {
                    MessageBox.Show(Resources.LICFCODE_DAK0_1);
                    Close();
                    return;
                }
                else
                {
                    // Ownership moves to the field and m is cleared, so the finally block closes
                    // the handle only on the early-exit path.
                    instanceMutex = m;
                    m = null;
                }

                Text = Resources.DeactivationWizard_Title;

                var store = LicServices.GetService<ILicenseStore>();
                if(!store.CanWriteToLicenseStore())
                {
                    MessageBox.Show(Resources.LICFCODE_AK0_3);
                    Close();
                    return;
                }

                // A null export becomes an empty ProxyDetails, so ProxySettings is non-null once
                // this line succeeds.
                ProxySettings = LicServices.GetService<IOnlineManagement>().ProxyConfig.Export()  ?? new ProxyDetails();
                DisplayInitialScene();
            }
            finally
            {
                if(m != null)
                {
                    m.Close();
                }
            }
        }

        void NextScene()
        {
            // The current scene decides its successor, which is subscribed before it is pushed and
            // shown, so a state change it raises while being displayed reaches the buttons.
            var scene = CurrentScene.GetNextScene();
            scene.StateChanged += OnSceneStateChanged;
            sceneStack.Push(scene);
            DisplayScene();
        }

        void PreviousScene()
        {
            if(sceneStack.Count < 2) //At least 2 to move back.
            {
                return;
            }

            // The popped scene is dropped; the one below is shown again and DisplayScene calls its
            // InitializeScene a second time.
            var scene = sceneStack.Pop();
            scene.StateChanged -= OnSceneStateChanged;

            DisplayScene();
        }

        void DisplayInitialScene()
        {
            // Unsubscribes and drops any scenes left from an earlier run before starting over with
            // a fresh entry scene bound to this form.
            while(sceneStack.Count > 0)
            {
                var scene = sceneStack.Pop();
                scene.StateChanged -= OnSceneStateChanged;
            }
            var entry = (DeactivationSceneBase) new DeactivationEntry(this);
            entry.StateChanged += OnSceneStateChanged;
            
            sceneStack.Push(entry);
            DisplayScene();
        }

        void UpdateTexts()
        {
            backButton.Text = Resources.ActivationWizard_BackBtn_Lbl;
            nextButton.Text = Resources.ActivationWizard_NextBtn_Lbl;
            closeButton.Text = Resources.ActivationWizard_Cancel_Lbl;
            this.Text = Resources.DeactivationWizard_Title;
        }

        internal void SaveProxySettings()
        {
            if(ProxySettings == null)
            {
                return;
            }

            IOnlineManagement mgmt = null;
            IProxyConfig originalProxyConfig = null;
            try
            {
                mgmt = LicServices.GetService<IOnlineManagement>();
                originalProxyConfig = mgmt.ProxyConfig;
                // The service's config is swapped for one that reads ProxySettings when asked, so
                // SaveProxyConfig persists the wizard's values; finally restores the original
                // object even when saving throws, but if GetService itself fails mgmt stays null
                // and nothing is restored.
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
        /// Shows the top scene; it is re-initialized on every display and then replaces whatever
        /// control scenePanel held.
        /// </summary>
        public void DisplayScene()
        {
            if(sceneStack.Count < 1)
            {
                throw new InvalidOperationException("Scene stack is empty");
            }
            var scene = sceneStack.Peek();
            scene.InitializeScene();
            scenePanel.Controls.Clear();
            scenePanel.Controls.Add(scene);
        }

        DeactivationSceneBase CurrentScene
        {
            get
            {
                if(sceneStack.Count < 1)
                {
                    throw new InvalidOperationException("Scene stack is empty");
                }
                var scene = sceneStack.Peek();
                return scene;
            }
        }

        /// <summary>
        /// Buttons follow the scene's reported state; a null or empty NextButtonLabel falls back to
        /// the standard resource label, and IsFinal switches the close button between Finish and
        /// Cancel.
        /// </summary>
        public void OnSceneStateChanged(object sender, SceneStateChangeEventArgs e)
        {
            nextButton.Enabled = e.NextEnabled;
            backButton.Enabled = e.BackEnabled;
            closeButton.Text = e.IsFinal ? Resources.ActivationWizard_Finish_Lbl : Resources.ActivationWizard_Cancel_Lbl;
            nextButton.Text = !string.IsNullOrEmpty(e.NextButtonLabel) ? e.NextButtonLabel : Resources.DeactivationWizard_NextButtonLabel;
        }

        void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs on every close, including the Close calls from a failed Initialize, releasing this
        /// form's mutex handle so a new wizard can start.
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

        void nextButton_Click(object sender, EventArgs e)
        {
            NextScene();
        }

        void backButton_Click(object sender, EventArgs e)
        {
            PreviousScene();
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
        /// Builds the fixed layout: the sidebar image on the left, scenePanel to its right, and a
        /// bottom strip whose right-to-left flow panel places Cancel, Next and Back from the right
        /// edge. Back and Next start disabled until a scene reports its state, and the texts set
        /// here are overwritten by UpdateTexts.
        /// </summary>
        void InitializeComponent()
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
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.flowPanel.ResumeLayout(false);
            this.flowPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
