/*
 * Shows a borderless splash dialog for a licensed product and rearranges its buttons for the
 * current license state. The caller builds it with ActivationParameters, calls one Show* method to
 * set the caption text and button order, and then shows the form. Activate, Continue and Extend
 * clicks are passed on as events for the caller to handle. Buy Now opens a formatted URL, and
 * Freeware Mode installs a local license file directly. Each Show* method ends by resizing the
 * caption label to fit its new text, and the form can be dragged by its background or by the
 * caption.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework.UI
{
    public class ProductSplash : Form
    {
        /// <summary>
        /// Kept so the free-tool handler can pass it when installing a license file.
        /// </summary>
        private readonly ActivationParameters activationParams;
        private readonly string buyNowURL;
        /// <summary>
        /// Five button slots in one column, 29 pixels apart; slot 1 is the lowest (y 249) and slot
        /// 5 the highest (y 133).
        /// </summary>
        private readonly Point button1Location = new Point(65, 249);
        private readonly Point button2Location = new Point(65, 220);
        private readonly Point button3Location = new Point(65, 191);
        private readonly Point button4Location = new Point(65, 162);
        private readonly Point button5Location = new Point(65, 133);

        /// <summary>
        /// Builds the controls and default texts only; the public constructor adds validation and
        /// the product-specific values.
        /// </summary>
        private ProductSplash()
        {
            Visible = false;
            InitializeComponent();
            try
            {
                var resources = Utility.GetImageResourceManager();
                // If this lookup or cast throws, the error is ignored and the banner set in
                // InitializeComponent stays.
                BackgroundImage = (Bitmap) resources.GetObject("SPLASH_BANNER");
            }
            catch
            {
            }
            UpdateTexts();
        }

        public ProductSplash(ActivationParameters activationParams)
            : this()
        {
            if (activationParams == null)
            {
                throw new ArgumentNullException("activationParams");
            }

            // The product name and a nonzero license version are both used below to build the Buy
            // Now URL and the window title.
            if (activationParams.ProductName == null)
            {
                throw new ArgumentNullException("activationParams.ProductName");
            }

            if (activationParams.LicenseVersion == 0)
            {
                throw new ArgumentOutOfRangeException("activationParams.LicenseVersion");
            }

            this.activationParams = activationParams;
            buyNowURL = string.Format(Resources.BuyNowURL_Format, activationParams.ProductName,
                                      activationParams.LicenseVersion);
            // Name and caption are both set to the product-specific title.
            Text = Name = string.Format(Resources.Splash_Title_Format, activationParams.ProductName);
        }

        public event EventHandler ActivateButtonClick;
        public event EventHandler TrialButtonClick;
        public event EventHandler ExtendTrialButtonClick;

        /// <summary>
        /// Replaces the designer's placeholder button and caption texts with resource strings.
        /// </summary>
        private void UpdateTexts()
        {
            continueBtn.Text = Resources.Splash_Button_Continue_Eval;
            buyNowBtn.Text = Resources.Splash_Button_BuyNow;
            freeToolBtn.Text = Resources.Splash_Button_FreeTool;

            activateButton.Text = Resources.LICFCODE_AK0_4;
            splashCaptionLbl.Text = Resources.LICFCODE_AK0_5;
            extendTrialBtn.Text = Resources.LICFCODE_AK0_6;
        }

        public void ShowFreeTool()
        {
            splashCaptionLbl.Text = Resources.Splash_FreeTool_Caption;
            freeToolBtn.Text = Resources.Splash_Button_FreeTool;
            continueBtn.Text = Resources.Splash_Button_Continue_Free;
            continueBtn.Enabled = true;
            // Continue takes the bottom slot and Activate the one above it; visibility is not
            // changed here, so freeToolBtn and extendTrialBtn still get slots but stay hidden
            // unless made visible elsewhere.
            PositionButtons(continueBtn, activateButton, buyNowBtn, freeToolBtn, extendTrialBtn);
            RecalculateHeight(splashCaptionLbl, 313, 6);
        }

        public void ShowTempKey(int remainingDays)
        {
            continueBtn.Text = Resources.Splash_Button_Continue_Temp;
            splashCaptionLbl.Text = string.Format(Resources.Splash_TempKey_DaysLeftFormat, remainingDays);
            // Null arguments leave the free-tool and extend buttons where they already are.
            PositionButtons(continueBtn, buyNowBtn, null, null, null);
            RecalculateHeight(splashCaptionLbl, 313, 6);
        }

        public void ShowEval(int remainingEvalDays, bool isExtension)
        {
            continueBtn.Enabled = true;
            if (isExtension)
            {
                splashCaptionLbl.Text = string.Format(Resources.Splash_Eval_Ext_DaysLeftFormat, remainingEvalDays);
            }
            else
            {
                splashCaptionLbl.Text = string.Format(Resources.Splash_Eval_Initial_DaysLeftFormat, remainingEvalDays);
            }
            PositionButtons(continueBtn, activateButton, buyNowBtn, freeToolBtn, extendTrialBtn);
            RecalculateHeight(splashCaptionLbl, 313, 6);
        }


        public void ShowEvalExpired(bool supportsFreeTool, bool supportEvalExtension)
        {
            continueBtn.Enabled = false;   
            supportEvalExtension = false;
            extendTrialBtn.Visible = supportEvalExtension;
            extendTrialBtn.Enabled = supportEvalExtension;
            splashCaptionLbl.Text = Resources.Splash_Eval_Initial_Expired;
            // When freeware mode is offered, its button is made visible and placed in slot 3,
            // above Activate, pushing Buy Now up to slot 4.
            if (supportsFreeTool)
            {
                freeToolBtn.Visible = true;
                if (supportEvalExtension)
                {
                    PositionButtons(continueBtn, activateButton, freeToolBtn, extendTrialBtn, buyNowBtn);
                }
                else
                {
                    PositionButtons(continueBtn, activateButton, freeToolBtn, buyNowBtn, extendTrialBtn);
                }
                    
            }
            else if (supportEvalExtension)
            {
                PositionButtons(continueBtn, activateButton, extendTrialBtn, buyNowBtn, freeToolBtn);
            }
            else
            {
                PositionButtons(continueBtn, activateButton, buyNowBtn, freeToolBtn, extendTrialBtn);
            }
            RecalculateHeight(splashCaptionLbl, 313, 6);
        }

        /// <summary>
        /// Continue is disabled because the extension has run out; the free-tool button is shown
        /// and moved up only when supportsFreeTool is true.
        /// </summary>
        public void ShowEvalExtensionExpired(bool supportsFreeTool)
        {
            continueBtn.Enabled = false;
            splashCaptionLbl.Text = Resources.Splash_Eval_Ext_Expired;
            if (supportsFreeTool)
            {
                freeToolBtn.Visible = true;
                PositionButtons(continueBtn, activateButton, freeToolBtn, buyNowBtn, extendTrialBtn);
            }
            else
            {
                PositionButtons(continueBtn, activateButton, buyNowBtn, freeToolBtn, extendTrialBtn);
            }
            RecalculateHeight(splashCaptionLbl, 313, 6);
        }

        public void ShowNoLicenseInstalled()
        {
            continueBtn.Enabled = false;
            // Continue is hidden and moved to slot 3, so Activate takes the bottom slot and Buy
            // Now the slot above it.
            continueBtn.Visible = false;
            splashCaptionLbl.Text = Resources.Splash_NoLicense;
            PositionButtons(activateButton, buyNowBtn, continueBtn, extendTrialBtn, freeToolBtn);
            RecalculateHeight(splashCaptionLbl, 313, 6);
        }

        /// <summary>
        /// Each non-null button is moved to its slot: btn1 to the bottom and btn5 to the top; a
        /// null argument leaves that slot's button alone.
        /// </summary>
        private void PositionButtons(Button btn1, Button btn2, Button btn3, Button btn4, Button btn5)
        {
            if (btn1 != null)
            {
                btn1.Location = button1Location;
            }

            if (btn2 != null)
            {
                btn2.Location = button2Location;
            }

            if (btn3 != null)
            {
                btn3.Location = button3Location;
            }

            if (btn4 != null)
            {
                btn4.Location = button4Location;
            }

            if (btn5 != null)
            {
                btn5.Location = button5Location;
            }
        }

        private void activateButton_Click(object sender, EventArgs e)
        {
            // Raised with the form as sender, not the clicked button; nothing happens if there are
            // no subscribers.
            if (ActivateButtonClick != null)
            {
                ActivateButtonClick(this, e);
            }
        }

        /// <summary>
        /// Wired to continueBtn in InitializeComponent, so Continue raises TrialButtonClick.
        /// </summary>
        private void trialButton_Click(object sender, EventArgs e)
        {
            if (TrialButtonClick != null)
            {
                TrialButtonClick(this, e);
            }
        }

        private void buyNowBtn_Click(object sender, EventArgs e)
        {
            // Opens the URL built in the constructor through the shell, which usually means the
            // default browser.
            Process.Start(buyNowURL);
        }

        private void ProductSplash_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set, so Escape closes the form even when a button has focus.
            if (e.KeyData == Keys.Escape)
            {
                Close();
            }
        }

        private void extendTrialBtn_Click(object sender, EventArgs e)
        {
            if (ExtendTrialButtonClick != null)
            {
                ExtendTrialButtonClick(this, e);
            }
        }

        private void freeToolBtn_Click(object sender, EventArgs e)
        {
            string licenseFileName;
            // Nothing happens unless the file check succeeds and returns a name.
            if (Utility.FreeToolLicenseFileExists(out licenseFileName))
            {
                if (licenseFileName != null)
                {
                    try
                    {
                        ActivationCommon.InstallLicenseFromFile(null, licenseFileName, activationParams);
                    }
                    catch (Exception ex)
                    {
                        // A failed install is only logged; the form still closes on the next line.
                        Logger.Log.Error("An exception was caught when trying to install the free tool license file.", ex);
                    }
                    Close();
                }
            }
        }

        private void ProductSplash_Shown(object sender, EventArgs e)
        {
            // The form starts TopMost so it appears in front when first shown; that flag is
            // cleared afterwards so it does not stay above other windows.
            TopMost = false;
        }

        private void closePictureBox_MouseEnter(object sender, EventArgs e)
        {
            closePictureBox.Image = Resources.button_x_03_mouseover;
        }

        private void closePictureBox_MouseLeave(object sender, EventArgs e)
        {
            closePictureBox.Image = Resources.button_x_03;
        }

        private void closePictureBox_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ProductSplash_MouseUp(object sender, MouseEventArgs e)
        {
            isMouseDown = false;
        }

        private bool isMouseDown;
        private int xLast;
        private int yLast;
        /// <summary>
        /// Moves the window by the cursor's offset from the point recorded on MouseDown. Example:
        /// pressed at (10,10), now at (14,7), so the form moves 4 right and 3 up. The caption label
        /// uses the same handlers, and its coordinates are relative to the label, so the offset
        /// still matches.
        /// </summary>
        private void ProductSplash_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                var NewY = Top + (e.Y - yLast);
                var NewX = Left + (e.X - xLast);
                Location = new Point(NewX, NewY);
            }
        }

        private void ProductSplash_MouseDown(object sender, MouseEventArgs e)
        {
            isMouseDown = true;
            xLast = e.X;
            yLast = e.Y;
        }

        /// <summary>
        /// Forces the fixed size and caption position at load, then fits the caption to its current
        /// text.
        /// </summary>
        private void ProductSplash_Load(object sender, EventArgs e)
        {
            Height = 286;
            Width = 334;
            splashCaptionLbl.Top = 70;
            splashCaptionLbl.Left = 12;
            RecalculateHeight(splashCaptionLbl, 313, 6);
        }

        /// <summary>
        /// Measures lbl.Text wrapped at the given width and sets the caption label's height to the
        /// rounded-up height plus the margin. Example: a measured height of 41.3 gives 42 + 6 = 48.
        /// Every caller passes splashCaptionLbl with width 313, the label's designer width.
        /// </summary>
        private void RecalculateHeight(Label lbl, int width, int margin)
        {
            using (var g = CreateGraphics())
            {
                var size = g.MeasureString(lbl.Text, lbl.Font, width);
                splashCaptionLbl.Height = (int) Math.Ceiling(size.Height) + margin;
            }
        }

        private IContainer components;
        private Button continueBtn;
        private Button activateButton;
        private Label splashCaptionLbl;
        private Button buyNowBtn;
        private Button extendTrialBtn;
        private Button freeToolBtn;
        private PictureBox closePictureBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the initial button locations match the five slot fields, so the order
        /// holds until a Show* method runs.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new InternalResourceManager(typeof(ProductSplash));
            continueBtn = new Button();
            activateButton = new Button();
            splashCaptionLbl = new Label();
            buyNowBtn = new Button();
            extendTrialBtn = new Button();
            freeToolBtn = new Button();
            closePictureBox = new PictureBox();
            ((ISupportInitialize) closePictureBox).BeginInit();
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
            splashCaptionLbl.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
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
            closePictureBox.BackColor = Color.Transparent;
            closePictureBox.BackgroundImage = (Image) resources.GetObject("closePictureBox.BackgroundImage");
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
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = Resources.SPLASH_BANNER;
            BackgroundImageLayout = ImageLayout.None;
            ClientSize = new Size(334, 286);
            Controls.Add(freeToolBtn);
            Controls.Add(extendTrialBtn);
            Controls.Add(buyNowBtn);
            Controls.Add(splashCaptionLbl);
            Controls.Add(activateButton);
            Controls.Add(continueBtn);
            Controls.Add(closePictureBox);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon) resources.GetObject("$this.Icon");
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
            ((ISupportInitialize) closePictureBox).EndInit();
            ResumeLayout(false);
        }
    }
}
