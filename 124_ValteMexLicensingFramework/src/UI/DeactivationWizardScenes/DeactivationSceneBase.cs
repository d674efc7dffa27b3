/*
 * Common base for the deactivation scenes, giving each scene the wizard form that owns it.
 */
using System;
using System.Windows.Forms;

using ValteMex.Licensing.Framework.Diagnostic;

namespace ValteMex.Licensing.Framework.UI.DeactivationWizardScenes
{
	public abstract partial class DeactivationSceneBase : SceneBase<DeactivationSceneBase>
	{
		protected DeactivationWizardForm Wizard { get; private set; }

		/// <summary>
		/// Used by the designer; this path leaves Wizard null.
		/// </summary>
		protected DeactivationSceneBase()
		{
			InitializeComponent();
		}

		protected DeactivationSceneBase(DeactivationWizardForm wizard) : this()
		{
			// Scenes read the wizard's licenses, so a wizard is required here.
			if (wizard == null)
			{
				throw new ArgumentNullException("wizard");
			}
			Wizard = wizard;
		}
	}
}
