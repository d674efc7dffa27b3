/*
 * Common base for the activation scenes. It holds the license services, which fall back to a newly
 * resolved set when none is passed, and the ActivationParameters that derived scenes read and
 * write and pass on to the next scene. The two-argument constructor runs the services constructor
 * first and then rejects null parameters.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Interfaces;
using System;
namespace ValteMex.Licensing.Gen4.UI.ActivationWizardScenes
{
    /// <summary>
    /// The base class for the built-in license activation scenes
    /// </summary>
    internal class ActivationSceneBase : SceneBase<ActivationSceneBase>
    {
        public ActivationUserParameters ActivationUserParams { get; set; }

        public ILicenseServices Services { get; }

        protected ActivationSceneBase(ILicenseServices services)
        {
            this.Services = services ?? new LicenseServiceSource().Services();
        }

        protected ActivationSceneBase(ILicenseServices services, ActivationParameters activationParameters) : this(services)
        {
            this.activationParameters = activationParameters ?? throw new ArgumentNullException(nameof(activationParameters));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
        /// <summary>
        /// This stays null when a derived scene uses only the one-argument constructor.
        /// </summary>
        protected ActivationParameters activationParameters;

        private IContainer components;
    }
}
