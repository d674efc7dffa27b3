/*
 * First wizard scene: it shows a title, an explanatory text and a bold bulleted list of the
 * licenses to deactivate. Its successor is DeactivationMethod.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework.UI.DeactivationWizardScenes
{
	public partial class DeactivationEntry : DeactivationSceneBase
	{
		public DeactivationEntry(DeactivationWizardForm wizard)
			: base(wizard)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Follows the same steps as the confirmation scene's list, but here the whole box is
		/// switched to bold.
		/// </summary>
		public void ShowBulletedLicenseList()
		{
			licensesRichTextBox.Clear();
			licensesRichTextBox.SelectionBullet = true;
			licensesRichTextBox.SelectionIndent = 5;
			licensesRichTextBox.BulletIndent = 15;
			// The bold font is set on the whole box before any text is inserted, so every listed
			// name appears bold.
			Font newFont = new Font(licensesRichTextBox.Font, FontStyle.Bold);
			licensesRichTextBox.Font = newFont;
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
			// Disables all buttons until the DeactivationMethod scene raises its own state during
			// display.
			RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
			return new DeactivationMethod(Wizard);
		}

		public override void InitializeScene()
		{
			titleLabel.Text = SceneResourceManager.GetString("DeactivationWizard_Title");
			mainLabel.Text = SceneResourceManager.GetString("LICFCODE_DAK0_3");
			ShowBulletedLicenseList();
			// This is the state the wizard's buttons show on first display and after returning
			// here via Back.
			RaiseStateChanged(new SceneStateChangeEventArgs(false, true, false));
		}
	}
}
