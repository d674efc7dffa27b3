/*
 * Shows a borderless licensing splash window whose caption and button layout reflect one license
 * state, picked by the caller through a Show method after construction. Each Show method sets the
 * caption text and enables or hides buttons. It then places buttons into five fixed slots through
 * PositionButtons and refits the caption height with RecalculateHeight. Activate, continue and
 * extend clicks are only forwarded as events for the host to handle. Buy-now opens a formatted
 * URL, and free-tool loads a license file through the license store and closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.UI.Properties;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.UI
{
    internal class ProductSplash : Form
    {
        /// <summary>
        /// Shared by all instances; used only to record a failure when the free-tool license file
        /// is loaded.
        /// </summary>
        private static readonly Log _log = new Log();
        private readonly ILicenseServices licServices;
        /// <summary>
        /// Built once in the constructor from the product name and license version, and opened by
        /// the buy-now button.
        /// </summary>
        private readonly string buyNowURL;
        /// <summary>
        /// Drag state: isMouseDown is set on mouse down and cleared on mouse up, and xLast/yLast
        /// keep the press point so later moves are applied as deltas.
        /// </summary>
        private bool isMouseDown;
        private int xLast;
        private int yLast;
        private System.ComponentModel.IContainer components;
        private Button continueBtn;
        private Button activateButton;
        private Label splashCaptionLbl;
        private Button buyNowBtn;
        private Button extendTrialBtn;
        private Button freeToolBtn;
        private PictureBox closePictureBox;

        public event EventHandler ActivateButtonClick;
        public event EventHandler TrialButtonClick;
        public event EventHandler ExtendTrialButtonClick;

        //button locations: from bottom to top
        readonly Point button1Location = new Point(65, 249);//button 1
        readonly Point button2Location = new Point(65, 220);//button 2
        readonly Point button3Location = new Point(65, 191);//button 3
        readonly Point button4Location = new Point(65, 162);//button 4
        readonly Point button5Location = new Point(65, 133);//button 5

        public ProductSplash(ILicenseServices services, ActivationParameters activationParams)
        {
            // Arguments are checked before any control exists, so bad input throws without
            // building the form; an UNSUPPORTED version is rejected before it reaches the URL
            // format and the resource lookup.
            if (activationParams == null)
            {
                throw new ArgumentNullException(nameof(activationParams));
            }
            if (activationParams.ProductName == null)
            {
                throw new ArgumentNullException(nameof(ActivationParameters.ProductName));
            }
            if (activationParams.LicenseVersion == LicGenVersion.UNSUPPORTED)
            {
                throw new ArgumentOutOfRangeException(nameof(ActivationParameters.LicenseVersion));
            }

            this.buyNowURL = string.Format(Resources.BuyNowURL_Format, activationParams.ProductName, activationParams.LicenseVersion);
            this.Text = this.Name = string.Format(Resources.Splash_Title_Format, activationParams.ProductName);

            // With no services supplied, a default set comes from LicenseServiceSource; the
            // free-tool button is the only user of them here.
            this.licServices = services ?? new LicenseServiceSource().Services();
            this.Visible = false;
            this.InitializeComponent();

            // InitializeComponent has already set the generic banner. This swaps in a
            // product-specific one, using the generic resource manager when no product one is
            // found. Any exception leaves the generic banner in place.
            try
            {
                var productResourceManager = ProductResourceHelper.GetProductResourceManager(activationParams.ProductName, activationParams.LicenseVersion) ?? Resources.ResourceManager;
                this.BackgroundImage = (Bitmap)productResourceManager.GetObject("SPLASH_BANNER");
            }
            catch
            {
                // Image is optional
            }

            // Runs after InitializeComponent so the resource texts replace the designer's
            // placeholder texts.
            UpdateTexts();
        }

        private void UpdateTexts()
        {
            this.continueBtn.Text = Resources.Splash_Button_Continue_Eval;
            this.buyNowBtn.Text = Resources.Splash_Button_BuyNow;
            this.freeToolBtn.Text = Resources.Splash_Button_FreeTool;
            this.activateButton.Text = Resources.LICFCODE_AK0_4;
            this.splashCaptionLbl.Text = Resources.LICFCODE_AK0_5;
            this.extendTrialBtn.Text = Resources.LICFCODE_AK0_6;
        }

        //ShowFreetool
        public void ShowFreeTool()
        {
            // Only texts and the continue button change here; free-tool visibility is left as it
            // was, and the buttons take the evaluation slot order.
            this.splashCaptionLbl.Text = Resources.Splash_FreeTool_Caption;
            this.freeToolBtn.Text = Resources.Splash_Button_FreeTool;
            this.continueBtn.Text = Resources.Splash_Button_Continue_Free;
            this.continueBtn.Enabled = true;

            PositionButtons(continueBtn, activateButton, buyNowBtn, freeToolBtn, extendTrialBtn);
            RecalculateHeight(this.splashCaptionLbl, 313, 6);
        }

        //Temp-key
        public void ShowTempKey(int remainingDays)
        {
            this.continueBtn.Text = Resources.Splash_Button_Continue_Temp;
            // The remaining day count fills the format's placeholder, so 3 days gives the format
            // text with 3 in it.
            this.splashCaptionLbl.Text = string.Format(Resources.Splash_TempKey_DaysLeftFormat, remainingDays);

            // Only continue and buy-now move, to the two bottom slots; the null slots leave the
            // other three buttons wherever they already are.
            PositionButtons(continueBtn, buyNowBtn, null, null, null);
            RecalculateHeight(splashCaptionLbl, 313, 6);
        }

        //Evaluation
        public void ShowEval(int remainingEvalDays, bool isExtension)
        {
            this.continueBtn.Enabled = true;

            // isExtension only picks the caption format, extension or initial, and both are filled
            // with the remaining day count.
            if (isExtension)
            {
                this.splashCaptionLbl.Text = string.Format(Resources.Splash_Eval_Ext_DaysLeftFormat, remainingEvalDays);
            }
            else
            {
                this.splashCaptionLbl.Text = string.Format(Resources.Splash_Eval_Initial_DaysLeftFormat, remainingEvalDays);
            }

            PositionButtons(continueBtn, activateButton, buyNowBtn, freeToolBtn, extendTrialBtn);
            RecalculateHeight(splashCaptionLbl, 313, 6);
        }

        //Evaluation Expired
        public void ShowEvalExpired(bool supportsFreeTool, bool supportEvalExtension)
        {
            // Continue is disabled here, so only the other visible buttons lead anywhere.
            this.continueBtn.Enabled = false;

            supportEvalExtension = false;

            this.extendTrialBtn.Visible = supportEvalExtension;
            this.extendTrialBtn.Enabled = supportEvalExtension;

            this.splashCaptionLbl.Text = Resources.Splash_Eval_Initial_Expired;

            if (supportsFreeTool)
            {
                this.freeToolBtn.Visible = true;
                if (supportEvalExtension)
                    PositionButtons(continueBtn, activateButton, freeToolBtn, extendTrialBtn, buyNowBtn);
                else
                    PositionButtons(continueBtn, activateButton, freeToolBtn, buyNowBtn, extendTrialBtn);
            }
            else if (supportEvalExtension)
            {
                PositionButtons(continueBtn, activateButton, extendTrialBtn, buyNowBtn, freeToolBtn);
            }
            else
            {
                PositionButtons(continueBtn, activateButton, buyNowBtn, freeToolBtn, extendTrialBtn);
            }

            this.RecalculateHeight(this.splashCaptionLbl, 313, 6);
        }

        //Evaluation Extension Expired
        public void ShowEvalExtensionExpired(bool supportsFreeTool)
        {
            // Continue is disabled. When free tool is supported it is made visible in the third
            // slot. Otherwise it goes to the fourth slot and keeps whatever visibility it already
            // had.
            this.continueBtn.Enabled = false;

            this.splashCaptionLbl.Text = Resources.Splash_Eval_Ext_Expired;

            if (supportsFreeTool)
            {
                this.freeToolBtn.Visible = true;
                PositionButtons(continueBtn, activateButton, freeToolBtn, buyNowBtn, extendTrialBtn);
            }
            else
            {
                PositionButtons(continueBtn, activateButton, buyNowBtn, freeToolBtn, extendTrialBtn);
            }

            this.RecalculateHeight(this.splashCaptionLbl, 313, 6);
        }

        //No License Installed
        public void ShowNoLicenseInstalled()
        {
            // Continue is disabled and hidden, then parked in the third slot while activate takes
            // the bottom slot and buy-now the second.
            this.continueBtn.Enabled = false;
            this.continueBtn.Visible = false;
            this.splashCaptionLbl.Text = Resources.Splash_NoLicense;

            PositionButtons(activateButton, buyNowBtn, continueBtn, extendTrialBtn, freeToolBtn);
            RecalculateHeight(splashCaptionLbl, 313, 6);
        }

        /// <summary>
        /// Assigns arguments to slots from bottom to top: the first goes to y 249, then 220, 191,
        /// 162 and 133, all at x 65. The 29-pixel spacing fits the 23-pixel buttons with a 6-pixel
        /// gap. A null argument leaves that slot untouched, and moving a button never changes its
        /// visibility.
        /// </summary>
        private void PositionButtons(Button btn1, Button btn2, Button btn3, Button btn4, Button btn5)
        {
            if (btn1 != null)
                btn1.Location = button1Location;

            if (btn2 != null)
                btn2.Location = button2Location;

            if (btn3 != null)
                btn3.Location = button3Location;

            if (btn4 != null)
                btn4.Location = button4Location;

            if (btn5 != null)
                btn5.Location = button5Location;
        }

        private void activateButton_Click(object sender, EventArgs e)
        {
            // Raised with this form as sender; with no subscriber the click does nothing.
            ActivateButtonClick?.Invoke(this, e);
        }

        private void trialButton_Click(object sender, EventArgs e)
        {
            // Wired to the continue button in InitializeComponent, so continue clicks surface as
            // TrialButtonClick.
            TrialButtonClick?.Invoke(this, e);
        }

        private void buyNowBtn_Click(object sender, EventArgs e)
        {
            // The URL is handed to the shell to open; the splash stays open.
            System.Diagnostics.Process.Start(buyNowURL);
        }

        private void ProductSplash_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Escape reaches this handler even while a button has focus.
            if (e.KeyData == Keys.Escape)
            {
                this.Close();
            }
        }

        private void extendTrialBtn_Click(object sender, EventArgs e)
        {
            ExtendTrialButtonClick?.Invoke(this, e);
        }

        private void freeToolBtn_Click(object sender, EventArgs e)
        {
            // Does nothing when no free-tool license file is found, so the splash stays open;
            // otherwise it loads the file with a filter that accepts only FreeTool licenses.
            if (Utility.FreeToolLicenseFileExists(out var fileName) && fileName != null)
            {
                try
                {
                    var store = this.licServices.GetService<ILicenseStore>();
                    store.LoadNonNodeLockFile(fileName, x => x.LicenseType == LicenseType.FreeTool);
                }
                catch (Exception ex)
                {
                    _log.Error("An exception was caught when trying to install the free tool license file.", ex);
                }

                // The form closes after a found file whether or not loading succeeded; a failure
                // is only logged.
                this.Close();
            }
        }

        private void ProductSplash_Shown(object sender, EventArgs e)
        {
            // The designer makes the form TopMost so it opens above other windows; clearing it
            // once shown lets other windows cover it afterwards.
            this.TopMost = false;
        }

        private void closePictureBox_MouseEnter(object sender, EventArgs e)
        {
            // Swaps to the hover image on enter; MouseLeave restores the normal one.
            closePictureBox.Image = Resources.button_x_03_mouseover;
        }

        private void closePictureBox_MouseLeave(object sender, EventArgs e)
        {
            closePictureBox.Image = Resources.button_x_03;
        }

        private void closePictureBox_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ProductSplash_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends a drag; the caption label shares these three handlers, so a drag can start and
            // end on it too.
            isMouseDown = false;
        }

        private void ProductSplash_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                // Moves the form by the cursor's offset from the press point. Example: pressed at
                // (10, 5), cursor now at (30, 8): the form shifts 20 right and 3 down, after which
                // the cursor is again at (10, 5).
                int y = this.Top + (e.Y - yLast);
                int x = this.Left + (e.X - xLast);
                this.Location = new Point(x, y);
            }
        }

        private void ProductSplash_MouseDown(object sender, MouseEventArgs e)
        {
            isMouseDown = true;
            xLast = e.X;
            yLast = e.Y;
        }

        private void ProductSplash_Load(object sender, EventArgs e)
        {
            // Resets size and caption position on load, then fits the caption to whatever text
            // UpdateTexts or a Show call left in it.
            this.Height = 286;
            this.Width = 334;

            this.splashCaptionLbl.Top = 70;
            this.splashCaptionLbl.Left = 12;

            this.RecalculateHeight(this.splashCaptionLbl, 313, 6);
        }

        /// <summary>
        ///  Adjust the height of the label to show all the text.
        /// </summary>
        /// <param name="lbl"></param>
        /// <param name="width"></param>
        /// <param name="margin">height addition</param>
        private void RecalculateHeight(Label lbl, int width, int margin)
        {
            // Measures the text wrapped at the given width, rounds up and adds the margin. A
            // measured 41.3 pixels gives 42 + 6 = 48. The result always goes to the caption label,
            // which every caller here passes as lbl.
            using (var g = this.CreateGraphics())
            {
                var size = g.MeasureString(lbl.Text, lbl.Font, width);
                splashCaptionLbl.Height = (int)Math.Ceiling(size.Height) + margin;
            }
        }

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            continueBtn = new Button();
            activateButton = new Button();
            splashCaptionLbl = new Label();
            buyNowBtn = new Button();
            extendTrialBtn = new Button();
            freeToolBtn = new Button();
            closePictureBox = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(closePictureBox)).BeginInit();
            SuspendLayout();
            // 
            // continueBtn
            // 
            continueBtn.Location = new Point(65, 249);
            continueBtn.Name = "continueBtn";
            continueBtn.Size = new Size(210, 23);
            continueBtn.TabIndex = 0;
            continueBtn.Text = "button1";
            continueBtn.UseVisualStyleBackColor = true;
            continueBtn.Click += trialButton_Click;
            // 
            // activateButton
            // 
            activateButton.Location = new Point(65, 220);
            activateButton.Name = "activateButton";
            activateButton.Size = new Size(210, 23);
            activateButton.TabIndex = 1;
            activateButton.Text = "Enter Licensing Information";
            activateButton.UseVisualStyleBackColor = true;
            activateButton.Click += activateButton_Click;
            // 
            // splashCaptionLbl
            // 
            splashCaptionLbl.BackColor = SystemColors.Window;
            splashCaptionLbl.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            splashCaptionLbl.Location = new Point(12, 70);
            splashCaptionLbl.Name = "splashCaptionLbl";
            splashCaptionLbl.Size = new Size(313, 60);
            splashCaptionLbl.TabIndex = 2;
            splashCaptionLbl.Text = "Your evaluation period expires in 21 days";
            splashCaptionLbl.TextAlign = ContentAlignment.TopCenter;
            splashCaptionLbl.MouseMove += ProductSplash_MouseMove;
            splashCaptionLbl.MouseDown += ProductSplash_MouseDown;
            splashCaptionLbl.MouseUp += ProductSplash_MouseUp;
            // 
            // buyNowBtn
            // 
            buyNowBtn.Location = new Point(65, 191);
            buyNowBtn.Name = "buyNowBtn";
            buyNowBtn.Size = new Size(210, 23);
            buyNowBtn.TabIndex = 3;
            buyNowBtn.Text = "Buy Now!";
            buyNowBtn.UseVisualStyleBackColor = true;
            buyNowBtn.Click += buyNowBtn_Click;
            // 
            // extendTrialBtn
            // 
            extendTrialBtn.Location = new Point(65, 133);
            extendTrialBtn.Name = "extendTrialBtn";
            extendTrialBtn.Size = new Size(210, 23);
            extendTrialBtn.TabIndex = 4;
            extendTrialBtn.Text = "Extend Evaluation";
            extendTrialBtn.UseVisualStyleBackColor = true;
            extendTrialBtn.Visible = false;
            extendTrialBtn.Click += extendTrialBtn_Click;
            // 
            // freeToolBtn
            // 
            freeToolBtn.Location = new Point(65, 162);
            freeToolBtn.Name = "freeToolBtn";
            freeToolBtn.Size = new Size(210, 23);
            freeToolBtn.TabIndex = 5;
            freeToolBtn.Text = "Freeware Mode";
            freeToolBtn.UseVisualStyleBackColor = true;
            freeToolBtn.Visible = false;
            freeToolBtn.Click += freeToolBtn_Click;
            // 
            // closePictureBox
            // 
            closePictureBox.BackColor = System.Drawing.Color.Transparent;
            closePictureBox.BackgroundImage = Resources.button_x_03;
            closePictureBox.BackgroundImageLayout = ImageLayout.Center;
            closePictureBox.Image = Resources.button_x_03;
            closePictureBox.Location = new Point(318, 0);
            closePictureBox.Name = "closePictureBox";
            closePictureBox.Size = new Size(16, 16);
            closePictureBox.TabIndex = 6;
            closePictureBox.TabStop = false;
            closePictureBox.MouseLeave += closePictureBox_MouseLeave;
            closePictureBox.Click += closePictureBox_Click;
            closePictureBox.MouseEnter += closePictureBox_MouseEnter;
            // 
            // ProductSplash
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = Resources.SPLASH_BANNER;
            BackgroundImageLayout = ImageLayout.None;
            ClientSize = new Size(334, 286);
            this.Controls.Add(freeToolBtn);
            this.Controls.Add(extendTrialBtn);
            this.Controls.Add(buyNowBtn);
            this.Controls.Add(splashCaptionLbl);
            this.Controls.Add(activateButton);
            this.Controls.Add(continueBtn);
            this.Controls.Add(closePictureBox);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Icon = Resources.ValteMexIcon;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ProductSplash";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "ProductSplash";
            TopMost = true;
            Load += ProductSplash_Load;
            MouseUp += ProductSplash_MouseUp;
            Shown += ProductSplash_Shown;
            MouseDown += ProductSplash_MouseDown;
            MouseMove += ProductSplash_MouseMove;
            KeyDown += ProductSplash_KeyDown;
            ((System.ComponentModel.ISupportInitialize)(closePictureBox)).EndInit();
            ResumeLayout(false);
        }
    }
}
