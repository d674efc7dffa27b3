/*
 * Common base for the activation wizard scenes, built on SceneBase. It holds the license services
 * and the ActivationParameters object that scenes pass along, so a later scene sees what an
 * earlier one recorded.
 */
using System;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.UI.ActivationWizardScenes
{
    internal abstract class ActivationSceneBase : SceneBase<ActivationSceneBase>
    {
        #region member variables
        /// <summary>
        /// This object is shared and mutable: EvalExtension sets Success on it and hands the same
        /// instance to ActivationResultScene.
        /// </summary>
        protected ActivationParameters activationParameters;
        private System.ComponentModel.IContainer components;

        public ActivationUserParameters ActivationUserParams { get; set; }
        public ILicenseServices Services { get; }
        #endregion

        #region constructors
        protected ActivationSceneBase(ILicenseServices services)
        {
            // A null services argument falls back to the default LicenseServiceSource services.
            Services = services ?? new LicenseServiceSource().Services();
        }

        protected ActivationSceneBase(ILicenseServices services, ActivationParameters activationParameters) : this(services)
        {
            // Runs after the one-argument constructor, so Services is already set even when this
            // throws for null parameters.
            this.activationParameters = activationParameters ?? throw new ArgumentNullException(@"activationParameters");
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ActivationSceneBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Name = "SceneBase";
            this.Size = new System.Drawing.Size(420, 335);
            this.ResumeLayout(false);
        }
        #endregion

        #region protected methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion


    }
}
