using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.Licensing.Framework.UI.DeactivationWizardScenes
{
	partial class DeactivationConfirm
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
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

		private RichTextBox licensesRichTextBox;
		private CheckBox confirmCheckBox;
		private Label titleLabel;
	}
}
