// The activation wizard: shows the activation scenes one after another (Back/Next/Close), like DeactivationWizardForm.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Licensing.Framework.Properties;
using ValteMex.Licensing.Framework.Store;
using ValteMex.Licensing.Framework.UI.ActivationWizardScenes;

namespace ValteMex.Licensing.Framework.UI
{
	public class wizardForm : Form
	{
		internal HttpProxyDetails ProxySettings { get; private set; }

		private readonly ActivationParameters activationParameters;
		private readonly Stack<ActivationSceneBase> sceneStack = new Stack<ActivationSceneBase>();
		private PictureBox pictureBox1;
		private Panel panel1;
		private FlowLayoutPanel flowPanel;
		private Button backButton;
		private Button nextButton;
		private Button closeButton;
		private Panel scenePanel;

		public wizardForm(ActivationParameters activationParameters)
		{
			if (activationParameters == null)
				throw new ArgumentNullException("activationParameters");
			this.activationParameters = activationParameters;
			ProxySettings = GetProxySettings();
			InitializeComponent();
		}

		/// <summary>
		/// Shows the given scene in place of the current one (the splash sets the first scene this way).
		/// </summary>
		public void DisplayScene(ActivationSceneBase scene)
		{
			scene.wizardForm = this;
			scene.StateChanged += OnSceneStateChanged;
			sceneStack.Push(scene);
			scene.InitializeScene();
			scenePanel.Controls.Clear();
			scenePanel.Controls.Add(scene);
		}

		internal void SaveProxySettings()
		{
			if (ProxySettings == null)
				return;
			try
			{
				new SingletonLicenseStoreFactory().CreateLicenseStore().SaveHttpProxySettings(ProxySettings);
			}
			catch (Exception ex)
			{
				Logger.Log.Error("Activation Wizard - SaveProxySettings", ex);
			}
		}

		private static HttpProxyDetails GetProxySettings()
		{
			try
			{
				ILicenseStore licenseStore = new SingletonLicenseStoreFactory().CreateLicenseStore();
				return licenseStore.GetHttpProxySettings() ?? new HttpProxyDetails();
			}
			catch (Exception ex)
			{
				Logger.Log.Error("Activation Wizard - GetProxySettings", ex);
				return new HttpProxyDetails();
			}
		}

		private void OnSceneStateChanged(object sender, SceneStateChangeEventArgs e)
		{
			nextButton.Enabled = e.NextEnabled;
			backButton.Enabled = e.BackEnabled;
			closeButton.Text = e.IsFinal ? Resources.ActivationWizard_Finish_Lbl : Resources.ActivationWizard_Cancel_Lbl;
			nextButton.Text = !string.IsNullOrEmpty(e.NextButtonLabel) ? e.NextButtonLabel : Resources.ActivationWizard_NextBtn_Lbl;
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			DisplayScene(sceneStack.Peek().GetNextScene());
		}

		private void backButton_Click(object sender, EventArgs e)
		{
			if (sceneStack.Count < 2)
				return;
			sceneStack.Pop().StateChanged -= OnSceneStateChanged;
			ActivationSceneBase scene = sceneStack.Peek();
			scene.InitializeScene();
			scenePanel.Controls.Clear();
			scenePanel.Controls.Add(scene);
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void wizardForm_Load(object sender, EventArgs e)
		{
			Text = string.Format(Resources.Splash_Title_Format ?? "{0}", activationParameters.ProductName);
			if (sceneStack.Count == 0)
				DisplayScene(new ActivationEntry(activationParameters));
		}

		private void InitializeComponent()
		{
			pictureBox1 = new PictureBox();
			panel1 = new Panel();
			flowPanel = new FlowLayoutPanel();
			backButton = new Button();
			nextButton = new Button();
			closeButton = new Button();
			scenePanel = new Panel();
			((ISupportInitialize)pictureBox1).BeginInit();
			SuspendLayout();
			pictureBox1.Image = Resources.WIZARD_SIDEBAR;
			pictureBox1.Location = new Point(0, 0);
			pictureBox1.Size = new Size(165, 335);
			pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
			panel1.BackColor = SystemColors.ButtonFace;
			panel1.Dock = DockStyle.Bottom;
			panel1.Size = new Size(585, 49);
			panel1.Controls.Add(flowPanel);
			flowPanel.FlowDirection = FlowDirection.RightToLeft;
			flowPanel.Location = new Point(12, 11);
			flowPanel.Size = new Size(564, 35);
			flowPanel.Controls.Add(closeButton);
			flowPanel.Controls.Add(nextButton);
			flowPanel.Controls.Add(backButton);
			foreach (Button b in new[] { closeButton, nextButton, backButton })
			{
				b.AutoSize = true;
				b.MinimumSize = new Size(75, 23);
			}
			backButton.Enabled = false;
			backButton.Text = Resources.ActivationWizard_BackBtn_Lbl;
			backButton.Click += backButton_Click;
			nextButton.Enabled = false;
			nextButton.Text = Resources.ActivationWizard_NextBtn_Lbl;
			nextButton.Click += nextButton_Click;
			closeButton.Text = Resources.ActivationWizard_Cancel_Lbl;
			closeButton.Click += closeButton_Click;
			scenePanel.Location = new Point(165, 0);
			scenePanel.Size = new Size(420, 335);
			BackColor = SystemColors.Window;
			ClientSize = new Size(585, 386);
			Controls.Add(scenePanel);
			Controls.Add(panel1);
			Controls.Add(pictureBox1);
			FormBorderStyle = FormBorderStyle.Fixed3D;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "wizardForm";
			StartPosition = FormStartPosition.CenterScreen;
			Load += wizardForm_Load;
			((ISupportInitialize)pictureBox1).EndInit();
			ResumeLayout(false);
		}
	}
}
