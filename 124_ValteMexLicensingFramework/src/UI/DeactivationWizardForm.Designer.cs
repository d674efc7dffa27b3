using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.Licensing.Framework.UI
{
	partial class DeactivationWizardForm
	{
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			InternalResourceManager resources = new InternalResourceManager(typeof(wizardForm));
			pictureBox1 = new PictureBox();
			backButton = new Button();
			panel1 = new Panel();
			flowPanel = new FlowLayoutPanel();
			closeButton = new Button();
			nextButton = new Button();
			scenePanel = new Panel();
			((ISupportInitialize)(pictureBox1)).BeginInit();
			panel1.SuspendLayout();
			flowPanel.SuspendLayout();
			SuspendLayout();
			//
			// pictureBox1
			//
			pictureBox1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
					| AnchorStyles.Left)
					| AnchorStyles.Right)));
			pictureBox1.Image = Properties.Resources.WIZARD_SIDEBAR;
			pictureBox1.Location = new Point(0, 0);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new Size(165, 335);
			pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
			pictureBox1.TabIndex = 3;
			pictureBox1.TabStop = false;
			//
			// backButton
			//
			backButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			backButton.AutoSize = true;
			backButton.Enabled = false;
			backButton.Location = new Point(324, 3);
			backButton.MinimumSize = new Size(75, 23);
			backButton.Name = "backButton";
			backButton.Size = new Size(75, 23);
			backButton.TabIndex = 2;
			backButton.Text = "< &Back";
			backButton.UseVisualStyleBackColor = true;
			backButton.Click += backButton_Click;
			//
			// panel1
			//
			panel1.BackColor = SystemColors.ButtonFace;
			panel1.Controls.Add(flowPanel);
			panel1.Dock = DockStyle.Bottom;
			panel1.Location = new Point(0, 337);
			panel1.Name = "panel1";
			panel1.Size = new Size(585, 49);
			panel1.TabIndex = 4;
			//
			// flowPanel
			//
			flowPanel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			flowPanel.Controls.Add(closeButton);
			flowPanel.Controls.Add(nextButton);
			flowPanel.Controls.Add(backButton);
			flowPanel.FlowDirection = FlowDirection.RightToLeft;
			flowPanel.Location = new Point(12, 11);
			flowPanel.Name = "flowPanel";
			flowPanel.Size = new Size(564, 35);
			flowPanel.TabIndex = 3;
			//
			// closeButton
			//
			closeButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			closeButton.AutoSize = true;
			closeButton.DialogResult = DialogResult.Cancel;
			closeButton.Location = new Point(486, 3);
			closeButton.MinimumSize = new Size(75, 23);
			closeButton.Name = "closeButton";
			closeButton.Size = new Size(75, 23);
			closeButton.TabIndex = 0;
			closeButton.Text = "Cancel";
			closeButton.UseVisualStyleBackColor = true;
			closeButton.Click += closeButton_Click;
			//
			// nextButton
			//
			nextButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			nextButton.AutoSize = true;
			nextButton.Enabled = false;
			nextButton.Location = new Point(405, 3);
			nextButton.MinimumSize = new Size(75, 23);
			nextButton.Name = "nextButton";
			nextButton.Size = new Size(75, 23);
			nextButton.TabIndex = 1;
			nextButton.Text = "&Next >";
			nextButton.UseVisualStyleBackColor = true;
			nextButton.Click += nextButton_Click;
			//
			// scenePanel
			//
			scenePanel.Location = new Point(165, 0);
			scenePanel.Name = "scenePanel";
			scenePanel.Size = new Size(420, 335);
			scenePanel.TabIndex = 5;
			//
			// DeactivationWizardForm
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Window;
			ClientSize = new Size(585, 386);
			Controls.Add(scenePanel);
			Controls.Add(panel1);
			Controls.Add(pictureBox1);
			FormBorderStyle = FormBorderStyle.Fixed3D;
			Icon = ((Icon)(resources.GetObject("$this.Icon")));
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "wizardForm";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Product Activation";
			Load += wizardForm_Load;
			FormClosing += wizardForm_FormClosing;
			((ISupportInitialize)(pictureBox1)).EndInit();
			panel1.ResumeLayout(false);
			flowPanel.ResumeLayout(false);
			flowPanel.PerformLayout();
			ResumeLayout(false);
		}
	}
}
