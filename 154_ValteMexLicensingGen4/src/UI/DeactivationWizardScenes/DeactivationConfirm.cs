/*
 * Shows the licenses about to be deactivated and holds the wizard's Next button off until the user
 * ticks a confirmation box. InitializeScene fills in the captions and builds the bulleted list
 * from Wizard.LicensesToDeactivate. It then reports Next as disabled. Each change of the checkbox
 * runs GetState, which enables Next exactly when the box is checked. GetNextScene reports both
 * buttons as disabled and hands the same wizard to a new DeactivationOnline scene.
 */
using ValteMex.Licensing.Gen4.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ValteMex.Licensing.Gen4.UI.DeactivationWizardScenes
{
    internal class DeactivationConfirm : DeactivationSceneBase
    {
        #region System generated code

        private IContainer components;
        private RichTextBox licensesRichTextBox;
        private CheckBox confirmCheckBox;
        private Label titleLabel;

        public DeactivationConfirm(
            DeactivationWizardForm wizard)
            : base(wizard)
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Clears the box first, so calling this again rebuilds the list rather than appending to
        /// it. With bullets on at the caret, each name written through SelectedText becomes its own
        /// bulleted paragraph. The trailing newline starts the next bullet. An empty license list
        /// leaves the box empty.
        /// </summary>
        public void ShowBulletedLicenseList()
        {
            this.licensesRichTextBox.Clear();
            this.licensesRichTextBox.SelectionBullet = true;
            this.licensesRichTextBox.SelectionIndent = 5;
            this.licensesRichTextBox.BulletIndent = 15;

            foreach (ILicenseDetail license in this.Wizard.LicensesToDeactivate)
            {
                this.licensesRichTextBox.SelectedText = license.DisplayName + Environment.NewLine;
            }

            // After the loop, bullets are switched off and all text is coloured black. Select(0,
            // 0) then collapses the selection to the start, so no text is left highlighted.
            // ReadOnly is set only after all text has been written.
            this.licensesRichTextBox.SelectionBullet = false;
            this.licensesRichTextBox.SelectAll();
            this.licensesRichTextBox.SelectionColor = Color.Black;
            this.licensesRichTextBox.Select(start: 0, length: 0);
            this.licensesRichTextBox.ReadOnly = true;
        }

        /// <summary>
        /// Reports both Back and Next as disabled, keeping the deactivate label, before returning
        /// the online scene that carries out the deactivation.
        /// </summary>
        public override DeactivationSceneBase GetNextScene()
        {
            this.RaiseStateChanged(new SceneStateChangeEventArgs(
                    backEnabled: false,
                    nextEnabled: false,
                    isFinal: false,
                    nextButtonLabel: SceneResourceManager.GetString("DeactivationWizard_DeactivateButtonLabel")));

            return new DeactivationOnline(this.Wizard);
        }

        public override void InitializeScene()
        {
            this.titleLabel.Text = SceneResourceManager.GetString("LICFCODE_DAK0_5");; 

            this.confirmCheckBox.Text = SceneResourceManager.GetString("DeactivationConfirm_ConfirmText");; 
            this.ShowBulletedLicenseList();

            // Next starts disabled because confirmCheckBox is unchecked when created. GetState
            // enables Next once the user ticks it.
            this.RaiseStateChanged(new SceneStateChangeEventArgs(
                    backEnabled: true,
                    nextEnabled: false,
                    isFinal: false,
                    nextButtonLabel: SceneResourceManager.GetString("DeactivationWizard_DeactivateButtonLabel")));
        }

        /// <summary>
        /// Wired to confirmCheckBox.CheckedChanged in InitializeComponent, so every tick or untick
        /// recomputes the button state.
        /// </summary>
        protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
        {
            this.GetState();
        }

        /// <summary>
        /// Back is always allowed here. Next follows the checkbox, and the button keeps the
        /// deactivate label in both states.
        /// </summary>
        public override void GetState()
        {
            this.RaiseStateChanged(new SceneStateChangeEventArgs(
                    backEnabled: true,
                    nextEnabled: this.confirmCheckBox.Checked,
                    isFinal: false,
                    nextButtonLabel: SceneResourceManager.GetString("DeactivationWizard_DeactivateButtonLabel")));
        }

        #region System generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The checkbox and title texts set here are placeholders that InitializeScene replaces
        /// with resource strings. The checkbox's CheckedChanged is the only event hooked up.
        /// </summary>
        private void InitializeComponent()
        {
            this.licensesRichTextBox = new System.Windows.Forms.RichTextBox();
            this.confirmCheckBox = new System.Windows.Forms.CheckBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // licensesRichTextBox
            // 
            this.licensesRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.licensesRichTextBox.Location = new System.Drawing.Point(24, 81);
            this.licensesRichTextBox.Name = "licensesRichTextBox";
            this.licensesRichTextBox.Size = new System.Drawing.Size(385, 193);
            this.licensesRichTextBox.TabIndex = 1;
            this.licensesRichTextBox.Text = "";
            // 
            // confirmCheckBox
            // 
            this.confirmCheckBox.AutoSize = true;
            this.confirmCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.confirmCheckBox.Location = new System.Drawing.Point(30, 280);
            this.confirmCheckBox.Name = "confirmCheckBox";
            this.confirmCheckBox.Size = new System.Drawing.Size(275, 17);
            this.confirmCheckBox.TabIndex = 2;
            this.confirmCheckBox.Text = "Yes, I want to deactivate all licenses above";
            this.confirmCheckBox.UseVisualStyleBackColor = true;
            this.confirmCheckBox.CheckedChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.titleLabel.Location = new System.Drawing.Point(24, 32);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(388, 20);
            this.titleLabel.TabIndex = 3;
            this.titleLabel.Text = "label1";
            // 
            // DeactivationConfirm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.confirmCheckBox);
            this.Controls.Add(this.licensesRichTextBox);
            this.Name = "DeactivationConfirm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
