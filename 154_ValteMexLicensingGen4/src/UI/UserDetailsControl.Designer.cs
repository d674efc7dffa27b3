namespace ValteMex.Licensing.Gen4.UI
{
    internal partial class UserDetailsControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.phoneBox = new System.Windows.Forms.TextBox();
            this.emailBox = new System.Windows.Forms.TextBox();
            this.lastNameBox = new System.Windows.Forms.TextBox();
            this.firstNameBox = new System.Windows.Forms.TextBox();
            this.phoneLabel = new System.Windows.Forms.Label();
            this.emailLabel = new System.Windows.Forms.Label();
            this.lastNameLabel = new System.Windows.Forms.Label();
            this.firstNameLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // phoneBox
            // 
            this.phoneBox.Location = new System.Drawing.Point(126, 96);
            this.phoneBox.Name = "phoneBox";
            this.phoneBox.Size = new System.Drawing.Size(175, 20);
            this.phoneBox.TabIndex = 27;
            // 
            // emailBox
            // 
            this.emailBox.Location = new System.Drawing.Point(126, 65);
            this.emailBox.Name = "emailBox";
            this.emailBox.Size = new System.Drawing.Size(175, 20);
            this.emailBox.TabIndex = 26;
            // 
            // lastNameBox
            // 
            this.lastNameBox.Location = new System.Drawing.Point(126, 34);
            this.lastNameBox.Name = "lastNameBox";
            this.lastNameBox.Size = new System.Drawing.Size(175, 20);
            this.lastNameBox.TabIndex = 25;
            // 
            // firstNameBox
            // 
            this.firstNameBox.Location = new System.Drawing.Point(126, 3);
            this.firstNameBox.Name = "firstNameBox";
            this.firstNameBox.Size = new System.Drawing.Size(175, 20);
            this.firstNameBox.TabIndex = 24;
            // 
            // phoneLabel
            // 
            this.phoneLabel.Location = new System.Drawing.Point(3, 99);
            this.phoneLabel.Name = "phoneLabel";
            this.phoneLabel.Size = new System.Drawing.Size(117, 17);
            this.phoneLabel.TabIndex = 23;
            this.phoneLabel.Text = "label3";
            this.phoneLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // emailLabel
            // 
            this.emailLabel.Location = new System.Drawing.Point(3, 68);
            this.emailLabel.Name = "emailLabel";
            this.emailLabel.Size = new System.Drawing.Size(117, 31);
            this.emailLabel.TabIndex = 22;
            this.emailLabel.Text = "Email:\r\n(required)";
            this.emailLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lastNameLabel
            // 
            this.lastNameLabel.Location = new System.Drawing.Point(3, 37);
            this.lastNameLabel.Name = "lastNameLabel";
            this.lastNameLabel.Size = new System.Drawing.Size(117, 13);
            this.lastNameLabel.TabIndex = 21;
            this.lastNameLabel.Text = "label2";
            this.lastNameLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // firstNameLabel
            // 
            this.firstNameLabel.Location = new System.Drawing.Point(3, 6);
            this.firstNameLabel.Name = "firstNameLabel";
            this.firstNameLabel.Size = new System.Drawing.Size(117, 13);
            this.firstNameLabel.TabIndex = 20;
            this.firstNameLabel.Text = "label1";
            this.firstNameLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // UserDetailsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.phoneBox);
            this.Controls.Add(this.emailBox);
            this.Controls.Add(this.lastNameBox);
            this.Controls.Add(this.firstNameBox);
            this.Controls.Add(this.phoneLabel);
            this.Controls.Add(this.emailLabel);
            this.Controls.Add(this.lastNameLabel);
            this.Controls.Add(this.firstNameLabel);
            this.Name = "UserDetailsControl";
            this.Size = new System.Drawing.Size(308, 123);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox phoneBox;
        private System.Windows.Forms.TextBox emailBox;
        private System.Windows.Forms.TextBox lastNameBox;
        private System.Windows.Forms.TextBox firstNameBox;
        private System.Windows.Forms.Label phoneLabel;
        private System.Windows.Forms.Label emailLabel;
        private System.Windows.Forms.Label lastNameLabel;
        private System.Windows.Forms.Label firstNameLabel;
    }
}
