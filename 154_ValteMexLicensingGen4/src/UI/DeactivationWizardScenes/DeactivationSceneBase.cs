#region

using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.UI.Properties;

#endregion

namespace ValteMex.Licensing.Gen4.UI.DeactivationWizardScenes
{
    internal abstract class DeactivationSceneBase : SceneBase<DeactivationSceneBase>
    {
        private IContainer components;

        protected DeactivationWizardForm Wizard { get; private set; }
        
        // This is here to keep the designer happy, so it can inherit from this type rather than use a custom base for each scene, because they are all identical
        protected DeactivationSceneBase()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// The wizard is required; null throws ArgumentNullException. Scenes reach the wizard's
        /// licences, proxy settings and services through it.
        /// </summary>
        protected DeactivationSceneBase(DeactivationWizardForm wizard) : this()
        {
            Wizard = wizard ?? throw new System.ArgumentNullException(nameof(wizard));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // DeactivationSceneBase
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            Name = "SceneBase";
            Size = new Size(420, 335);
            ResumeLayout(false);
        }

        #endregion
    }
}
