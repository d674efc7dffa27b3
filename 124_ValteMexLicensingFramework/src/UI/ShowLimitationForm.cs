using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework.UI
{
    /// <summary>
    /// Dialog that reports a license limitation and offers Continue (close), Upgrade (open the buy
    /// page) and, when enabled by the full constructor, Activate (run the activation wizard).
    /// </summary>
    public class ShowLimitationForm : Form
    {
		private readonly ProductVersionData productVersion;

        private readonly DateTime productRtmDate;

        private readonly string productName;

        private readonly int licenseVersion;

        private readonly string buyNowURL;

        private bool isMouseDown;

        /// <summary>
        /// Mouse position recorded at MouseDown, relative to the control that was pressed;
        /// MouseMove moves the form by the offset from it.
        /// </summary>
        private int xLast, yLast;

        private IContainer components;
        private PictureBox pictureBox1;
        private Button continueBtn;
        private Button upgradeBtn;
        private Label limitationLabel;
        private Button activateButton;

		/// <summary>
		/// Initializes a new instance of the <see cref="ShowLimitationForm"/> class.
		/// </summary>
        public ShowLimitationForm()
        {
            // Must run before UpdateTexts, which writes to controls that only exist after
            // InitializeComponent.
            InitializeComponent();

            // Set initial texts
            UpdateTexts();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="ShowLimitationForm"/> class.
		/// </summary>
		/// <param name="limitationText">The limitation text.</param>
		/// <param name="productName">Name of the product.</param>
        public ShowLimitationForm(string limitationText, string productName)
            : this()
        {
            this.productName = productName;
            // Overwrites the default limitation text that UpdateTexts set in the chained
            // constructor.
            limitationLabel.Text = limitationText;
            // The buy page address is built from the product name.
            buyNowURL = string.Format(Resources.BuyNowURL_Format, productName);
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="ShowLimitationForm"/> class.
		/// </summary>
		/// <param name="limitationText">The limitation text.</param>
		/// <param name="buttonText">The button text.</param>
		/// <param name="productName">Name of the product.</param>
		/// <param name="productVersion">The product version.</param>
		/// <param name="showEnterLicensingBtn">if set to <c>true</c> [show enter licensing BTN].</param>
		/// <param name="productRtmDate">The product RTM date.</param>
        [Obsolete("This method is obsolete. Use ShowLimitationForm(string limitationText, string buttonText, string productName, ProductVersionData productVersion, int licenseVersion, bool showEnterLicensingBtn, DateTime productRtmDate) instead.", false)]
        public ShowLimitationForm(string limitationText, string buttonText, string productName, string productVersion, bool showEnterLicensingBtn, DateTime productRtmDate)
            : this(limitationText, buttonText, productName, LicenseHelper.GetProductVersionFromProductVersionString(productVersion), LicenseHelper.GetLicenseVersionFromProductVersion(productVersion), showEnterLicensingBtn, productRtmDate)
        {
        }

        /// <summary>
        /// Chains through the two-argument constructor, so the label text and buy URL are set
        /// first; this body then sets the button text and wizard inputs.
        /// </summary>
        public ShowLimitationForm(string limitationText, string buttonText, string productName, ProductVersionData productVersion, int licenseVersion, bool showEnterLicensingBtn, DateTime productRtmDate)
            : this(limitationText, productName) 
        {
            if (showEnterLicensingBtn)
            {
                // Name and version are only demanded when Activate is shown, since the activation
                // wizard is built from them.
                if (productName == null) throw new ArgumentNullException("productName");
                if (productVersion == null) throw new ArgumentNullException("productVersion");
                
                // The designer creates this button disabled and hidden; this is the only place
                // that reveals it.
                activateButton.Enabled = activateButton.Visible = true;               
            }

            this.productVersion = productVersion;
            this.licenseVersion = licenseVersion;
            this.productRtmDate = productRtmDate;
            upgradeBtn.Text = buttonText;
        }

		/// <summary>
		/// Updates the texts.
		/// </summary>
        private void UpdateTexts()
        {
            continueBtn.Text = Resources.Splash_Button_Continue_Free;
            upgradeBtn.Text = Resources.LICFCODE_AK0_7;
            limitationLabel.Text = Resources.LICFCODE_AK0_8;
            activateButton.Text = Resources.LICFCODE_AK0_9;
        }

		/// <summary>
		/// Handles the Click event of the continueBtn control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void continueBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

		/// <summary>
		/// Handles the Click event of the upgradeBtn control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void upgradeBtn_Click(object sender, EventArgs e)
        {
            Process.Start(buyNowURL);
        }

        #region Move form code

		/// <summary>
		/// Handles the MouseMove event of the ShowLimitationForm control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void ShowLimitationForm_MouseMove(object sender, MouseEventArgs e)
        {
            // Example: pressed at x=10, mouse now at x=14, so the form moves 4 pixels right; the
            // pressed control moves with it, so the next event measures from about 10 again.
            if (isMouseDown)
            {
                int top = this.Top + (e.Y - yLast);
                int left = this.Left + (e.X - xLast);
                this.Location = new Point(left, top);
            }
        }

		/// <summary>
		/// Handles the MouseUp event of the ShowLimitationForm control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void ShowLimitationForm_MouseUp(object sender, MouseEventArgs e)
        {
            isMouseDown = false;
        }

		/// <summary>
		/// Handles the MouseDown event of the ShowLimitationForm control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void ShowLimitationForm_MouseDown(object sender, MouseEventArgs e)
        {
            isMouseDown = true;
            xLast = e.X;
            yLast = e.Y;
        }
        #endregion

		/// <summary>
		/// Handles the Click event of the activateButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void activateButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The wizard runs modally and is disposed before this form closes.
                using (var form = LicenseManager.GetActivationWizard(productName, productVersion, licenseVersion, productRtmDate))
                {
                    form.ShowDialog();    
                }
					
                // Not reached if the wizard throws, so the limitation form stays open behind the
                // warning.
                Close();
            }
            catch (Exception)
            {
                MessageBox.Show(String.Format(Resources.LICFCODE_VB0_21, productName, productVersion), Resources.LICFCODE_VB0_22, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The picture box, label and form all share the same three mouse handlers, so dragging any
        /// of them moves the window.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.continueBtn = new Button();
            this.upgradeBtn = new Button();
            this.limitationLabel = new Label();
            this.activateButton = new Button();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resources.orange_about_header_374x50;
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(374, 50);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseMove += new MouseEventHandler(this.ShowLimitationForm_MouseMove);
            this.pictureBox1.MouseDown += new MouseEventHandler(this.ShowLimitationForm_MouseDown);
            this.pictureBox1.MouseUp += new MouseEventHandler(this.ShowLimitationForm_MouseUp);
            // 
            // continueBtn
            // 
            this.continueBtn.Location = new Point(277, 186);
            this.continueBtn.Name = "continueBtn";
            this.continueBtn.Size = new Size(85, 23);
            this.continueBtn.TabIndex = 1;
            this.continueBtn.Text = "Continue";
            this.continueBtn.UseVisualStyleBackColor = true;
            this.continueBtn.Click += new EventHandler(this.continueBtn_Click);
            // 
            // upgradeBtn
            // 
            this.upgradeBtn.Location = new Point(186, 186);
            this.upgradeBtn.Name = "upgradeBtn";
            this.upgradeBtn.Size = new Size(85, 23);
            this.upgradeBtn.TabIndex = 2;
            this.upgradeBtn.Text = "Upgrade Now!";
            this.upgradeBtn.UseVisualStyleBackColor = true;
            this.upgradeBtn.Click += new EventHandler(this.upgradeBtn_Click);
            // 
            // limitationLabel
            // 
            this.limitationLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.limitationLabel.Location = new Point(12, 56);
            this.limitationLabel.Name = "limitationLabel";
            this.limitationLabel.Size = new Size(350, 127);
            this.limitationLabel.TabIndex = 3;
            this.limitationLabel.Text = "License Limitation";
            this.limitationLabel.MouseMove += new MouseEventHandler(this.ShowLimitationForm_MouseMove);
            this.limitationLabel.MouseDown += new MouseEventHandler(this.ShowLimitationForm_MouseDown);
            this.limitationLabel.MouseUp += new MouseEventHandler(this.ShowLimitationForm_MouseUp);
            // 
            // activateButton
            // 
            this.activateButton.Enabled = false;
            this.activateButton.Location = new Point(95, 186);
            this.activateButton.Name = "activateButton";
            this.activateButton.Size = new Size(85, 23);
            this.activateButton.TabIndex = 4;
            this.activateButton.Text = "Activate";
            this.activateButton.UseVisualStyleBackColor = true;
            this.activateButton.Visible = false;
            this.activateButton.Click += new EventHandler(this.activateButton_Click);
            // 
            // ShowLimitationForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(366, 213);
            this.ControlBox = false;
            this.Controls.Add(this.activateButton);
            this.Controls.Add(this.limitationLabel);
            this.Controls.Add(this.upgradeBtn);
            this.Controls.Add(this.continueBtn);
            this.Controls.Add(this.pictureBox1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShowLimitationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MouseUp += new MouseEventHandler(this.ShowLimitationForm_MouseUp);
            this.MouseDown += new MouseEventHandler(this.ShowLimitationForm_MouseDown);
            this.MouseMove += new MouseEventHandler(this.ShowLimitationForm_MouseMove);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.ResumeLayout(false);
        }
    }
}
