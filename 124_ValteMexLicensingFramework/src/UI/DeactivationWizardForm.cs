/*
 * Hosts a deactivation wizard as a stack of scene controls, showing the top scene in the
 * right-hand panel. The constructor stores the licenses and picks a sidebar image. On Load,
 * Initialize checks a named mutex and write access to the license store, reads the proxy settings
 * and pushes the entry scene. Next asks the top scene for its successor and pushes it, while Back
 * pops the top scene. Either way DisplayScene re-initializes and shows the new top scene, whose
 * StateChanged events OnSceneStateChanged maps onto the three buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Store;
using ValteMex.Licensing.Framework.UI.DeactivationWizardScenes;
using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework.UI
{
	public partial class DeactivationWizardForm : Form
	{
		// Properties
		internal HttpProxyDetails ProxySettings { get; private set; }
		internal bool IsOfflineMode { get; set; }
		/// <summary>
		/// Set only by the public constructor and never null after it. An empty array is accepted.
		/// Scenes read it to build their license lists.
		/// </summary>
		internal IProductLicense[] LicensesToDeactivate { get; private set; }

		// Private fields
		private IContainer components;
		private PictureBox pictureBox1;
		private Button backButton;
		private Panel panel1;
		private Button nextButton;
		private Button closeButton;
		private Panel scenePanel;
		private FlowLayoutPanel flowPanel;

		/// <summary>
		/// The top of the stack is the visible scene. Once initialized, the entry scene stays at
		/// the bottom, because Back never pops the last scene.
		/// </summary>
		private readonly Stack<DeactivationSceneBase> sceneStack = new Stack<DeactivationSceneBase>();

		/// <remarks>Designer support constructor.</remarks>
		private DeactivationWizardForm()
		{
			InitializeComponent();
			// Replaces the designer's literal button and caption texts with resource strings.
			UpdateTexts();
		}

		public DeactivationWizardForm(IProductLicense[] licensesToDeactivate)
			: this()
		{
			if (null == licensesToDeactivate)
			{
				throw new ArgumentNullException("licensesToDeactivate");
			}

			LicensesToDeactivate = licensesToDeactivate;

			try
			{
				ResourceManager resourceManager = null;
				// Only a single license gets product-specific sidebar art. For example, a stored
				// version of 4.2 asks for the image resources of its product under major version
				// "4". With two or more licenses, or with no stored version, the default image
				// resource manager is used.
				if (LicensesToDeactivate.Length == 1)
				{
					var licenseStore = new LicenseStoreDAL();
					var additionalLicenseData = licenseStore
						.GetAdditionalLicenseData(licensesToDeactivate[0].ProductName,
						licensesToDeactivate[0].LicenseVersion);
					if (additionalLicenseData != null && additionalLicenseData.ProductVersion != ProductVersionData.Empty)
					{
						resourceManager = Utility
							.GetImageResourceManager(licensesToDeactivate[0].ProductName,
							additionalLicenseData.ProductVersion.Version.Major.ToString(CultureInfo.InvariantCulture));
					}
				}
				if (resourceManager == null)
				{
					resourceManager = Utility.GetImageResourceManager();
				}
				// A failure anywhere in this block is only logged at debug level, which leaves the
				// designer's sidebar image in place.
				pictureBox1.Image = (Bitmap)resourceManager.GetObject("WIZARD_SIDEBAR");
			}
			catch (Exception e)
			{
				Logger.Log.Debug("Unable to load ResourceManager for deactivation wizard.", e);
			}
		}

		/// <summary>
		/// Initializes the wizard by checking preconditions, loading data or other environmental setup.
		/// </summary>
		private void Initialize()
		{
			Mutex theMutex = null;
			try
			{
				bool boolCreatedNew;
				// The Local\ prefix scopes the mutex name to the current session. When createdNew
				// is false, another instance already created it, so the user is told and the form
				// is closed.
				theMutex = new Mutex(false, "Local\\LicenseDeactivationWizard", out boolCreatedNew);
				if (!boolCreatedNew)
				{
					MessageBox.Show(Resources.LICFCODE_DAK0_1);
					Close();
				}

				Text = Resources.DeactivationWizard_Title;

				// A store access error counts as no write access; see CanWriteToLicenseStore.
				if (!CanWriteToLicenseStore())
				{
					MessageBox.Show(Resources.LICFCODE_AK0_3);
					Close();
				}

				// Null when the settings could not be read, which turns SaveProxySettings into a
				// no-op.
				ProxySettings = GetProxySettings();

				DisplayInitialScene();
			}
			finally
			{
				// Releases this instance's mutex handle once setup is done.
				if (theMutex != null)
					theMutex.Close();
			}
		}

		/// <summary>
		/// Advances scene to the next one in sequence.
		/// </summary>
		private void NextScene()
		{
			// The current scene builds its successor and may raise StateChanged while it is still
			// subscribed. The new scene must be subscribed before DisplayScene, because its
			// InitializeScene raises the state that sets the buttons.
			DeactivationSceneBase nextScene = CurrentScene.GetNextScene();
			nextScene.StateChanged += OnSceneStateChanged;
			sceneStack.Push(nextScene);
			DisplayScene();
		}

		private void PreviousScene()
		{
			// Keeps the entry scene, so the stack never empties through Back.
			if (sceneStack.Count < 2)
			{
				return;
			}

			DeactivationSceneBase currentScene = sceneStack.Pop();
			// Unsubscribing stops the discarded scene from driving the buttons. DisplayScene then
			// re-runs InitializeScene on the revealed scene.
			currentScene.StateChanged -= OnSceneStateChanged;
			DisplayScene();
		}

		private void DisplayInitialScene()
		{
			DeactivationSceneBase entryScene;
			// Drains any earlier scenes and detaches the handler from each before reseeding the
			// stack with a new entry scene.
			while (sceneStack.Count > 0)
			{
				entryScene = sceneStack.Pop();
				entryScene.StateChanged -= OnSceneStateChanged;
			}
			entryScene = new DeactivationEntry(this);
			entryScene.StateChanged += OnSceneStateChanged;
			sceneStack.Push(entryScene);
			DisplayScene();
		}

		/// <summary>
		/// Updates user interface texts.
		/// </summary>
		private void UpdateTexts()
		{
			backButton.Text = Resources.ActivationWizard_BackBtn_Lbl;
			nextButton.Text = Resources.ActivationWizard_NextBtn_Lbl;
			closeButton.Text = Resources.ActivationWizard_Cancel_Lbl;
			Text = Resources.DeactivationWizard_Title;
		}

		/// <summary>
		/// Asserts whether Product Registration Service is able to write to local license store
		/// (OS user must have write access to local registry)
		/// </summary>
		/// <returns>
		/// <c>FALSE</c> if it cannot write,
		/// <c>TRUE</c> if it can write to the local license store.
		/// </returns>
		private bool CanWriteToLicenseStore()
		{
			try
			{
				// Any exception from creating or querying the store is logged and reported as no
				// write access.
				ILicenseStore licenseStore = new SingletonLicenseStoreFactory().CreateLicenseStore();
				return licenseStore.CanWriteToLicenseStore();
			}
			catch (Exception ex)
			{
				Logger.Log.Error("Activation Wizard - LicenseStoreWriteTest", ex);
				return false;
			}
		}

		private HttpProxyDetails GetProxySettings()
		{
			try
			{
				ILicenseStore licenseStore = new SingletonLicenseStoreFactory().CreateLicenseStore();
				// A store without saved proxy settings yields an empty details object rather than
				// null.
				return licenseStore.GetHttpProxySettings() ?? new HttpProxyDetails();
			}
			catch (Exception ex)
			{
				Logger.Log.Error("Deactivation Wizard - GetProxySettings", ex);
				return null;
			}
		}

		internal void SaveProxySettings()
		{
			// Nothing is saved when reading the settings failed at startup.
			if (null == ProxySettings)
				return;

			try
			{
				ILicenseStore licenseStore = new SingletonLicenseStoreFactory().CreateLicenseStore();
				licenseStore.SaveHttpProxySettings(ProxySettings);
			}
			catch (Exception ex)
			{
				Logger.Log.Error("Deactivation Wizard - SaveProxySettings", ex);
			}
		}

		/// <summary>
		/// Display method displaying this.CurrentScene.
		/// </summary>
		public void DisplayScene()
		{
			if (sceneStack.Count < 1)
				throw new InvalidOperationException("Scene stack is empty");

			// The scene is initialized before it is added, so its texts and button state are set
			// when it appears. Clear detaches whichever scene was shown before.
			DeactivationSceneBase newScene = sceneStack.Peek();
			newScene.InitializeScene();
			scenePanel.Controls.Clear();
			scenePanel.Controls.Add(newScene);
		}

		/// <summary>
		/// Returns current scene, which is the top of the scene stack.
		/// </summary>
		private DeactivationSceneBase CurrentScene
		{
			get
			{
				if (sceneStack.Count < 1)
					throw new InvalidOperationException("Scene stack is empty");

				return sceneStack.Peek();
			}
		}

		public void OnSceneStateChanged(object sender, SceneStateChangeEventArgs e)
		{
			nextButton.Enabled = e.NextEnabled;
			backButton.Enabled = e.BackEnabled;
			// A final scene turns the Cancel button into Finish. That button still only closes the
			// form.
			closeButton.Text = e.IsFinal ? Resources.ActivationWizard_Finish_Lbl : Resources.ActivationWizard_Cancel_Lbl;
			// A scene that passes no label, or an empty one, gets the default Next label.
			nextButton.Text = !string.IsNullOrEmpty(e.NextButtonLabel)
					? e.NextButtonLabel
					: Resources.DeactivationWizard_NextButtonLabel;
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void wizardForm_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			// go to the next page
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
			if (disposing && (this.components != null))
				this.components.Dispose();
			base.Dispose(disposing);
		}
	}
}
