using System.ComponentModel;
using System.Windows.Forms;

namespace ValteMex.Licensing.Framework.UI.DeactivationWizardScenes
{
	partial class DeactivationEntry
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		private Label mainLabel;
		private RichTextBox licensesRichTextBox;
		private Label titleLabel;
	}
}
