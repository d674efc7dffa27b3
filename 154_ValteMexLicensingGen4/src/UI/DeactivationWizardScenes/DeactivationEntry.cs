/*
 * Opens the deactivation wizard by showing a title, an explanation and a bold bulleted list of the
 * licenses in Wizard.LicensesToDeactivate. Nothing here needs input, so InitializeScene reports
 * Next as enabled and Back as disabled. GetNextScene reports both as disabled and moves on to a
 * new DeactivationMethod scene for the same wizard.
 */
using ValteMex.Licensing.Gen4.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ValteMex.Licensing.Gen4.UI.DeactivationWizardScenes
{
    internal class DeactivationEntry : DeactivationSceneBase
    {
        #region System generated code

        private IContainer components;
        private Label mainLabel;
        private RichTextBox licensesRichTextBox;
        private Label titleLabel;

        public DeactivationEntry(
            DeactivationWizardForm wizard)
            : base(wizard)
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Builds the same bulleted list as the confirmation scene, except that the text is bold.
        /// Clear runs first, so repeated calls do not duplicate entries.
        /// </summary>
        public void ShowBulletedLicenseList()
        {
            this.licensesRichTextBox.Clear();
            this.licensesRichTextBox.SelectionBullet = true;
            this.licensesRichTextBox.SelectionIndent = 5;
            this.licensesRichTextBox.BulletIndent = 15;
            // The font is changed on the control before any text is inserted, so every name added
            // below is bold. The new Font is derived from the current one, which keeps its family
            // and size.
            this.licensesRichTextBox.Font = new Font(this.licensesRichTextBox.Font, FontStyle.Bold);

            foreach (ILicenseDetail license in this.Wizard.LicensesToDeactivate)
            {
                this.licensesRichTextBox.SelectedText = license.DisplayName + Environment.NewLine;
            }

            this.licensesRichTextBox.SelectionBullet = false;
            this.licensesRichTextBox.SelectAll();
            this.licensesRichTextBox.SelectionColor = Color.Black;
            this.licensesRichTextBox.Select(start: 0, length: 0);
            this.licensesRichTextBox.ReadOnly = true;
        }

        /// <summary>
        /// Both buttons are reported as disabled before the method-selection scene is returned.
        /// </summary>
        public override DeactivationSceneBase GetNextScene()
        {
            this.RaiseStateChanged(new SceneStateChangeEventArgs(
                    backEnabled: false,
                    nextEnabled: false,
                    isFinal: false));

            return new DeactivationMethod(this.Wizard);
        }

        public override void InitializeScene()
        {
            this.titleLabel.Text = SceneResourceManager.GetString("DeactivationWizard_Title");;

            this.mainLabel.Text = SceneResourceManager.GetString("LICFCODE_DAK0_3");;

            this.ShowBulletedLicenseList();

            // Next is enabled at once and Back stays disabled. This scene has no change handler,
            // so this state is never recomputed.
            this.RaiseStateChanged(new SceneStateChangeEventArgs(
                    backEnabled: false,
                    nextEnabled: true,
                    isFinal: false));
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
        /// Only layout and placeholder texts are set here. No events are hooked up, and both labels
        /// get their real text in InitializeScene.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainLabel = new System.Windows.Forms.Label();
            this.licensesRichTextBox = new System.Windows.Forms.RichTextBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainLabel
            // 
            this.mainLabel.Location = new System.Drawing.Point(27, 73);
            this.mainLabel.Name = "mainLabel";
            this.mainLabel.Size = new System.Drawing.Size(382, 37);
            this.mainLabel.TabIndex = 0;
            this.mainLabel.Text = "label1";
            // 
            // licensesRichTextBox
            // 
            this.licensesRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.licensesRichTextBox.Location = new System.Drawing.Point(24, 113);
            this.licensesRichTextBox.Name = "licensesRichTextBox";
            this.licensesRichTextBox.Size = new System.Drawing.Size(382, 188);
            this.licensesRichTextBox.TabIndex = 1;
            this.licensesRichTextBox.Text = "";
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.titleLabel.Location = new System.Drawing.Point(24, 32);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(388, 20);
            this.titleLabel.TabIndex = 2;
            this.titleLabel.Text = "label1";
            // 
            // DeactivationEntry
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.licensesRichTextBox);
            this.Controls.Add(this.mainLabel);
            this.Name = "DeactivationEntry";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
