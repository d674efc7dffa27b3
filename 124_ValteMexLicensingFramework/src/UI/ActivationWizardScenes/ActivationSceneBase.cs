/*
 * Abstract base for activation wizard pages; it sets SceneBase's scene type to itself, so each
 * page's GetNextScene returns another activation page, and it carries the activation parameters,
 * user parameters and owning wizard that the pages share.
 */
using System;
using ValteMex.Logging;

namespace ValteMex.Licensing.Framework.UI.ActivationWizardScenes
{
    public abstract class ActivationSceneBase : SceneBase<ActivationSceneBase>
    {
        /// <summary>
        /// Set only by the constructor that takes parameters, which rejects null; scenes built with
        /// the parameterless constructor leave it null.
        /// </summary>
        protected ActivationParameters activationParameters;

        private System.ComponentModel.IContainer components;

        public ActivationUserParameters ActivationUserParams { get; set; }

        /// <summary>
        /// The wizard that shows this scene; set by wizardForm.DisplayScene.
        /// </summary>
        internal wizardForm wizardForm { get; set; }

        protected ActivationSceneBase()
            : base()
        {
        }

        protected ActivationSceneBase(ActivationParameters activationParameters)
            : this()
        {
            if (activationParameters == null)
            {
                throw new ArgumentNullException("activationParameters");
            }
            this.activationParameters = activationParameters;
        }

        /// <summary>
        /// Disposes the designer container before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SceneBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Name = "SceneBase";
            this.Size = new System.Drawing.Size(420, 335);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
