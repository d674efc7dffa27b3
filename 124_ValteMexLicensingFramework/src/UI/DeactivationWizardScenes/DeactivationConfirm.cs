/*
 * Confirmation scene that lists the licenses again and requires a check box before the
 * deactivation step. Its successor is DeactivationOnline.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework.UI.DeactivationWizardScenes
{
	public partial class DeactivationConfirm : DeactivationSceneBase
	{
		public DeactivationConfirm(DeactivationWizardForm wizard)
			: base(wizard)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clears the box first, so a repeat call after Back does not duplicate the list. With
		/// bullets on, each DisplayName is inserted at the caret in array order. Bullets are then
		/// turned off, all text is colored black, the caret moves to the start and the box is
		/// locked.
		/// </summary>
		public void ShowBulletedLicenseList()
		{
			licensesRichTextBox.Clear();
			licensesRichTextBox.SelectionBullet = true;
			licensesRichTextBox.SelectionIndent = 5;
			licensesRichTextBox.BulletIndent = 15;
			foreach (var license in Wizard.LicensesToDeactivate)
			{
				licensesRichTextBox.SelectedText = license.DisplayName + Environment.NewLine;
			}
			licensesRichTextBox.SelectionBullet = false;
			licensesRichTextBox.SelectAll();
			licensesRichTextBox.SelectionColor = Color.Black;
			licensesRichTextBox.Select(0, 0);
			licensesRichTextBox.ReadOnly = true;
		}

		public override DeactivationSceneBase GetNextScene()
		{
			// This is raised while the wizard is still subscribed to this scene. All flags false
			// leave the buttons disabled until the next scene's InitializeScene reports its own
			// state.
			RaiseStateChanged(new SceneStateChangeEventArgs(
				false, false, false,
				SceneResourceManager.GetString("DeactivationWizard_DeactivateButtonLabel")));
			return new DeactivationOnline(Wizard);
		}

		public override void InitializeScene()
		{
			titleLabel.Text = SceneResourceManager.GetString("LICFCODE_DAK0_5");
			confirmCheckBox.Text = SceneResourceManager.GetString("DeactivationConfirm_ConfirmText");
			ShowBulletedLicenseList();
			// The initial state ignores the check box. Its second flag follows the box only after
			// CheckedChanged calls GetState.
			RaiseStateChanged(new SceneStateChangeEventArgs(
				true, false, false,
				SceneResourceManager.GetString("DeactivationWizard_DeactivateButtonLabel")));
		}

		protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
		{
			GetState();
		}

		public override void GetState()
		{
			// Recomputed on every check box change, passing Checked as the second flag.
			RaiseStateChanged(new SceneStateChangeEventArgs(
			   true, confirmCheckBox.Checked, false,
			   SceneResourceManager.GetString("DeactivationWizard_DeactivateButtonLabel")));
		}
	}
}
