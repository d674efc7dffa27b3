// Deactivation wizard scene where the user chooses online or offline deactivation.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.Licensing.Framework.UI.DeactivationWizardScenes
{
	public class DeactivationMethod : DeactivationSceneBase
	{
		private readonly RadioButton onlineButton = new RadioButton();
		private readonly RadioButton offlineButton = new RadioButton();

		public DeactivationMethod(DeactivationWizardForm wizard)
			: base(wizard)
		{
			onlineButton.Location = new Point(20, 40);
			onlineButton.AutoSize = true;
			onlineButton.Checked = true;
			offlineButton.Location = new Point(20, 70);
			offlineButton.AutoSize = true;
			onlineButton.CheckedChanged += SceneControlChangedEventHandler;
			Controls.Add(onlineButton);
			Controls.Add(offlineButton);
		}

		public override void InitializeScene()
		{
			onlineButton.Text = SceneResourceManager.GetString("DeactivationMethod_Online") ?? "Online";
			offlineButton.Text = SceneResourceManager.GetString("DeactivationMethod_Offline") ?? "Offline";
			GetState();
		}

		protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
		{
			GetState();
		}

		public override void GetState()
		{
			RaiseStateChanged(new SceneStateChangeEventArgs(true, true, false));
		}

		public override DeactivationSceneBase GetNextScene()
		{
			RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
			Wizard.IsOfflineMode = offlineButton.Checked;
			if (Wizard.IsOfflineMode)
				return new DeactivationOffline(Wizard);
			return new DeactivationConfirm(Wizard);
		}
	}
}
